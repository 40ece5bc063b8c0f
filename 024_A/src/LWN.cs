
namespace A
{
    /// <summary>
    /// The source as a file, or null when it is none.
    /// </summary>
    internal static class LWN
    {
        internal static TUX I(object item) { return item as TUX; }
    }
}
