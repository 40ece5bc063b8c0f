/*
 * Gives file access on a connected device and defines the item and folder wrappers that use it.
 * WAL reads and writes objects serialized as property-list dictionaries, copies files to and from
 * the device with percent progress, lists directory contents as DAL and LAL entries, and throws
 * NotSupportedException for several operations. Most methods that touch the connection hold
 * Connection.SyncRoot; copy requests become YMN operations queued on the PAN callback manager. The
 * abstract item classes keep their data in QT and send file work to the WAL from EQ. Their LL runs
 * AH inside a SyncItemTask and calls DH once the result is EntryCountDone.
 */
using System;
using System.Collections.Generic;
using System.IO;

using System.Diagnostics;

using System.Drawing;
using FRX = ZALRELIN.Serialization.NSDictionary;
using CRX = ZALRELIN.Serialization.NSPropertyList;
using DMX = ZALRELIN.Serialization.NSPropertyListFormat;


namespace A
{
	internal class WAL : TMP
	{
		/// <summary>
		/// Upper buffer sizes for CopyStream: 64 KB toward the device, 128 KB toward the local
		/// side.
		/// </summary>
		private const int RemoteFileMinSpec = 64 * 1024;
		private const int LocalFileMinSpec = 128 * 1024;


		#region Private Fields (2) 

		private CRL mConnectionInternal;
		private readonly TJN mCallbackManager = new PAN(); 

		#endregion Private Fields 


		#region Constructors (1) 

		public WAL(CRL dev)
		{
			mConnectionInternal = dev;
		}

		#endregion Constructors 


		public void FL()
		{
			mCallbackManager.I();
		}

		#region Internal Properties (2) 

		/// <summary>
		/// One static platform object, shared by every WAL through KL.
		/// </summary>
		private static WAL.DevicePlatform mPlatformInternal = new WAL.DevicePlatform();
		/// <summary>
		/// Each access reads a_ from the CRL passed to the constructor.
		/// </summary>
		private ARL Connection
		{
			get { return mConnectionInternal.a_; }
		}

		private TJN CallbackManager
		{
			get { return mCallbackManager; }
		}

		#endregion Internal Properties 

		#region Public Methods 

		/// <summary>
		/// A null result gives default(T), e.g. 0 for int; any other value is cast and throws if
		/// the type differs.
		/// </summary>
		public T FL<T>(string item)
		{
			object obj = FL(item, typeof(T));
			if (obj != null)
				return (T)obj;
			return default(T);
		}

		/// <summary>
		/// The file is parsed into a dictionary under the lock, and deserialization runs after the
		/// lock is released. When file.I is false, stream keeps the YEL.I value, and null is
		/// returned if that is null.
		/// </summary>
		public object FL(string path, Type type)
		{
			FRX stream = YEL.I;

			lock (Connection.SyncRoot)
			{
				HRL file = Connection.hf(path);
				if (file.I)
				{
					using (Stream file_stream = file.QL())
					{
						stream = FRX.FromStream(file_stream);
					}
				}
			}
			if (stream != null) {

				WMX serializer_min = new WMX();
				return serializer_min.I(stream, type);
			}
			return null;
		}

		/// <summary>
		/// Same read as above, but it fills the existing target instead of creating an object.
		/// </summary>
		public void FL(string path, Type type, object target)
		{
			FRX stream = YEL.I;

			lock (Connection.SyncRoot)
			{
				HRL file = Connection.hf(path);
				if (file.I)
				{
					using (Stream file_stream = file.QL())
					{
						stream = FRX.FromStream(file_stream);
					}
				}
			}
			if (stream != null)
			{
				WMX serializer_min = new WMX();
				serializer_min.I(stream, target, type);
			}
		}

		/// <summary>
		/// Uses the runtime type of value, so a null value throws at GetType.
		/// </summary>
		public bool FL(string path, Object value)
		{
			return ht(path, value.GetType(), value);
		}

