using System.Runtime.InteropServices;

namespace A
{
    /// <summary>
    /// A container that hands out readable entries by name (the read counterpart of CAW).
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface KAW
    {
        EAW WL(string name);
    }
}
