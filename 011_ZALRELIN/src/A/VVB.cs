using System.Runtime.InteropServices;

namespace A
{
    /// <summary>A handle of the IOKit layer as the IOKit object it is.</summary>
    internal static class VVB
    {
        internal static IOObject I(SafeHandle handle)
        {
            return (IOObject)handle;
        }
    }
}
