/*
 * Static MemoryStream that ResourceDecoder returns when no flag applies.
 */
using System.IO;

namespace ZALRELIN.Configuration.Internal
{
	internal sealed class StreamHolder
	{
		internal static MemoryStream Value;
	}
}
