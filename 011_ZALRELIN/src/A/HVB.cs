using System.Runtime.InteropServices;

namespace A
{
    /// <summary>The empty handle a removed device's service is cleared with.</summary>
    internal static class HVB
    {
        internal static readonly SafeHandle I = null;
    }
}
