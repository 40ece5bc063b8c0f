/*
 * Generic message pairing a session number and command string with a Params payload.
 */
namespace ZALRELIN.Device.IOS.Protocols.ATCCommands
{
	internal class AirCommand<T> where T : Params
	{
		public int Session;

		public string Command;

		public T Params;
	}
}
