/*
 * Declares a disposable contract, also inheriting ZUV, whose methods often take a long first
 * argument and select with LDO flags, or, in one PL overload, with a WDO value. Most methods
 * return a bool, some with further results in out parameters, and each method that takes an HFV
 * takes it last. The rest return BDO or ODO objects or arrays, a long array or an LDO value,
 * beside three read-only properties.
 */
using System;


namespace A
{
    internal interface PDO : ZUV, IDisposable
    {
        bool BL(out int I, LDO Z);
        bool VL(out long I, LDO Z, HFV DL);
        bool OL(LDO I, HFV Z);
        BDO[] PL(LDO I);
        BDO[] PL(WDO I);
        BDO SL(long I);
        bool XL(BDO I, HFV Z);

        bool NL(long I, HFV Z);
        bool IL(long I, GDN Z, int DL, int LL, HFV WL);
        bool JL(long I, GDN Z, HFV DL);
        bool AL(out long I, LDO Z);
        bool TL(long I, string Z, string DL, string LL, KDN WL, LDO QL, HFV BL);
        bool HL(long I, LDO Z, out long DL);
        ODO[] ZL();
        ODO GL(long I);
        long[] YL(long I, LDO Z);
        bool EL(out long I);
        bool KL(long I, string Z, out ODO DL, HFV LL);
        bool FL(long I, out long Z);
        bool UL(long I, HFV Z);
        bool DW(long I, string Z, HFV DL);
        bool LW(long I, long Z, HFV DL);
        bool WW(long I, long Z, HFV DL);
        bool QW();
        bool BW();
        LDO VW();
        /// <summary>True while the library holds changes not yet written back.</summary>
        bool LL {
            get;
        }
        UIN OW {
            get;
        }
        KIN PW {
            get;
        }

    }
}
