/*
 * Creates a new string array of the requested length, with every entry null.
 */
namespace ZALRELIN.Configuration.Internal
{
	internal sealed class StringArrayFactory
	{
		internal static string[] Create(int length)
		{
			return new string[length];
		}
	}
}
