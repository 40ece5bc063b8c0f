/*
 * Enum of two explicit large codes that differ only by 256.
 */
namespace A
{
    internal enum LCV
    {
        I = 1297101600,
        Z = 1297101856,
    }
}
