/*
 * Video resolution choices, either one of three named sizes, Auto, or Keep.
 */
namespace ZALRELIN.Configuration
{
	public enum VideoResolution
	{
		Auto,
		Keep,
		QVGA,
		HVGA,
		WVGA
	}
}
