
namespace A
{
    /// <summary>
    /// The key token given for an assembly that has none.
    /// </summary>
    internal static class NWN
    {
        internal static readonly byte[] I = null;
    }
}
