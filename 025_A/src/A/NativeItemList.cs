/*
 * Sequential interop layout of an int size, an int count and a pointer to native items.
 */
using System;
using System.Runtime.InteropServices;

namespace A
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct NativeItemList
    {
        public Int32 Size;
        public Int32 Count;
        public IntPtr Items;
    }
}
