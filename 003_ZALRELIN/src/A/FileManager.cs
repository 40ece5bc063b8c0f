/*
 * Tracks the phone's three storage areas, internal, SD card and USB, for one device. A reply to
 * SyncStorageInfo rebuilds the drives. A pushed storageinfo message body only changes the SD card
 * and USB states and may raise StorageChanged. syncState moves from None to Pending on a request
 * and to Running or Cancelled on the reply. syncVersion rises on each Reset and each successful
 * reply, so callers can see that the data changed.
 */
using UR = ZALRELIN.Device.Android.Connection;
using System.Collections.Generic;
using System.Xml;
using ZALRELIN.Device;
using ZALRELIN.Device.Connection;
using ZALRELIN.Device.Android.Protocols.Packets;

namespace A
{
	/// <summary>
	/// 文件管理
	/// </summary>
	class FileManager : MTP, HIN
	{
		/// <summary>
		/// Starts as "FileManager" and is replaced by LXP.cs(this) after a storage reply that
		/// carries storage info; every text property except InstallTitle passes it to ZJ.I.
		/// </summary>
		internal string textPrefix;
		private FV owner;
		private UR connection;
		private EIN syncState;
		private int syncVersion;
		private StorageDrive internalStorage;		//内置存储
		private StorageDrive sdCardStorage;		//SD卡存储
		private StorageDrive usbStorage;		//USB存储
		/// <summary>
		/// The last SD card state seen by either path; OnMessageBody compares against it to decide
		/// whether to raise StorageChanged.
		/// </summary>
		private ATP sdCardState;		//标识SD的状态
		private const string StorageInfoXPath = "/msg/body[@ns='storageinfo']";

		public FileManager(FV device)
		{
			textPrefix = "FileManager";
			owner = device;
			internalStorage = new StorageDrive();
			sdCardStorage = new StorageDrive();
			usbStorage = new StorageDrive();
			connection = device.Client;
			// Registered in the constructor, so pushed storage messages are handled from the
			// start, before any sync.
			connection.Dispatcher.Register(StorageInfoXPath, new ZALRELIN.Device.Android.Protocols.PacketReceivedHandler(OnMessageBody));
		}

		private void OnMessageBody(object sender, XmlElement body)
		{
			if (body == null)
			{
				return;
			}
			MsgResponsePacket packet = new MsgResponsePacket(body, typeof(StorageInfoMsgBody));
			StorageInfoMsgBody info = packet.Body as StorageInfoMsgBody;
			if (info != null)
			{
				// A mount state not listed and other than 0 keeps the previous state.
				ATP newState = sdCardState;
				MediaMountState mountState = info.media.state;
				switch (mountState)
				{
				case MediaMountState.mounted:
					newState = (ATP)2;
					break;
				case MediaMountState.shared:
					newState = (ATP)3;
					break;
				default:
					if ((int)mountState == 0)
					{
						newState = ATP.Available;
					}
					break;
				}
				// A change is announced only when the state differs and the card is not shared.
				// Shared still updates sdCardState below: mounted to shared raises no event and
				// stores 3, while shared back to mounted then raises it.
				if (sdCardState != newState && info.media.state != MediaMountState.shared)
				{
					if (sdCardStorage != null)
					{
						sdCardStorage.QL = newState;
					}
					if (usbStorage != null)
					{
						usbStorage.QL = newState;
					}
					OnStorageChanged();
				}
				sdCardState = newState;
			}
		}

		private void OnStorageChanged()
		{
			// The delegate is copied first so that a concurrent unsubscribe cannot null it between
			// the check and the call.
			System.EventHandler handler = storageChanged;
			if (handler != null)
			{
				handler.Invoke(this, System.EventArgs.Empty);
			}
		}
		private System.EventHandler storageChanged;

