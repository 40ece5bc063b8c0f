/*
 * Three explicit enum values, I, Z and DL, numbered 0 to 2.
 */
namespace A
{
    internal enum MCV
    {
        I = 0,
        Z = 1,
        DL = 2,
    }
}
