using DM = ZALRELIN.Device.Android.Protocols.Packets.IQuerySyncResult;
using BW = ZALRELIN.Device.Connection.AdbCommands;
using VW = ZALRELIN.Device.Connection.PackageComparison;
using HL = ZALRELIN.Device.Connection.PackageCheckException;
using OJ = A.ConnectorUpdateTask;
using System;
using System.Xml;
using Microsoft.Win32;
using ZALRELIN.Device;
using ZALRELIN.Device.Android.Protocols.Packets;

namespace A
{
	class BX : VXP, HIN
	{
		/// <summary>
		/// Sends a get query named by IJ.I(3401) with OnDaemonResponse as the response handler and
		/// returns the client's task as is; no PL is called here.
		/// </summary>
		public XJN I(SyncCompletedHandler completed, object state)
		{
			IQPacket packet = new IQPacket(IQPacketType.get, new IQQuery(IJ.I(3401)));

			DM task = this.device.Client.Query(packet, new IQResponseEventHandler(OnDaemonResponse), completed, state);

			return task;
		}

		#region Handler

		private void OnDaemonResponse(object sender, IQResponseEventArgs e)
		{
			// Only a reply from the helper raises syncVersion, so the fallback below can mark
			// Completed without changing the counter.
			if (e.State == IQResponseType.response)
			{
				DaemonPacket packet = e.GetResponse<DaemonPacket>();

				this.daemon.SetVersion(packet.daemon.versionname, packet.daemon.versioncode);

				this.syncVersion++;

				this.syncState = EIN.Completed;
			}
			else
			{
				string versionName;
				int versionCode;

				// Any state other than response falls back to a package-version lookup on the
				// device; a version found there still counts as Completed, and only a failed
				// lookup sets Failed.
				if (BW.TryGetPackageVersion((YMN)null, ((RUQ)this.device.VW).DB.PY, ConnectorProfile.Current.PackageName, out versionName, out versionCode))
				{
					this.syncState = EIN.Completed;
					this.daemon.SetVersion(versionName, versionCode);
				}
				else
				{
					this.syncState = EIN.Failed;
				}
			}
		}

		#endregion

		#region Members

		private FV device;
		private int syncVersion = 0;
		/// <summary>
		/// Holds the enum's default value until the first OnDaemonResponse assigns Completed or
		/// Failed.
		/// </summary>
		private EIN syncState;
		private bool marked = false;

		private bool enabled = true;
		private ConnectorProfile settings;
		private ApkVersion daemon;
		private PJ backgroundTask;

		public event EventHandler XS;

