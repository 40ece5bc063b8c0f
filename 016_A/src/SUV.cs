/*
 * Public enum of explicit, non-sequential codes; it is not marked [Flags].
 */
namespace A
{
    public enum SUV
    {
        I = 1,
        Z = 2,
        DL = 4,
        LL = 6,
        WL = 8,
        QL = 2097153,
        BL = 2097154,
        VL = 32,
        OL = 64,
        PL = 1024,
    }
}
