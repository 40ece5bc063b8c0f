/*
 * Lists the parts of a message JM as GM items. Z turns a source path, file name and content type
 * into a new part and adds it. It fills in or rewrites the content type, derives the media type
 * from it, and usually replaces the file name with a GUID-based one that keeps the extension. LL
 * gathers each part's pending download request into one QAN batch, and the sync version comes from
 * the base list's AU.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ZALRELIN.Device;
using ZALRELIN.Device.Android.Protocols.Packets;
using A;

#pragma warning disable 109, 414

namespace A {
	internal class YM : DataItemList<GM, WTP>, QTP, ICollection, IEnumerable, DRN, CIN, HIN, FIN {
		private JM message;
		private EIN syncState;
		public YM(JM message) : base() {
			this.message = message;
			return;
		}

		public WTP Z(string sourcePath, string fileName, string contentType, MediaType mediaType) {
			// A missing content type is guessed from the file name, and a fixed default is used
			// after that.
			if (string.IsNullOrEmpty(contentType)) {
				contentType = YKN.I(fileName);
				if (string.IsNullOrEmpty(contentType)) {
					contentType = IJ.I(8899);
				}
			}
			// The mediaType argument is always replaced by the type derived from the content type.
			mediaType = GKN.Z(contentType);
			if (mediaType == MediaType.Directory) {
				contentType = IJ.I(8948);
			} else {
				if (contentType.IndexOf(IJ.I(8973), StringComparison.OrdinalIgnoreCase) >= 0) {
					contentType = contentType.Replace(IJ.I(8973), IJ.I(8992));
				} else {
					if (contentType.ToLower().Contains(IJ.I(6222))) {
						contentType = contentType.Replace(IJ.I(6222), IJ.I(6194));
					}
				}
			}
			if (A.GJ.I(contentType, IJ.I(7390))) {
				fileName = IJ.I(8642);
			}
			string extension = string.Empty;
			// Content types other than the one named get a generated file name. A GUID without separators
			// keeps names unique while the extension is preserved.
			if (contentType != IJ.I(8604)) {
				// The extension comes from the file name, then from the source path, then from the
				// content type. Only when one of the first two supplies it is the name built
				// through ZJ.I.
				extension = Path.GetExtension(fileName);
				if (string.IsNullOrEmpty(extension)) {
					try {
						extension = Path.GetExtension(sourcePath);
					} catch {
					}
				}
				if (string.IsNullOrEmpty(extension)) {
					extension = YKN.DL(contentType);
					if (!string.IsNullOrEmpty(extension)) {
						Guid guid = Guid.NewGuid();
						fileName = string.Concat(guid.ToString().Replace(IJ.I(9001), string.Empty), IJ.I(2283), extension);
					}
				} else {
					Guid guid = Guid.NewGuid();
					fileName = A.ZJ.I(guid.ToString().Replace(IJ.I(9001), string.Empty), extension);
				}
			}
			GM part = new GM(this.message);
			part.ZL = contentType;
			part.DW = sourcePath;
			part.LW = mediaType;
			part.AL = fileName;
			// An extension from Path.GetExtension keeps its leading dot, unlike in ZM.BL, which
			// strips it.
			part.HL = extension;
			this.Add(part);
			return part;
		}

		public WTP UQ(object id) {
			foreach (WTP item in this) {
				// object.Equals compares against the boxed int id, so a long 5 does not match a
				// part with id 5.
				if (object.Equals(((RJP)item).NL, id)) {
					return item;
				}
			}
			return null;
		}

		public XJN LL(SyncCompletedHandler handler, object state) {
			return this.LL(handler, (SyncItemCompletedHandler)null, state);
		}

		public XJN LL(SyncCompletedHandler handler, SyncItemCompletedHandler itemHandler, object state) {
			QAN batch = new QAN(handler, state);
			foreach (WTP item in this) {
				GM part = (GM)item;
				// GM.JU returns the part's pending download, or null when none is running.
				batch.YV(part.JU(itemHandler, state));
			}
			((YMN)batch).PL();
			return batch;
		}

		public XJN I(SyncCompletedHandler handler, object state) {
			throw new NotSupportedException();
		}

		public JM JU {
			get {
				return this.message;
			}
		}

		public UIN WL {
			get {
				return UIN.Contacts;
			}
		}

		public EIN SyncState {
			get {
				return this.syncState;
			}
			internal set {
				this.syncState = value;
			}
		}

		public KIN DL {
			get {
				return KIN.Attachments;
			}
		}

		void QTP.Clear() {
			base.Clear();
			return;
		}

		bool QTP.UI(WTP item) {
			return base.Remove(item);
		}

		void QTP.RemoveAt(int index) {
			base.RemoveAt(index);
			return;
		}

		WTP QTP.this[int index] {
			get {
				return base[index];
			}
		}

		int HIN.SyncVersion {
			get {
				return base.AU;
			}
		}
	}
}
