/*
 * Loads a phone's picture folders into albums and message records into groups. LPN.I sets
 * syncState to Running and hands Load to a YMN task. Under a lock, Load clears the album list,
 * opens a transfer handle on the GON device, walks folders depth-first through JU, closes the
 * handle and bumps syncVersion whatever the outcome. WPN holds the BPN albums and merges every
 * camera-category folder into one album, and each album's VPN numbers its PPN photos from a
 * private counter. APN builds EPN groups from one QON query by grouping records on CM, and HPN
 * reloads a single group's GPN records; both report progress as 50 plus a share of the records
 * handled.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using ZALRELIN.Device;
using System.Diagnostics;

using ZALRELIN_Device;
using DevicesUtilities;

namespace A {
	class LPN : XAP, BJP, DRN, CIN, HIN, FIN, PNP, XNP {
		/// <summary>
		/// JU lowercases a file's extension before an exact comparison against these entries, so an
		/// entry can only match if it is written in lower case.
		/// </summary>
		static string[] extensions;
		EIN syncState;
		/// <summary>
		/// Incremented once at the end of every Load, whether the load completed or failed.
		/// </summary>
		int syncVersion;

		WPN albums;
		GON device;

		public LPN(GON device) {
			this.device = device;

			this.albums = new WPN(this);
			this.syncState = EIN.None;
		}

		static LPN() {
			extensions = new string[] {
				"1UW*^$3Q", "1UW*^$42", "1UW*^$49", "1UW*^$4,",
				"1UW*^$47", "1UW*^$46", "1UW*^$4;", "1UW*^$4F",
				"1UW*^$4=",
			};
		}

		public XJN I(SyncCompletedHandler completed, object state) {
			return this.I(50, null, completed, state);
		}

		// FIN and DRN name the load LL; this list's load is I, and it reports no single items.
		XJN FIN.LL(SyncCompletedHandler completed, object state) {
			return this.I(completed, state);
		}

		XJN DRN.LL(SyncCompletedHandler completed, SyncItemCompletedHandler itemCompleted, object state) {
			return this.I(completed, state);
		}

		/// <summary>
		/// Running is set before the YMN task around Load is created and PL is called on it; the
		/// task is returned to the caller.
		/// </summary>
		public XJN I(int progress, VJP options, SyncCompletedHandler completed, object state) {
			this.syncState = EIN.Running;

			YMN task = new YMN(new OMN(this.Load), null, completed, state);
			task.PL();

			return task;
		}

		/// <summary>
		/// The lock keeps two loads from clearing and filling the same album list at once. Clearing
		/// first means a reload rebuilds the albums, and with them the photo numbering, from
		/// scratch. A zero handle or any exception marks Failed, and an exception's message and
		/// stack trace go to Trace. The result is true only when the state ended as Completed.
		/// </summary>
		bool Load(YMN task, object state) {
			lock (this) {
				string rootPath = "1UW*^$4!";
				this.albums.ListClear();

				IntPtr handle = this.device.PrepareForTransfer();
				try {
					if (handle != IntPtr.Zero) {
						this.JU(rootPath, handle);
						this.syncState = EIN.Completed;
					} else {
						this.syncState = EIN.Failed;
					}
				}
				catch (Exception ex) {
					this.syncState = EIN.Failed;
					Trace.WriteLine(ex.Message);
					Trace.WriteLine(ex.StackTrace);
				}
				finally {
					// Runs even when PrepareForTransfer returned zero, and also after an exception
					// thrown from JU.
					this.device.CloseTransfer(handle);
				}
				this.syncVersion++;
			}

			return this.syncState == EIN.Completed;
		}

		/// <summary>
		/// A recursive walk: each entry with BL set gets an album and its qualifying files become
		/// photos; only then is that entry's own Z path walked, so a parent folder's album is
		/// filled before any subfolder's.
		/// </summary>
		internal void JU(string path, IntPtr handle) {
			ZMP[] folders = this.device.GL(path, handle);

			foreach (ZMP folder in folders) {
				if (folder.BL) {
					string folderPath = folder.Z;
					HNP category = this.GetCategory(folderPath);

					RAP album;
					string albumPath;
					string[] parts;

					// Every camera folder feeds one shared album: the first Camera album in the
					// list is reused, and one is made only when none exists. Its path is trimmed:
					// a folder path that splits on backslashes into a, b, c and d keeps a, b and
					// c, joined with @ after the constant prefix. A path with three parts or fewer
					// is kept as it is.
					if (category == HNP.Camera) {
						album = this.albums.JU();

						if (album == null) {
							albumPath = folderPath;
							parts = albumPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
							if (parts.Length > 3) {
								albumPath = "1UW*^$49@" + string.Join("@", parts, 0, 3);
							}

							album = this.albums.JU(Path.GetFileName(albumPath), albumPath, category);
						}
					} else {
						// Other folders get one album per path, because WPN.JU reuses an album
						// whose TL equals the folder's Z ignoring case.
						album = this.albums.JU(folder, category);
					}

					ZMP[] files = this.device.ZL(folderPath, handle);

					foreach (ZMP file in files) {
						if (!file.BL) {
							// A file qualifies when bit 0 of its LL value is set, its DL is above
							// zero and its name passes the extension check. An LL of 3 gives 3 & 1
							// = 1 and passes; an LL of 2 gives 0 and is skipped.
							if (((int)file.LL & 1) == 1 && file.DL > 0) {
								if (JU(file.I)) {
									Trace.WriteLine("1UW*^$4Y@" + file.Z);
									// The photo joins the album's VPN, which gives it the next
									// number from that album's counter.
									NAP photo = (album as BPN).IG.JU(file, this.device);
									photo.DH();
								}
							}
						}
					}

					// Albums holding at least one photo get DH and empty ones get KG. This runs
					// after each folder, so for the shared camera album the count covers every
					// camera folder read so far, and a later empty camera folder still sees the
					// earlier photos.
					if (album.IG.Count > 0) {
						album.DH();
					} else {
						album.KG();
					}

					this.JU(folder.Z, handle);
				}
			}
		}

		/// <summary>
		/// Path.GetExtension keeps the dot, so the dot is trimmed before lowercasing: a name ending
		/// in .ABC is compared as abc. Array.Exists stops at the first equal entry.
		/// </summary>
		internal static bool JU(string fileName) {
			string extension = Path.GetExtension(fileName).TrimStart('.').ToLower();
			return Array.Exists(LPN.extensions, delegate(string candidate) { return string.Compare(candidate, extension) == 0; });
		}

		/// <summary>
		/// The suffix test runs first, so a path ending with the library suffix is Library even if
		/// it also contains a camera marker. Either marker anywhere in the path makes it Camera,
		/// and every other path is Folder.
		/// </summary>
		HNP GetCategory(string path) {
			if (path.EndsWith("1UW*^$4R")) {
				return HNP.Library;
			} else {
				string marker = "1UW*^$4b";
				if (path.Contains(marker)) {
					return HNP.Camera;
				}

				marker = "1UW*^$4m";
				if (path.Contains(marker)) {
					return HNP.Camera;
				}

				return HNP.Folder;
			}
		}

		public MAP HZ {
			get {
				return this.albums;
			}
		}

		/// <summary>
		/// Sums IG.Count over every album in the list, so the result is the photo total across all
		/// albums; each album is taken as a BPN.
		/// </summary>
		public int QR {
			get {
				int count = 0;
				foreach (RAP item in this.albums) {
					BPN album = item as BPN;
					count += album.IG.Count;
				}

				return count;
			}
		}

		public GON EQ {
			get {
				return this.device;
			}
		}

		public UIN WL {
			get {
				return UIN.I;
			}
		}

		public KIN DL {
			get {
				return KIN.Task;
			}
		}

		public string[] JW {
			get {
				return LPN.extensions;
			}
		}

		/// <summary>
		/// Returns null; LR below does the same.
		/// </summary>
		public JXP AW {
			get {
				return null;
			}
		}

		public NNP TW {
			get {
				return NNP.PhotoSync;
			}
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

		public HJP LR {
			get {
				return null;
			}
		}
	}

	/// <summary>
	/// The owner is used only by RG, which reads the device through it to build the default camera
	/// album's path.
	/// </summary>
	class WPN : DataItemList<BPN, RAP>, MAP {
		LPN owner;

		public WPN(LPN owner) {
			this.owner = owner;
		}

		/// <summary>
		/// Looks up by folder path first, so walking the same folder twice yields the same album.
		/// </summary>
		public RAP JU(ZMP folder, HNP category) {
			RAP album = this.UQ(folder.Z);
			if (album == null) {
				album = new BPN(folder, category);
				this.Add(album);
			}

			return album;
		}

		/// <summary>
		/// Always adds a new album, with no check for one already at that path.
		/// </summary>
		public RAP JU(string title, string path, HNP category) {
			RAP album = new BPN(title, path, category);
			this.Add(album);

			return album;
		}

		// MAP.Z adds an album by its path, as the album loader does (name from the path).
		RAP MAP.Z(string path, HNP category) {
			return this.JU(Path.GetFileName(path), path, category);
		}

		/// <summary>
		/// Returns the first album in list order whose category is Camera, or null when there is
		/// none.
		/// </summary>
		public BPN JU() {
			foreach (RAP item in this) {
				BPN album = item as BPN;
				if (album.Category == HNP.Camera) {
					return album;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the camera album that JU finds, and creates, adds and calls DH on one only when
		/// none exists. Repeated reads therefore give the same album until the list is cleared. The
		/// new album's path combines a value read from the owner's device with a constant.
		/// </summary>
		public BPN RG {
			get {
				BPN album = this.JU();
				if (album == null) {
					string path = Path.Combine(this.owner.EQ.Device.QW.QA.WL, "JZ!+!+4o");
					album = new BPN("JZ!+!+4u", path, HNP.Camera);
					this.Add(album);
					album.DH();
				}

				return album;
			}
		}

		RAP MAP.RG {
			get {
				return this.RG;
			}
		}

		/// <summary>
		/// string.Compare with ignoreCase true, so paths that differ only in letter case find the
		/// same album.
		/// </summary>
		public RAP UQ(string path) {
			foreach (RAP item in this) {
				BPN album = item as BPN;
				if (string.Compare(album.TL, path, true) == 0) {
					return album;
				}
			}

			return null;
		}

		void MAP.Clear() {
			base.Clear();
		}

		bool MAP.UI(RAP item) {
			return base.Remove(item);
		}

		void MAP.RemoveAt(int index) {
			base.RemoveAt(index);
		}

		RAP MAP.this[int index] {
			get { return base[index]; }
		}
	}

	/// <summary>
	/// One album. QT, a QPN, holds its number, title and path; photos holds its VPN; and status is
	/// set to BNP.I by both constructors.
	/// </summary>
	class BPN : XKQ<BPN.QPN>, RAP, ANP, JNP, RJP, IKQ, WRN, JJP {
		VPN photos;
		HNP category;
		BNP status;

		/// <summary>
		/// BL stores 0 as the number, then the switch replaces it by category: Camera gives 3,
		/// Library gives 4 and any other category gives 0. The other constructor keeps 0.
		/// </summary>
		public BPN(ZMP folder, HNP category) {
			this.QT.BL(0, folder.I, folder.Z);

			this.category = category;
			switch (category) {
			case HNP.Camera:
				this.QT.I = 3;
				break;
			case HNP.Library:
				this.QT.I = 4;
				break;
			default:
				this.QT.I = 0;
				break;
			}

			this.photos = new VPN(this);
			this.status = BNP.I;
		}

		public BPN(string title, string path, HNP category) {
			this.QT.BL(0, title, path);

			this.category = category;
			this.photos = new VPN(this);
			this.status = BNP.I;
		}

		public VPN IG {
			get {
				return this.photos;
			}
		}

		JAP RAP.IG {
			get {
				return this.photos;
			}
		}

		public string Title {
			get {
				return this.QT.kr;
			}
			// Changing the title also rewrites the path as the directory part of the old path,
			// then the constant, then the new title. Setting the same title again changes nothing.
			set {
				if (value != this.QT.kr) {
					this.QT.kr = value;
					this.QT.Z = Path.GetDirectoryName(this.QT.Z) + "1UW*^$4&" + value;
				}
			}
		}

		public string TL {
			get {
				return this.QT.Z;
			}
			set {
				this.QT.Z = value;
			}
		}

		public HNP Category {
			get {
				return this.category;
			}
		}

		public BNP GL {
			get {
				return this.status;
			}
		}

		/// <summary>
		/// int.TryParse reads the value's text, and text that is not a whole number leaves the
		/// number at 0: 7 or "7" store 7, while "x" stores 0.
		/// </summary>
		public object NL {
			get {
				return this.QT.I;
			}
			set {
				if (this.QT != null) {
					int.TryParse(value.ToString(), out this.QT.I);
				}
			}
		}

		public XJN LL(SyncItemCompletedHandler itemCompleted, object state) {
			return null;
		}

		public XJN FL(GDN request, Size size, SyncCompletedHandler completed, object state) {
			return null;
		}

		public class QPN : NKQ {
			public int I;
			public string kr;
			public string Z;

			public QPN() {}

			public void BL(int id, string title, string path) {
				this.I = id;
				this.kr = title;
				this.Z = path;
			}
		}
	}

	/// <summary>
	/// lastId starts at 0 and only grows, so the photos in one list get 1, 2, 3 and so on; clearing
	/// the list does not reset it.
	/// </summary>
	class VPN : DataItemList<PPN, NAP>, JAP {
		BPN album;
		int lastId;

		public VPN (BPN album) {
			this.album = album;
		}

		/// <summary>
		/// object.Equals on boxed values needs the same type as well as the same value. The boxed
		/// int from RJP.NL matches an int 1 but not a long 1.
		/// </summary>
		public NAP UQ(object id) {
			foreach (NAP item in this) {
				RJP entry = item as RJP;
				if (object.Equals(entry.NL, id)) {
					return item;
				}
			}

			return null;
		}

		/// <summary>
		/// Numbers the photo with ++lastId before adding it, so the first photo of an album gets 1.
		/// </summary>
		public NAP JU(ZMP file, GON device) {
			PPN photo = new PPN(this.album, device, file);
			photo.NL = ++this.lastId;
			Add(photo);

			return photo;
		}

		public NAP Z(string path) {
			throw new NotSupportedException();
		}

		public NAP Z(string path, MediaType type, DateTime created, DateTime modified) {
			throw new NotSupportedException();
		}

		void JAP.Clear() {
			base.Clear();
		}

		bool JAP.UI(NAP item) {
			return base.Remove(item);
		}

		void JAP.RemoveAt(int index) {
			base.RemoveAt(index);
		}

		NAP JAP.this[int index] {
			get { return base[index]; }
		}
	}

	/// <summary>
	/// One photo file. QT, an OPN, takes its fields from the ZMP once; reads, streams and transfers
	/// pass TL, the file's Z path, to the device.
	/// </summary>
	class PPN : XKQ<PPN.OPN>, NAP, LNP, UXP, CXP, FXP, IKQ, WRN, RJP {
		RAP album;
		GON device;

		public PPN(RAP album, GON device, ZMP file) {
			this.album = album;
			this.device = device;
			this.QT.BL(file);
		}

		public XJN EL(GDN request, SyncCompletedHandler completed, object state) {
			return this.device.Z(this.TL, request, completed, state);
		}

		public XJN KL(KDN request, SyncCompletedHandler completed, object state) {
			return this.device.I(this.TL, request, completed, state);
		}

		/// <summary>
		/// Answers with a new VJN built from false and the caller's arguments instead of going to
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
		
		public RAP JU {
			get {
				return this.album;
			}
		}

		public string DW {
			get {
				return this.QT.ku;
			}
			set {
				this.QT.ku = value;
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
		
		public string ZL {
			get {
				return "";
			}
		}

		public string TL {
			get {
				return this.QT.LL;
			}
		}

		public long WW {
			get {
				return this.QT.kv;
			}
		}

		public DateTime QW {
			get {
				return this.QT.kw;
			}
		}

		public DateTime BW {
			get {
				return this.QT.kx;
			}
		}

		public QNP JL {
			get {
				return this.QT.ky;
			}
		}

		public BNP GL {
			get {
				return BNP.I;
			}
		}

		public MediaType LW {
			get {
				return this.QT.kz;
			}
		}

		public MediaCategoryType DI {
			get {
				return MediaCategoryType.Photo;
			}
		}

		public int NL {
			get {
				return this.QT.I;
			}
			set {
				this.QT.I = value;
			}
		}

		/// <summary>
		/// This interface view boxes the same int number that VPN.UQ compares.
		/// </summary>
		object RJP.NL {
			get {
				return this.QT.I;
			}
		}

		public double OR {
			get {
				return this.QT.lb;
			}
			set {
				this.QT.lb = value;
			}
		}

		public double PR {
			get {
				return this.QT.la;
			}
			set {
				this.QT.la = value;
			}
		}
		
		public Size UN {
			get {
				return Size.Empty;
			}
		}
		
		public PhotoOrientation VR {
			get {
				return PhotoOrientation.Up;
			}
		}

		public Stream YL(AKN mode, FileOptions options) {
			return this.device.QL(this.TL, mode, options);
		}

		public class OPN : NKQ {
			public int I;
			public string ku;
			public string Z;
			public string DL;
			public string LL;
			public long kv;
			public DateTime kw;
			public DateTime kx;
			public double la;
			public double lb;
			public QNP ky = QNP.Memory;
			public MediaType kz = MediaType.Image;

			public OPN() {}

			public void BL(ZMP file) {
				this.I = 0;
				this.ku = Path.GetFileNameWithoutExtension(file.I);
				this.Z = file.I;
				this.DL = Path.GetExtension(file.I).TrimStart('.');
				this.LL = file.Z;
				this.kv = file.DL;
				this.kw = file.QL;
				this.kx = file.QL;
				this.ky = !file.Z.Contains("1UW*^$3Q") ? QNP.SDCard : QNP.Memory;
			}
		}
	}

	/// <summary>
	/// Groups of message records for one library; Load rebuilds all of them from a single query.
	/// </summary>
	class APN : DataItemList<EPN, FAP>, KAP, DRN, CIN, HIN, FIN {
		KPN library;
		EIN syncState;

		internal APN(KPN library) {
			this.library = library;
		}

		/// <summary>
		/// Both Z overloads add a group without checking for an existing id or name.
		/// </summary>
		public FAP Z(int id, string[] names, DateTime date) {
			EPN group = new EPN(this.library, id, names, date);
			this.Add(group);

			return group;
		}

		public EPN Z(int id, string name) {
			EPN group = new EPN(this.library, id, name);
			this.Add(group);

			return group;
		}

		/// <summary>
		/// Running is set before the YMN task around Load is created and PL is called on it.
		/// </summary>
		public XJN I(SyncCompletedHandler completed, object state) {
			this.syncState = EIN.Running;
			YMN task = new YMN(new OMN(this.Load), null, completed, state);
			task.PL();

			return task;
		}

		// FIN and DRN name the load LL; this list's load is I, and it reports no single items.
		XJN FIN.LL(SyncCompletedHandler completed, object state) {
			return this.I(completed, state);
		}

		XJN DRN.LL(SyncCompletedHandler completed, SyncItemCompletedHandler itemCompleted, object state) {
			return this.I(completed, state);
		}

		/// <summary>
		/// Progress runs in two halves: the query reports through the CVN that wraps task.IW, then
		/// 50 is sent, then each record adds a share of the second half.
		/// </summary>
		bool Load(YMN task, object state) { // parse query from db
			base.ListClear();

			QON query = new QON(this.library, LTP.SMS);
			try {
				( query as LON).DL = new CVN(task.IW);

				// Reads every folder of the store; the query's own progress stays in the first
				// half.
				List < GPN > items = query.DL(0, 50);
				(task as KMN).IW(50);

				int index = 1;
				int total = items.Count;

				Dictionary<string, EPN> groups = new Dictionary<string, EPN>();
				int lastProgress = 0;

				foreach (GPN item in items) {
					EPN group;
					// Records with no CM share group 0, which is found in the list or made on
					// demand. Other records are grouped by exact CM through the local dictionary.
					// A new group takes index, the 1-based position of its first record: with
					// records 1 and 2 unnamed and record 3 named x, group x gets number 3. Since
					// index starts at 1, no named group gets 0.
					if(String.IsNullOrEmpty(item.CM)) {
						group = this.UQ(0);
						if (group == null) {
							group = this.Z(0, string.Empty);
							group.DH();
						}
					} else if (!groups.TryGetValue(item.CM, out group)) {
						group = new EPN(this.library, index, item.CM);
						base.ListAdd(group);

						group.DH();

						groups.Add(item.CM, group);
					}

					group.IG.JU(item);

					// Integer division: with 4 records this gives 62, 75, 87 and 100. With 200
					// records the first two both give 50, and the repeated value is not sent
					// again.
					int progress = 50 + index * 50 / total;
					if (progress != lastProgress) {
						(task as KMN).IW(progress);
						lastProgress = progress;
					}

					index++;
				}

				// IG is sorted oldest first by WJ, so the last record holds the latest WJ, and its
				// DJ becomes the group's IJ. QT.Z gets the record count and QT.DL the count of
				// records whose PJ is false: 5 records with 2 flagged give 5 and 3.
				foreach (EPN entry in this) {
					entry.IG.JU();
					entry.QT.Z = entry.IG.Count;
					entry.GG();

					int count = 0;
					foreach (GPN child in entry.IG) {
						if (!child.PJ) {
							count++;
						}
					}

					entry.QT.DL = count;

					if (entry.IG.Count > 0) {
						GPN last = entry.IG[entry.IG.Count - 1] as GPN;
						entry.WJ = last.WJ;
						entry.IJ = last.DJ;
					}

					// Each group's record list is marked Completed here, because this load filled
					// it rather than the list's own load.
					entry.IG.SyncState = EIN.Completed;
					entry.YG();

					entry.DH();
				}

				// Sorts the groups newest first by WJ through JPN.
				this.SortByDate();
				this.syncState = EIN.Completed;
			} catch {
				this.syncState = EIN.Failed;
			} finally {
				query.Dispose();
			}

			return this.syncState == EIN.Completed;
		}

		void SortByDate() {
			base.ListSort(new JPN());
		}

		FAP KAP.UQ(int id) {
			return this.UQ(id);
		}

		FAP KAP.Z(int id) {
			return this.Z(id, string.Empty);
		}

		/// <summary>
		/// A linear scan by NL; the first match wins.
		/// </summary>
		public EPN UQ(int id) {
			foreach (FAP item in this) {
				EPN group = item as EPN;
				if (group.NL == id) {
					return group;
				}
			}

			return null;
		}

		FAP KAP.UQ(string[] names) {
			return this.UQ(names);
		}

		public EPN UQ(string[] names) {
			foreach (FAP item in this) {
				EPN group = item as EPN;
				if (EKN.I(group.MJ, names)) {
					return group;
				}
			}

			return null;
		}
		
		public UIN WL {
			get {
				return UIN.I;
			}
		}

		public EIN SyncState {
			get {
				return this.syncState;
			}
		}

		public KIN DL {
			get {
				return KIN.Task;
			}
		}

		void KAP.Clear() {
			base.Clear();
		}

		bool KAP.UI(FAP item) {
			return base.Remove(item);
		}

		void KAP.RemoveAt(int index) {
			base.RemoveAt(index);
		}

		FAP KAP.this[int index] {
			get { return base[index]; }
		}

		int HIN.SyncVersion {
			get {
				return base.AU;
			}
		}

		/// <summary>
		/// Compares y to x, which gives descending order with the latest WJ first.
		/// </summary>
		public class JPN : IComparer <EPN> {
			public int Compare(EPN x, EPN y) {
				return y.WJ.CompareTo(x.WJ);
			}
		}
	}

	/// <summary>
	/// Records of one group. Load goes to AU for the default group, which takes every record, and
	/// to TU for other groups, which filter by name.
	/// </summary>
	class HPN : DataItemList<GPN, DTP>, EAP, DRN, CIN, HIN, FIN {
		EPN group;
		EIN syncState;

		internal HPN(EPN group) {
			this.group = group;
		}

		DTP EAP.Z(LTP kind, string name, string location) {
			return this.Z(kind, name, location);
		}

		/// <summary>
		/// New records start with the current time and Draft; JU then overwrites both from the
		/// source record.
		/// </summary>
		public GPN Z(LTP kind, string name, string location) {
			GPN item = new GPN(this.group);
			item.LJ = kind;
			item.CM = name;
			item.DJ = location;
			item.WJ = DateTime.Now;
			item.QJ = VTP.Draft;

			this.Add(item);
			return item;
		}

		/// <summary>
		/// Copies a query record into this group: kind, name and location go through Z, then PJ, QJ
		/// derived from BZ by GPN.JU, and WJ are copied, and the group's number is stored in QT.ll.
		/// </summary>
		internal GPN JU(GPN source) {
			GPN item = this.Z(source.LJ, source.CM, source.DJ);
			item.PJ = source.PJ;
			item.QJ = GPN.JU(source.BZ);
			item.WJ = source.WJ;
			item.QT.ll = this.group.NL;
			item.DH();

			return item;
		}

		internal void JU() {
			base.ListSort(new TPN());
		}

		public DTP UQ(int id) {
			foreach (DTP entry in this) {
				GPN item = entry as GPN;
				if (item.NL == id) {
					return item;
				}
			}

			return null;
		}

		DTP EAP.UQ(int id) {
			return this.UQ(id);
		}

		public XJN I(SyncCompletedHandler completed, object state) {
			this.syncState = EIN.Running;
			YMN task = new YMN(new OMN(this.Load), null, completed, state);
			task.PL();

			return task;
		}

		bool Load(YMN task, object state) {
			if (this.group.IsDefault) {
				return this.AU(task, state);
			} else {
				return this.TU(task, state); 
			}
		}

		/// <summary>
		/// Copies every record the query returns into this list, with the same second-half progress
		/// as APN.Load: 4 records give 62, 75, 87 and 100.
		/// </summary>
		internal bool AU(YMN task, object state) {
			base.ListClear();

			QON query = null;
			try {
				query = new QON(this.group.Owner, LTP.SMS);
				(query as LON).DL = new CVN(task.IW);
				// The query keeps one list: the texts (progress from 0 over 25) and then the MMS
				// (from 25 over 50) both fill it.
				List<GPN> firstPage = query.DL(0, 25);
				query.DL(LTP.MMS);
				List<GPN> items = query.DL(25, 50);

				(task as KMN).IW(50);

				int index = 1;
				int total = items.Count;
				int lastProgress = 0;

				foreach (GPN source in items) {
					GPN item = this.JU(source);

					int progress = 50 + index * 50 / total;
					if (progress != lastProgress) {
						(task as KMN).IW(progress);
						lastProgress = progress;
					}

					index++;
				}

				this.syncState = EIN.Completed;
			}
			catch {
				this.syncState = EIN.Failed;
			} finally {
				if (query != null) {
					query.Dispose();
				}
			}

			return this.syncState == EIN.Completed;
		}

		/// <summary>
		/// Runs the same two-pass query but keeps only this group's records. Unnamed records are
		/// kept only when the group's number is 0, and named ones when CM equals the group's CM
		/// ignoring case under the current culture. APN.Load keys groups by exact name, so here
		/// names that differ only in case land in one group. Progress still counts every record,
		/// kept or not.
		/// </summary>
		internal bool TU(YMN task, object state) {
			base.ListClear();

			QON query = null;
			try {
				query = new QON(this.group.Owner, LTP.SMS);
				(query as LON).DL = new CVN(task.IW);
				List<GPN> firstPage = query.DL(0, 25);
				query.DL(LTP.MMS);
				List<GPN> items = query.DL(25, 50);

				(task as KMN).IW(50);

				int index = 1;
				int total = items.Count;
				int lastProgress = 0;

				foreach (GPN source in items) {
					if(String.IsNullOrEmpty(source.CM)) {
						if(this.group.NL == 0) {
							GPN item = this.JU(source);
						}
					} else if (string.Equals(source.CM, this.group.CM, StringComparison.CurrentCultureIgnoreCase)) {
						this.JU(source);
					}

					int progress = 50 + index * 50 / total;
					if (progress != lastProgress) {
						(task as KMN).IW(progress);
						lastProgress = progress;
					}

					index++;
				}

				// Recomputes the group's totals from this list: QT.Z is the record count, and
				// QT.DL restarts at 0 before counting.
				this.group.GG();
				this.group.QT.Z = base.Count;
				this.group.QT.DL = 0;

				foreach (GPN item in this) {
					if (!item.PJ) {
						// Counts the items whose PJ flag is not set, afresh on each reload.
						this.group.QT.DL++;
					}
				}

				this.group.YG();
				this.group.DH();

				this.syncState = EIN.Completed;
			}
			catch {
				this.syncState = EIN.Failed;
			} finally {
				if (query != null) {
					query.Dispose();
				}
			}

			return this.syncState == EIN.Completed;
		}

		public XJN LL(SyncCompletedHandler completed, object state) {
			return null;
		}

		public XJN LL(SyncCompletedHandler completed, SyncItemCompletedHandler itemCompleted, object state) {
			return null;
		}

		public UIN WL {
			get {
				return UIN.I;
			}
		}

		public EIN SyncState {
			get {
				return this.syncState;
			}
			// APN.Load sets this to Completed after filling the list itself.
			internal set {
				this.syncState = value;
			}
		}

		public KIN DL {
			get {
				return KIN.Task;
			}
		}

		void EAP.Clear() {
			base.Clear();
		}

		bool EAP.UI(DTP item) {
			return base.Remove(item);
		}

		void EAP.RemoveAt(int index) {
			base.RemoveAt(index);
		}

		DTP EAP.this[int index] {
			get { return base[index]; }
		}

		int HIN.SyncVersion {
			get {
				return base.AU;
			}
		}

		/// <summary>
		/// Ascending by WJ, so the oldest record comes first.
		/// </summary>
		public class TPN : IComparer <GPN> {
			public int Compare(GPN x, GPN y) {
				return x.WJ.CompareTo(y.WJ);
			}
		}
	}
}
