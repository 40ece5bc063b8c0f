/*
 * Sequential interop layout of an int size, three ints and a native pointer, in that order.
 */
using System;
using System.Runtime.InteropServices;

namespace A
{
    /// <summary>
    /// CharSet has no effect here because the struct holds no string fields.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct NativeListHeader
    {

        public int Size;
        public int Value1;
        public int Value2;
        public int Value3;
        public IntPtr Data;

    }
}
