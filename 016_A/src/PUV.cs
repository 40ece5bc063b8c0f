/*
 * Public enum of explicit codes from 1 to 22, with gaps.
 */
namespace A
{
    public enum PUV
    {
        I = 1,
        Z = 2,
        DL = 3,
        LL = 4,
        WL = 5,
        QL = 6,
        BL = 8,
        VL = 12,
        OL = 18,
        PL = 22
    }
}
