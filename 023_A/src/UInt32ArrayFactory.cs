/*
 * Allocates a zeroed uint array; a negative length throws OverflowException.
 */
namespace A
{
    internal sealed class UInt32ArrayFactory
    {
        internal static uint[] Create(int length)
        {
            return new uint[length];
        }
    }
}
