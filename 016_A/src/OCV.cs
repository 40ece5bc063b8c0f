/*
 * Sequential struct: two uints, a long, then three BSTR string fields, in declaration order.
 */
using System.Runtime.InteropServices;

namespace A
{
    internal struct OCV
    {
        public uint I;
        public uint Z;
        public long bu;

        [MarshalAs(UnmanagedType.BStr)]
        public string bv;
        [MarshalAs(UnmanagedType.BStr)]
        public string bw;

        [MarshalAs(UnmanagedType.BStr)]
        public string DL;
    }
}
