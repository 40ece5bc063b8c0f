/*
 * Sequential interop layout for a native record: an int Size, fourteen UTF-16 string pointers, one
 * raw pointer, a long and forty-eight ints, in that order. Fields keep their declared order in
 * native memory, so moving, adding or removing a field shifts the offset of every field after it.
 */
using System;
using System.Runtime.InteropServices;

namespace A
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct NativeDetailsRecord
    {
        /// <summary>
        /// Marshaled size: on 64-bit, Size sits at 0 with 4 bytes of padding, the fourteen pointers
        /// fill 8 to 120, Data ends at 128, LongValue at 136, and the ints bring the total to 328.
        /// On 32-bit the same steps give 4, 60, 64, 72 and 264.
        /// </summary>
        public int Size;
        /// <summary>
        /// Each LPWStr field takes one pointer slot and marshals as a null-terminated UTF-16
        /// string, with a null string passed as a null pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text01;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text02;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text03;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text04;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text05;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text06;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text07;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text08;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text09;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text10;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text11;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text12;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text13;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Text14;
        /// <summary>
        /// The runtime passes this as a plain address; it does not follow it or free what it points
        /// to.
        /// </summary>
        public IntPtr Data;
        public long LongValue;
        public int Value01;
        public int Value02;
        public int Value03;
        public int Value04;
        public int Value05;
        public int Value06;
        public int Value07;
        public int Value08;
        public int Value09;
        public int Value10;
        public int Value11;
        public int Value12;
        public int Value13;
        public int Value14;
        public int Value15;
        public int Value16;
        public int Value17;
        public int Value18;
        public int Value19;
        public int Value20;
        public int Value21;
        public int Value22;
        public int Value23;
        public int Value24;
        public int Value25;
        public int Value26;
        public int Value27;
        public int Value28;
        public int Value29;
        public int Value30;
        public int Value31;
        public int Value32;
        public int Value33;
        public int Value34;
        public int Value35;
        public int Value36;
        public int Value37;
        public int Value38;
        public int Value39;
        public int Value40;
        public int Value41;
        public int Value42;
        public int Value43;
        public int Value44;
        public int Value45;
        public int Value46;
        public int Value47;
        public int Value48;
    }
}
