/*
 * Explicit, non-sequential enum codes from 0 up to 2097154; it is not marked [Flags].
 */
namespace A
{
    internal enum WUV
    {
        I = 0,
        Z = 1,
        DL = 2,
        LL = 4,
        WL = 6,
        QL = 8,
        BL = 32,
        VL = 64,
        OL = 2097152,
        PL = 2097154,
    }
}
