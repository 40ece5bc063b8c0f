using FRX = ZALRELIN.Serialization.NSDictionary;
namespace A {
    using l;
    using f;



    static class YEL {

        /// <summary>
        /// A process-wide slot that stays null until set.
        /// </summary>
        internal static FRX I;
    }
}
