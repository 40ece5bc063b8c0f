using FRX = ZALRELIN.Serialization.NSDictionary;
namespace A {



    /// <summary>
    /// Holds one internal static NSDictionary reference, reached through the FRX alias.
    /// </summary>
    static class YEL {

        internal static FRX I;
    }
}
