/*
 * Manages one Android device reached over an adb connection. FV builds the connection manager,
 * sync manager and device information when it is constructed, and creates every other service the
 * first time its property is read, so disposal skips any service that was never created. When the
 * connection reports a Removed action, FV runs one of two operations on that action's task and
 * copies the result back. UV lists the application folders: its rebuild runs PO, which waits for
 * the application list and keeps configured apps in config order, and VO fills each DO's BO folder
 * list from the DCIM and Videos roots. XO copies a source stream to a device path.
 */
#define TRACE

using UR = ZALRELIN.Device.Android.Connection;
using TB = AndroidConnection.IAdbConnection;
using PM = A.DeviceConnectionManager;
using FM = A.FileManager;
using OM = A.ScreenCaptureHelper;
using XM = A.SmsManager;
using BW = ZALRELIN.Device.Connection.AdbCommands;
using QN = ZALRELIN.Device.Android.Protocols.AsyncTask.SyncStream;
using QI = ZALRELIN.Device.Android.ImageDataSource;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using ZALRELIN.Device;
using ZALRELIN.Device.Android;
using ZALRELIN.Device.Android.Protocols.Packets;

namespace A
{
	/// <summary>
	/// Each part is exposed twice: as a public typed property and as an explicit YMP member
	/// returning an interface type. Most explicit members delegate to the public property, so lazy
	/// creation happens in one place.
	/// </summary>
	internal class FV : YMP, IDisposable, EMP, QIP
	{
		private TB device;
		private BX syncManager;
		private OX deviceInfo;
		private PM connection;
		private QI contactService;
		private KN messageService;
		private PN callLogService;
		private GP mediaService;
		private XM bookmarkService;
		private AX fileSystem;
		private IO applicationService;
		private JP calendarService;
		private CO settingsService;
		private FM storageService;
		private EM noteService;
		private NX backupService;
		private bool isStarted;
		private GX toolService;
		private CV appFolderService;
		
		/// <summary>
		/// The data hub of one Android device, over its adb connection: the helper app's connection
		/// manager, the sync manager (which registers its handler on the connection manager's
		/// dispatcher) and the device information are made at once, the other services when first read;
		/// the hub joins the device as a step of the connection's action FUQ.Removed (019's engine hands
		/// it the action's task).
		/// </summary>
		public FV (TB device)
		{
			this.device = device;
			connection = new PM (device);
			// The sync manager takes this FV, so it is created after the connection manager it
			// works with.
			syncManager = new BX (this);
			// Device information takes the connection manager, so connection must already exist at
			// this point.
			deviceInfo = new OX (device, connection);
			((RUQ)device).GQ += new WDB (OnConnectionStateChanged);
		}
		
		/// <summary>
		/// Calls Dispose(false), which releases nothing; services and the connection manager are
		/// released only through Dispose().
		/// </summary>
		~FV ()
		{
			Dispose (false);
		}
		
		public void Dispose ()
		{
			Dispose (true);
			// After an explicit dispose the finalizer has nothing left to do, so it is suppressed.
			GC.SuppressFinalize (this);
		}
		
		/// <summary>
		/// When called with true, the services, the socket connection and the client context are released.
		/// </summary>
		/// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
		protected void Dispose(bool disposing)
		{
			if (disposing) {
				// Services are reset before the connection manager is disposed. The fields are not
				// set back to null, so a later property read returns the same reset object.
				ReleaseServices ();
				connection.Dispose ();
			}
		}
		
		/// <summary>
		/// Keeps the inherited reference-based hash code.
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}

		/// <summary>
		/// Only Removed transitions are handled. The operation chosen depends on device.UsesAdb, and
		/// its result replaces the state in args.
		/// </summary>
		private void OnConnectionStateChanged (object sender, QDB args)
		{
			if (args.Action == FUQ.Removed) {
				if (device.UsesAdb) {
					HandleStateWithAgent (sender, args);
				} else {
					HandleStateWithoutAgent (sender, args);
				}
			}
		}
		
		/// <summary>
		/// ON is run through the task's NB and its YV is stored in args.Result. Only then is the
		/// sync manager's JU called.
		/// </summary>
		private void HandleStateWithAgent (object sender, QDB args)
		{
			ON operation = new ON (this, device);
			args.Task.NB (operation, null, default(IAN), 1d);
			args.Result = operation.YV;
			
			syncManager.JU ();
		}
		