		/// <summary>
		/// Serializes before taking the lock so only the write holds it; saves a binary property
		/// list and returns true whenever no exception escapes.
		/// </summary>
		public bool ht(string path, Type type, Object value)
		{
			WMX serializer_min = new WMX();
			FRX stream = new FRX();
			serializer_min.Z(stream, type, value);
			lock (Connection.SyncRoot)
			{
				HRL file = Connection.hf(path);
				using (Stream file_min = file.WL())
				{
					new CRX(stream).Save(file_min, DMX.Binary);
				}
			}
			return true;
		}

		/// <summary>
		/// The operation is queued on the callback manager instead of started directly, and it is
		/// returned whatever QL reports.
		/// </summary>
		public XJN I(string path, KDN source, ZALRELIN.Device.SyncCompletedHandler callback, Object state)
		{
			YMN file = YMN.YV<string, KDN>(UZL.I(1066), new KRN<string, KDN>(CopyToDevice), path, source, callback, state);
			bool started = CallbackManager.QL(file);
			return file;
		}

		/// <summary>
		/// The lock is held for the whole copy, so other SyncRoot users wait until it ends.
		/// </summary>
		private bool CopyToDevice(YMN operation, string path, KDN source)
		{
			lock (Connection.SyncRoot)
			{
				using (Stream srcStream = source.HL(FileOptions.SequentialScan))
				{
					using (Stream desStream = Connection.WL(path))
					{
						return CopyStream(operation, srcStream, desStream, RemoteFileMinSpec);
					}
				}
			}
		}

		/// <summary>
		/// Buffer is min(bufferSize, max(8192, length/4)): a 20000-byte source with the 64 KB cap
		/// gives max(8192, 5000) = 8192; a 1 MB source gives 262144, so 64 KB stays. The source
		/// must support Length.
		/// </summary>
		private bool CopyStream(YMN operation, Stream source, Stream destination, int bufferSize)
		{
			long copy = source.Length;
			long num_file = System.Math.Max(8192L, copy / 4);
			if (bufferSize > num_file)
				bufferSize = (int)num_file;
			byte[] temp = new byte[bufferSize];
			int num_read;
			long num_total = 0;
			int num_percent = 0;
			// ZL is checked before each read, so setting it stops the copy after the current
			// chunk.
			while (!((KMN)operation).ZL && (num_read = source.Read(temp, 0, temp.Length)) > 0)
			{
				destination.Write(temp, 0, num_read);
				num_total += num_read;
				// Integer percent is reported only when it rises, e.g. 10000 of 40000 bytes gives
				// 25.
				int num_current = (int)(num_total * 100 / copy);
				if (num_current > num_percent)
				{
					num_percent = num_current;
					((KMN)operation).IW(num_percent);
				}
			}
			destination.Flush();
			return true;
		}


		public XJN Z(string path, GDN target, ZALRELIN.Device.SyncCompletedHandler callback, object state)
		{
			YMN file = YMN.YV<string, GDN>(UZL.I(1081), new KRN<string, GDN>(CopyFromDevice), path, target, callback, state);
			bool started = CallbackManager.QL(file);
			return file;
		}
		/// <summary>
		/// The local target is opened for sequential access; the copy then runs under the device
		/// lock.
		/// </summary>
		private bool CopyFromDevice(YMN operation, string path, GDN target)
		{
			lock (Connection.SyncRoot)
			{
				using (Stream fs_min = Connection.hc(path))
				using (Stream temp = target.ZL(FileOptions.SequentialScan))
				{
					return CopyStream(operation, fs_min, temp, LocalFileMinSpec);
				}
			}
		}

		public XJN Z(string path, string localPath, ZALRELIN.Device.SyncCompletedHandler callback, object state)
		{
			return Z(path, new HDN(localPath), callback, state);
		}

