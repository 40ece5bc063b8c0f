/*
 * Enum with two explicit codes, 1 and 6.
 */
namespace A
{
    internal enum TCV
    {
        I = 1,
        Z = 6,
    }
}
