/*
 * Flags enum of nine single bits, 1 through 256, combinable with bitwise OR.
 */
using System;


namespace A
{
    [Flags]
    internal enum FUV
    {
        I = 1,
        Z = 2,
        DL = 4,
        LL = 8,
        WL = 16,
        QL = 32,
        BL = 64,
        VL = 128,
        OL = 256
    }
}