		/// <summary>
		/// ReadOnlyNoTemp returns the raw device stream, and other modes wrap it through LDN.IW
		/// with options. The stream is returned from inside the lock, so it is used after the lock
		/// is released.
		/// </summary>
		public System.IO.Stream QL(string path, AKN mode, FileOptions options)
		{
			lock (Connection.SyncRoot)
			{
				HRL file = Connection.hf(path);
				if (mode == AKN.ReadOnlyNoTemp)
				{
					return file.QL();
				}
				else
				{
					Stream file_min = file.QL(); return LDN.IW(file_min, options);
				}
			}
		}

		public bool OL(string path)
		{
			lock (Connection.SyncRoot)
			{
				HRL file = Connection.hf(path);
				bool temp = file.I;
				file.DL();
				return temp;
			}
		}
		public bool PL(string path, string target)
		{
			throw new NotSupportedException();
		}
		public XJN SL(string path, string target, bool overwrite, ZALRELIN.Device.SyncCompletedHandler callback, object state)
		{
			throw new NotSupportedException();
		}

		public long JL(string path)
		{
			HRL file = Connection.hf(path);
			return file.Length;
		}

		/// <summary>
		/// Creates the directory only when dir.I is false; any exception is traced and gives false.
		/// </summary>
		public bool AL(string path)
		{
			try
			{
				lock (Connection.SyncRoot)
				{
					TRL dir = Connection.hg(path);
					if (!dir.I)
						dir.WL();
					return true;
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(String.Format("Device.CreateDirectory {0}", ex.Message));
			}
			return false;
		}
		public bool HL(string path, bool value)
		{
			return true;
		}

		public bool XL(string path)
		{
			HRL item = Connection.hf(path);
			return item.I;
		}

		public ZMP IL(string path)
		{
			return new DAL(Connection.hf(path));
		}
		public String NL(string path)
		{
			throw new NotSupportedException();
		}

		public ZMP[] ZL(string path)
		{
			List<DAL> files = new List<DAL>();
			foreach (var file in Connection.he(path, System.IO.SearchOption.TopDirectoryOnly))
			{
				files.Add(new DAL(file));
			}
			return files.ToArray();
		}

		public ZMP[] GL(string path)
		{
			List<LAL> dirs = new List<LAL>();
			foreach (var temp in Connection.QL(path, System.IO.SearchOption.TopDirectoryOnly))
			{
				dirs.Add(new LAL(temp));
			}
			return dirs.ToArray();
		}

		/// <summary>
		/// Top-level directories come first in the result, followed by top-level files.
		/// </summary>
		public ZMP[] YL(string path)
		{
			List<ZMP> objects = new List<ZMP>();
			foreach (var dir in Connection.QL(path, System.IO.SearchOption.TopDirectoryOnly))
			{
				objects.Add(new LAL(dir));
			}
			foreach (var file in Connection.he(path, System.IO.SearchOption.TopDirectoryOnly))
			{
				objects.Add(new DAL(file));
			}
			return objects.ToArray();
		}

		public bool EL(string path)
		{
			throw new NotSupportedException();
		}

		public XJN BL(GDN target, string path, Size size, ZALRELIN.Device.SyncCompletedHandler callback, object state)
		{
			throw new NotSupportedException();
		}
		public XJN VL(string path, string target, ZALRELIN.Device.SyncCompletedHandler callback, VJP format, object state)
		{
			throw new NotSupportedException();
		}

		#endregion Public Methods 


		#region Properties (1) 

		public HMP KL
		{
			get { return mPlatformInternal; }
		}

		#endregion Properties 


		/// <summary>
		/// Joins paths through NKN.Z and uses '/' as the separator.
		/// </summary>
		private class DevicePlatform : HMP
		{
			public DevicePlatform()
			{
			}

			public string I(string directory, string name)
			{
				return NKN.Z(directory, name);
			}

			public char Z
			{
				get { return '/'; }
			}
		}


		#region Internal Classes (2) 

		/// <summary>
		/// File entry: BL is false, VL is empty, and QL and WL both return the creation time.
		/// </summary>
		internal class DAL : ZMP
		{
			#region Constructors (1) 

			private HRL mHostFileSystemInfo;

			public DAL(HRL hostFileSystemInfo)
			{
				this.mHostFileSystemInfo = hostFileSystemInfo;
			}

			#endregion Constructors 

			#region Properties (9) 

			public string Z
			{
				get { return mHostFileSystemInfo.FullName; }
			}

			public GMP LL
			{
				get { return GMP.item; }
			}

			public bool BL
			{
				get { return false; }
			}

			public DateTime QL
			{
				get { return mHostFileSystemInfo.CreationTime; }
			}

			public string VL
			{
				get { return string.Empty; }
			}

			public bool OL
			{
				get { return false; }
			}

			public string I
			{
				get { return mHostFileSystemInfo.Name; }
			}

			public long DL
			{
				get { return mHostFileSystemInfo.Length; }
			}

			public DateTime WL
			{
				get { return mHostFileSystemInfo.CreationTime; }
			}

			#endregion Properties 
		}

		/// <summary>
		/// Directory entry: BL is true, VL returns the full name, and DL is 0.
		/// </summary>
		internal class LAL : ZMP
		{
			#region Constructors (1) 

			private TRL mHostFileSystemInfo;

			public LAL(TRL hostFileSystemInfo)
			{
				this.mHostFileSystemInfo = hostFileSystemInfo;
			}

			#endregion Constructors 

			#region Properties (9) 

			public string Z
			{
				get { return mHostFileSystemInfo.FullName; }
			}

			public GMP LL
			{
				get { return GMP.item; }
			}

			public bool BL
			{
				get { return true; }
			}

			public DateTime QL
			{
				get { return mHostFileSystemInfo.CreationTime; }
			}

			public string VL
			{
				get { return mHostFileSystemInfo.FullName; }
			}

			public bool OL
			{
				get { return false; }
			}

			public string I
			{
				get { return mHostFileSystemInfo.Name; }
			}

			public DateTime WL
			{
				get { return mHostFileSystemInfo.CreationTime; }
			}

			public long DL
			{
				get { return 0; }
			}

			#endregion Properties 
		}

		#endregion Internal Classes 
	}







