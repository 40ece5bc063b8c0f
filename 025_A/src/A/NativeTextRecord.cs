/*
 * Sequential interop layout of an int Size followed by seven pointers to null-terminated UTF-16
 * strings. When the struct is marshaled, each string is copied between managed and native memory,
 * and a null string becomes a null pointer.
 */
using System.Runtime.InteropServices;

namespace A
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct NativeTextRecord
    {
        public int Size;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text1;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text2;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text3;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text4;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text5;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text6;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text7;
    }
}
