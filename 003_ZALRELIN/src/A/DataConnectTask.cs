/*
 * Tries up to five times to open the data connection to a device, checking ZL between steps so
 * that a stop ends the loop. Each try calls device.Client.I and runs the connector update task,
 * skipping to the next try when NB gives true for it. Otherwise, when the client's VL is set, it
 * runs device.QW.I with a 20000 ms limit and on success sets ConnectState to Connected.
 */
using TB = AndroidConnection.IAdbConnection;
using ZALRELIN.Device;

namespace A
{
	class DataConnectTask : YMN
	{
		private FV device;
		private TB deviceInfo;
		private YUQ connectState;
		#region 构造函数
		public DataConnectTask(FV device, TB info)
		{
			this.device = device;
			deviceInfo = info;
			connectState = info.SQ;
		}
		#endregion
		#region 重写父类方法
		protected override bool I(object state)
		{
            DUQ.I(deviceInfo, (ZALRELIN.Device.Connection.ConnectionDataCollectorKeys)12, "正在建立数据连接");
			int delay = 1000;
			for (int attempt = 0; attempt < 5; attempt++)
			{
				if (ZL)
				{
					break;
				}
				WB("MTP.A0050", (IAN)60);
				if (device.Client.I(this, deviceInfo.DB.PY))
				{
					PGW.Z(device);
					if (ZL)
					{
						break;
					}
					ConnectorUpdateTask updateTask = device.LW.JU((SyncCompletedHandler)null, AJ.I);
					if (NB(updateTask))
					{
						// A true NB result for the update task starts the next try rather than
						// going on to QW.
						continue;
					}
					if (ZL)
					{
						break;
					}
					if (((JR)device.Client.I).VL)
					{
						if (ZL)
						{
							break;
						}
						WB("MTP.B0020", (IAN)100);
						// On success the client's pn is pointed at device.LW.JU before the state
						// is set to Connected.
						if (BB(device.QW.I((SyncCompletedHandler)null, AJ.I), 20000))
						{
							device.Client.pn = new DR(device.LW.JU);
							connectState = YUQ.Connected;
							WB("MTP.B0024", (IAN)200);
							return true;
						}
						device.Client.I.PL();
					}
					else
					{
						PGW.I = (ZALRELIN.Common.DataCollect.DriverConnect.StageCode)11;
					}
				}
				if (ZL)
				{
					break;
				}
				TB(delay);
				// delay is set back to 1000 each time, so every try passes the same value to TB.
				delay = 1000;
			}
			return false;
		}
		#endregion
		#region 属性
		public YUQ ConnectState
		{
			get
			{
				return connectState;
			}
		}
		#endregion
	}
}
