/*
 * Its constructor and Initialize do nothing, and GetDeviceStatus always returns null.
 */
using ZALRELIN.Device;

namespace ZALRELIN.XPhone
{
	internal class MTPVersion
	{
		public MTPVersion()
		{
		}

		public void Initialize()
		{
		}

		public IDeviceStatus GetDeviceStatus()
		{
			return null;
		}
	}
}
