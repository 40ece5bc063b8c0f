/*
 * Selects whether the audio bitrate stays fixed (Constant) or varies (Variable).
 */
namespace ZALRELIN.Configuration.Internal
{
	public enum BitrateMode
	{
		Constant,
		Variable
	}
}