	internal abstract class QAL<T> : XKQ<T> where T : class,ICloneable,new()
	{
		public QAL()
			: base()
		{
		}

		/// <summary>
		/// Update Item
		/// </summary>

		public XJN LL(ZALRELIN.Device.SyncItemCompletedHandler itemCallback, object state)
		{
			// The task runs AH as its work, calls OnSyncCompleted_Update when done, and carries
			// this item and the item callback.
			SyncItemTask us = new SyncItemTask(new OMN(AH), null, new ZALRELIN.Device.SyncCompletedHandler(OnSyncCompleted_Update), state, itemCallback, this );
			bool start = us.PL();

			return us;
		}

		/// <summary>
		/// Update Item
		/// </summary>
		protected virtual bool AH(YMN operation, Object state)
		{
			// DH runs here only when WY is cr_need_tr, and it may run again on completion; AH
			// always reports true.
			RKQ itemState = this.WY;
			if (itemState == RKQ.cr_need_tr)
			{
				DH();
			}

			return true;
		}

		/// <summary>
		/// DH runs only when the finished task reports EntryCountDone.
		/// </summary>
		void OnSyncCompleted_Update(object sender, ZALRELIN.Device.SyncCompletedEventArgs e)
		{
			if (e.Result == PRN.EntryCountDone)
			{
				DH();
			}
		}
	}

	internal abstract class BAL<T> : QAL<T>, QRN where T : IHL, new()
	{
		private const string ThumbnailDir = "Thumbnails";

		public abstract WAL EQ { get; }

