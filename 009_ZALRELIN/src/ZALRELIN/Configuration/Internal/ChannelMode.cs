/*
 * Audio channel counts, where Single shares value 1 with Mono and Dual shares 2 with Stereo.
 */
namespace ZALRELIN.Configuration.Internal
{
	public enum ChannelMode
	{
		Mono = 1,
		Stereo = 2,
		Single = 1,
		Dual = 2
	}
}
