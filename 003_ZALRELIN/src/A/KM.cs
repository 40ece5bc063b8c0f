/*
 * Holds one category's item count, total size and SD and external SD sizes, plus a flag WL that is
 * true while the figures are unknown. Only the StatNode constructor and the WL setter clear the
 * flag. The empty and count-size constructors leave it true, and QL sets it true again and zeroes
 * every figure.
 */
using ZALRELIN.Device;
using ZALRELIN.Device.Android.Protocols.Packets;
using A;

#pragma warning disable 109, 414

namespace A {
	internal class KM : ITP, RTP {
		private long size;
		private int count;
		private long sdSize;
		private long externalSdSize;
		private bool isUnknown = true;
		public KM() : base() {
			return;
		}

		public KM(StatisticsResponse.StatNode node) : base() {
			this.count = node.length;
			this.size = node.size;
			this.sdSize = node.sdPathSize;
			this.externalSdSize = node.sdextPathSize;
			this.isUnknown = false;
			return;
		}

		public KM(int count, long size) : base() {
			this.count = count;
			this.size = size;
			return;
		}

		public void QL() {
			this.count = 0;
			this.size = 0L;
			this.sdSize = 0L;
			this.externalSdSize = 0L;
			this.isUnknown = true;
			return;
		}

		public long I {
			get {
				return this.size;
			}
			set {
				this.size = value;
			}
		}

		public int Z {
			get {
				return this.count;
			}
			set {
				this.count = value;
			}
		}

		public long DL {
			get {
				return this.sdSize;
			}
			set {
				this.sdSize = value;
			}
		}

		public long LL {
			get {
				return this.externalSdSize;
			}
			set {
				this.externalSdSize = value;
			}
		}

		public bool WL {
			get {
				return this.isUnknown;
			}
			set {
				this.isUnknown = value;
			}
		}
	}
}
