using System;

namespace ZALRELIN.Device.IOS.Protocols
{
	/// <summary>
	/// The argument of AMDevice.Arrived, raised when the device arrives and when it leaves
	/// (AMDevice.IsArrived tells which). Written from AMDevice, its caller.
	/// </summary>
	public class DeviceArriveEventArgs : EventArgs
	{
		private readonly AMDevice device;

		public DeviceArriveEventArgs(AMDevice device)
		{
			this.device = device;
		}

		public AMDevice Device
		{
			get { return device; }
		}
	}
}
