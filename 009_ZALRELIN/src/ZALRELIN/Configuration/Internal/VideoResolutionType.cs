/*
 * Gives the runtime type handle of the VideoResolution enum.
 */
using System;

namespace ZALRELIN.Configuration.Internal
{
	internal sealed class VideoResolutionType
	{
		internal static RuntimeTypeHandle GetHandle()
		{
			return typeof(ZALRELIN.Configuration.VideoResolution).TypeHandle;
		}
	}
}
