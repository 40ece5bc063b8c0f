using TB = AndroidConnection.IAdbConnection;

namespace A
{
	/// <summary>
	/// The hub's join to a device reached without adb (a manual connection), written from its
	/// caller (FV's status handler, as a step of the connection's action): the helper app's
	/// connection is opened at the device's address; YV is the status it leaves.
	/// </summary>
	internal class DJ : YMN
	{
		private FV hub;
		private TB device;
		private YUQ status;

		public DJ(FV hub, TB device) : base(null, null)
		{
			this.hub = hub;
			this.device = device;
			status = ((RUQ)device).SQ;
		}

		protected override bool I(object state)
		{
			ZALRELIN.Device.Connection.AndroidDeviceInfo info = ((RUQ)device).DB as ZALRELIN.Device.Connection.AndroidDeviceInfo;
			if (info != null && hub.ProtocolManager.Connect(this, info.IPAddress))
			{
				status = YUQ.Connected;
				return true;
			}
			status = YUQ.Error;
			return false;
		}

		public YUQ YV
		{
			get { return status; }
		}
	}
}
