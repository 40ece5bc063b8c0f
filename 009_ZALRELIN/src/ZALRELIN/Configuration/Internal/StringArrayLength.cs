/*
 * Returns a string array's length as an unsigned integer.
 */
namespace ZALRELIN.Configuration.Internal
{
	internal sealed class StringArrayLength
	{
		internal static uint Get(string[] values)
		{
			return (uint)values.Length;
		}
	}
}
