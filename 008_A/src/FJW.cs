using System;
using System.Runtime.InteropServices;

namespace A
{
    /// <summary>
    /// The class factory contract (IClassFactory, MJW.I) that KJW implements: DL creates an
    /// instance for an interface id, Z locks or unlocks the server.
    /// </summary>
    [ComVisible(true)]
    [Guid(MJW.I)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface FJW
    {
        int DL([MarshalAs(UnmanagedType.Interface)] object outer, Guid iid, [MarshalAs(UnmanagedType.Interface)] out object result);

        int Z(bool increment);
    }
}
