/*
 * Enum with the explicit codes 1, 2, 3 and 5; 4 is unnamed.
 */
namespace A
{
    internal enum RCV
    {
        I = 1,
        Z = 2,
        DL = 3,
        LL = 5,
    }
}