		/// <summary>
		/// Same as the agent path, but runs DJ and makes no sync manager call.
		/// </summary>
		private void HandleStateWithoutAgent (object sender, QDB args)
		{
			DJ operation = new DJ (this, device);
			bool completed = args.Task.NB (operation, null, default(IAN), 1d);
			args.Result = operation.YV;
		}
		
		private void OnStatusChanged(object sender, EventArgs e)
		{
		}
		
		private void OnBatteryChanged(object sender, EventArgs e)
		{
			// Same call as GW.
			connection.Z ();
		}
		
		private void OnRefreshRequested(object sender, EventArgs e)
		{
			XJN operation = ((RUQ)device).LW (null, null);
		}
		
		private void OnTimerElapsed(object sender, EventArgs e)
		{
			// Runs the same check that ScheduleConnectionCheck schedules.
			CheckConnection (sender);
		}
		
		private void ReleaseServices ()
		{
			if (deviceInfo != null) {
				deviceInfo.JU ();
			}
			
			if (contactService != null) {
				// The photo service's release JU() is ImageDataSource.Reset.
				contactService.Reset ();
			}
			
			if (messageService != null) {
				messageService.Clear ();
			}
			if (callLogService != null) {
				callLogService.JU ();
			}
			if (mediaService != null) {
				mediaService.uf ();
			}
			if (bookmarkService != null) {
				bookmarkService.Reset ();
			}
			if (applicationService != null) {
				applicationService.ResetAppList ();
			}
			if (calendarService != null) {
				calendarService.JU ();
			}
			if (settingsService != null) {
				settingsService.JU ();
			}
			if (storageService != null) {
				storageService.Reset ();
			}
			if (noteService != null) {
				noteService.Reset ();
			}
		}

		/// <summary>
		/// UL is raised before isStarted is set, so a handler reading WL during UL still sees
		/// false. Once the method returns, isStarted is true, so the result is true in every case.
		/// </summary>
		public bool I ()
		{
			if (! isStarted) {
				OnStarted (EventArgs.Empty);
				isStarted = true;
			}
			
			return isStarted;
		}
		
		/// <summary>
		/// Clears isStarted before raising DW, so WL is already false inside DW handlers. Returns
		/// null whatever the arguments are.
		/// </summary>
		public XJN Z(bool force, SyncCompletedHandler completed, object state)
		{
			if (isStarted) {
				isStarted = false;
				OnStopped(EventArgs.Empty);
			}
			return null;
		}
		
