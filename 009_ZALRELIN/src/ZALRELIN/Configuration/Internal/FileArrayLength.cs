/*
 * Returns the number of entries in a FileInfo array as an unsigned integer.
 */
using System.IO;

namespace ZALRELIN.Configuration.Internal
{
	internal sealed class FileArrayLength
	{
		internal static uint Get(FileInfo[] files)
		{
			return (uint)files.Length;
		}
	}
}
