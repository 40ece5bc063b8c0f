/*
 * Video frame heights, each numeric value being the height in pixels.
 */
namespace ZALRELIN.Configuration.Internal
{
	public enum FrameHeight
	{
		P144 = 144,
		P240 = 240,
		P360 = 360,
		P720 = 720
	}
}
