/*
 * Seven bitrate choices, each numeric value being the rate in kilobits per second.
 */
namespace ZALRELIN.Configuration.Internal
{
	public enum AudioBitrate
	{
		Kbps64 = 64,
		Kbps96 = 96,
		Kbps128 = 128,
		Kbps160 = 160,
		Kbps190 = 190,
		Kbps256 = 256,
		Kbps312 = 312
	}
}
