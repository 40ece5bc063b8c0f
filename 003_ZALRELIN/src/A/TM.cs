using XM = A.SmsManager;
using UR = ZALRELIN.Device.Android.Connection;
using System;
using ZALRELIN.Device;
using ZALRELIN.Device.Android.Protocols.Packets;
using A;

#pragma warning disable 109, 414

namespace A {
	internal partial class TM : XKQ<TM.AM>, FAP, IKQ, XJP, WRN {
		private XM manager;
		private RM messages;
		private bool isFlagged;
		internal TM(XM manager, SmsThreadResponse.SmsThreadNode node) {
			this.manager = manager;
			this.messages = new RM(this);
			this.QT.BL(node);
			this.JU();
			// Keeps the manager's NextId above phone ids: a node with id 5000 while NextId is 3000
			// moves NextId to 6000, and an id at or below NextId leaves it unchanged.
			if (node.id > manager.NextId) {
				manager.NextId = node.id + 1000;
			}
			return;
		}

		/// <summary>
		/// Builds a local conversation from numbers and time; counts and snippet stay at their
		/// defaults.
		/// </summary>
		internal TM(XM manager, int id, string[] numbers, DateTime time) : base() {
			this.manager = manager;
			this.messages = new RM(this);
			this.QT.I = id;
			this.QT.qs = numbers;
			this.QT.qq = time;
			this.JU();
			return;
		}

		internal TM(XM manager, int id, string address, int count, string snippet, string text, DateTime time) : this(manager, id, address, count, snippet, text, time, false) {
			return;
		}

		/// <summary>
		/// Builds a conversation with one address (numbers separated by semicolons, as the phone
		/// sends them), its message count, snippet, time and read flag. No field of the record
		/// holds the text beside the snippet.
		/// </summary>
		internal TM(XM manager, int id, string address, int count, string snippet, string text, DateTime time, bool read) : base() {
			this.manager = manager;
			this.messages = new RM(this);
			this.QT.I = id;
			// A null or empty address gives no numbers, and two numbers joined by a semicolon give
			// two entries.
			this.QT.qs = string.IsNullOrEmpty(address) ? new string[0] : address.Split(';');
			this.QT.Z = count;
			this.QT.qp = snippet;
			this.QT.qq = time;
			this.QT.qr = read;
			this.JU();
		}

		/// <summary>
		/// Without a phone id (NL 0), nothing is asked of the phone. Unless the conversation is
		/// marked deleted, its summary is rebuilt from the loaded messages and an already completed
		/// VJN is returned. With 3 loaded messages the count becomes 3, and the snippet and time
		/// come from the third, IG[2].
		/// </summary>
		public XJN I(SyncCompletedHandler handler, object state) {
			if (this.NL == 0) {
				if (base.WY != RKQ.Deleted) {
					int count = this.IG.Count;
					if (count > 0) {
						DTP last = this.IG[count - 1];
						this.QT.Z = count;
						this.QT.DL = this.IG.AU;
						this.QT.qp = ((UAP)last).DJ;
						this.QT.qq = ((UAP)last).WJ;
					} else {
						// With no loaded messages, every summary field is cleared, numbers and
						// contacts included.
						this.QT.Z = 0;
						this.QT.DL = 0;
						this.QT.qp = String.Empty;
						this.QT.qq = DateTime.MinValue;
						this.QT.qs = new string[0];
						this.QT.qt = new BTP[0];
					}
				}
				return new VJN(true, handler, state);
			}
			// Otherwise the conversation is read from the phone by its id, and OnReadResponse
			// applies the reply.
			return this.manager.Connection.Query(new IQPacket(IQPacketType.@get, new SmsThreadQuery(MediaAction.@read, this.NL)), new IQResponseEventHandler(this.OnReadResponse), handler, state);
		}

		private void OnReadResponse(object sender, IQResponseEventArgs e) {
			if (e.State == IQResponseType.response) {
				SmsThreadResponse response = e.GetResponse<SmsThreadResponse>();
				// The first returned item replaces the whole record.
				if (response.items != null && response.items.Length > 0) {
					SmsThreadResponse.SmsThreadNode node = response.items[0];
					this.QT.BL(node);
					this.DH();
				} else {
					// An empty reply clears the summary only when the conversation is not marked
					// deleted and no messages are loaded; a failed response changes nothing.
					if (base.WY != RKQ.Deleted) {
						if (this.IG.Count == 0) {
							base.GG();
							this.QT.Z = 0;
							this.QT.DL = 0;
							this.QT.qp = String.Empty;
							this.QT.qq = DateTime.MinValue;
							this.QT.qs = new string[0];
							this.QT.qt = new BTP[0];
							base.YG();
							this.DH();
						}
					}
				}
			}
			return;
		}

