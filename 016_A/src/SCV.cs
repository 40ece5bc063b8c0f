/*
 * Sequential struct: an inline 304-char string, two ints, then a ulong.
 */
using System.Runtime.InteropServices;

namespace A
{
    internal struct SCV
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 304)]
        public string I;
        public int ca;
        public int Z;
        public ulong cb;
    }
}
