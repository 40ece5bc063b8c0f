
namespace A
{
    /// <summary>
    /// The empty source that replaces a released one.
    /// </summary>
    internal static class DWN
    {
        internal static readonly KDN I = null;
    }
}
