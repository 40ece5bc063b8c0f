
namespace A
{
    /// <summary>
    /// Clears a system-information record before the native call fills it.
    /// </summary>
    internal static class ELN
    {
        internal static void I(ref GEN info) { info = default(GEN); }
    }
}
