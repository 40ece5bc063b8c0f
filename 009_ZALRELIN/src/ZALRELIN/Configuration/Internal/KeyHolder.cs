/*
 * Static byte array that ResourceDecoder uses as its fallback DES key.
 */
namespace ZALRELIN.Configuration.Internal
{
	internal sealed class KeyHolder
	{
		internal static byte[] Value;
	}
}
