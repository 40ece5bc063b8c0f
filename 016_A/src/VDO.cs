/*
 * Sparse, unordered explicit codes (SL 204 precedes XL 203); other integers cast to unnamed
 * values.
 */
namespace A
{
    internal enum VDO
    {
        I = 0,
        Z = 2,
        DL = 3,
        LL = 4,
        WL = 5,
        QL = 6,
        BL = 7,
        VL = 11,
        OL = 26,
        PL = 34,
        SL = 204,
        XL = 203,
        NL = 201,
        IL = 206
    }
}
