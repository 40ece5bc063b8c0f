/*
 * Opens the house-arrest service as an AFC file service scoped to one application. After the base
 * start succeeds, Start sends a VendContainer command with the bundle id and succeeds only if the
 * reply's Status equals Success, ignoring case; otherwise it logs the reply's Error text. A failed
 * send or receive returns false without logging.
 */
using System;
using A;
using ZALRELIN.Common;
using ZALRELIN.Serialization;
using ZALRELIN.Device.IOS.Protocols;

namespace ZALRELIN.Device.IOS.Protocols {
	public class HouseArrestService : AFCFileService {
		public HouseArrestService(AMDevice device, string appId) : base(device, FileRelayService.ServiceName_HouseArrest) {
			this.appId = appId;
		}

		/// <summary>
		/// 启动服务，额外操作包括发送BundleId参数，以及检测服务状态
		/// </summary>
		protected override bool Start(Session session, bool sendEscrowBag) {
			if (base.Start(session, sendEscrowBag)) {
				NSDictionary req = new NSDictionary();
				req.Add("Command", "VendContainer");
				req.Add("BundleId", appId);

				NSPropertyList responseStatus;
				if (SendBinaryPacket(req) && ReceiveBinaryPacket(out responseStatus)) {
					string status = responseStatus.ContentDict.TryGetValue("Status", string.Empty);
					bool succeed = string.Equals(status, "Success", StringComparison.OrdinalIgnoreCase);
					if (!succeed) {
						JKN.I(string.Format("连接HouseArrest应用，{0}", responseStatus.ContentDict.TryGetValue("Error", string.Empty)), MKN.Error);
					}
					return succeed;
				}
			}
			return false;
		}

		private string appId;
	}
}
