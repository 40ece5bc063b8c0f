/*
 * Enum of the single-bit values 1, 2 and 4, which combine bitwise without overlap.
 */
namespace A
{
    internal enum EUV
    {
        I = 1,
        Z = 2,
        DL = 4
    }
}
