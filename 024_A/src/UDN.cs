
namespace A
{
    /// <summary>
    /// The target as a file-system item, or null when it is none.
    /// </summary>
    internal static class UDN
    {
        internal static UUX I(object item) { return item as UUX; }
    }
}
