
namespace A
{
    /// <summary>
    /// The item as a file, or null when it is none.
    /// </summary>
    internal static class PLN
    {
        internal static TUX I(object item) { return item as TUX; }
    }
}
