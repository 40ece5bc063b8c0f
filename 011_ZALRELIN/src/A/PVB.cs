using FRX = ZALRELIN.Serialization.NSDictionary;

namespace A
{
    /// <summary>The empty dictionary a missing property dictionary defaults to.</summary>
    internal static class PVB
    {
        internal static readonly FRX I = null;
    }
}