		/// <summary>
		/// Every new item starts with platform WindowsMobile and internal storage.
		/// </summary>
		public BAL() : base()
		{
			((NHL)QT).I = BNP.WindowsMobile;
			((NHL)QT).StoreMedium = QNP.Internal;
		}

		/// <summary>
		/// Derives title, file name, extension without its leading dot, and path from the path;
		/// added and modified times both start at the current time.
		/// </summary>
		public BAL(string path):this()
		{
			if (!String.IsNullOrEmpty(path))
			{
				((NHL)QT).Title = NKN.Z(path);
				((IHL)QT).FileName = NKN.I(path);
				((IHL)QT).Extension = NKN.QL(path).TrimStart('.');
				((IHL)QT).Path = path;
			}
			((NHL)QT).AddedTime = ZZL.I(DateTime.Now);
			((NHL)QT).ModifiedTime = ((NHL)QT).AddedTime;
		}

		/// <summary>
		/// Copies size, media type and extension when EEL.I yields a file; dates are copied only
		/// when they are not DateTime.MinValue.
		/// </summary>
		public virtual void CQ(Object source)
		{
			CXP file = EEL.I(source);
			if (file != null)
			{
				((NHL)QT).Size = ((FXP)file).WW;
				((NHL)QT).MediaType = ((FXP)file).LW;
				((IHL)QT).Extension = file.HL;
				if (DateTime.MinValue != ((FXP)file).QW)
				{
					((NHL)QT).AddedTime = ZZL.I(((FXP)file).QW);
				}
				if (DateTime.MinValue != ((FXP)file).BW)
				{
					((NHL)QT).ModifiedTime = ZZL.I(((FXP)file).BW);
				}
			}
		}
		public Stream YL(AKN mode, FileOptions options)
		{
			return EQ.QL(TL, mode, options);
		}

		public XJN EL(GDN target, ZALRELIN.Device.SyncCompletedHandler callback, Object state)
		{
			return EQ.Z(TL, target, callback, state);
		}

		/// <summary>
		/// Records the source length as the item size before queuing the upload to TL.
		/// </summary>
		public XJN KL(KDN source, ZALRELIN.Device.SyncCompletedHandler callback, Object state)
		{
			((NHL)QT).Size = ((EUX)source).JL;
			return EQ.I(TL, source, callback, state);
		}

		/// <summary>
		/// Copies the thumbnail of this item into the given target.
		/// </summary>

		public XJN FL(GDN target, Size size, ZALRELIN.Device.SyncCompletedHandler callback, Object state)
		{
			// Started directly with PL rather than queued on the device's callback manager.
			YMN ao = YMN.YV<GDN, Size>(
				String.Empty
				, new KRN<GDN, Size>(DeviceRun_GetThumbnail)
				, target
				, size
				, callback
				, state );
			ao.PL();
			return ao;
		}

		/// <summary>
		/// Embedded thumbnail bytes are written first; otherwise the thumbnail at ThumbnailPath is
		/// copied from the device as a nested operation; false when neither exists.
		/// </summary>
		private bool DeviceRun_GetThumbnail(YMN operation, GDN target, Size size)
		{
			Byte[] data = ((IHL)QT).Thumbnail;
			bool copyed = data != null && data.Length > 0;
			if (copyed)
			{
				using( Stream des = target.ZL(FileOptions.SequentialScan))
				{
					des.Write(data, 0, data.Length);
				}
			}
			else if (!String.IsNullOrEmpty(((IHL)QT).ThumbnailPath))
			{
				copyed = operation.NB(EQ.Z(((IHL)QT).ThumbnailPath, target, null, QYL.I));
			}
			return copyed;
		}

		/// <summary>
		/// send thumbnail of MediaItem to device
		/// </summary>

