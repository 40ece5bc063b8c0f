using System.Xml;
using ZALRELIN.Device;
using ZALRELIN.Device.Android.Protocols.Packets;
using A;

#pragma warning disable 109, 414

namespace A {
	internal class EM : NTP, HIN {
		private FV owner;
		private EIN syncState;
		private int syncVersion;
		private KM contacts;
		private KM sms;
		private KM mms;
		private KM messages;
		private KM images;
		private KM audio;
		private KM video;
		private KM applications;
		private KM callLogs;
		private KM events;
		private KM media;
		private KM otherStatistics;
		private KM extraStatistics;
		private const string StatisticsBodyPath = "/msg/body[@ns='statistics']";
		internal EM(FV owner) : base() {
			this.owner = owner;
			this.contacts = new KM();
			this.sms = new KM();
			this.mms = new KM();
			this.messages = new KM();
			this.images = new KM();
			this.video = new KM();
			this.audio = new KM();
			this.applications = new KM();
			this.events = new KM();
			this.callLogs = new KM();
			this.media = new KM();
			this.otherStatistics = new KM();
			this.extraStatistics = new KM();
			owner.Client.Dispatcher.Register(IJ.I(9004), new ZALRELIN.Device.Android.Protocols.PacketReceivedHandler(this.OnStatisticsNotification));
			return;
		}

		private void OnStatisticsNotification(object sender, XmlElement element) {
			if (element == null) {
				return;
			}
			return;
		}

		internal void Reset() {
			// The version is raised here too, not only on a refresh, so a reader holding the old
			// version notices that the counts went back to unknown.
			this.syncVersion++;
			this.syncState = EIN.None;
			this.contacts.QL();
			this.sms.QL();
			this.mms.QL();
			this.messages.QL();
			this.images.QL();
			this.video.QL();
			this.audio.QL();
			this.applications.QL();
			this.events.QL();
			this.callLogs.QL();
			this.media.QL();
			this.otherStatistics.QL();
			this.extraStatistics.QL();
			return;
		}

		public XJN I(SyncCompletedHandler handler, object state) {
			return PR.Z(this.owner.Client, new IQResponseEventHandler(this.OnStatisticsResponse), handler, state);
		}

		private void OnStatisticsResponse(object sender, IQResponseEventArgs e) {
			if (e.State == IQResponseType.response) {
				StatisticsResponse response = e.GetResponse<StatisticsResponse>();
				if (response.deviceinfo != null) {
					this.contacts = new KM(response.deviceinfo.contact);
					this.sms = new KM(response.deviceinfo.sms);
					this.mms = new KM(response.deviceinfo.mms);
					// The messages and media records keep the same objects and are summed, not
					// rebuilt. With 10 SMS of 2000 bytes and 3 MMS of 50000 bytes, messages holds
					// 13 items and 52000 bytes, and WL false marks the sum as known.
					this.messages.Z = this.sms.Z + this.mms.Z;
					this.messages.I = this.sms.I + this.mms.I;
					this.messages.WL = false;
					this.images = new KM(response.deviceinfo.image);
					this.video = new KM(response.deviceinfo.video);
					this.audio = new KM(response.deviceinfo.audio);
					this.applications = new KM(response.deviceinfo.allinstalledappinfo);
					this.events = new KM(response.deviceinfo.events);
					this.callLogs = new KM(response.deviceinfo.calllog);
					// Audio and video are added the same way: 4 audio files and 2 videos give 6
					// media items.
					this.media.Z = this.audio.Z + this.video.Z;
					this.media.I = this.audio.I + this.video.I;
				}
				// The version is raised even when the reply carries no deviceinfo, so it moves
				// although the records stay as they were.
				this.syncVersion++;
				this.syncState = EIN.Completed;
			} else {
				// On failure the records and the version keep their previous values.
				this.syncState = EIN.Error;
			}
			return;
		}

		public EIN SyncState {
			get {
				return this.syncState;
			}
		}

		public int SyncVersion {
			get {
				return this.syncVersion;
			}
		}

		public KIN DL {
			get {
				return KIN.Android;
			}
		}

		public ITP EJ {
			get {
				return this.contacts;
			}
		}

		public ITP KJ {
			get {
				return this.sms;
			}
		}

		public ITP FJ {
			get {
				return this.mms;
			}
		}

		public ITP JU {
			get {
				return this.messages;
			}
		}

		public ITP CJ {
			get {
				return this.applications;
			}
		}

		public ITP UJ {
			get {
				return this.images;
			}
		}

		public ITP HI {
			get {
				return this.audio;
			}
		}

		public ITP DA {
			get {
				return this.video;
			}
		}

		public ITP LA {
			get {
				return this.callLogs;
			}
		}

		public ITP KQ {
			get {
				return this.events;
			}
		}

		public ITP DX {
			get {
				return this.otherStatistics;
			}
		}

		public ITP KS {
			get {
				return this.media;
			}
		}

		public ITP WA {
			get {
				return this.extraStatistics;
			}
		}
	}
}
