/*
 * Declares a disposable contract over string arguments: one KUV lookup, three Stream-returning
 * methods (Z takes a CUV, and in one overload two longs), four string-array methods (one with FUV
 * flags) and six bool checks.
 */
using System;


namespace A
{
    internal interface UUV : IDisposable
    {
        bool I(out KUV I, string Z);
        global::System.IO.Stream Z(string I, CUV Z);
        global::System.IO.Stream Z(string I, CUV Z, long DL, long LL);
        global::System.IO.Stream DL(string I);
        string[] LL(string I);
        string[] WL(string I);
        string[] LL(string I, FUV Z);
        string[] QL(string I);
        bool BL(string I);
        bool VL(string I);
        bool OL(string I);
        bool PL(string I);
        bool SL(string I);
        bool XL(string I, string Z);
    }
}
