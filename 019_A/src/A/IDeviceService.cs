/*
 * Exposes the device collection and whether the device service is enabled.
 */
namespace A
{
	public interface IDeviceService:XNP
	{
		IDeviceCollection Devices{get;}
		bool IsEnabled{get;}

	}
};