		public XJN LL(SyncItemCompletedHandler handler, object state) {
			// The request from JU(handler, state) is handed to manager.Send as returned.
			JN request = this.JU(handler, state);
			this.manager.Send(request);
			return request;
		}

		/// <summary>
		/// Picks the phone request from the pending action. Any action other than add, remove or
		/// update yields no request.
		/// </summary>
		/// <summary>
		/// Fills the conversation's contacts from its numbers: each number with the name of the
		/// phone contact that has it (TP names a call the same way), or no name.
		/// </summary>
		private void JU() {
			// A null number list is treated as empty and gives an empty contacts array.
			string[] numbers = this.QT.qs ?? new string[0];
			BTP[] contacts = new BTP[numbers.Length];
			for (int i = 0; i < numbers.Length; i++) {
				contacts[i].I = numbers[i];
				// Each number is looked up through Device.BW.EJ; without a match the entry keeps
				// only the number.
				RRP contact = this.manager.Device.BW.EJ.WV(numbers[i]);
				if (null != contact) {
					contacts[i].Z = contact.ZV;
				}
			}
			this.QT.qt = contacts;
		}

		public JN JU(SyncItemCompletedHandler handler, object state) {
			RKQ action = base.WY;
			switch (action) {
				case RKQ.Added:
					return this.CreateRequest(MediaAction.@add, new IQResponseEventHandler(this.OnAddResponse), handler, state);
				case RKQ.Deleted:
					// Deleting a conversation that never got a phone id needs no request: it
					// completes locally, reports Success to the handler at once and returns null.
					if (this.NL != 0) {
						return this.CreateRequest(MediaAction.@remove, new IQResponseEventHandler(this.OnRemoveResponse), handler, state);
					}
					this.DH();
					if (handler != null) {
						handler(this, new SyncItemCompletedEventArgs(state, this, PRN.Success, 0, string.Empty, SRN.Delete));
					}
					return null;
				case RKQ.Modified:
					return this.CreateRequest(MediaAction.update, new IQResponseEventHandler(this.OnUpdateResponse), handler, state);
			}
			return null;
		}

		private JN CreateRequest(MediaAction action, IQResponseEventHandler responseHandler, SyncItemCompletedHandler handler, object state) {
			// The packet content depends on the pending action through AM.BL(action): a full
			// record for Added, only the remove state for Deleted and only the read flag for
			// Modified.
			IQPacket packet = new IQPacket(IQPacketType.@set, new SmsThreadUpdateQuery(action, this.QT.BL(base.WY)));
			return new TN(this, packet, responseHandler, handler, state);
		}

		private void OnAddResponse(object sender, IQResponseEventArgs e) {
			if (e.State == IQResponseType.response) {
				SmsThreadResponse response = e.GetResponse<SmsThreadResponse>();
				if (response.items != null && response.items.Length > 0) {
					SmsThreadResponse.SmsThreadNode node = response.items[0];
					base.GG();
					// The id assigned by the phone becomes NL, so later reads, updates and
					// removals address it.
					this.NL = node.id;
					base.YG();
					this.DH();
					return;
				}
			}
			base.GG();
			this.NL = 0;
			base.YG();
			this.DH();
			return;
		}

		private void OnUpdateResponse(object sender, IQResponseEventArgs e) {
			if (e.State == IQResponseType.response) {
				// Unread and total counts are recomputed only once the message list is fully
				// loaded: 5 messages, 2 of them with PJ false, give NJ 2 and XJ 5.
				this.manager.Account.AU();
				if (this.IG.SyncState == EIN.Completed) {
					int unread = 0;
					int total = 0;
					foreach (DTP message in this.IG) {
						total++;
						if (!((UAP)message).PJ) {
							unread++;
						}
					}
					this.NJ = unread;
					this.XJ = total;
					this.DH();
				}
			}
			return;
		}

