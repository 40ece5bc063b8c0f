using System;
using System.Runtime.InteropServices;

namespace A {
    /// <summary>
    /// Holds a BCV value plus BSTR-marshalled strings. The constructor starts every string as
    /// empty, not null.
    /// </summary>
    internal class VCV
    {
        public BCV I;

        [MarshalAs(UnmanagedType.BStr)]
        public string bt;
        [MarshalAs(UnmanagedType.BStr)]
        public string Z;

        [MarshalAs(UnmanagedType.BStr)]
        public string DL;

        [MarshalAs(UnmanagedType.BStr)]
        public string LL;

        [MarshalAs(UnmanagedType.BStr)]
        public string WL;

        [MarshalAs(UnmanagedType.BStr)]
        public string QL;

        [MarshalAs(UnmanagedType.BStr)]
        public string BL;

        [MarshalAs(UnmanagedType.BStr)]
        public string VL;

        [MarshalAs(UnmanagedType.BStr)]
        public string OL;

        [MarshalAs(UnmanagedType.BStr)]
        public string PL;

        [MarshalAs(UnmanagedType.BStr)]
        public string SL;

        [MarshalAs(UnmanagedType.BStr)]
        public string XL;

        [MarshalAs(UnmanagedType.BStr)]
        public string NL;

        [MarshalAs(UnmanagedType.BStr)]
        public string IL;

        public VCV()
        {
            BCV info = default(BCV);
            // SVO.I fills the zeroed struct before it is copied into I.
            SVO.I(ref info);
            I = info;
            bt = string.Empty;
            Z = string.Empty;
            DL = string.Empty;
            LL = string.Empty;
            WL = string.Empty;
            QL = string.Empty;
            VL = string.Empty;
            OL = string.Empty;
            PL = string.Empty;
            SL = string.Empty;
            XL = string.Empty;
            NL = string.Empty;
            IL = string.Empty;
        }
    }
}