		private void OnRootGranted(EventArgs e)
		{
			// Copying the event into a local first means a handler removed on another thread
			// between the null check and the call cannot cause a null invocation.
			EventHandler handler = this.XS;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		#endregion

		#region Structor

		public BX(FV device)
		{
			this.enabled = true;
			this.settings = ConnectorProfile.Current;

			this.device = device;

			// daemon is created once here and never reassigned, so Daemon, XL and SQ always have
			// an object to read; SetVersion and CopyFrom fill it later.
			this.daemon = ApkVersion.FromFile(string.Empty);

			// Registered in the constructor, so root confirmations are handled even before any
			// query or install task runs.
			device.Client.Dispatcher.Register(IJ.I(3455), new ZALRELIN.Device.Android.Protocols.PacketReceivedHandler(OnRootConfirmMessage));
		}

		/// <summary>
		/// A null message or body, a missing item, or any type other than ElevationRoot is ignored;
		/// only ElevationRoot raises XS.
		/// </summary>
		private void OnRootConfirmMessage(object sender, XmlElement message)
		{
			if (message == null)
			{
				return;
			}

			MsgResponsePacket packet = new MsgResponsePacket(message, typeof(RootRequestConfirmMsgBody));

			RootRequestConfirmMsgBody body = (RootRequestConfirmMsgBody)packet.Body;

			if (body == null)
			{
				return;
			}

			if (body.item != null)
			{
				ConfirmOnPhoneType type = body.item.type;

				switch (type)
				{
					case ConfirmOnPhoneType.ElevationRoot:
						{
							this.OnRootGranted(EventArgs.Empty);
						}

						break;

					default:
						break;
				}
			}
		}

		#endregion

		public XJN WS(KDN source, LIP options, SyncCompletedHandler completed, object state)
		{
			// WS, QS, BS and the internal JU each pair a builder with PL, so a caller that must
			// attach handlers before start should use the builder instead.
			YMN task = uk(source, options, completed, state);

			bool started = task.PL();

			return task;
		}

		public XJN QS(WIP request, SyncCompletedHandler completed, object state)
		{
			YMN task = JU(request, completed, state);

			bool started = task.PL();

			return task;
		}

		public YMN JU(WIP request, SyncCompletedHandler completed, object state)
		{
			KW task = new KW(((RUQ)this.device.VW).DB.PY, ConnectorProfile.Current.PackageName, request, completed, state);

			return task;
		}

		internal XJN JU(KDN source, LIP options, SyncCompletedHandler completed, object state)
		{
			YMN task = uk(source, options, completed, state);

			bool started = task.PL();

			return task;
		}

		public YMN JU(string path, LIP options, SyncCompletedHandler completed, object state)
		{
			// A null or empty path leaves source null, so uk falls back to the local APK path and
			// then the bundled one.
			KDN source = null;

			if (!string.IsNullOrEmpty(path))
			{
				source = new XDN(path);
			}

			return uk(source, options, completed, state);
		}

		/// <summary>
		/// A null source falls back to the downloaded APK, then the bundled one, and only to files that exist.
		/// With neither, it builds the task from completed and state alone.
		/// </summary>
		public YMN uk(KDN source, LIP options, SyncCompletedHandler completed, object state)
		{
			#region Fixed File Path

			if (source == null)
			{
				if (!string.IsNullOrEmpty(this.settings.LocalApkPath))
				{
					if (System.IO.File.Exists(this.settings.LocalApkPath))
					{
						source = new XDN(this.settings.LocalApkPath);
					}
				}

				if (source == null)
				{
					if (!string.IsNullOrEmpty(this.settings.BundledApkPath))
					{
						if (System.IO.File.Exists(this.settings.BundledApkPath))
						{
							source = new XDN(this.settings.BundledApkPath);
						}
					}
				}
			}

			#endregion

			// Delegate.Combine puts the caller's handler first, so it runs before JU updates
			// daemon; with a null completed the chain is JU alone, and both branches below receive
			// it.
			completed = (SyncCompletedHandler)Delegate.Combine(completed, new SyncCompletedHandler(JU));

			YMN task;
			if (source != null)
			{
				task = BW.CreateInstallTask(((RUQ)this.device.VW).DB.PY, source, DIP.I, options, completed, state);
			}
			else
			{
				// With no APK on disk the task is an OJ update task instead, still carrying the
				// chained completed handler.
				task = this.JU(completed, state);
			}

			#region Update Step

			// The cast requires both the install task and OJ to be KMN, so that OnStepChanged can
			// follow their steps.
			KMN stepTask = (KMN)task;
			stepTask.StepChanged += new IAsyncTaskStepEventHandler(OnStepChanged);

			#endregion

			return task;
		}

		private void OnStepChanged(object sender, NAN e)
		{
			// When a step reaches Installing and a parent task exists, the parent's WB receives
			// the text IJ.I(3414) and IAN.Launching.
			if (e.Value == IAN.Installing)
			{
				if (e.ParentTask != null)
				{
					bool added = e.ParentTask.WB(IJ.I(3414), IAN.Launching);
				}
			}
		}

		internal void JU(object sender, SyncCompletedEventArgs e)
		{
			if (e.Result == PRN.Success)
			{
				// The installed helper app's version is read from the APK the install took.
				ApkVersion installed = ApkVersion.FromFile(this.settings.ApkPath);
				installed.Load();
				// this.daemon stays the same object, so the reference Daemon returned earlier is
				// the one updated; HelperVersion on device.AW then takes the new VersionName.
				this.daemon.CopyFrom(installed);
				this.device.AW.HelperVersion = this.daemon.VersionName;
			}
			else
			{
				if (e != null)
				{
					// A failure is reported through PGW.WL only when ErrorText is set, with the
					// code and text read from the args cast to AsyncTaskCompletedEventArgs.
					if (((AsyncTaskCompletedEventArgs)e).ErrorText != null)
					{
						PGW.WL((YMP)this.device, ((AsyncTaskCompletedEventArgs)e).ErrorCode.ToString(), ((AsyncTaskCompletedEventArgs)e).ErrorText.ToString());
					}
				}
			}
		}

		public XJN BS(SyncCompletedHandler completed, object state)
		{
			OJ task = this.JU(completed, state);

			bool started = task.PL();

			return task;
		}

		public OJ JU(SyncCompletedHandler completed, object state)
		{
			OJ task = new OJ(this, completed, state);

			return task;
		}

		/// <summary>
		/// Starts the background task at most once, and only when the settings value differs from
		/// LJ.DL and the settings allow downloads (OZW.Z.Z.OL: Paths.DownloadProducts, a guess: no
		/// file names this flag; that setting switches downloading on, and the task downloads the
		/// newest helper app).
		/// </summary>
		public void JU()
		{
			if (this.backgroundTask == null)
			{
				if (this.settings.Kind != LJ.DL)
				{
					if (ConfigurationFile.Default.Paths.DownloadProducts)
					{
						this.backgroundTask = new PJ(this.device, null, AJ.I);
						this.backgroundTask.PL();
					}
				}
			}
		}

		public string BQ
		{
			get
			{
				return this.settings.PackageName;
			}
		}

		public string AL
		{
			get
			{
				return this.settings.ApkFileName;
			}
		}

		public bool VS
		{
			get
			{
				// Any result other than NotInstalled counts as present, and any exception also
				// returns true, so a failed check never reports the app as missing.
				try
				{
					VW result = BW.CheckPackage(this.settings.PackageName, ((RUQ)this.device.VW).DB.PY, null);

					return !(result == VW.NotInstalled);
				}
				catch (Exception)
				{
					return true;
				}
			}
		}

		public bool OS(GJN package)
		{
			// Only Same returns true; exceptions from CheckPackage reach the caller, unlike PS,
			// which catches PackageCheckException.
			VW result = BW.CheckPackage(this.settings.PackageName, ((RUQ)this.device.VW).DB.PY, package);

			return result == VW.Same;
		}

		public bool PS(GJN package)
		{
			bool same = false;

			// Compares settings.ApkPath rather than the package name; an HL exception leaves same
			// false, while other exceptions propagate.
			try
			{
				VW result = BW.CheckApk(this.settings.ApkPath, ((RUQ)this.device.VW).DB.PY, package);

				same = result == VW.Same;
			}
			catch (HL)
			{
			}

			return same;
		}

		public XJN OS(SyncCompletedHandler completed, object state)
		{
			// The check runs synchronously before the VJN task exists, so its exceptions reach the
			// caller instead of going through completed.
			VW result = BW.CheckPackage(this.settings.PackageName, ((RUQ)this.device.VW).DB.PY, null);

			XJN task = new VJN(result == VW.Same, string.Empty, completed, state);

			return task;
		}

		public XJN PS(SyncCompletedHandler completed, object state)
		{
			bool same = false;

			try
			{
				VW result = BW.CheckApk(this.settings.ApkPath, ((RUQ)this.device.VW).DB.PY, null);

				same = result == VW.Same;
			}
			catch (HL)
			{
			}

			XJN task = new VJN(same, string.Empty, completed, state);

			return task;
		}

		public FV Device
		{
			get
			{
				return this.device;
			}
		}

		public bool SS
		{
			get
			{
				return this.marked;
			}

			internal set
			{
				this.marked = value;
			}
		}

		public bool IsEnabled
		{
			get
			{
				return this.enabled;
			}
		}

		/// <summary>
		/// Whether the helper app's background update (PJ, which JU() starts once) still runs. The
		/// hub's IsBusy reads it (FV: syncManager.JU, a bool beside BX's JU methods, which C#
		/// cannot hold under one name); a guess from that caller's name: no file shows it.
		/// </summary>
		internal bool IsBusy
		{
			get
			{
				return this.backgroundTask != null && !this.backgroundTask.IsCompleted;
			}
		}

		public EIN SyncState
		{
			get
			{
				return this.syncState;
			}
		}

		public int SyncVersion
		{
			// Counts helper replies only, so it stays unchanged when the fallback lookup or an
			// install sets the version.
			get
			{
				return this.syncVersion;
			}
		}

		public KIN DL
		{
			get
			{
				return KIN.Android;
			}
		}

		public ApkVersion Daemon
		{
			get
			{
				return this.daemon;
			}
		}

		public string XL
		{
			// XL and SQ read through daemon, so they show whatever SetVersion or CopyFrom last
			// stored.
			get
			{
				return this.daemon.VersionName;
			}
		}

		public int SQ
		{
			get
			{
				return this.daemon.VersionCode;
			}
		}
	}
}
