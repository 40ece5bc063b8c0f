using System;

namespace A
{
    [Flags]
    internal enum LDO
    {
        I    = 0,
        Z    = 511,
        DL   = 1,
        LL   = 2,
        WL   = 4,
        QL   = 8,
        BL   = 16,
        VL   = 32,
        OL   = 64,
        PL   = 128,
        SL   = 256
    }
}