		/// <summary>
		/// Unlike Z, raises DW before clearing isStarted, so handlers still see WL true. Returns
		/// whether a running session was stopped.
		/// </summary>
		public bool DL ()
		{
			if (isStarted) {
				OnStopped (EventArgs.Empty);
				isStarted = false;
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// A running session stops once the device reports VQ false. While VQ holds and device.UsesAdb is
		/// true, a sync is triggered and any failure is ignored.
		/// </summary>
		private void CheckConnection(object state)
		{
			if (isStarted) {
				if (((RUQ)device).VQ) {
					if (device.UsesAdb) {
						try {
							// Goes through LW, so the sync manager is created if needed. Because
							// the exception is swallowed, the session stays started.
							XJN res = LW.OS(null, null);
						} catch (Exception) {
						}
					}
				} else {
					// The device no longer reports VQ, so the session is stopped and DW is raised.
					bool stopped = DL ();
				}
			}
		}
		
		public XJN ScheduleConnectionCheck(SyncCompletedHandler completed, object state)
		{
			// Any state other than DeviceConnected throws before anything is scheduled.
			if (((RUQ)device).SQ != YUQ.DeviceConnected) throw new InvalidOperationException (IJ.I (1));
			
			// CheckConnection is handed to PR.LL as the callback, with a null state.
			XJN operation = PR.LL (CheckConnection, null, completed, state);
			return operation;
		}
		
		public bool LL {
			get {
				bool hasStorage = false;
				
				if (QW.SDCardStorage != null) {
					hasStorage = QW.SDCardStorage.I > 0L;
				}
				
				// The null test is on storageService.UsbStorage but the value is read through QW, which
				// creates storageService when it is null. This line throws if storageService has
				// not been created before.
				if (! hasStorage && storageService.UsbStorage != null) {
					hasStorage = QW.UsbStorage.I > 0L;
				}
				
				return hasStorage;
			}
		}
		
		public bool WL {
			get { return isStarted; }
		}
		
		/// <summary>
		/// Returns null for devices without adb. Capture exceptions are swallowed and also give
		/// null; otherwise the image is rotated according to the model string.
		/// </summary>
		public Bitmap QL ()
		{
			if (! device.UsesAdb) return null;
			
			OM res = new OM (deviceInfo.PY);
			Bitmap img = null;
			try {
				img = res.Capture ();
			} catch {
			}
			if (img != null) {
				// Lowercasing the model makes every model test case-insensitive. A match on the
				// first test turns the image 90 degrees and returns at once, skipping all later
				// tests.
				string model = deviceInfo.Model.ToLower ();
				if (model.Contains (IJ.I (64))) {
					img.RotateFlip (RotateFlipType.Rotate90FlipNone);
					return img;
				}
				// These models are turned 180 degrees and still go through the landscape check
				// below.
				if (model.Contains (IJ.I (73)) || model.Contains (IJ.I (82))) {
					img.RotateFlip (RotateFlipType.Rotate180FlipNone);
				}
				// A landscape or square image is turned to portrait: 270 degrees for one model, 90
				// for all others. For example, a 1920x1080 capture becomes 1080x1920.
				if (img.Width >= img.Height) {
					if (model.Contains (IJ.I (93))) {
						img.RotateFlip (RotateFlipType.Rotate270FlipNone);
					} else {
						img.RotateFlip (RotateFlipType.Rotate90FlipNone);
					}
				}
			}
			return img;
		}
		
		/// <summary>
		/// Notify battery event.
		/// </summary>
		internal void GW()
		{
			connection.Z ();
		}

		RUQ YMP.VW {
			get { return device; }
		}
		
		public TB VW {
			get { return device; }
		}
		
		public OX AW {
			get { return deviceInfo; }
		}
		
		OXP YMP.AW {
			get { return deviceInfo; }
		}
		
		public BX LW {
			get {
				// Recreates the sync manager on read if the field is null.
				if (syncManager == null) {
					syncManager = new BX (this);
				}
				
				return syncManager;
			}
		}
		
		VXP YMP.LW {
			get { return LW; }
		}
		
		/// <summary>
		/// MTP is reported only for USB2 connections with an MTP device present. Screenshot support
		/// follows device.UsesAdb.
		/// </summary>
		public KMP PL {
			get {
				KMP features = KMP.Standard;
				if (((RUQ)device).NQ == GUQ.USB2) {
					DPB aa = MJ.I (((RUQ)device).DB);
					GOB mtpDevice = aa.FY.JL;
					if (mtpDevice != null) {
						features |= KMP.Mtp;
					}
				}
				if (device.UsesAdb) {
					features |= KMP.Screenshot;
				}
				return features;
			}
		}
		
		public PM ProtocolManager {
			get { return connection; }
		}
		
		public UR Client {
			get { return connection.Connection; }
		}
		internal bool IsBusy {
			// Reads the field directly rather than through LW, so it never creates a sync manager.
			get { return syncManager.IsBusy; }
		}
		
		MTP YMP.QW {
			get { return QW; }
		}
		
		/// <summary>
		/// LL and SO.I read storage volumes through this property, so calling either one creates
		/// the storage service.
		/// </summary>
		public FM QW {
			get {
				if (storageService == null) {
					storageService = new FM (this);
				}
				return storageService;
			}
		}
		
		public EM WW {
			get {
				if (noteService == null) {
					noteService = new EM (this);
				}
				
				return noteService;
			}
		}
		NTP YMP.WW {
			get { return WW; }
		}
		
		public AAP NL {
			get {
				if (backupService == null) {
					backupService = new NX (this);
				}
				return backupService;
			}
		}
		
		public AX JW {
			get {
				if (fileSystem == null) {
					fileSystem = new AX (this);
				}
				
				return fileSystem;
			}
		}
		TMP YMP.JW {
			get	{ return JW; }
		}
		
		public ZNP JL {
			get {
				if (applicationService == null) {
					applicationService = new IO (this);
				}
				
				return applicationService;
			}
		}
		
		public GP BW {
			get {
				if (mediaService == null) {
					mediaService = new GP (this);
				}
				
				return mediaService;
			}
		}
		WRP YMP.BW {
			get { return this.BW; }
		}
		
		public ZAP TL {
			get {
				if (bookmarkService == null) {
					bookmarkService = new XM (this);
				}
				return bookmarkService;
			}
		}
		
		public XAP HL {
			get {
				if (contactService == null) {
					contactService = new QI (this);
				}
				return contactService;
			}
		}
		
		public BAP ZL {
			get {
				if (messageService == null) {
					messageService = new KN (this);
				}
				return messageService;
			}
		}
		
		public UJP GL {
			get {
				if (callLogService == null) {
					callLogService = new PN (this);
				}
				
				return callLogService;
			}
		}
		
		public SNP YL {
			get {
				if(toolService == null) {
					toolService = new GX(this);
				}
				
				return toolService;
			}
		}
		
		public SIP EL {
			get {
				if(settingsService == null) {
					settingsService = new CO(this);
				}
				
				return settingsService;
			}
		}

		public YIP KL {
			get {
				if(calendarService == null) {
					calendarService = new JP(this);
				}
				
				return calendarService;
			}
		}

		private void OnStarted(EventArgs e)
		{
			// The delegate is copied to a local before the null test, so an unsubscribe between
			// the test and the call cannot leave a null delegate to invoke.
			EventHandler handler = this.UL;
			if (handler != null) {
				handler(this, e);
			}
		}
		
		private void OnStopped(EventArgs e)
		{
			EventHandler handler = this.DW;
			if (handler != null) {
				handler(this, e);
			}
		}
		
		/// <summary>
		/// Returns the list held by CV, not CV itself. The same UV instance comes back on every
		/// read.
		/// </summary>
		public BIP FL {
			get {
				if (appFolderService == null) {
					appFolderService = new CV (this);
				}
								
				return appFolderService.FL;
			}
		}
		
		public event EventHandler UL;
		
		public event EventHandler DW;
	}

	/// <summary>
	/// Holds one UV, built at construction and tied to the same FV.
	/// </summary>
	internal class CV : QIP
	{
		FV owner;
		UV items;
		
		public CV (FV owner)
		{
			this.owner = owner;
			items = new UV (owner);
		}
		
		public BIP FL {
			get { return items; }
		}
	}

	/// <summary>
	/// Application list of the app folder view. It syncs pull-only, and both push-style LL
	/// overloads throw NotSupportedException.
	/// </summary>
	internal class UV : DataItemList<DO, VIP>, BIP, ICollection, IEnumerable, DRN, CIN, HIN, FIN
	{
		FV owner;
		/// <summary>
		/// Set to Running by I, and set to Completed or Failed by PO through the internal setter.
		/// </summary>
		EIN syncState;

		public UV (FV device)
		{
			owner = device;
		}

		/// <summary>
		/// Clears the list under SyncRoot and marks it Running before the background rebuild
		/// starts, so readers never see stale entries marked current.
		/// </summary>
		public XJN I(SyncCompletedHandler completed, object state)
		{
			lock (SyncRoot) {
				base.ListClear ();
				syncState = EIN.Running;
				// PO is started and returned while SyncRoot is still held. When PO refills the
				// list it takes its own static lock, not SyncRoot.
				return SO.I (owner, this, completed, state);
			}
		}

		/// <summary>
		/// Adds an entry with order 0 directly, without the filtering or sorting that PO applies.
		/// </summary>
		public VIP Z(string id, string name, string path, string version)
		{
			DO item = new DO(this, id, name, path, version, 0);
			base.ListAdd (item);
			return item;
		}
		
		public EIN SyncState {
			get { return syncState; }
			internal set { syncState = value; }
		}
		
		public KIN DL {
			get { return KIN.UpgradeOnly; }
		}
		
		public FV JU {
			get { return owner; }
		}
		
		public XJN LL (SyncCompletedHandler completed, SyncItemCompletedHandler itemCompleted, object state)
		{
			throw new NotSupportedException ();
		}
		
		public UIN WL {
			get { return UIN.Pull; }
		}
		
		public XJN LL(SyncCompletedHandler completed, object state)
		{
			throw new NotSupportedException ();
		}
		
		VIP BIP.this[int index]
		{
			get { return base[index]; }
		}
		
		int HIN.SyncVersion {
			get { return base.AU; }
		}
	}

	/// <summary>
	/// One application entry. Its id, name, path, version and order live in base.QT, and its folder
	/// list is created on the first read of BU.
	/// </summary>
	internal class DO : XKQ<LO>, VIP, IKQ, XJP
	{
		UV owner;
		BO folders;
		internal DO(UV owner, string id, string name, string path, string version, int order)
		{
			this.owner = owner;
			base.QT.Id = id;
			base.QT.Path = path;
			base.QT.Name = name;
			base.QT.Version = version;
			base.QT.Order = order;
		}
		
		public BO BU {
			get {
				if (folders == null) {
					folders = new BO (this);
				}
				
				return folders;
			}
		}
		
		OIP VIP.BU {
			get { return BU; }
		}
		
		public string OL {
			get {
				return base.QT.Id;
			}
		}
		
		public string PL {
			get {
				return base.QT.Name;
			}
		}
		
		public string SL {
			get {
				return base.QT.Path;
			}
		}
		
		public string XL {
			get {
				return base.QT.Version;
			}
		}
		
		public UV JU {
			get { return owner; }
		}
		
		public int NL {
			get { return base.QT.Order; }
		}
		
		/// <summary>
		/// Size is reported as 0 for every entry.
		/// </summary>
		public long IL {
			get { return 0L; }
		}
	}

	/// <summary>
	/// Record behind each DO, filled once in the DO constructor.
	/// </summary>
	internal class LO : NKQ
	{
		public string Id;
		public string Name;
		public string Path;
		public string Version;
		public int Order;
	}

	/// <summary>
	/// One media folder of an application, given as a folder kind plus a relative name. Apart from
	/// opening a stream and building a copy-in operation, its members return empty values or throw
	/// NotSupportedException.
	/// </summary>
	internal class QO : XKQ<QO.WO>, PIP, WRN, CXP, FXP, IKQ, XJP
	{
		BO owner;
		TMP fileSystem;

		internal QO(BO owner, QNP folder, string relativePath)
		{
			this.owner = owner;
			// owner.JU.JU.JU walks from BO to DO to UV to FV, and JW is that FV's file system.
			fileSystem = owner.JU.JU.JU.JW;
			base.QT.RelativePath = relativePath;
			base.QT.Folder = folder;
		}
		
		public TMP EQ {
			get { return fileSystem; }
		}
		
		public QNP JL {
			get {
				return base.QT.Folder;
			}
		}

		public string AL {
			get {
				return String.Empty;
			}
		}
		
		public XJN LL(SyncItemCompletedHandler completed, object state)
		{
			return Synchronize (completed, state);
		}
		
		/// <summary>
		/// Returns null; a single folder has no sync work of its own.
		/// </summary>
		internal XJN Synchronize (SyncItemCompletedHandler completed, object state)
		{
			return null;
		}
		
		public string TL {
			get {
				// The storage root that SO.I picks for the folder kind is combined with the
				// relative name, and then with the application id, using JW.KL.I. This is the same
				// path VO checks for media.
				string v = owner.JU.JU.JU.JW.KL.I (SO.I(owner.JU.JU.JU, base.QT.Folder), base.QT.RelativePath);
				return owner.JU.JU.JU.JW.KL.I (v, owner.JU.OL);
			}
		}
		
		public string HL {
			get {
				return String.Empty;
			}
		}
		
		public string ZL {
			get {
				throw new NotSupportedException();
			}
		}
		
		public BNP GL {
			get {
				throw new NotSupportedException();
			}
		}
		
		public Stream YL (AKN mode, FileOptions options)
		{
			// Opens the device file with a 60-second timeout; a write opens as create.
			return QN.Create(owner.JU.JU.JU.Client, TL, mode == AKN.Write ? FileStreamMode.create : (FileStreamMode)mode, options, 60000, null, null);
		}
		
		public XJN EL (GDN target, SyncCompletedHandler completed, object state)
		{
			throw new NotSupportedException();
		}
	
		public XJN KL (KDN source, SyncCompletedHandler completed, object state)
		{
			// Returns a new XO that copies source to TL. PL is not called here.
			return new XO(owner.JU.JU.JU, source, TL, completed, state);
		}
		
		public XJN FL (GDN target, Size size, SyncCompletedHandler completed, object state)
		{
			throw new NotSupportedException();
		}
		
		public XJN UL (KDN source, SyncCompletedHandler completed, object state)
		{
			throw new NotSupportedException();
		}
		
		public string DW {
			get
			{
				return String.Empty;
			}
			set
			{
				throw new NotSupportedException();
			}
		}
		
		public MediaType LW {
			get { return default(MediaType); }
		}
		
		public long WW {
			get { return 0L; }
		}
		
		public DateTime QW {
			get { throw new NotSupportedException (); }
		}
		
		public DateTime BW {
			get { throw new NotSupportedException (); }
		}
		
		public BO JU {
			get { return owner; }
		}
		
		public int NL {
			get { throw new NotSupportedException (); }
		}
		
		public string VW {
			get { return base.QT.RelativePath; }
		}

		/// <summary>
		/// Record behind each QO: the folder kind and the name under its storage root.
		/// </summary>
		internal class WO : NKQ
		{
			public QNP Folder;
			public string RelativePath;
		}
	}

	/// <summary>
	/// Folder list of one application. VO fills it through I, and LL synchronizes it two-way.
	/// </summary>
	internal class BO : DataItemList<QO, PIP>, OIP, ICollection, IEnumerable, SKQ, HIN, DRN, CIN, FIN
	{
		DO owner;
		EIN syncState;

		public BO(DO app)
		{
			owner = app;
		}

		public PIP Z(QNP folder, string relativePath, long size)
		{
			QO item = new QO(this, folder, relativePath);
			base.ListAdd (item);
			return item;
		}
		
		public XJN HQ(SyncCompletedHandler completed, object state)
		{
			return WR.Z (owner.JU.JU.Client, owner.OL, null, completed, state);
		}
		
		public UIN WL {
			get { return UIN.TwoWay; }
		}
		
		public EIN SyncState {
			get { return syncState; }
			internal set { syncState = value; }
		}
		
		public KIN DL {
			get { return KIN.UpgradeOnly; }
		}
		
		private void OnSyncCompleted(object sender, SyncCompletedEventArgs e)
		{
			// Any result other than Success leaves syncState at Running.
			if (e.Result == PRN.Success) {
				syncState = EIN.Completed;
			}
		}
		
		public XJN LL(SyncCompletedHandler completed, SyncItemCompletedHandler itemCompleted, object state)
		{
			// The state is set to Running while changes are queued. The completion handler sets
			// it to Completed only on success.
			syncState = EIN.Running;
			QAN batch = new QAN(completed, OnSyncCompleted, itemCompleted, state);
			// Only folders returned by GetChanges are added to the batch. The batch is returned
			// whether or not PL reports that it started.
			foreach (QO folder in base.GetChanges())
			{
				batch.YV (folder.Synchronize (itemCompleted, state));
			}
			bool started = batch.PL ();
			return batch;
		}
		
		public XJN LL(SyncCompletedHandler completed, object state)
		{
			// Overload without a per-item handler.
			return LL (completed, null, state);
		}
		
		public DO JU {
			get { return owner; }
		}
		
		public XJN I(SyncCompletedHandler completed, object state)
		{
			// Starts a VO that rebuilds this folder list from the device.
			XJN operation = SO.I (owner, completed, state);
			return operation;
		}
		
		int HIN.SyncVersion {
			get { return base.AU; }
		}
	}

	/// <summary>
	/// Fills one application's folder list in the background.
	/// </summary>
	internal class VO : YMN
	{
		DO app;
		
		public VO(DO app, SyncCompletedHandler completed, object state) : base(completed, state)
		{
			this.app = app;
		}

		protected override bool I(object state)
		{
			this.app.BU.SyncState = EIN.Running;
			
			// Only the DCIM and Videos kinds are probed. Each kind is paired with a relative
			// folder name.
			Dictionary<QNP, string> folders = new Dictionary<QNP, string> ();
			folders.Add (QNP.DCIM, IJ.I (104));
			folders.Add (QNP.Videos, IJ.I (125));
			
			foreach (KeyValuePair<QNP, string> entry in folders)
			{
				// If no candidate storage for the kind qualifies, SO.I returns String.Empty, and
				// the path is built from that empty root.
				string root = SO.I(this.app.JU.JU, entry.Key);
				string path = app.JU.JU.JW.KL.I(app.JU.JU.JW.KL.I(root, entry.Value), this.app.OL);
				
				// A folder is added only when media is found under its path, so missing or empty
				// folders are left out.
				if (ContainsMedia (path)) {
					QO folder = new QO (this.app.BU, entry.Key, entry.Value);
					this.app.BU.Add (folder);
					this.app.BU.AcceptChanges ();
				}
			}
			
			this.app.BU.SyncState = EIN.Completed;
			
			return true;
		}

		/// <summary>
		/// Depth-first search for a file of positive size among entries that pass GJ.I. A listing
		/// failure is traced and counts as no media. For example, path/a/b.jpg with size 1200
		/// returns true as soon as b.jpg is reached.
		/// </summary>
		private bool ContainsMedia(string path)
		{
			bool found = false;
			ZMP[] entries;
			try {
				entries = this.app.JU.JU.JW.YL (path);
			}
			catch (Exception ex) {
				Trace.WriteLine (ZJ.I (IJ.I (154), ex.Message));
				return false;
			}
			
			foreach (ZMP entry in entries)
			{
				bool isSkipped = entry.I.Equals (IJ.I (181), StringComparison.InvariantCultureIgnoreCase);
				
				if (GJ.I (entry.Z, entry.VL)) {
					if (! isSkipped) {
						if (entry.BL) {
							// A false result from a subdirectory lets the loop continue with the
							// next entry.
							found = ContainsMedia (entry.Z);
							if (found) {
								break;
							}
						} else if (entry.DL > 0L) {
							return true;
						}
					}
				}
			}
			return found;
		}
		
	}

	/// <summary>
	/// Builds the UV application list from the device's application list once that list has
	/// finished syncing.
	/// </summary>
	internal class PO : YMN
	{
		FV device;
		UV items;

		public PO(FV device, UV items, SyncCompletedHandler completed, object state) : base(completed, state)
		{
			this.device = device;
			this.items = items;
		}
		
		/// <summary>
		/// Static, so this lock is shared by every PO instance, across all devices.
		/// </summary>
		static object syncLock = new object();
		/// <summary>
		/// Polls every 500 ms until the application list reports Completed, or Failed, which
		/// fails this operation. Nothing bounds the wait, so this never returns if neither arrives.
		/// </summary>
		protected override bool I(object state)
		{
			items.SyncState = EIN.Running;
			bool result = false;
			
			// The APK config is loaded before polling starts, so FindApkConfig can supply sort
			// orders.
			AndroidDevice.ApkDataLoadConfigFile.Instance().Load ();
			while (true) {
				if (((HIN)device.JL.OA).SyncState == EIN.Completed) {
					lock (syncLock) {
						items.ListClear ();
						foreach (ENP app in device.JL.OA)
						{
							int order = 0;
							// Only applications where RQ is false and bit 4 of IQ is clear are
							// kept. They must also be known to the APK data config file, which supplies their sort
							// order.
							if (! app.RQ) {
								if (((int)app.IQ & 4) != 4) {
									if (AndroidDevice.ApkDataLoadConfigFile.Instance ().FindApkConfig (app.BQ, out order) != null) {
										// Each entry is keyed by the application's BQ, which is
										// also the key looked up in the config.
										VIP item = new DO (items, app.BQ, app.VQ, ((CXP)app).AL, app.XL, order);
										items.Add (item);
										((IKQ)item).DH ();
									}
								}
							}
						}
						
						// Sorting runs inside the lock after all entries are added, so the list
						// ends in ascending config order.
						items.ListSort (new OrderComparer());
					}
					items.SyncState = EIN.Completed;
					result = true;
					break;
				}
				
				if (((HIN)device.JL.OA).SyncState == EIN.Failed) {
					items.SyncState = EIN.Failed;
					break;
				}
				
				Thread.Sleep(500);
			}
			
			return result;
		}

		private class OrderComparer : IComparer<DO>
		{
			public int Compare(DO x, DO y)
			{
				// Subtracting gives ascending order: orders 3 and 7 give -4, which puts 3 first.
				return x.NL - y.NL;
			}
		}

	}

	/// <summary>
	/// Static helpers that start the folder and list operations and choose storage roots.
	/// </summary>
	internal class SO
	{
		public static Dictionary<string, QNP> ao = new Dictionary<string, QNP>();

		internal static XJN I (FV device, UV items, SyncCompletedHandler completed, object state)
		{
			PO operation = new PO(device, items, completed, state);
			// PO is started at once and returned whether or not PL reports a start.
			bool started = operation.PL ();
			return operation;
		}

		internal static XJN I(DO app, SyncCompletedHandler completed, object state)
		{
			VO operation = new VO(app, completed, state);
			bool started = operation.PL ();
			return operation;
		}

		/// <summary>
		/// Tries three storage volumes in an order set by the folder kind and returns the WL of the
		/// first one whose Z is above zero. For Videos, if QA has Z 0 and BA has Z 4096, BA's WL is
		/// returned. Any other kind, or no match at all, gives String.Empty.
		/// </summary>
		public static string I(YMP device, QNP folder)
		{
			JTP first = null;
			JTP second = null;
			JTP third = null;
			switch (folder) {
				case QNP.DCIM:
					first = device.QW.NQ;
					second = device.QW.QA;
					third = device.QW.BA;
					break;
				case QNP.Videos:
					first = device.QW.QA;
					second = device.QW.BA;
					third = device.QW.NQ;
					break;
				case QNP.Pictures:
					first = device.QW.BA;
					second = device.QW.QA;
					third = device.QW.NQ;
					break;
			}

			if (first != null) {
				if (first.Z > 0L) {
					return first.WL;
				}
			}
			
			if (second != null) {
				if (second.Z > 0L) {
					return second.WL;
				}
			}
			
			if (third != null) {
				if (third.Z > 0L) {
					return third.WL;
				}
			}
			
			return String.Empty;
		}

		public static XJN I(FV device, KDN source, string targetPath, SyncCompletedHandler completed, object state)
		{
			XO operation = new XO (device, source, targetPath, completed, state);
			return operation;
		}

	}

	/// <summary>
	/// Copies a source stream into a device file in 64 KB blocks, reporting progress and stopping
	/// when base.ZL becomes true.
	/// </summary>
	internal class XO : NI
	{
		KDN source;
		string targetPath;
		
		public XO(FV device, KDN source, string targetPath, SyncCompletedHandler completed, object state) : base(device, completed, state)
		{
			this.source = source;
			this.targetPath = targetPath;
		}

		protected virtual Stream VL()
		{
			// Overridable source opener; the stream is opened for sequential reading.
			return source.HL (FileOptions.SequentialScan);
		}

		protected virtual QN OL(long length)
		{
			// Opens the device file in create mode with a 20000 ms timeout. Overrides receive the
			// source length.
			return QN.Create(lt.Client, targetPath, FileStreamMode.create, FileOptions.SequentialScan, 20000, null, null);
		}

		private void PrepareDevice()
		{
			string command;
			string output = null;
			// Only when JW.XL is false for this fixed path are the two commands sent, in order,
			// through BW.RunCommand. The first command is formatted with the data directory.
			if (!lt.JW.XL(IJ.I (188))) {
				command = string.Format(IJ.I (235), ConfigurationFile.DataDirectory);
				bool installed = BW.RunCommand (null, command, lt.AW.PY, ref output);
				command = IJ.I (316);
				bool started = BW.RunCommand (null, command, lt.AW.PY, ref output);
			}
		}
		
		protected override bool I(object state)
		{
			// For targets without this prefix, the directory is created first whenever JW.XL
			// reports it false.
			if (!targetPath.StartsWith(IJ.I (104)) ) {
				if (!lt.JW.XL(targetPath)){
					bool created = lt.JW.AL(targetPath);
				}
			}
			this.PrepareDevice ();
			base.YV = 1;
			int copied = 0;
			bool result = false;
			if (!base.ZL) {
				try {
					using (Stream stream = this.VL()) {
						if (stream == null) {
							Trace.WriteLine (ZJ.I (IJ.I (395), this.targetPath));
							Trace.Flush ();
							return false;
						}
						long length = stream.Length;
						using (QN target = this.OL(length)) {
							if (target == null) {
								Trace.WriteLine (ZJ.I (IJ.I (446), this.targetPath));
								Trace.Flush ();
								return false;
							}
							int count = 0;
							int bufferSize = 65536;
							int lastPercent = 0;
							byte[] buffer = UJ.I (bufferSize);
							// Percent is measured against this fixed 20 MiB figure, not
							// stream.Length. For example, 10485760 bytes copied gives 50, and IW
							// is called only when the whole percent rises.
							int progressScale = 20971520;
							while (!base.ZL && (count = stream.Read(buffer, 0, (int)DA.I (buffer))) > 0) {
								target.Write(buffer, 0, count);
								copied += count;
								int percent = copied * 100 / progressScale;
								if (percent > lastPercent) {
									if (!base.ZL) {
										base.IW (percent, stream);
									}
									lastPercent = percent;
								}
							}
						}
						// Success needs at least one byte copied and ZL still false, so an empty
						// source gives false.
						if (!base.ZL && copied > 0) {
							result = true;
						}
						// CV runs after the target stream is closed but before the source stream
						// is closed.
						base.CV ();
					}
				} catch (Exception ex) {
					// An exception raised once ZL is true is not recorded. Otherwise the exception
					// and its message are stored and traced.
					if (!base.ZL) {
						base.Error = ex;
						this.WL = ex.Message;
						Trace.WriteLine(ZJ.I (IJ.I (493), this.WL));
					}
				}
			}
			return result;
		}
	}

}
