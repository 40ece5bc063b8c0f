/*
 * Creates a new zero-filled byte array of the requested length.
 */
namespace ZALRELIN.Configuration.Internal
{
	internal sealed class ByteArrayFactory
	{
		internal static byte[] Create(int length)
		{
			return new byte[length];
		}
	}
}
