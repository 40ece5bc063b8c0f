/*
 * Returns a byte array's length as an unsigned integer.
 */
namespace ZALRELIN.Configuration.Internal
{
	internal sealed class ByteArrayLength
	{
		internal static uint Get(byte[] values)
		{
			return (uint)values.Length;
		}
	}
}
