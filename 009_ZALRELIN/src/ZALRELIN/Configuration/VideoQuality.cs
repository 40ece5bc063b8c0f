/*
 * Three video quality levels, from High to Low.
 */
namespace ZALRELIN.Configuration
{
	public enum VideoQuality
	{
		High,
		Normal,
		Low
	}
}
