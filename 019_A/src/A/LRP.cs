/*
 * Three-value enum numbered implicitly 0, 1 and 2, so the default is I.
 */
namespace A
{
    public enum LRP {
        I,
        Z,
        DL
    }
}
