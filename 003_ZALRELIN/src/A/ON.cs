using TB = AndroidConnection.IAdbConnection;

namespace A
{
	/// <summary>
	/// The hub's join to a device that runs the helper app over adb, written from its caller
	/// (FV's status handler runs it as a step of the adb connection's action): the helper app's port
	/// is forwarded and its connection opened for the device's adb serial, tried five times a
	/// second apart, as the other version's DataConnectTask does; YV is the status it leaves.
	/// </summary>
	internal class ON : YMN
	{
		private FV hub;
		private TB device;
		private YUQ status;

		public ON(FV hub, TB device) : base(null, null)
		{
			this.hub = hub;
			this.device = device;
			status = ((RUQ)device).SQ;
		}

		protected override bool I(object state)
		{
			for (int attempt = 0; attempt < 5 && !ZL; attempt++)
			{
				if (hub.ProtocolManager.ConnectToDevice(this, hub.AW.PY))
				{
					status = YUQ.Connected;
					return true;
				}
				TB(1000);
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
