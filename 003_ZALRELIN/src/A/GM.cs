/*
 * Represents one part of a message JM, with its fields kept in the ZM record reached through QT. A
 * part read from the phone is filled by ZM.BL(part). For upload, ZM.BL(action, index) builds the
 * phone's part record back and writes the generated data path into the record. KL starts a
 * download of the part by id and keeps the request in download until OnDownloadCompleted clears
 * it; LL and JU hand out that pending request. YL opens a stream only for the original of a
 * non-text part.
 */
using XM = A.SmsManager;
using BW = ZALRELIN.Device.Connection.AdbCommands;
using System;
using System.Drawing;
using System.IO;
using ZALRELIN.Device;
using ZALRELIN.Device.Android.Protocols.Packets;
using A;

#pragma warning disable 109, 414

namespace A {
	internal class GM : XKQ<GM.ZM>, WTP, QRN, CXP, FXP, IKQ, WRN, RJP {
		private JM message;
		private XJN download;
		public GM(JM message) : base() {
			this.message = message;
			return;
		}

		public GM(JM message, SmsResponse.part part) : base() {
			this.message = message;
			this.QT.BL(part);
			return;
		}

		public Image TJ(Size size) {
			return null;
		}

		public Stream YL(AKN kind, FileOptions options) {
			if (this.LW == MediaType.Text) {
				return null;
			}
			if (kind == AKN.Original) {
				return ZALRELIN.Device.Android.Protocols.AsyncTask.SyncStream.Create(this.message.JU.Manager.Device.Client, this.NL);
			}
			return null;
		}

		public XJN EL(GDN target, SyncCompletedHandler handler, object state) {
			return this.message.JU.Manager.Device.JW.Z(this.TL, target, handler, state);
		}

		public XJN KL(KDN target, SyncCompletedHandler handler, object state) {
			// qv stays 0 in a new ZM, so a part that was not read from the phone fails here
			// instead of being downloaded.
			if (this.NL <= 0) {
				throw new InvalidOperationException(IJ.I(8675));
			}
			if (this.LW == MediaType.Text) {
				return null;
			}
			SyncCompletedHandler completed = new SyncCompletedHandler(this.OnDownloadCompleted);
			// Delegate.Combine puts OnDownloadCompleted first, so download is already null when
			// the caller's handler runs; with a null handler only the internal one is kept.
			completed = (SyncCompletedHandler)Delegate.Combine(completed, handler);
			XJN request = this.message.JU.Manager.Device.JW.FL(target, this.NL, completed, state);
			this.download = request;
			return request;
		}

		public XJN FL(GDN target, Size size, SyncCompletedHandler handler, object state) {
			throw new NotSupportedException();
		}

		public XJN UL(KDN target, SyncCompletedHandler handler, object state) {
			throw new NotSupportedException();
		}

		public XJN LL(SyncItemCompletedHandler handler, object state) {
			return this.download;
		}

		public XJN JU(SyncItemCompletedHandler handler, object state) {
			return this.download;
		}

		private void OnDownloadCompleted(object sender, SyncCompletedEventArgs e) {
			this.download = null;
			return;
		}

		public virtual void CQ(object source) {
			// A null source passes the cast and changes nothing, while a source of another type
			// throws InvalidCastException.
			WTP item = (WTP)source;
			if (item != null) {
				this.QT.qy = ((FXP)item).WW;
				this.QT.qw = ((FXP)item).QW;
				this.QT.qx = ((FXP)item).BW;
			}
			return;
		}

		public int NL {
			get {
				return this.QT.qv;
			}
			set {
				this.QT.qv = value;
			}
		}

		object RJP.NL {
			get {
				return this.QT.qv;
			}
		}

		public string ZL {
			get {
				return this.QT.LL;
			}
			set {
				this.QT.LL = value;
			}
		}

		public string DataPath {
			get {
				return this.QT.I;
			}
		}

		public string AL {
			get {
				return this.QT.DL;
			}
			set {
				this.QT.DL = value;
			}
		}

		public string TL {
			get {
				return this.QT.I;
			}
			set {
				this.QT.I = value;
			}
		}

		public string HL {
			get {
				return this.QT.Z;
			}
			set {
				this.QT.Z = value;
			}
		}

		public QNP JL {
			get {
				return QNP.Pictures;
			}
		}

		public BNP GL {
			get {
				return BNP.Android;
			}
		}

		public string DW {
			get {
				return this.QT.WL;
			}
			set {
				this.QT.WL = value;
			}
		}

		public MediaType LW {
			get {
				return this.QT.qz;
			}
			set {
				this.QT.qz = value;
			}
		}

		public long WW {
			get {
				return this.QT.qy;
			}
			internal set {
				this.QT.qy = value;
			}
		}

		public DateTime QW {
			get {
				return this.message.WJ;
			}
		}

		public DateTime BW {
			get {
				return this.message.WJ;
			}
		}

		public class ZM : NKQ {
			public string I;
			public string DL;
			public string LL;
			public string WL;
			public string Z;
			public int qv;
			public DateTime qw;
			public DateTime qx;
			public long qy;
			public MediaType qz;
			public ZM() : base() {
				this.I = string.Empty;
				this.DL = string.Empty;
				this.LL = string.Empty;
				this.WL = string.Empty;
				return;
			}

			public void BL(SmsResponse.part part) {
				this.qv = part.id;
				this.I = part.data;
				this.LL = part.ct;
				this.WL = part.text;
				this.qz = GKN.Z(part.ct);
				// The display name falls back to the content location when the phone sends no
				// name.
				this.DL = (string.IsNullOrEmpty(part.name) ? part.cl : part.name);
				this.LL = part.ct;
				try {
					// Path.GetExtension can throw on characters that are invalid in a path; the
					// empty catch then leaves Z unset.
					string extension = Path.GetExtension(this.DL);
					if (string.IsNullOrEmpty(extension)) {
						extension = YKN.DL(this.LL);
						if (!string.IsNullOrEmpty(extension)) {
							this.DL = string.Concat(this.DL, IJ.I(2283), extension);
						}
					}
					if (!string.IsNullOrEmpty(extension)) {
						// Z keeps the extension without its dot, so .png becomes png.
						this.Z = extension.TrimStart('.');
					}
				} catch {
				}
			}

			public SmsResponse.part BL(RKQ action, int index) {
				SmsResponse.part part = new SmsResponse.part();
				part.id = this.qv;
				// Other actions, such as Deleted, send only the id.
				if (action == RKQ.Added || action == RKQ.Modified) {
					if (this.qz != MediaType.Text && !string.IsNullOrEmpty(this.DL)) {
						part.cid = string.Concat(IJ.I(8752), Path.GetFileNameWithoutExtension(this.DL), IJ.I(8755));
						part.cl = this.DL;
						part.name = this.DL;
						// Random.Next excludes its upper bound, so the number lies between 10000
						// and 999999998; the generator is seeded from a new GUID's hash.
						part.data = IJ.I(8758) + new Random(Guid.NewGuid().GetHashCode()).Next(10000, 999999999) + IJ.I(8875) + this.DL;
					} else {
						part.cid = string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, IJ.I(8878), index);
						part.cl = string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, IJ.I(8558), index);
						part.name = part.cl;
						part.data = string.Empty;
						part.text = this.WL;
					}
					// Writing the generated path back makes DataPath and TL return what was sent.
					this.I = part.data;
					part.ct = this.LL;
				}
				return part;
			}
		}
	}
}