		public XJN UL(KDN source, ZALRELIN.Device.SyncCompletedHandler callback, Object state)
		{
			// A new thumbnail path is made only when none is set; it comes from a new GUID, with
			// the first two characters of the formatted name as a subfolder.
			if (String.IsNullOrEmpty(((IHL)QT).ThumbnailPath))
			{
				string guid_dir;
				Guid g;
				g = Guid.NewGuid();
				guid_dir = HGL.I(g.ToString(UZL.I(1145)), UZL.I(1148));
				string sub_dir = guid_dir.Substring(0, 2);
				((IHL)QT).ThumbnailPath = KEN.DL(UZL.I(1157), sub_dir, guid_dir);
			}
			return EQ.I(((IHL)QT).ThumbnailPath, source, callback, state);
		}

		public ZALRELIN.Device.MediaType LW
		{
			get { return ((NHL)QT).MediaType; }
			set { ((NHL)QT).MediaType = value; }
		}

		public string DW
		{
			get { return ((NHL)QT).Title; }
			set { ((NHL)QT).Title = value; }
		}

		public string AL
		{
			get { return ((IHL)QT).FileName; }
		}

		public string TL
		{
			get { return ((IHL)QT).Path; }
		}

		public string HL
		{
			get { return ((IHL)QT).Extension; }
		}

		public string ZL
		{
			get { return ((IHL)QT).MimeType; }
		}

	

		public QNP JL
		{
			get { return ((NHL)QT).StoreMedium; }
			set { ((NHL)QT).StoreMedium = value; }
		}

		public BNP GL
		{
			get { return ((NHL)QT).I; }
		}

		/// <summary>
		/// Dates pass through ZZL.I when stored and ZZL.Z when read.
		/// </summary>
		public DateTime QW
		{
			get { return ZZL.Z(((NHL)QT).AddedTime); }
			set { ((NHL)QT).AddedTime = ZZL.I(value); }
		}

		public DateTime BW
		{
			get { return ZZL.Z(((NHL)QT).ModifiedTime); }
			set { ((NHL)QT).ModifiedTime = ZZL.I(value); }
		}

		public long WW
		{
			get { return ((NHL)QT).Size; }
		}
	}

	internal abstract class VAL<T> : BAL<T> where T : RHL, new()
	{
		public VAL()
			: base()
		{
		}

		public VAL(string path)
			: base(path)
		{
		}

		/// <summary>
		/// Adds the category when FEL.I yields a source after the base fields are copied.
		/// </summary>
		public override void CQ(Object source)
		{
			base.CQ(source);
			UXP file = FEL.I(source);
			if (file != null)
			{
				((RHL)QT).Category = file.DI;
			}
		}

		public ZALRELIN.Device.MediaCategoryType DI
		{
			get { return ((RHL)QT).Category; }
		}

	}

	internal abstract class OAL<T> : VAL<T> where T : MHL, new()
	{
		public OAL()
			: base()
		{
		}

		public OAL(string path, ZALRELIN.Device.MediaCategoryType category)
			: base(path)
		{
			((RHL)QT).Category = category;
		}

		/// <summary>
		/// Adds duration, artist, album, genre and year when CEL.I yields a source.
		/// </summary>
		public override void CQ(object source)
		{
			base.CQ(source);
			IXVONO file = CEL.I(source);
			if (file != null)
			{
				((MHL)QT).Duration = file.FN;
				((MHL)QT).Artist = ((WNP)file).LI;
				((MHL)QT).Album = ((WNP)file).WI;
				((MHL)QT).Genre = ((WNP)file).QI;
				((MHL)QT).Year = ((WNP)file).BI;
			}
		}

		public object NL
		{
			get { return ((MHL)QT).Id; }
			// Unboxing to Int64 requires a boxed long; a boxed int throws InvalidCastException.
			set { ((MHL)QT).Id = (Int64)value; }
		}

		public double FN
		{
			get { return ((MHL)QT).Duration; }
			set { ((MHL)QT).Duration = value; }
		}

