/*
 * Creates a new char array of the requested length.
 */
namespace ZALRELIN.Configuration.Internal
{
	internal sealed class CharArrayFactory
	{
		internal static char[] Create(int length)
		{
			return new char[length];
		}
	}
}
