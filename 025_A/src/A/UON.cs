/*
 * Represents one audio file on the phone, copying its name, path, size, date and storage place
 * from a ZMP once at construction. Reads, streams and transfers pass the stored path TL to the GON
 * device. The tag-style properties return empty text or zero and drop whatever is set on them.
 */
using System;
using System.IO;
using System.Drawing;
using ZALRELIN.Device;

using ZALRELIN_Device;
using DevicesUtilities;

namespace A {
	class UON : XKQ<UON.CON>, OAP, IXVONO, UXP, CXP, FXP, IKQ, WRN, WNP, RJP {
		GON device;

		/// <summary>
		/// QT is filled here, and afterwards nothing in this class changes it except the DW setter.
		/// </summary>
		public UON(GON device, ZMP entry) {
			this.device = device;

			this.QT.BL(entry);
		}

		public XJN KL(KDN request, SyncCompletedHandler completed, object state) {
			return this.device.I(this.TL, request, completed, state);
		}

		public XJN EL(GDN request, SyncCompletedHandler completed, object state) {
			return this.device.Z(this.TL, request, completed, state);
		}

		/// <summary>
		/// Answers with a new VJN built from false and the caller's arguments rather than going to
		/// the device.
		/// </summary>
		public XJN FL(GDN request, Size size, SyncCompletedHandler completed, object state) {
			return new VJN(false, completed, state);
		}

		public XJN UL(KDN request, SyncCompletedHandler completed, object state) {
			throw new NotSupportedException();
		}

		// A file on the phone has no item sync (MediaFile, its twin, refuses it the same way).
		XJN WRN.LL(SyncItemCompletedHandler itemCompleted, object state) {
			throw new NotSupportedException();
		}

		public Stream YL(AKN mode, FileOptions options) {
			return this.device.QL(this.TL, mode, options);
		}

		public string DW {
			get {
				return this.QT.ke;
			}
			set {
				this.QT.ke = value;
			}
		}

		public string AL {
			get {
				return this.QT.Z;
			}
		}

		public string HL {
			get {
				return this.QT.DL;
			}
		}

		public string TL {
			get {
				return this.QT.LL;
			}
		}

		public long WW {
			get {
				return this.QT.kf;
			}
		}

		public DateTime QW {
			get {
				return this.QT.kg;
			}
		}

		public DateTime BW {
			get {
				return this.QT.kh;
			}
		}

		public QNP JL {
			get {
				return this.QT.ki;
			}
		}

		public MediaType LW {
			get {
				return this.QT.kj;
			}
		}

		public BNP GL {
			get {
				return BNP.I;
			}
		}

		public MediaCategoryType DI {
			get {
				return MediaCategoryType.Music;
			}
		}

		/// <summary>
		/// Read-only: BL stores 0 and nothing in this class changes it, so this is a boxed 0.
		/// </summary>
		public object NL {
			get {
				return this.QT.I;
			}
		}

		public double FN {
			get {
				return 0;
			}
		}

		public string ZL {
			get {
				return "";
			}
		}

		/// <summary>
		/// The setters here and below discard the value, so a read after a write still gives empty
		/// text or 0.
		/// </summary>
		public string LI {
			get {
				return string.Empty;
			}
			set {}
		}

		public string WI {
			get {
				return string.Empty;
			}
			set {}
		}
		
		public string QI {
			get {
				return string.Empty;
			}
			set {}
		}
		
		public int BI {
			get {
				return 0;
			}
			set {}
		}

		public class CON : NKQ {
			public int I;
			public string ke;
			public string Z;
			public string DL;
			public string LL;
			public long kf;
			public DateTime kg;
			public DateTime kh;
			public QNP ki = QNP.Memory;
			public MediaType kj = MediaType.Audio;

			public CON() {}

			public void BL(ZMP entry) {
				this.I = 0;
				this.ke = Path.GetFileNameWithoutExtension(entry.I);
				this.Z = entry.I;
				this.DL = Path.GetExtension(entry.I).TrimStart('.');
				this.LL = entry.Z;
				this.kf = entry.DL;
				this.kg = entry.QL;
				this.kh = entry.QL;
				this.ki = !entry.Z.Contains("1UW*^$3Q") ? QNP.SDCard : QNP.Memory;
			}
		}
	}
}
