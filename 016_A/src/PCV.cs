/*
 * Sequential struct: a uint, a float, then inline char buffers of 16, 16 and 256; ByValTStr
 * truncates longer strings.
 */
using System.Runtime.InteropServices;

namespace A
{
    internal struct PCV
    {
        public uint I;

        public float bx;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string bz;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string Z;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string DL;
    }
}