		//声明事件
		public event System.EventHandler StorageChanged
		{
			add
			{
				// Lock-free add: Combine is retried until no other thread changed storageChanged
				// in between; remove below uses the same pattern.
				System.EventHandler v = storageChanged;
				System.EventHandler x;
				do
				{
					x = v;
					v = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref storageChanged, (System.EventHandler)System.Delegate.Combine(x, value), v);
				} while (v != x);
			}
			remove
			{
				System.EventHandler v = storageChanged;
				System.EventHandler x;
				do
				{
					x = v;
					v = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref storageChanged, (System.EventHandler)System.Delegate.Remove(x, value), v);
				} while (v != x);
			}
		}

		internal void Reset()
		{
			// Marks the storage data stale: EnsureSynced will request again, and the raised
			// syncVersion lets holders of older readings tell.
			syncState = EIN.None;
			syncVersion++;
		}

		public XJN SyncStorageInfo(SyncCompletedHandler handler, object state)
		{
			syncState = EIN.Pending;
			// The reply is handled by OnStorageInfoResponse; handler and state are passed on to
			// PR.I.
			return PR.I(connection, new IQResponseEventHandler(OnStorageInfoResponse), handler, state);
		}

		public XJN GetStorageInfo(SyncCompletedHandler handler, object state)
		{
			// No response handler is passed here or in OpenSDCard, so their replies leave this
			// object's drives as they are.
			XJN v = PR.WL(connection, null, handler, state);
			return v;
		}

		public XJN OpenSDCard(SyncCompletedHandler handler, object state)
		{
			XJN v = PR.QL(connection, null, handler, state);
			return v;
		}

		private void OnStorageInfoResponse(object sender, IQResponseEventArgs e)
		{
			if (e.State == IQResponseType.response)
			{
				StorageInfoResponse v = e.GetResponse<StorageInfoResponse>();
				if (v.storageinfo != null)
				{
					// A positive SD total gives the state OnMessageBody uses for mounted;
					// otherwise the card is Available.
					if (v.storageinfo.sdtotal > 0L)
					{
						sdCardState = (ATP)2;
					}
					else
					{
						sdCardState = ATP.Available;
					}
					// Internal storage always gets the fixed path "/sdcard" and is marked not
					// writable.
					internalStorage.VL(QNP.Memory, v.storageinfo.memtotal, v.storageinfo.memavailable, "/sdcard", sdCardState, false);
					// A fresh drive is built, so sdCardStorage is swapped whole rather than
					// changed in place.
					StorageDrive x = new StorageDrive();
					// Four layouts. Both paths writable: each fills its own drive. Only the main
					// path writable: the external one fills the USB drive when it has a path. Only
					// the external path writable: it becomes the SD card and the main path the USB
					// drive. Neither: the SD card copies internal storage at "/mnt/sdcard".
					if (v.storageinfo.pathcanwrite)
					{
						if (v.storageinfo.sdextpathcanwrite)
						{
							x.VL(QNP.BuiltinCard, v.storageinfo.sdtotal, v.storageinfo.sdavailable, v.storageinfo.path, sdCardState, v.storageinfo.pathcanwrite);
							sdCardStorage = x;
							//外置总储存
							usbStorage.VL(QNP.SDCard, v.storageinfo.sdexttotal, v.storageinfo.sdextavail, v.storageinfo.sdextpath, sdCardState, v.storageinfo.sdextpathcanwrite);
						}
						else
						{
							x.VL(QNP.BuiltinCard, v.storageinfo.sdtotal, v.storageinfo.sdavailable, v.storageinfo.path, sdCardState, v.storageinfo.pathcanwrite);
							sdCardStorage = x;
							if (!string.IsNullOrEmpty(v.storageinfo.sdextpath))
							{
								usbStorage.VL(QNP.SDCard, v.storageinfo.sdexttotal, v.storageinfo.sdextavail, v.storageinfo.sdextpath, sdCardState, v.storageinfo.sdextpathcanwrite);
							}
						}
					}
					else if (v.storageinfo.sdextpathcanwrite)
					{
						x.VL(QNP.BuiltinCard, v.storageinfo.sdexttotal, v.storageinfo.sdextavail, v.storageinfo.sdextpath, sdCardState, v.storageinfo.sdextpathcanwrite);
						sdCardStorage = x;
						if (!string.IsNullOrEmpty(v.storageinfo.path))
						{
							usbStorage.VL(QNP.SDCard, v.storageinfo.sdtotal, v.storageinfo.sdavailable, v.storageinfo.path, sdCardState, v.storageinfo.pathcanwrite);
						}
					}
					else
					{
						// The copy takes sizes from internal storage; path, writable flag and
						// state are then set here.
						sdCardStorage = new StorageDrive(QNP.BuiltinCard, internalStorage);
						sdCardStorage.WL = "/mnt/sdcard";
						sdCardStorage.BL = true;
						sdCardStorage.QL = (ATP)2;
					}
					textPrefix = LXP.cs(this);
				}
				// syncVersion rises and the state becomes Running even when storageinfo is
				// missing; the drives then keep their old values.
				syncVersion++;
				syncState = EIN.Running;
			}
			else
			{
				// Errors and timeouts set Cancelled, so EnsureSynced reports false and a later
				// call asks again.
				syncState = EIN.Cancelled;
			}
		}

		private bool TestWritable(JTP drive)
		{
			// Builds a path from the drive's path and a new GUID through owner.JW.KL.I. When
			// owner.JW.AL accepts it, HL is called on it and true is returned. A drive without a
			// path gives false.
			if (!string.IsNullOrEmpty(drive.WL))
			{
                string v;
                System.Guid x = System.Guid.NewGuid();
                v = x.ToString();

				string y = owner.JW.KL.I(drive.WL, v);
				if (owner.JW.AL(y))
				{
					bool @in = owner.JW.HL(y, true);
					return true;
				}
				return false;
			}
			return false;
		}

		public bool EnsureSynced()
		{
			if (syncState != EIN.Running)
			{
				// VB is called on the returned request, and the outcome is read back from
				// syncState, which OnStorageInfoResponse sets.
				XJN v = SyncStorageInfo(null, AJ.I);
				bool y = v.VB();
			}
			return syncState == EIN.Running;
		}

		public JTP SelectStorage(long size)
		{
			// Order is SD card, USB, then internal whatever its space. The SD check accepts equal
			// space but USB needs strictly more: size 500 with SD 400 and USB 500 falls to
			// internal.
			if (sdCardStorage.Z >= size)
			{
				return sdCardStorage;
			}
			if (usbStorage.Z > size)
			{
				return usbStorage;
			}
			return internalStorage;
		}
		#region 公共属性

		public EIN SyncState
		{
			get
			{
				return syncState;
			}
		}

		public int SyncVersion
		{
			get
			{
				return syncVersion;
			}
		}


		public KIN Kind
		{
			get
			{
				return KIN.Task;
			}
		}


		public JTP InternalStorage
		{
			get
			{
				return internalStorage;
			}
		}


		public JTP SDCardStorage
		{
			get
			{
				return sdCardStorage;
			}
		}


		public JTP UsbStorage
		{
			get
			{
				return usbStorage;
			}
		}

		// The phone's folders that the photo service (the readable ImageDataSource) and the music
		// list DI take as defaults (QW.FU, QW.KU, QW.HU), written from those callers. Another
		// version read them from the phone (its media information's MtpRootFolder and
		// MediaRootFolder); no request here loads them.

		/// <summary>
		/// The Pictures folder: the path at which the photo list makes its Pictures category
		/// (ngImageCategoryList.PicturesCategory, on the SD card), the one folder it takes for
		/// that category. Its parts are read from the part's hidden table.
		/// </summary>
		public string PicturesFolder
		{
			get
			{
				// Built from the SD card's path, so it follows the latest storage reply.
				return NKN.BL(SDCardStorage.WL, IJ.I(6280), IJ.I(6289));
			}
		}

		/// <summary>
		/// The folder new photo folders go under and the photo list's folder when the phone names
		/// none: no file shows which it is.
		/// </summary>
		public string MediaRootFolder
		{
			get
			{
				throw new System.NotSupportedException("FileManager.MediaRootFolder: no file shows the phone's default photo folder (another version read it from the phone's media information, which no request here loads).");
			}
		}

		/// <summary>
		/// The folder a song added by its bare file name goes into: no file shows which it is.
		/// </summary>
		public string MusicFolder
		{
			get
			{
				throw new System.NotSupportedException("FileManager.MusicFolder: no file shows the phone's default music folder.");
			}
		}

		// The contracts' members (MTP, HIN) that the hub and its services read under their
		// obfuscated names: the storages in the order the class lists them (internal, SD card,
		// USB), the storage change, the storage sync and the kind.
		JTP MTP.NQ { get { return this.InternalStorage; } }
		JTP MTP.QA { get { return this.SDCardStorage; } }
		JTP MTP.BA { get { return this.UsbStorage; } }
		event System.EventHandler MTP.VA { add { this.StorageChanged += value; } remove { this.StorageChanged -= value; } }
		XJN HIN.I(SyncCompletedHandler handler, object state) { return this.SyncStorageInfo(handler, state); }
		KIN HIN.DL { get { return this.Kind; } }

		public string InstallTitle
		{
			get
			{
				// Not passed through ZJ.I, so textPrefix plays no part in the title.
				return string.Format("安装{0}", owner.LW.BQ);
			}
		}

		public string InstallHint
		{
			get
			{
				return ZJ.I(textPrefix, string.Format("您需要安装{0}", owner.LW.BQ));
			}
		}

		public string InternalStorageText
		{
			get
			{
				return ZJ.I(textPrefix, "自身存储");
			}
		}

		public string SDCardStorageText
		{
			get
			{
				return ZJ.I(textPrefix, "SD 卡存储");
			}
		}

		public string SDCardFormatErrorText
		{
			get
			{
				return ZJ.I(textPrefix, "SD 卡格式错误");
			}
		}

		public string UnmountSDCardHint
		{
			get
			{
				return ZJ.I(textPrefix, "推荐使用系统菜单中的“卸载SD卡”");
			}
		}

		public string MountSDCardHint
		{
			get
			{
				return ZJ.I(textPrefix, "使用系统菜单中的“挂载SD卡”");
			}
		}

		public string UnplugCableHint
		{
			get
			{
				return ZJ.I(textPrefix, "拔掉数据线让SD卡正常加载");
			}
		}

		public string SDCardLoadFailedText
		{
			get
			{
				return ZJ.I(textPrefix, "SD卡加载失败，请尝试使用电脑修复SD卡");
			}
		}

		public string UseInternalStorageText
		{
			get
			{
				return ZJ.I(textPrefix, "使用内置存储");
			}
		}

		public string BootWithVolumeDownHint
		{
			get
			{
				return ZJ.I(textPrefix, "开机按住音量下的同时插入USB数据线");
			}
		}
		#endregion
	}
}