		private void OnRemoveResponse(object sender, IQResponseEventArgs e) {
			if (e.State == IQResponseType.response) {
				this.manager.Account.AU();
			}
			return;
		}

		public DTP YR(string address, string text, LTP kind, SyncCompletedHandler handler, out XJN request) {
			// An address and a text are both required; otherwise no message is created and request
			// is null.
			if (!string.IsNullOrEmpty(address)) {
				if (!string.IsNullOrEmpty(text)) {
					JM message = this.IG.Z(kind, address, text);
					request = message.BeginSend(this.manager.Connection, handler);
					return message;
				}
			}
			request = null;
			return null;
		}

		internal XM Manager {
			get {
				return this.manager;
			}
		}

		public UR Source {
			get {
				return this.manager.Connection;
			}
		}

		public int NL {
			get {
				return this.QT.I;
			}
			internal set {
				this.QT.I = value;
			}
		}

		public int XJ {
			get {
				return this.QT.Z;
			}
			set {
				this.QT.Z = value;
			}
		}

		public int NJ {
			get {
				return this.QT.DL;
			}
			set {
				this.QT.DL = value;
			}
		}

		public string IJ {
			get {
				return this.QT.qp;
			}
			set {
				this.QT.qp = value;
			}
		}

		public DateTime WJ {
			get {
				return this.QT.qq;
			}
			set {
				this.QT.qq = value;
			}
		}

		public bool RJ {
			get {
				return this.QT.qr;
			}
			set {
				this.QT.qr = value;
			}
		}

		public string[] MJ {
			get {
				return this.QT.qs;
			}
		}

		public string VQ {
			get {
				// Contacts are rebuilt lazily when they are missing or empty.
				if (this.QT.qt == null || this.QT.qt.Length == 0) {
					this.JU();
				}
				if (this.QT.qt != null) {
					if (this.QT.qt.Length > 0) {
						BTP contact = this.QT.qt[0];
						// The first contact's name is shown, or its number when it has no name, so
						// an unknown first number shows the number itself.
						return string.IsNullOrEmpty(contact.Z) ? contact.I : contact.Z;
					}
				}
				return string.Empty;
			}
		}

		public BTP[] JJ {
			get {
				// Runs the same lazy rebuild as VQ before returning the array.
				if (this.QT.qt == null || this.QT.qt.Length == 0) {
					this.JU();
				}
				return this.QT.qt;
			}
			set {
				this.QT.qt = value;
			}
		}

		public RM IG {
			get {
				return this.messages;
			}
		}

		EAP FAP.IG {
			get {
				return this.messages;
			}
		}

		public bool IsFlagged {
			get {
				return this.isFlagged;
			}
		}

		public class AM : NKQ {
			public int I;
			public int Z;
			public int DL;
			public string qp;
			public DateTime qq;
			public bool qr;
			public string[] qs;
			public BTP[] qt;
			public AM() : base() {
				return;
			}

			public void BL(SmsThreadResponse.SmsThreadNode node) {
				this.I = node.id;
				this.Z = node.msgcount;
				this.DL = node.unreadcount;
				this.qp = node.snippet;
				// Any non-zero read value counts as read, and a null number string gives no
				// numbers.
				this.qr = node.read != 0;
				if (node.numbers != null) {
					this.qs = node.numbers.Split(';');
				} else {
					this.qs = new string[0];
				}
				this.qq = ConvertHelper.FromUnixTime((double)node.time);
			}

			public SmsThreadResponse.SmsThreadNode BL(RKQ action) {
				SmsThreadResponse.SmsThreadNode node = new SmsThreadResponse.SmsThreadNode();
				node.id = this.I;
				switch (action) {
					case RKQ.Added:
						node.state = DataUpdateState.Add;
						node.msgcount = this.Z;
						node.unreadcount = this.DL;
						node.snippet = this.qp;
						node.read = this.qr ? 1 : 0;
						if (this.qs != null) {
							node.numbers = string.Join(A.IJ.I(8672), this.qs);
						}
						node.time = ConvertHelper.ToUnixMilliseconds(this.qq);
						break;
					// A removal sends only the id and state, and a modification only the id and
					// read flag; any other action sends just the id.
					case RKQ.Deleted:
						node.state = DataUpdateState.Remove;
						break;
					case RKQ.Modified:
						node.read = this.qr ? 1 : 0;
						break;
				}
				return node;
			}
		}
	}
}
