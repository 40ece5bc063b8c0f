/*
 * Connects a phone-type device to the program's generic device interfaces and exposes its storage
 * figures, capabilities and identity. A DeviceConnected event opens a service connection with
 * retries. The lazily created managers then use that connection, and the playlist, application and
 * media-library managers share the same two barriers. Storage refresh and device sync run as
 * asynchronous actions on barriers. Their results come back through SyncState, SyncVersion and
 * queued callbacks. Static helpers add a fixed prefix to track paths before calling into a version
 * object, and read whole files into memory for song parsing.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Threading;

using Miravan.DORLAVIO.Class.Threading;
using Miravan.DORLAVIO.Class.Utility;

using ZALRELIN.Database;
using ZALRELIN.Device;
using ZALRELIN.Media;

namespace ZALRELIN.XPhone
{
	/// <summary>
	/// Static helpers around IPhSoftVersion. Each helper turns the version object's integer return
	/// code into a bool, where 0 means success.
	/// </summary>
	internal static class IPhVersionMatrix
	{
		public static IPhSoftVersion GetDefVersion()
		{
			// The factory returns a general object, and this cast assumes the type created for
			// IPhCommand is an IPhSoftVersion; otherwise an InvalidCastException escapes to the
			// caller.
			IPhSoftVersion _version = (IPhSoftVersion)IPhVersionFactory.Create(typeof(IPhCommand));
			return _version;
		}
		#region iPod Command Processing
		/// <summary>Sets the current track.</summary>
		public static bool IpSetCurrentTrack(IPhSoftVersion a_version, FPortableTrack a_track)
		{
			// The relative path must carry the prefix from string 670 exactly once. If it already
			// starts with it, it passes through unchanged; otherwise the prefix is prepended. With
			// prefix P, "Music/a.mp3" becomes "P" + "Music/a.mp3".
			string _relativePath = string.Empty;
			if (a_track.RelativePath.StartsWith(StringTable.Get(670)))
				_relativePath = a_track.RelativePath;
			else
			{
				_relativePath = StringTable.Get(670);
				_relativePath = string.Concat(_relativePath, a_track.RelativePath);
			}

			return (a_version.SetCurrentTrack(_relativePath) == 0);
		}

		/// <summary>Reads the song information.</summary>
		public static bool IpReadSongInfo(string a_filePath, out IPhSoftVersion a_out_songInfo)
		{
			bool _success = true;
			// The out value is set before the try block, so after a failure inside the using block
			// the caller can still get a non-null version object even though the method returns
			// false.
			a_out_songInfo = null;

			try
			{
				a_out_songInfo = IPhVersionMatrix.GetDefVersion();

				// FileShare.ReadWrite lets the open succeed while another handle has the file open
				// for writing.
				using (Stream _sourceStream = new FileStream(a_filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					TraceLog.Write("\tCopy data to buffer...", LogDetailLevel.HEADING);

					// Read all data into a buffer
					long _lengthOfSource = _sourceStream.Length;
					// The whole file is buffered in one array, so its length must fit an array
					// size; a larger file throws here and is reported as failure by the catch
					// below.
					byte[] _fileData = new byte[_lengthOfSource];
					_sourceStream.Read(_fileData, 0, _fileData.Length);

					TraceLog.Write("\t\tActual file length:  " + _lengthOfSource, LogDetailLevel.HEADING);

					// Attach buffer to song info
					int _ret = a_out_songInfo.ReadSongInfo(_fileData, _lengthOfSource);
					TraceLog.Write("\tEnd read song info.", LogDetailLevel.INFO);

					// Any nonzero code from ReadSongInfo counts as failure, while the buffer is
					// still attached to the returned object.
					if (_ret != 0)
					{
						_success = false;
					}
				}
			}
			catch (Exception e)
			{
				// Open, read and parse exceptions all end up here and are turned into a false
				// return instead of being rethrown.
				TraceLog.Write("Error copying file to destination:  " + e.Message, LogDetailLevel.HEADING);
				_success = false;
			}

			return _success;
		}

		/// <summary>Opens the track at the specified relative path.</summary>
		public static bool IpOpenTrack(IPhSoftVersion a_version, string a_relativePath)
		{
			// Same prefix rule as IpSetCurrentTrack, applied to a bare path string instead of a
			// track's RelativePath.
			string _relativePath = string.Empty;
			if (a_relativePath.StartsWith(StringTable.Get(670)))
				_relativePath = a_relativePath;
			else
			{
				_relativePath = StringTable.Get(670);
				_relativePath = string.Concat(_relativePath, a_relativePath);
			}

			return (a_version.OpenTrack(_relativePath) == 0);
		}

		/// <summary>Opens the specified track.</summary>
		public static bool IpOpenTrack(IPhSoftVersion a_version, FPortableTrack a_track)
		{
			string _relativePath = string.Empty;
			if (a_track.RelativePath.StartsWith(StringTable.Get(670)))
				_relativePath = a_track.RelativePath;
			else
			{
				_relativePath = StringTable.Get(670);
				_relativePath = string.Concat(_relativePath, a_track.RelativePath);
			}

			return (a_version.OpenTrack(_relativePath) == 0);
		}

		/// <summary>Copies the data of the opened track into the specified stream.</summary>
		public static bool IpWriteToStream(IPhSoftVersion a_version, Stream a_stream)
		{
			long _length = 0L;
			// A track must already have been opened on this version object (for example by
			// IpOpenTrack); the length is queried first so the buffer can be sized exactly before
			// ReadData fills it.
			bool _success = a_version.GetDataLength(out _length) == 0;
			if (!_success)
				return false;

			byte[] _buffer = new byte[_length];
			_success = a_version.ReadData(_buffer, _length) == 0;
			if (!_success)
				return false;

			// A zero-length track reads successfully but returns false, so callers cannot tell an
			// empty track from a read failure by the result alone.
			if (_buffer.Length != 0)
			{
				a_stream.Write(_buffer, 0, (int)_length);
				return true;
			}
			return false;
		}
		#endregion
	}

	/// <summary>
	/// Holds the last storage breakdown of the device as count-and-size pairs. The values are
	/// replaced only by a TIPhClassDef refresh started from BeginRefresh.
	/// </summary>
	internal class IPhStorageInfo : IStorageInfo, IStorageDetails
	{
		private IPhSoftwareIface m_device;
		private QueueSize m_totalSize;
		private QueueSize m_usedSize;
		private QueueSize m_freeSize;
		private QueueSize m_audioSize;
		private QueueSize m_systemSize;
		private QueueSize m_mediaSize;
		private QueueSize m_appSize;
		private QueueSize m_videoSize;
		private QueueSize m_photoSize;
		private QueueSize m_bookSize;
		private QueueSize m_otherSize;
		private QueueSize m_reservedSize;
		private SyncState mSyncState;
		private int m_SyncVersion;
		private IBarrier m_workDone;

		private void device_RefreshRequested(object sender, CancelRequestEventArgs e)
		{
			// Cancels a refresh request while the owning device is not in the Connected state,
			// because the refresh reads properties through the live connection.
			if (((IPhoneDevice)m_device.Device).State != DeviceState.Connected)
			{
				e.Cancel = true;
			}
		}

		public IAsyncAction BeginRefresh(ZALRELIN.Device.SyncCompletedHandler a_callback, object a_state)
		{
			// The refresh runs on the m_workDone barrier; the returned action lets the caller
			// track completion, and the callback and state are handed to it.
			TIPhClassDef _async = new TIPhClassDef(this, a_callback, a_state);
			m_workDone.BeginInvoke(_async);
			return _async;
		}

		public IQueueSize TotalSize
		{
			get { return m_totalSize; }
		}
		public IQueueSize UsedSize
		{
			get { return m_usedSize; }
		}
		public IQueueSize FreeSize
		{
			get { return m_freeSize; }
		}
		public IQueueSize AudioSize
		{
			get { return m_audioSize; }
		}
		public IQueueSize SystemSize
		{
			get { return m_systemSize; }
		}
		public IQueueSize MediaSize
		{
			get { return m_mediaSize; }
		}
		public IQueueSize AppSize
		{
			get { return m_appSize; }
		}
		public IQueueSize VideoSize
		{
			get { return m_videoSize; }
		}
		public IQueueSize PhotoSize
		{
			get { return m_photoSize; }
		}
		public IQueueSize BookSize
		{
			get { return m_bookSize; }
		}
		public IQueueSize OtherSize
		{
			get { return m_otherSize; }
		}
		public IQueueSize ReservedSize
		{
			get { return m_reservedSize; }
		}

		/// <summary>Gets the state of the synchronization.</summary>
		public SyncState SyncState
		{
			// High while a refresh runs, Ready after a successful one and Error when the device or
			// its properties cannot be read.
			get { return mSyncState; }
		}

		/// <summary>Gets the version of the last successful synchronization.</summary>
		public int SyncVersion
		{
			// Incremented once per successful refresh, so a caller can compare versions to detect
			// that new figures are available.
			get { return m_SyncVersion; }
		}

		public StorageInfoSource Source
		{
			get { return StorageInfoSource.Device; }
		}

		/// <summary>
		/// Asynchronous refresh action. It gathers per-category sizes into its own fields and only
		/// then publishes them to the outer IPhStorageInfo.
		/// </summary>
		private class TIPhClassDef : BeginIAsyncAction
		{
			IPhStorageInfo m_outer;
			QueueSize m_music;
			QueueSize m_apps;
			QueueSize m_appData;
			QueueSize m_documents;
			QueueSize m_ringtones;
			QueueSize m_books;
			QueueSize m_videos;
			QueueSize m_other;
			QueueSize m_photos;
			QueueSize m_systemUsed;
			QueueSize m_systemFree;
			QueueSize m_total;
			QueueSize m_unused;

			public TIPhClassDef(IPhStorageInfo a_outer, ZALRELIN.Device.SyncCompletedHandler a_callback, object a_state)
				: base(a_outer, a_state, a_callback)
			{
				if (a_outer == null)
					throw new ArgumentNullException("TPodClassDef");
				m_outer = a_outer;
				// Every category starts as an empty pair, so a category that is missing from the
				// device properties reads as zero count and zero size, not null.
				m_music = new QueueSize();
				m_apps = new QueueSize();
				m_appData = new QueueSize();
				m_documents = new QueueSize();
				m_ringtones = new QueueSize();
				m_photos = new QueueSize();
				m_books = new QueueSize();
				m_videos = new QueueSize();
				m_other = new QueueSize();
				m_photos = new QueueSize();
				m_systemUsed = new QueueSize();
				m_systemFree = new QueueSize();
				m_total = new QueueSize();
				m_unused = new QueueSize();
			}

			protected override void LongProcessing()
			{
				// The state is raised before any work, so readers can see that a refresh is in
				// progress.
				m_outer.mSyncState = SyncState.High;

				int _progress = 0;
				int _loopNdx = 0;
				int _statusEvents = 3;

				IPhSoftwareIface _device = m_outer.m_device;
				// Without a device interface nothing can be read, so the action completes at once
				// with Error and the message from string 4065.
				if (_device == null)
				{
					m_outer.mSyncState = SyncState.Error;

					Result = SoftwareActionResult.Error;
					ErrorMessage = StringTable.Get(4065);
					SetCompleted();

					return;
				}

				XPhCommandStatus _status = null;

				try
				{
					// Reading DeviceProperties goes through the connection. If no connection has
					// been opened yet, or the read throws, the catch below turns it into an Error
					// result.
					_status = _device.Connection.DeviceProperties;
					if (!SetOperationResult(_status))
					{
						m_outer.mSyncState = SyncState.Error;

						Result = SoftwareActionResult.Error;
						SetCompleted();

						return;
					}
				}
				catch (Exception e)
				{
					TraceLog.Write(string.Format("Get iPod State Description Failed:  {0}", e.Message), LogDetailLevel.HEADING);

					m_outer.mSyncState = SyncState.Error;

					Result = SoftwareActionResult.Error;
					SetCompleted();

					return;
				}

				// Media sums music, photos, videos and ringtones by count and size. For example,
				// music (10, 1000), photos (5, 500), videos (0, 0) and ringtones (2, 20) give (17,
				// 1520). App size sums apps, app data, documents, books and other, and system size
				// adds the used and free system pairs.
				m_outer.m_mediaSize = new QueueSize(m_music.Count + m_photos.Count + m_videos.Count + m_ringtones.Count, m_music.Size + m_photos.Size + m_videos.Size + m_ringtones.Size);
				m_outer.m_appSize = new QueueSize(m_apps.Count + m_appData.Count + m_documents.Count + m_books.Count + m_other.Count, m_apps.Size + m_appData.Size + m_documents.Size + m_books.Size + m_other.Size);
				m_outer.m_systemSize = new QueueSize(m_systemFree.Count + m_systemUsed.Count, m_systemFree.Size + m_systemUsed.Size);
				// These categories are published as the same objects the action filled, not as
				// copies built from them.
				m_outer.m_totalSize = m_total;
				m_outer.m_audioSize = m_music;
				m_outer.m_photoSize = m_photos;
				m_outer.m_videoSize = m_videos;
				m_outer.m_bookSize = m_books;
				m_outer.m_otherSize = m_other;

				// Three progress steps, each at _loopNdx * 100 / 3 with integer division, so the
				// reported values are 33, 66 and 100. When UpdateProgress returns true, the action
				// completes early with the result it supplied.
				++_loopNdx;
				SoftwareActionResult _result = Result;
				if (ComAssist.UpdateProgress(this, ref _result, ref _progress, _loopNdx * 100 / _statusEvents))
				{
					Result = _result;
					SetCompleted();
					return;
				}

				++_loopNdx;
				if (ComAssist.UpdateProgress(this, ref _result, ref _progress, _loopNdx * 100 / _statusEvents))
				{
					Result = _result;
					SetCompleted();
					return;
				}

				++_loopNdx;
				_result = Result;
				if (ComAssist.UpdateProgress(this, ref _result, ref _progress, _loopNdx * 100 / _statusEvents))
				{
					Result = _result;
					SetCompleted();
					return;
				}

				// Only a run that passes all three progress steps marks success, sets Ready and
				// advances SyncVersion.
				Result = SoftwareActionResult.Success;
				m_outer.mSyncState = SyncState.Ready;
				++m_outer.m_SyncVersion;

				SetCompleted();
			}

			protected bool SetOperationResult(XPhCommandStatus a_status)
			{
				// A null status is the only case that returns false; once a status is present the
				// method returns true, even if no size could be read.
				if (a_status == null)
					return false;

				XPhCommandStatus _status;
				try
				{
					// The nested entry under the DefErrors key becomes the source of all sizes. If
					// the key is missing or conversion throws, XPhCommandStatus.Default is used
					// instead.
					_status = XPhCommandStatus.FromValue(((Dictionary<string, object>)a_status)[@"DefErrors"]);
				}
				catch
				{
					_status = XPhCommandStatus.Default;
				}

				if (_status != null)
				{
					m_total = GetSize(_status, StringTable.Get(4174));

					object _systemValue;
					// The system entry is itself a nested dictionary; its used and free pairs are
					// read from it only when the key exists with a non-null value.
					if (((Dictionary<string, object>)_status).TryGetValue(StringTable.Get(4197), out _systemValue) && _systemValue != null)
					{
						XPhCommandStatus _system = XPhCommandStatus.FromValue(_systemValue);
						if (_system != null)
						{
							m_systemUsed = GetSize(_system, StringTable.Get(4208));
							m_systemFree = GetSize(_system, StringTable.Get(4197));
						}
					}

					object _categoriesValue;
					// All nine category pairs are read from one nested dictionary. Any category
					// absent from it gets a zero pair from GetSize.
					if (((Dictionary<string, object>)_status).TryGetValue(StringTable.Get(4229), out _categoriesValue) && _categoriesValue != null)
					{
						XPhCommandStatus _categories = XPhCommandStatus.FromValue(_categoriesValue);
						if (_categories != null)
						{
							m_music = GetSize(_categories, StringTable.Get(4240));
							m_apps = GetSize(_categories, StringTable.Get(1187));
							m_appData = GetSize(_categories, StringTable.Get(4251));
							m_documents = GetSize(_categories, StringTable.Get(4270));
							m_ringtones = GetSize(_categories, StringTable.Get(3109));
							m_books = GetSize(_categories, StringTable.Get(4291));
							m_videos = GetSize(_categories, StringTable.Get(4316));
							m_other = GetSize(_categories, StringTable.Get(4331));
							m_photos = GetSize(_categories, StringTable.Get(4356));
						}
					}
				}

				return true;
			}

			private QueueSize GetSize(object a_value)
			{
				XPhCommandStatus _entry = XPhCommandStatus.FromValue(a_value);
				if (_entry != null)
				{
					try
					{
						// The count is unboxed with a direct int cast, so a boxed long or a string
						// throws; the size goes through Convert.ToInt64 and accepts any
						// convertible numeric. Any failure falls through to the zero pair.
						int _count = (int)((Dictionary<string, object>)_entry)[StringTable.Get(4375)];
						long _size = Convert.ToInt64(((Dictionary<string, object>)_entry)[StringTable.Get(4388)]);
						return new QueueSize(_count, _size);
					}
					catch
					{
					}
				}
				return new QueueSize(0, 0L);
			}

			/// <summary>
			/// A missing key or a null value gives (0, 0) without calling the object overload.
			/// </summary>
			private QueueSize GetSize(XPhCommandStatus a_status, string a_key)
			{
				object _value;
				if (((Dictionary<string, object>)a_status).TryGetValue(a_key, out _value))
				{
					if (_value != null)
					{
						return GetSize(_value);
					}
				}
				return new QueueSize(0, 0L);
			}
		}
	}

	/// <summary>
	/// Immutable count-and-size pair. The parameterless constructor gives (0, 0).
	/// </summary>
	internal class QueueSize : IQueueSize
	{
		private int m_count;
		private long m_size;

		public QueueSize()
		{
		}

		public QueueSize(int a_count, long a_size)
		{
			m_count = a_count;
			m_size = a_size;
		}

		public int Count
		{
			get { return m_count; }
		}

		public long Size
		{
			get { return m_size; }
		}

		public bool IsUnknown
		{
			// Always false here, so a zero pair always means a known zero.
			get { return false; }
		}
	}

	internal partial class IPhSoftwareIface : ZALRELIN.Device.IDevice, IDisposable
	{
		#region Defines
		// Fields
		IPhConnection m_connection;
		/// <summary>
		/// The owning device; the database and volume lookups, and the event subscription, all go
		/// through it.
		/// </summary>
		XPhoneDevice m_owner;
		IPhDeviceInfo m_deviceInfo;
		IPhMediaLibrary m_mediaLibrary;
		IPhPlaylistManager m_playlists;
		IPhAppManager m_applications;
		IPhArtworkCache m_artworkCache;
		IPhStorageInfo m_storageInfo;
		IPhFileTransfer m_fileTransfer;

		/// <summary>
		/// Both barriers are shared by the playlist, application and media-library managers created
		/// below. They are disposed here, which ends them for those managers too.
		/// </summary>
		IBarrier m_workDone;
		IBarrier m_finished;
		#endregion
		#region Constructors & Destructors
		/// <summary>Initializes an instance of the <see cref="IPhSoftwareIface"/>.</summary>
		public IPhSoftwareIface(XPhoneDevice a_owner)
			: this()
		{
			// The private constructor has already created the barriers. The device info gets the
			// owner's database, and DeviceAction is hooked so a connect event can open the service
			// connection.
			m_owner = a_owner;
			m_deviceInfo = new IPhDeviceInfo(this, a_owner.DB);

			((IDeviceEvents)a_owner).DeviceAction += new DeviceActionEventHandler(pod_DeviceAction);
		}

		private IPhSoftwareIface()
		{
			m_workDone = new IBarrier(ApartmentState.MTA, true, new object());
			m_finished = new IBarrier(ApartmentState.MTA, true, new object());
		}

		/// <summary>
		/// Releases unmanaged resources and performs other cleanup operations before the
		/// <see cref="IPhSoftwareIface"/> is reclaimed by garbage collection.
		/// </summary>
		~IPhSoftwareIface()
		{
			// Finalization passes false, and SafeDispose releases nothing when disposing is false.
			SafeDispose(false);
		}

		public void Dispose()
		{
			SafeDispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary></summary>
		/// <param name="disposing">If true, managed resources are disposed as well.</param>
		protected virtual void SafeDispose(bool disposing)
		{
			// Barriers are checked for an earlier disposal before Dispose is called; the
			// playlists, media library, applications and connection are disposed whenever they
			// were created.
			if (disposing)
			{
				if (m_workDone != null)
				{
					if (!m_workDone.Disposed)
						m_workDone.Dispose();
				}
				if (m_finished != null)
				{
					if (!m_finished.Disposed)
						m_finished.Dispose();
				}

				if (m_playlists != null)
					m_playlists.Dispose();

				if (m_mediaLibrary != null)
					m_mediaLibrary.Dispose();
				if (m_applications != null)
					m_applications.Dispose();
				if (m_connection != null)
					m_connection.Dispose();
			}
		}
		#endregion
		#region Event Handlers
		void pod_DeviceAction()
		{
		}

		private void pod_DeviceAction(object sender, DeviceActionEventArgs e)
		{
			// Only DeviceConnected events are handled; every other action returns at once.
			if (e.Action != DBDeviceActions.DeviceConnected) { return; }
			TraceLog.Write("TIPod::pod_DeviceDisconnect...", LogDetailLevel.VERBOSE);

			DeviceActionProgress _progress = e.Progress;

			// Wait for the device's volume to show up
			int _wait = 0;
			// Polls once a second while no drive is listed. _wait runs from 0 through 10, so there
			// are at most 11 sleeps, about 11 seconds, before continuing without a volume.
			while (m_owner.DB.Volumes.Drives.Length <= 0 && _wait <= 10)
			{
				Thread.Sleep(1000);
				_wait++;
			}

			bool _trusted = true;
			if (m_owner.DB.Volumes.Drives.Length > 0)
			{
				// The root name is taken from m_deviceInfo.Volumes, which resolves to the same
				// owner database volumes tested above.
				string _rootName = m_deviceInfo.Volumes.Drives[0].RootDirectory.Name;
				TraceLog.Write(string.Concat(StringTable.Get(4693), _rootName), LogDetailLevel.VERBOSE);

				int _ret = CheckVolume(_rootName);
				// The uint constant is above int.MaxValue; in the default unchecked context the
				// cast below wraps it to a negative int so it can match CheckVolume's int result.
				// On that exact code the handler reports pending and returns without connecting.
				// Any other nonzero result only passes false as the trusted argument to the
				// connection.
				uint _busyCode = 2147943405u;
				if (_ret != 0)
				{
					if (_ret.Equals((int)_busyCode))
					{
						_progress.ReportStatus(StringTable.Get(4750), DeviceActionStatus.Pending);
						return;
					}
					_trusted = false;
				}
			}
			else
			{
				TraceLog.Write(StringTable.Get(4787), LogDetailLevel.VERBOSE);
			}

			TraceLog.Write(StringTable.Get(4864), LogDetailLevel.VERBOSE);
			_progress.ReportStatus(StringTable.Get(4953), DeviceActionStatus.Pending);

			// Up to 10 attempts, each with a new connection object, and a 5 second sleep after
			// each attempt that does not return. This gives roughly 50 seconds in total.
			// Completion of the progress by someone else stops the loop.
			int _attempts = 10;
			for (int _ndx = 0; _ndx < _attempts; _ndx++)
			{
				if (_progress.IsCompleted)
					break;

				TraceLog.Write(string.Format("Device Initializationz {0}", _ndx), LogDetailLevel.VERBOSE);

				IPhConnection _connection = new XPhServiceConnection(m_owner.DB, _trusted);
				if (_connection.Open())
				{
					TraceLog.Write(StringTable.Get(5107), LogDetailLevel.VERBOSE);
					try
					{
						// The connection is stored before the device info is updated. The
						// device-info setter raises OnConnectionChanged, and an exception from it
						// is only logged, so the connection stays in place.
						m_connection = _connection;
						m_deviceInfo.Connection = _connection;
					}
					catch (Exception ex)
					{
						TraceLog.Write(StringTable.Get(5200), ex);
					}

					// Name, status and Connected state are set only while the progress is still
					// open. The Succeeded status is reported before Completed, and e.State is set
					// between them.
					if (!_progress.IsCompleted)
					{
						Info.CustomName = _connection.DeviceName;
						_progress.ReportStatus(StringTable.Get(5253), DeviceActionStatus.Succeeded);
						e.State = DeviceState.Connected;
						_progress.ReportStatus(StringTable.Get(5270), DeviceActionStatus.Completed);
						return;
					}
				}

				Thread.Sleep(5000);
			}

			// After all attempts fail, the volume is checked again. A nonzero check leaves the
			// action pending, and a clean or missing volume reports Succeeded, but e.State is not
			// set to Connected.
			if (m_owner.DB.Volumes.Drives.Length > 0)
			{
				string _rootName = m_deviceInfo.Volumes.Drives[0].RootDirectory.Name;
				if (CheckVolume(_rootName) != 0)
				{
					_progress.ReportStatus(StringTable.Get(5287), DeviceActionStatus.Pending);
					TraceLog.Write(StringTable.Get(5316), LogDetailLevel.VERBOSE);
				}
				else
				{
					_progress.ReportStatus(StringTable.Get(5359), DeviceActionStatus.Succeeded);
				}
			}
			else
			{
				_progress.ReportStatus(StringTable.Get(5380), DeviceActionStatus.Succeeded);
			}
		}
		#endregion
		#region Properties
		public Image GetThumbnail()
		{
			throw new NotSupportedException();
		}

		public IPhDeviceInfo Info
		{
			get { return m_deviceInfo; }
		}
		IDeviceInfo ZALRELIN.Device.IDevice.Info
		{
			get { return m_deviceInfo; }
		}

		IPhoneDevice ZALRELIN.Device.IDevice.Device
		{
			get { return m_owner; }
		}

		public XPhoneDevice Device
		{
			get { return m_owner; }
		}

		public IMessageList Messages
		{
			get { return null; }
		}

		public DeviceCapabilities Capabilities
		{
			get
			{
				// Every branch starts from or replaces this base set. A model that matches none of
				// the string-table names and has an empty serial number, or one of 40 characters
				// or more, gets the base set plus Contact and Book.
				DeviceCapabilities _capabilities = DeviceCapabilities.Audio | DeviceCapabilities.Photo | DeviceCapabilities.Video | DeviceCapabilities.Application;
				string _model = m_deviceInfo.Model.ToLower();
				if (_model.Contains(StringTable.Get(2720)) || (_model.Contains(StringTable.Get(2886)) || _model.Contains(StringTable.Get(5411))))
				{
					XPhServiceConnection _service = m_connection as XPhServiceConnection;
					if (_service != null)
					{
						// For the first model group, a service connection whose OS major version
						// is 16 to 18 inclusive gets Contact only. Every other version, or a
						// non-service connection, also gets Message.
						if (_service.OSMajorVersion >= 16)
						{
							if (_service.OSMajorVersion <= 18)
							{
								return _capabilities | DeviceCapabilities.Contact;
							}
						}
					}
					return _capabilities | DeviceCapabilities.Contact | DeviceCapabilities.Message;
				}
				// A 24-character serial number with no earlier model match lands here. It gets
				// Message, Contact, Application and Photo, but not Audio or Video.
				if (_model.Contains(StringTable.Get(1409)) || !string.IsNullOrEmpty(m_deviceInfo.SerialNumber) && m_deviceInfo.SerialNumber.Length < 40)
				{
					return DeviceCapabilities.Message | DeviceCapabilities.Contact | DeviceCapabilities.Application | DeviceCapabilities.Photo;
				}
				return _capabilities | DeviceCapabilities.Contact | DeviceCapabilities.Book;
			}
		}

		public IPhArtworkCache ArtworkCache
		{
			get
			{
				if (m_artworkCache == null)
				{
					// Built on first access from the connection's file service, so a connection
					// must already be open before the cache is first requested.
					m_artworkCache = new IPhArtworkCache(m_connection.FileService);
				}
				return m_artworkCache;
			}
		}
		IArtworkCache ZALRELIN.Device.IDevice.ArtworkCache
		{
			get { return ArtworkCache; }
		}

		IBookLibrary ZALRELIN.Device.IDevice.Books
		{
			get { return null; }
		}

		IContactList ZALRELIN.Device.IDevice.Contacts
		{
			get { return null; }
		}

		INoteList ZALRELIN.Device.IDevice.Notes
		{
			get { return null; }
		}

		ICalendarList ZALRELIN.Device.IDevice.Calendars
		{
			get { return null; }
		}

		public IPhPlaylistManager Playlists
		{
			get
			{
				if (m_playlists == null)
				{
					// Created on first access and kept for the life of this object. Playlists,
					// Applications and MediaLibrary all reuse the same two barriers.
					m_playlists = new IPhPlaylistManager(this, m_workDone, m_finished);
				}
				return m_playlists;
			}
		}
		IPlaylistManager ZALRELIN.Device.IDevice.Playlists
		{
			get { return Playlists; }
		}

		public IPhAppManager Applications
		{
			get
			{
				if (m_applications == null)
				{
					m_applications = new IPhAppManager(this, m_workDone, m_finished);
				}
				return m_applications;
			}
		}
		IAppManager ZALRELIN.Device.IDevice.Applications
		{
			get { return Applications; }
		}

		public IPhMediaLibrary MediaLibrary
		{
			get
			{
				if (m_mediaLibrary == null)
				{
					m_mediaLibrary = new IPhMediaLibrary(this, m_workDone, m_finished);
				}
				return m_mediaLibrary;
			}
		}
		IMediaLibrary ZALRELIN.Device.IDevice.MediaLibrary
		{
			get { return MediaLibrary; }
		}

		public IStorageInfo StorageInfo
		{
			get
			{
				if (m_storageInfo == null)
				{
					// Created on first use and kept, so repeated refreshes update one shared
					// storage object.
					m_storageInfo = new IPhStorageInfo(this);
				}
				return m_storageInfo;
			}
		}

		public IFileTransfer FileTransfer
		{
			get
			{
				if (m_fileTransfer == null)
				{
					m_fileTransfer = new IPhFileTransfer(this);
				}
				return m_fileTransfer;
			}
		}

		public bool IsIOSDevice
		{
			get { return true; }
		}

		public IRingtoneList Ringtones
		{
			get { return null; }
		}

		public IPhotoLibrary Photos
		{
			get { throw new NotSupportedException(); }
		}

		internal IPhConnection Connection
		{
			get { return m_connection; }
		}

		Bitmap ZALRELIN.Device.IDevice.GetThumbnail()
		{
			return null;
		}

		public IVoiceMemoList VoiceMemos
		{
			get { throw new NotSupportedException(); }
		}
		#endregion
	}

	internal partial class IPhDeviceInfo : ExtDeviceInfo, IPhoneDeviceInfo
	{
		/// <summary>
		/// Minimum gap in milliseconds between two sync starts; requests inside the gap reuse or
		/// wait for the current sync.
		/// </summary>
		private const int SYNC_THROTTLE_MS = 500;
		private int mLastSyncTime;
		private TIPhSyncClassDef m_start;
		/// <summary>
		/// True from the start of a sync until sync_complete runs. While set, throttled callers are
		/// queued and no second sync starts.
		/// </summary>
		private bool ProcessingContinuousSyncRequest;
		private IPhSoftwareIface m_outer;
		private IPhConnection m_connection;
		private string m_dbName;
		private string m_deviceName;
		private ulong m_BytesInUserPartition;
		private Color m_color;
		/// <summary>
		/// Sync actions run on this barrier with the shared thread context, separate from the
		/// software interface's barriers.
		/// </summary>
		private IBarrier m_workDone = new IBarrier(ApartmentState.MTA, true, ThreadContext.Shared);

		public IPhDeviceInfo(IPhSoftwareIface a_outer, DBManager a_db)
			: base(a_db)
		{
			m_outer = a_outer;
			base.DB = a_db;
			m_dbName = a_db.Name;
		}

		private event ZALRELIN.Device.SyncCompletedHandler SyncCompleted;

		protected override void OnInitialize()
		{
		}

		private void ParseUserPartition(string a_value)
		{
			// The value is split on underscores, and the first part that starts with the
			// string-5420 prefix (ignoring case) is parsed as hex. With the digits 1F4 after the
			// prefix the result is 500, and unparseable digits give 0.
			string[] _parts = a_value.Split('_');
			for (int _ndx = 0; _ndx < _parts.Length; _ndx++)
			{
				string _part = _parts[_ndx];
				if (_part.StartsWith(StringTable.Get(5420), StringComparison.InvariantCultureIgnoreCase))
				{
					ulong.TryParse(_part.Substring(StringTable.Get(5420).Length), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out m_BytesInUserPartition);
					break;
				}
			}
		}

		#region Device Operations

		/// <summary>Synchronizes changes on the specified device, and then raises the
		/// <see cref="SyncCompleted"/> on
		/// the calling thread when it is done.</summary>
		/// <param name="callback">The callback.</param>
		/// <param name="state">The state.</param>
		/// <returns></returns>
		public override IAsyncAction BeginSyncChanges(ZALRELIN.Device.SyncCompletedHandler callback, object state)
		{
			// Throttle syncs by requiring some time pass between them. If a sync is requested
			// before the time is up, instantly return the last sync result.
			if ((Environment.TickCount - mLastSyncTime) > SYNC_THROTTLE_MS)
			{
				if (!ProcessingContinuousSyncRequest)
				{
					// Tick counts are compared by subtraction, so a last start at 10000 and a
					// request at 10300 gives 300, which is not over 500 and is throttled.
					// Subtraction keeps working when TickCount wraps.
					mLastSyncTime = Environment.TickCount;
					TIPhSyncClassDef _async = new TIPhSyncClassDef(this, callback, state);
					ProcessingContinuousSyncRequest = true;
					_async.Completed += new EventHandler(sync_complete);
					m_start = _async;
					m_workDone.BeginInvoke(_async);
					return _async;
				}
			}
			// If the user wanted to know we finished, add a callback to the list
			if (callback != null)
			{
				// Callers that were throttled are queued and told when the running sync completes;
				// they all get that sync's result. With no sync running they get the last result.
				if (ProcessingContinuousSyncRequest || m_start == null)
					SyncCompleted += callback;
				else
					callback(m_start, new SyncCompletedEventArgs(state, m_start.Result, 0, m_start.ErrorMessage));
			}
			// m_start is null until the first sync starts. A caller throttled then has its
			// callback queued for the next completion and receives null here.
			return m_start; // Return last sync result
		}

		private void sync_complete(object sender, EventArgs e)
		{
			TIPhSyncClassDef _async = sender as TIPhSyncClassDef;
			// The handler list is copied before it is invoked. Every queued callback gets the
			// finished action's state, result and error message, then the list is cleared and the
			// flag reset so the next request can start a new sync.
			ZALRELIN.Device.SyncCompletedHandler _onSyncComplete = this.SyncCompleted;
			if (_async != null)
				if (_onSyncComplete != null)
					_onSyncComplete(sender, new SyncCompletedEventArgs(_async.AsyncState, _async.Result, 0, _async.ErrorMessage));

			SyncCompleted = null;
			ProcessingContinuousSyncRequest = false;
		}

		public static Size GetScreenSize(IPhConnection a_connection)
		{
			// The two prefix classes are decided first, one with no screen size and one with a
			// fixed 240 x 320. Only the two exact class names below choose a size by ModelMajor.
			if (a_connection.DeviceClass.StartsWith(StringTable.Get(5431)))
			{
				return Size.Empty;
			}
			if (a_connection.DeviceClass.StartsWith(StringTable.Get(5456)))
			{
				return new Size(240, 320);
			}

			Size _size = Size.Empty;
			int _major = a_connection.ModelMajor;
			int _minor = a_connection.ModelMinor;
			Size _phone = new Size(320, 480);
			Size _phoneRetina = new Size(640, 960);
			Size _phoneTall = new Size(640, 1136);
			Size _tablet = new Size(768, 1024);
			Size _tabletRetina = new Size(1536, 2048);

			string _deviceClass = a_connection.DeviceClass;
			if (_deviceClass != null)
			{
				// Major 1 or 2 gives 320 x 480 and 5 or 6 gives 640 x 1136; any other major, for
				// example 3, gives 640 x 960.
				if (_deviceClass == StringTable.Get(5465))
				{
					switch (_major)
					{
						case 1:
						case 2:
							_size = _phone;
							break;
						case 5:
						case 6:
							_size = _phoneTall;
							break;
						default:
							_size = _phoneRetina;
							break;
					}
				}
				else if (_deviceClass == StringTable.Get(5478))
				{
					// Major 3 or 4 gives 1536 x 2048 and any other major gives 768 x 1024. A class
					// that is not matched returns Size.Empty.
					switch (_major)
					{
						case 3:
						case 4:
							_size = _tabletRetina;
							break;
						default:
							_size = _tablet;
							break;
					}
				}
			}
			return _size;
		}

		internal void SetBaseCustomName(string a_name)
		{
			base.CustomName = a_name;
		}

		private static string GetColoredImagePath(string a_name, string a_path, string a_suffix, Color a_color)
		{
			// The path is returned unchanged when it is empty or the suffix is empty; the suffix
			// is not otherwise used.
			if (!string.IsNullOrEmpty(a_path))
			{
				if (!string.IsNullOrEmpty(a_suffix))
				{
					string _fileName = Path.GetFileName(a_path);
					// The directory keeps its trailing separator, because only the file-name
					// length is cut from the end.
					string _directory = a_path.Substring(0, a_path.Length - _fileName.Length);
					if (!string.IsNullOrEmpty(a_name))
					{
						// A given name replaces the file name, with every occurrence of string 847
						// removed from it.
						_fileName = a_name.Replace(StringTable.Get(847), string.Empty);
					}
					if (_fileName.Contains(StringTable.Get(5487)))
					{
						// Only the first '#' is removed, and the path is rebuilt from the
						// directory and the new file name.
						_fileName = _fileName.Remove(_fileName.IndexOf('#'), 1);
						a_path = Path.Combine(_directory, _fileName);
					}
					string _extension = Path.GetExtension(a_path);
					// A color made from RGB 1A 2B 3C becomes "1a2b3c". A named color converts to
					// its name instead of hex, and an empty color converts to an empty string,
					// which leaves the path unchanged.
					string _colorCode = ColorTranslator.ToHtml(a_color).TrimStart('#').ToLower();
					if (!string.IsNullOrEmpty(_colorCode))
					{
						// The path is rebuilt when it does not already end in the color code plus
						// its extension, or when a name was given. This stops the same code being
						// appended twice on repeated calls.
						if (!a_path.EndsWith(string.Concat(_colorCode, _extension)) || !string.IsNullOrEmpty(a_name))
						{
							a_path = string.Format(StringTable.Get(5490), _directory, Path.GetFileNameWithoutExtension(_fileName), _colorCode, _extension);
						}
					}
				}
			}
			return a_path;
		}

		public VolumeCollection Volumes
		{
			get { return m_outer.Device.DB.Volumes; }
		}

		public IPhConnection Connection
		{
			get { return m_connection; }
			// Every assignment raises OnConnectionChanged, including assigning the same connection
			// or null.
			set
			{
				m_connection = value;
				OnConnectionChanged();
			}
		}

		/// <summary>Gets or sets the custom name of the device.</summary>
		public override string CustomName
		{
			get
			{
				// A name confirmed by the device, or cached before any connection existed, takes
				// priority over the base value.
				string _devName = m_deviceName;
				if (string.IsNullOrEmpty(_devName))
				{
					_devName = base.CustomName;
				}
				return _devName;
			}
			set
			{
				// Do not accept null or empty strings, nor an unchanged name.
				if (string.IsNullOrEmpty(value) || string.Equals(value, m_deviceName))
					return;

				// Without a connection the name is only cached locally, and the base name is left
				// untouched.
				if (m_connection == null)
				{
					m_deviceName = value;
					return;
				}
				base.CustomName = value;
				try
				{
					m_connection.BeginUpdate();
					m_connection.DeviceName = value;
					// The name is read back from the device, and it is cached and announced only
					// when the device reports the same value. The base name was already set above
					// in either case.
					if (string.Equals(m_connection.DeviceName, value))
					{
						m_deviceName = value;
						HandleCustomNameChanged(EventArgs.Empty);
					}
				}
				finally
				{
					// EndUpdate runs even when writing the name throws, so each BeginUpdate is
					// matched.
					m_connection.EndUpdate();
				}
			}
		}

		public bool ActiveTransfers
		{
			// These properties read the base value store by key and return the given default when
			// the key is missing.
			get { return GetValueBool(@"ActiveTransfers", false); }
		}
		public bool KeepWarning
		{
			get { return GetValueBool(@"KeepWarning", false); }
		}
		public string BuildID
		{
			get { return GetValueStr(@"BuildID", string.Empty); }
		}
		public string DriveFormat
		{
			get { return GetValueStr(@"DriveFormat", string.Empty); }
		}
		public Color DeviceColor
		{
			get { return m_color; }
			private set { m_color = value; }
		}

		public string ShortTypeString
		{
			get { return GetValueStr(@"ShortTypeString", string.Empty); }
		}
		public string ShortTypeDescription
		{
			get { return GetValueStr(@"ShortTypeDescription", string.Empty); }
		}
		public string TypeString
		{
			get { return GetValueStr(@"TypeString", string.Empty); }
		}
		public string TypeDescription
		{
			get { return GetValueStr(@"TypeDescription", string.Empty); }
		}
		public ulong BytesInUserPartition { get { return m_BytesInUserPartition; } }

		#endregion

		/// <summary>
		/// Asynchronous sync action started by BeginSyncChanges. Its Completed event drives
		/// sync_complete in the outer device info.
		/// </summary>
		private class TIPhSyncClassDef : BeginIAsyncAction
		{
			IPhDeviceInfo m_outer;

			public TIPhSyncClassDef(IPhDeviceInfo a_outer, ZALRELIN.Device.SyncCompletedHandler a_callback, object a_state)
				: base(a_outer, a_state, a_callback)
			{
				if (a_outer == null)
					throw new ArgumentNullException(StringTable.Get(7407));
				m_outer = a_outer;
			}

			private void GetValue(XPhCommandStatus a_info, Dictionary<string, object> a_dict, string a_key)
			{
				GetValue(a_info, a_dict, a_key, a_key);
			}
			/// <summary>
			/// Copies a value from the device info to the dictionary under a possibly different
			/// key. Missing keys leave the dictionary untouched, and existing entries are
			/// overwritten.
			/// </summary>
			private void GetValue(XPhCommandStatus a_info, Dictionary<string, object> a_dict, string a_key1, string a_key2)
			{
				object _value;
				if (((Dictionary<string, object>)a_info).TryGetValue(a_key1, out _value))
				{
					a_dict[a_key2] = _value;
				}
			}
			/// <summary>
			/// Null or empty values are skipped, so they never overwrite an existing entry.
			/// </summary>
			private void AddToDict(Dictionary<string, object> a_dict, string a_key, string a_value)
			{
				if (!string.IsNullOrEmpty(a_value))
				{
					a_dict[a_key] = a_value;
				}
			}

			protected override void OnCompleted(EventArgs e)
			{
				TraceLog.Write(StringTable.Get(7096), LogDetailLevel.INFO);
				base.OnCompleted(e);
			}

			private string ParseProductType(string a_productType, out string a_out_alias)
			{
				a_out_alias = string.Empty;
				// The scan stops one character before the end, so a digit in the last position is
				// not found. For example, "Ab7" is returned unchanged. In "Ab7,2" the digit at
				// index 2 gives prefix "Ab", major 7 and minor 2.
				for (int _ndx = 0; _ndx < a_productType.Length - 1; _ndx++)
				{
					char _char = a_productType[_ndx];
					if (char.IsNumber(_char))
					{
						string _prefix = a_productType.Substring(0, _ndx);
						string _model = string.Empty;
						string _numbers = a_productType.Substring(_ndx);
						string[] _parts = _numbers.Split(',');
						int _major = 0;
						int _minor = 0;
						string _format = StringTable.Get(7135);
						// With fewer than two comma parts, major, minor and model are never set.
						// The result is the default format applied to the prefix and an empty
						// model.
						if (_parts.Length >= 2)
						{
							int.TryParse(_parts[0], out _major);
							int.TryParse(_parts[1], out _minor);
							if (_prefix != null)
							{
								if (_prefix == StringTable.Get(5465))
								{
									switch (_major)
									{
										case 1:
											switch (_minor)
											{
												case 1:
													_model = StringTable.Get(7150);
													break;
												case 2:
													_model = StringTable.Get(7155);
													break;
											}
											break;
										case 2:
											_model = StringTable.Get(7160);
											break;
										case 3:
											switch (_minor)
											{
												case 2:
													_model = StringTable.Get(7170);
													break;
												case 3:
													_model = StringTable.Get(7189);
													break;
												default:
													_model = StringTable.Get(7167);
													break;
											}
											a_out_alias = StringTable.Get(7167);
											break;
										case 4:
											_model = StringTable.Get(7202);
											break;
										case 5:
											switch (_minor)
											{
												case 3:
													_model = StringTable.Get(7210);
													a_out_alias = StringTable.Get(7227);
													break;
												case 4:
													_model = StringTable.Get(7227);
													break;
												default:
													_model = StringTable.Get(7207);
													break;
											}
											break;
										case 6:
											switch (_minor)
											{
												case 1:
													_model = StringTable.Get(7237);
													a_out_alias = StringTable.Get(7232);
													break;
												default:
													_model = StringTable.Get(7232);
													break;
											}
											break;
										default:
											_model = string.Format(StringTable.Get(7254), _major);
											break;
									}
								}
								else if (_prefix == StringTable.Get(5456))
								{
									_model = string.Format(StringTable.Get(7261), _major);
								}
								else if (_prefix == StringTable.Get(5478))
								{
									switch (_major)
									{
										case 1:
											_model = string.Empty;
											break;
										case 2:
											switch (_minor)
											{
												case 1:
													_model = StringTable.Get(7282);
													a_out_alias = StringTable.Get(7299);
													break;
												case 2:
													_model = StringTable.Get(7302);
													a_out_alias = StringTable.Get(7299);
													break;
												case 3:
													_model = StringTable.Get(7317);
													a_out_alias = StringTable.Get(7299);
													break;
												case 5:
													_model = StringTable.Get(7334);
													break;
											}
											break;
										case 3:
											if (_minor == 4)
											{
												_model = StringTable.Get(7167);
											}
											else
											{
												_format = StringTable.Get(7343);
												_model = StringTable.Get(7358);
											}
											break;
										case 4:
											switch (_minor)
											{
												case 4:
													_format = StringTable.Get(7135);
													_model = StringTable.Get(7372);
													a_out_alias = StringTable.Get(7372);
													break;
												case 8:
													_format = StringTable.Get(7135);
													_model = StringTable.Get(7383);
													a_out_alias = StringTable.Get(7383);
													break;
												default:
													_format = StringTable.Get(7135);
													_model = StringTable.Get(7365);
													break;
											}
											break;
										case 5:
											_format = StringTable.Get(7135);
											_model = StringTable.Get(7396);
											a_out_alias = StringTable.Get(7396);
											break;
										default:
											_model = string.Format(StringTable.Get(7254), _major);
											break;
									}
								}
							}
						}

						// When no branch set an alias, the alias is the model formatted the same
						// way as the return value.
						if (string.IsNullOrEmpty(a_out_alias))
						{
							a_out_alias = string.Format(_format, _prefix, _model);
						}
						else
						{
							a_out_alias = string.Format(_format, _prefix, a_out_alias);
						}
						return string.Format(_format, _prefix, _model);
					}
				}
				// Reached only when no digit appears before the last character.
				return a_productType;
			}
		}
	}
}
