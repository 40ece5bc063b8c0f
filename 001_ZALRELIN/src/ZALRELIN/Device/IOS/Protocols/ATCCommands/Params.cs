/*
 * Empty abstract base limiting which types AirCommand can carry as Params.
 */
namespace ZALRELIN.Device.IOS.Protocols.ATCCommands
{
	internal abstract class Params
	{
	}
}