		public string LI
		{
			get { return ((MHL)QT).Artist; }
			set { ((MHL)QT).Artist = value; }
		}

		public string WI
		{
			get { return ((MHL)QT).Album; }
			set { ((MHL)QT).Album = value; }
		}

		public string QI
		{
			get { return ((MHL)QT).Genre; }
			set { ((MHL)QT).Genre = value; }
		}

		public int BI
		{
			get { return ((MHL)QT).Year; }
			set { ((MHL)QT).Year = value; }
		}
	}

	/// <summary>
	/// Device's container
	/// </summary>
	internal abstract class SAL<T> : XKQ<T>
		where T : JHL, new()
	{
		protected abstract WAL EQ { get; }


		#region Constructors (2) 

		public SAL()
			: base()
		{
			((JHL)QT).I = BNP.WindowsMobile;
			((JHL)QT).Category = HNP.Folder;
		}

		public SAL(string title, HNP category)
			: this()
		{
			((JHL)QT).Title = title;
			((JHL)QT).Category = category;
		}

		#endregion 

		/// <summary>
		/// Update Item
		/// </summary>

		public XJN LL(ZALRELIN.Device.SyncItemCompletedHandler itemCallback, Object state)
		{
			SyncItemTask us = new SyncItemTask(new OMN(AH), null, new ZALRELIN.Device.SyncCompletedHandler(OnSyncCompleted_Update), state, itemCallback, this);
			us.PL();

			return us;
		}

		/// <summary>
		/// Update Item
		/// </summary>
		protected virtual bool AH(YMN operation, Object state)
		{
			// Does no work and returns false unless a subclass overrides it.
			return false;
		}

		void OnSyncCompleted_Update(object sender, ZALRELIN.Device.SyncCompletedEventArgs e)
		{
			if (e.Result == PRN.EntryCountDone)
			{
				DH();
			}
		}

		public string DW
		{
			get { return ((JHL)QT).Title; }
			set { ((JHL)QT).Title = value; }
		}

		public HNP DI
		{
			get { return ((JHL)QT).Category; }
		}

		public BNP GL
		{
			get { return ((JHL)QT).I; }
		}
	}

	internal abstract class XAL<T> : XKQ<T>
		where T : AHL, new()
	{
		protected abstract WAL EQ { get; }

		#region Constructors (2) 

		public XAL()
			: base()
		{
			((JHL)QT).I = BNP.WindowsMobile;
		}

		public XAL(string path, HNP category)
			: this()
		{
			((JHL)QT).Title = NKN.Z(path);
			((AHL)QT).Path = path.TrimStart('/');
			((JHL)QT).Category = category;
		}

		#endregion 

		public XJN LL(ZALRELIN.Device.SyncItemCompletedHandler itemCallback, Object state)
		{
			SyncItemTask us = new SyncItemTask(new OMN(AH), null, new ZALRELIN.Device.SyncCompletedHandler(OnSyncCompleted_Update), state, itemCallback, this);
			bool start = us.PL();

			return us;
		}

		/// <summary>
		///  Creates the directory of this item on the device.
		/// </summary>

		protected virtual bool AH(YMN operation, Object state)
		{
			// Creates the item's directory at TL on the device; false when creation threw.
			WAL device = EQ;
			return device.AL(TL);
		}

		void OnSyncCompleted_Update(object sender, ZALRELIN.Device.SyncCompletedEventArgs e)
		{
			if (e.Result == PRN.EntryCountDone)
			{
				DH();
			}
		}

		public string TL
		{
			get { return ((AHL)QT).Path; }
		}

		public string DW
		{
			get { return ((JHL)QT).Title; }
			set { ((JHL)QT).Title = value; }
		}

		public HNP DI
		{
			get { return ((JHL)QT).Category; }
		}

		public BNP GL
		{
			get { return ((JHL)QT).I; }
		}
	}
}
