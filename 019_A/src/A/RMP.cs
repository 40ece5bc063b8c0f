/*
 * Three-value enum numbered 0 to 2, so the default is I.
 */
namespace A
{
    public enum RMP {
        I = 0,
        Z = 1,
        DL = 2
    }
}
