
namespace A
{
    /// <summary>
    /// The item as a directory, or null when it is none.
    /// </summary>
    internal static class OLN
    {
        internal static NUX I(object item) { return item as NUX; }
    }
}
