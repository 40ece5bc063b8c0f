
namespace A
{
    /// <summary>
    /// The item's length information, or null when it has none.
    /// </summary>
    internal static class WWN
    {
        internal static EUX I(object item) { return item as EUX; }
    }
}
