/*
 * Allocates a char array of the given length; a negative length throws OverflowException.
 */
namespace A
{
    internal sealed class CharArrayFactory
    {
        internal static char[] Create(int length)
        {
            return new char[length];
        }
    }
}
