/*
 * Three sequential enum values, I, Z and DL, numbered 0 to 2.
 */
namespace A
{
    internal enum JCV
    {
        I,
        Z,
        DL,
    }
}
