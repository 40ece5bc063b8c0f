/*
 * Four audio sample rates, each numeric value being the rate in hertz.
 */
namespace ZALRELIN.Configuration.Internal
{
	public enum AudioSampleRate
	{
		Hz22050 = 22050,
		Hz32000 = 32000,
		Hz44100 = 44100,
		Hz48000 = 48000
	}
}
