/*
 * Two-value enum, so default(GNP) is I (0).
 */
namespace A
{
    public enum GNP {
        I = 0,
        Z = 1
    }
}
