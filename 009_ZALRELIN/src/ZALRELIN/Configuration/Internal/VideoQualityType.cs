/*
 * Gives the runtime type handle of the VideoQuality enum.
 */
using System;

namespace ZALRELIN.Configuration.Internal
{
	internal sealed class VideoQualityType
	{
		internal static RuntimeTypeHandle GetHandle()
		{
			return typeof(ZALRELIN.Configuration.VideoQuality).TypeHandle;
		}
	}
}
