/*
 * Declares a second IUnknown-based COM interface with five PreserveSig methods that return
 * HRESULTs as ints. Strings marshal as LPStr, a null-terminated ANSI copy that can lose characters
 * outside the system code page, and byte arrays pass as a bare pointer beside a long.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace A
{
    [ComImport, Guid("8DA284E6-E1F7-4a32-A328-C48C045DF474"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface ECV
    {
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int I([MarshalAs(UnmanagedType.LPArray)] byte[] I,
                    long Z);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int Z([MarshalAs(UnmanagedType.LPStr)] string I);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int DL([MarshalAs(UnmanagedType.LPStr)] string I);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int LL(out long I);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int WL([MarshalAs(UnmanagedType.LPArray)] byte[] I,
                    long Z);
    }
}
