/*
 * Declares an IUnknown-based COM interface, bound to a native object by its interface id, with
 * twenty-one methods called by vtable slot in declaration order. Every method is PreserveSig, so
 * each returns the native HRESULT as an int instead of throwing, and callers must check it. Byte
 * arrays pass as a pointer to their data beside an int argument, strings pass as BSTRs, and out
 * parameters carry the results back.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace A
{
    /// <summary>
    /// Reordering, adding or removing members shifts every later vtable slot, and calls would then
    /// land on the wrong native methods.
    /// </summary>
    [ComImport, Guid("43710BF4-1932-4D5B-A3EB-786E7B9CC3C8"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface ACV
    {
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int I(out int I);

        /// <summary>
        /// LPArray passes only a pointer to the array's first element; no length travels with it.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int Z([MarshalAs(UnmanagedType.LPArray)] byte[] I,
                   int Z);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int DL([MarshalAs(UnmanagedType.LPArray)] byte[] I,
                    int Z);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int LL([MarshalAs(UnmanagedType.LPArray)] byte[] I,
                    int Z);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int WL(out int I);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int QL(out int I);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int BL(out int I);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int VL(int I,
                    out long Z,
                    out int DL);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int OL(long I,
                    int Z,
                    int DL);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int PL(int I);

        /// <summary>
        /// The marshaller converts the BSTR out parameter to a managed string and frees the native
        /// BSTR after the call.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int SL(int I,
                    int Z,
                    out int DL,
                    out int LL,
                    out int WL,
                    out int QL,
                    out int BL,
                    out int VL,
                    out int OL,
                    [MarshalAs(UnmanagedType.BStr)] out string PL);

        /// <summary>
        /// XL takes the same two leading ints as SL, plus as inputs the seven ints and the string
        /// that SL returns, in the same order.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int XL(int I,
                    int Z,
                    int DL,
                    int LL,
                    int WL,
                    int QL,
                    int BL,
                    int VL,
                    int OL,
                    [MarshalAs(UnmanagedType.BStr)] string PL);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int NL(int I);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int IL(out int I);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int JL(int I,
                    out int Z,
                    out int DL);

        /// <summary>
        /// AL returns the same seven ints and string as SL, but its first argument is a long.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int AL(long I,
                    int Z,
                    out int DL,
                    out int LL,
                    out int WL,
                    out int QL,
                    out int BL,
                    out int VL,
                    out int OL,
                    [MarshalAs(UnmanagedType.BStr)] out string PL);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int TL(int I,
                    int Z,
                    out int DL);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int HL(int I,
                    int Z);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int ZL(long I,
                    out int Z);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int GL(int I,
                    int Z);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int YL(int I,
                    int Z,
                    out int DL);
    }
}
