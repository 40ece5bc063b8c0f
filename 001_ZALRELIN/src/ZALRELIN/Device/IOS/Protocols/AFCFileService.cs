/*
 * Gives access to a device's file system over the service's socket through an AFCClient that
 * OnStarted builds. Every operation goes through the Client property, which takes mStubLock, stops
 * the service if the socket has dropped, and starts it again when needed. Metadata comes back as a
 * dictionary that is parsed into DevFileInfo, and each directory listing calls GetFileInfo once
 * per entry. Uploads and downloads are wrapped in tasks that start the service themselves and
 * clean up the destination when they fail. GetFile and PutFile queue these tasks on
 * taskSendFileScheduler.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using ZALRELIN.Common;
using A;
using AsyncTask = A.YMN;
using IAsyncTaskExecution = A.YMN;
using IAsyncTaskScheduler = A.TJN;
using SingleAsyncTaskScheduler = A.PAN;
using IStreamSource = A.KDN;
using IStreamStorage = A.GDN;
using IFileStreamStorage = A.GUX;
using FileStorage = A.VCX;
using FileSource = A.XDN;
using ZALRELIN.Serialization;

namespace ZALRELIN.Device.IOS.Protocols
{
	public class AFCFileService : Service
	{
		public enum AFCTYPE
		{
			AFC = 0,
			AFC2
		}

		/// <summary>
		/// Base for the transfer tasks: it holds the owning service, so subclasses can open streams
		/// and start the service from inside the task.
		/// </summary>
		public class FileTansferTask : AsyncTask
		{
			AFCFileService mFileSrv;

			public FileTansferTask(AFCFileService owner, SyncCompletedHandler completed, object userState):
				base(completed, userState)
            {
				mFileSrv = owner;
            }

			public AFCFileService FileService
            {
				get { return mFileSrv; }
            }
		}

		/// <summary>
		/// Plain metadata record filled by GetFileInfoInternal. Name is taken from the path, so
		/// "/a/b.txt" gives "b.txt", and fields that the device did not report keep their default
		/// values.
		/// </summary>
		public class DevFileInfo
		{
			public FileType Type;
			public long Size;
			public string Path;
			public string Name;
			public string ShortCutPath;
			public DateTime createTime;
			public DateTime modifyTime;
			public DateTime accessTime;

			public DevFileInfo(string path)
			{
				this.Path = path;
				this.Name = System.IO.Path.GetFileName(path);
			}
		}

		/// <summary>
		/// Download task: reads a device file into a local IStreamStorage.
		/// </summary>
		class AFCFileTansferTask : FileTansferTask
		{
			string mSrcFilePath;
			protected IStreamStorage mDestStorage;

			public AFCFileTansferTask(AFCFileService owner, string srcFilePath, IStreamStorage destStorage, SyncCompletedHandler completed, object userState):
				base(owner, completed, userState)
			{
				this.mSrcFilePath = srcFilePath;
				this.mDestStorage = destStorage;
			}

			/// <summary>
			/// If the service cannot be started, the task returns false without opening the
			/// destination. The finally block also runs when an exception is thrown, with bResult
			/// still false. In that case, if the destination is an IFileStreamStorage whose SL is
			/// set, IL is called on it before the exception goes on.
			/// </summary>
			protected override bool I(object workUserState)
			{
				bool bResult = false;
				if (!FileService.Started)
                {
					FileService.Start();
                }
				if (FileService.Started)
                {
					try
                    {
						using (IOSFileStream srcStream = FileService.OpenRead(mSrcFilePath))
						using (Stream destStream = this.mDestStorage.ZL(FileOptions.SequentialScan))
                        {
							// The buffer is fixed at 512 KiB (1 << 19 = 524288 bytes), whatever
							// the file size.
							const int bufferSize = 1 << 19;
							AsyncTask copyTask = QDN.cu(srcStream, destStream, bufferSize);
							bResult = NB(copyTask);
						}
                    }
					finally
                    {
						if (bResult == false)
                        {
							IFileStreamStorage fs = this.mDestStorage as IFileStreamStorage;
							if (fs != null && fs.SL)
                            {
								fs.IL();
                            }
                        }
                    }
                }
				return bResult;
			}
		}

		/// <summary>
		/// Upload task: writes a local IStreamSource to a device path, creating the parent
		/// directory first.
		/// </summary>
		class AFCFileTansferTask2 : FileTansferTask
		{
			protected IStreamSource mSrcStorage;
			string mDestFilePath;

			public AFCFileTansferTask2(AFCFileService owner, string destFilePath, IStreamSource srcStorage, SyncCompletedHandler completed, object userState):
				base(owner, completed, userState)
			{
				this.mSrcStorage = srcStorage;
				this.mDestFilePath = destFilePath;
			}

			protected override bool I(object workUserState)
			{
				bool bResult = false;
				if (!FileService.Started)
				{
					FileService.Start();
				}
				if (FileService.Started)
                {
					try
                    {
						using (Stream srcFile = this.mSrcStorage.HL(FileOptions.SequentialScan))
                        {
							// Path.GetDirectoryName gives back the platform separator, so
							// backslashes are turned into '/' for the device path. On a platform
							// that uses backslashes, "/a/b/c.txt" gives "\a\b", which becomes
							// "/a/b". The result of CreateDirectory is ignored, so a directory
							// that already exists does not stop the upload.
							string destDir = Path.GetDirectoryName(mDestFilePath).Replace("\\", "/");
							if (!string.IsNullOrEmpty(destDir))
                            {
								FileService.CreateDirectory(destDir);
                            }
							using (IOSFileStream destFile = FileService.Create(mDestFilePath))
							{
								int bufferSize = 1 << 20;
								long srcPhoneLength = this.mSrcStorage.JL;
								if (srcPhoneLength > 0)
								{
									//1/20 of source size
									bufferSize = Math.Max(bufferSize, Math.Min(1 << 21, (int)(srcPhoneLength / 20 / 4096) * 4096));
								}
								AsyncTask copyTask = QDN.cu(srcFile, destFile, bufferSize);
								bResult = NB(copyTask, 1.0);
							}
						}
                    }
					finally
                    {
						// Runs on failure and on exceptions, so a partly written device file is
						// removed.
						if (bResult == false)
                        {
							DeleteFile(mDestFilePath);
                        }
                    }
                }
				return bResult;
			}

			void DeleteFile(string filePath)
            {
				FileService.DeleteFile(filePath);
            }
		}

		/// <summary>
		/// Shared by the Client getter, GetClientPtr and FreeClient. Monitor locks are reentrant,
		/// so GetClientPtr can read Client, and Client can call Stop (which leads to FreeClient),
		/// while the lock is held.
		/// </summary>
		private object mStubLock = new object();
		private IntPtr mClientGCHandle = IntPtr.Zero;
		public static readonly string ServiceName = "com.apple.afc";
		/// <summary>
		/// The device file whose presence tells that the device finished its sync setup
		/// (InitializeiTunesTask waits for it); the path follows the member's name.
		/// </summary>
		public static readonly string SyncSetupCompletedPath = "/iTunes_Control/iTunes/SyncSetupCompleted";
		private readonly IAsyncTaskScheduler taskLibraryScheduler = new SingleAsyncTaskScheduler();
		private readonly IAsyncTaskScheduler taskSendFileScheduler = new SingleAsyncTaskScheduler();
		private AFCClient mClient;

		public AFCFileService(AMDevice device)
			: this(device, AFCFileService.ServiceName)
		{
		}
		public AFCFileService(AMDevice device, string serviceName)
			: base(device, serviceName)
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				//dispose managed resources
				Stop();
				taskSendFileScheduler.I();
				taskLibraryScheduler.I();
			}
			//dispose unmanaged resources
			base.Dispose(disposing);
		}

		/// <summary>
		/// mClient is replaced on every start, so the GCHandle pinned to the old client is freed
		/// here. The next GetClientPtr call then allocates one for the new client.
		/// </summary>
		protected override void OnStoped()
		{
			FreeClient();
			base.OnStoped();
		}

		/// <summary>
		/// The handle is allocated lazily and reused until FreeClient clears it. Reading
		/// this.Client may restart the service before the handle is taken.
		/// </summary>
		private IntPtr GetClientPtr()
		{
			lock (mStubLock)
			{
				if (mClientGCHandle == IntPtr.Zero)
				{
					this.mClientGCHandle = GCHandle.ToIntPtr(GCHandle.Alloc(this.Client));
				}

				return mClientGCHandle;
			}
		}

		private void FreeClient()
		{
			lock (mStubLock)
			{
				if (mClientGCHandle != IntPtr.Zero)
				{
					GCHandle.FromIntPtr(mClientGCHandle).Free();
					this.mClientGCHandle = IntPtr.Zero;
				}
			}
		}

		protected override void OnStarted()
		{
			this.mClient = new AFCClient(this.Socket);
		}

		public IOSFileStream Open(string path, AFCFileMode openMode)
		{
			return new IOSFileStream(this, path, openMode);
		}

		public IOSFileStream Open(string path, AFCFileMode openMode, long start, long length)
		{
			return new IOSFileStream(this, path, openMode, start, length);
		}

		public IOSFileStream OpenRead(string path)
		{
			return this.Open(path, AFCFileMode.ReadOnly);
		}

		public IOSFileStream Create(string path)
		{
			return this.Open(path, AFCFileMode.WriteNew);
		}

		/// <summary>
		/// Returns false without opening anything when the source has no metadata. Otherwise it
		/// creates the destination's parent directory, copies through QDN.cs and NB, and sets the
		/// copy's modify time to the source's only when NB reported success. By then both streams
		/// have been disposed.
		/// </summary>
		public bool Copy(IAsyncTaskExecution parentTask, string path, string newPath)
		{
			bool result = false;

			DevFileInfo srcPhoneFile = this.GetFileInfo(path);
			if (srcPhoneFile != null)
			{
               using (IOSFileStream src = this.OpenRead(path))
				{
					string destDir = Path.GetDirectoryName(newPath).Replace("\\", "/");
					if (!string.IsNullOrEmpty(destDir))
					{
						this.CreateDirectory(destDir);
					}
					using (IOSFileStream dest = this.Create(newPath))
					{
						result = parentTask.NB(QDN.cs(src, dest));
					}
				}

				if (result)
				{
					this.SetFileModifyTime(newPath, srcPhoneFile.modifyTime);
				}
			}

			return result;
		}


		static Dictionary<string, int> FileTypeMapper;
		/// <summary>
		/// Builds a DevFileInfo from the device's stat dictionary, or returns null on any error
		/// code. A non-numeric st_size makes long.Parse throw. An st_ifmt value missing from the
		/// mapper leaves Type at its default.
		/// </summary>
		public AFCFileService.DevFileInfo GetFileInfoInternal(string path)
		{
			NSDictionary info;
			AFCErrorCode retCode = this.Client.GetFileInfo(path, out info);
			if (retCode == AFCErrorCode.Success)
			{
				DevFileInfo vFileInfo = new DevFileInfo(path);
				string filesize = info.TryGetValue("st_size", string.Empty);
				if (!string.IsNullOrEmpty(filesize))
				{
					vFileInfo.Size = long.Parse(filesize);
				}
				string filetype = info.TryGetValue("st_ifmt", string.Empty);
				if (!string.IsNullOrEmpty(filetype) && filetype != null)
				{
					// The mapper is built on first use and then shared by all instances. Each name
					// maps to an index that the switch below turns into a FileType.
					if (FileTypeMapper == null)
					{
						FileTypeMapper = new Dictionary<string, int>(8);
						FileTypeMapper.Add("S_IFDIR", 0);
						FileTypeMapper.Add("S_IFREG", 1);
						FileTypeMapper.Add("S_IFBLK", 2);
						FileTypeMapper.Add("S_IFCHR", 3);
						FileTypeMapper.Add("S_IFIFO", 4);
						FileTypeMapper.Add("S_IFLNK", 5);
						FileTypeMapper.Add("S_IFMT", 6);
						FileTypeMapper.Add("S_IFSOCK", 7);

					}

					int fileType;
					if (FileTypeMapper.TryGetValue(filetype, out fileType))
					{
						switch (fileType)
						{
							case 0:
								vFileInfo.Type = FileType.Folder;
								break;
							case 1:
								vFileInfo.Type = FileType.File;
								break;
							case 2:
								vFileInfo.Type = FileType.BlockDevice;
								break;
							case 3:
								vFileInfo.Type = FileType.CharDevice;
								break;
							case 4:
								vFileInfo.Type = FileType.FIFO;
								break;
							case 5:
								vFileInfo.Type = FileType.Link;
								// Only links get ShortCutPath, which is empty when LinkTarget is
								// absent.
								vFileInfo.ShortCutPath = info.TryGetValue("LinkTarget", string.Empty);
								break;
							case 6:
								vFileInfo.Type = FileType.FileMask;
								break;
							case 7:
								vFileInfo.Type = FileType.Socket;
								break;
							default:
								break;
						}
					}
				}

				string createTime = info.TryGetValue("st_birthtime", string.Empty);
				long lngTime;
				// The times arrive as nanosecond counts and are turned into seconds before
				// conversion. For example, "1500000000250000000" becomes 1500000000.25, and an
				// absent or non-numeric value leaves the field at default(DateTime).
				if (long.TryParse(createTime, out lngTime))
				{
					double dCreateTime = lngTime / 1000000000.0;
					vFileInfo.createTime = Atlas.Utility.DateTimeHelper.UnixDoubleToDateTime(dCreateTime);
				}

				string modifyTime = info.TryGetValue("st_mtime", string.Empty);
				if (long.TryParse(modifyTime, out lngTime))
				{
					double dModifyTime = lngTime / 1000000000.0;
					vFileInfo.modifyTime = Atlas.Utility.DateTimeHelper.UnixDoubleToDateTime(dModifyTime);
				}

				string accessTime = info.TryGetValue("st_atime", string.Empty);
				if (long.TryParse(accessTime, out lngTime))
				{
					double dAccessTime = lngTime / 1000000000.0;
					vFileInfo.accessTime = Atlas.Utility.DateTimeHelper.UnixDoubleToDateTime(dAccessTime);
				}

				return vFileInfo;
			}
			return null;
		}

		public DevFileInfo GetFileInfo(string path)
		{
			return this.GetFileInfoInternal(path);
		}

		/// <summary>
		/// Returns -1 for an empty path or a path without metadata, so callers can tell this apart
		/// from a zero-length file.
		/// </summary>
		public long GetFileLength(string path)
		{
			if (!string.IsNullOrEmpty(path))
			{
				DevFileInfo fileInfo = this.GetFileInfo(path);
				if (fileInfo != null)
				{
					return fileInfo.Size;
				}
			}

			return -1;
		}

		public DateTime GetFileModifyTime(string path)
		{
			if (!string.IsNullOrEmpty(path))
			{
				DevFileInfo fileInfo = this.GetFileInfo(path);
				if (fileInfo != null)
				{
					return fileInfo.modifyTime;
				}
			}

			return default(DateTime);
		}

		public bool SetFileModifyTime(string path, DateTime modifyTime)
		{
			// The inverse of the reads in GetFileInfoInternal: seconds times 1e9 gives
			// nanoseconds, and the cast truncates, so 1.5 becomes 1,500,000,000.
			long epoch = (long)(Atlas.Utility.DateTimeHelper.DateTimeToUnixDouble(modifyTime) * 1000000000);
			return this.Client.SetFileModTime(path, epoch) == AFCErrorCode.Success;
		}

		public bool SetFileModifyTime(string path, double epoch1970ModifyTime)
		{
			long epoch = (long)(epoch1970ModifyTime * 1000000000);
			return this.Client.SetFileModTime(path, epoch) == AFCErrorCode.Success;
		}

		public bool DeleteFile(string path)
		{
			if (this.Client.RemovePath(path) == AFCErrorCode.Success)
			{
				return true;
			}
			return false;
		}

		public bool DeleteDirectory(string directory)
		{
			var bResult = DeleteDirectorySub(directory);
			if (bResult)
			{
				bResult = (this.Client.RemovePath(directory) == AFCErrorCode.Success);
			}
			return bResult;
		}

		/// <summary>
		/// Removes files first, then recurses into each subfolder and removes that folder only if
		/// its contents all went. It keeps going after a failure and reports false at the end.
		/// Entries that are neither File nor Folder are not removed here.
		/// </summary>
		bool DeleteDirectorySub(string srcDir)
		{

			bool bResult = true;
			string[] files = GetFiles(srcDir, FileType.File);
			foreach (var item in files)
			{
				bResult &= (this.Client.RemovePath(item) == AFCErrorCode.Success);
			}
			string[] subDirs = GetFiles(srcDir, FileType.Folder);
			foreach (var item in subDirs)
			{
				if (DeleteDirectorySub(item))
				{
					bResult &= (this.Client.RemovePath(item) == AFCErrorCode.Success);
				}
				else
				{
					bResult = false;
				}
			}

			return bResult;

		}

		public bool FileExists(string path)
		{
			if (!string.IsNullOrEmpty(path))
			{
				NSDictionary info;
				AFCErrorCode retCode;
				bool bResult = false;
				// Read and write errors are treated as a broken connection. The service is
				// restarted and the query retried, and the loop repeats for as long as those
				// errors keep coming back and the restart succeeds.
				while (true)
				{
					retCode = this.Client.GetFileInfo(path, out info);
					// Any code other than NotFound or InvalidArgument counts as existing, as long
					// as a dictionary came back. When Start fails after a read or write error, the
					// value from the failed query is returned.
					bResult = retCode != AFCErrorCode.NotFound && retCode != AFCErrorCode.InvalidArgument && info != null;
					switch (retCode)
					{
						case AFCErrorCode.ReadError:
						case AFCErrorCode.WriteError:
							Stop();
							if (!Start())
							{
								break;
							}
							continue;
						default:
							break;
					}
					break;
				}
				return bResult;
			}
			return false;
		}

		public bool DirectoryExists(string directory)
		{
			string[] files;
			bool bResult = this.Client.ReadDirectory(directory, out files) == AFCErrorCode.Success;
			return bResult;
		}

		public bool CreateDirectory(string path)
		{
			return this.Client.MakeDirectory(path) == AFCErrorCode.Success;
		}

		public bool Rename(string filePath, string name)
		{
			return this.Client.RenamePath(filePath, name) == AFCErrorCode.Success;
		}

		public string[] GetDirectories(string directory)
		{
			return GetFiles(directory, FileType.Folder);
		}
		public string[] GetFiles(string directory)
		{
			return GetFiles(directory, FileType.File);
		}

		/// <summary>
		/// An empty directory means the root "/". fileType is matched with a bitwise AND, so a
		/// combined value accepts several kinds. A failed listing is logged as a warning and yields
		/// an empty array, never null.
		/// </summary>
		public string[] GetFiles(string directory, FileType fileType)
		{
			if (string.IsNullOrEmpty(directory))
			{
				directory = "/";
			}
			List<string> result = new List<string>();
			string[] files;
			AFCErrorCode err = this.Client.ReadDirectory(directory, out files);
			if (err == AFCErrorCode.Success)
			{
				foreach (string item in files)
				{
					if (!string.IsNullOrEmpty(item))
					{
						if (item != "." && item != "..")
						{
							string fileFullPath = FilePath.Combine(directory, item);
							DevFileInfo fileInfo = this.GetFileInfo(fileFullPath);
							if (fileInfo != null && (fileInfo.Type & fileType) != 0)
							{
								result.Add(fileFullPath);
							}
						}
					}
				}
			}
			else
			{
				JKN.I(string.Format("Read {0} Error Code:{1}", directory, (int)err), MKN.Warning);
			}
			return result.ToArray();
		}

		public AFCFileService.DevFileInfo[] GetFilesInfo(IAsyncTaskExecution parentTask, string directory, FileType fileType,
			bool recursive)
        {
			return GetFilesInfo(parentTask, directory, fileType, string.Empty, recursive);
        }

        public AFCFileService.DevFileInfo[] GetFilesInfo(IAsyncTaskExecution parentTask, string directory, FileType fileType, 
			string excludeDir, bool recursive)
		{
			if (string.IsNullOrEmpty(directory))
			{
				directory = "/";
			}
			List<DevFileInfo> result = new List<DevFileInfo>();
			string[] files;
			AFCErrorCode err = this.Client.ReadDirectory(directory, out files);
			if (err == AFCErrorCode.Success)
			{
				foreach (string item in files)
				{
					if (!string.IsNullOrEmpty(item))
					{
						if (item != "." && item != "..")
						{
							// The exclusion is an ordinal, case-sensitive match on the entry name,
							// not on the full path. Recursive calls pass string.Empty, so only
							// direct children of the starting directory can be excluded.
							if (string.IsNullOrEmpty(excludeDir) || !string.Equals(item, excludeDir))
							{
								string fileFullPath = FilePath.Combine(directory, item);
								DevFileInfo fileInfo = this.GetFileInfo(fileFullPath);
								if (fileInfo != null)
								{
									fileInfo.Path = fileFullPath;
									if ((fileInfo.Type & fileType) != 0)
									{
										result.Add(fileInfo);
									}

									//Auto explorer sub folders
									if (recursive && fileInfo.Type == FileType.Folder)
									{
										DevFileInfo[] subFiles = GetFilesInfo(parentTask, fileFullPath, fileType, string.Empty, recursive);
										if (subFiles != null && subFiles.Length > 0)
										{
											result.AddRange(subFiles);
										}
									}
								}
							}
						}
					}
				}
			}
			else
			{
				JKN.I(string.Format("Read {0} Error Code:{1}", directory, (int)err), MKN.Warning);
			}
			return result.ToArray();
		}

		public void AddReceiveTask(AsyncTask task)
		{
			taskSendFileScheduler.QL(task);
		}

		public void AddSendTask(AsyncTask task)
		{
			taskSendFileScheduler.QL(task);
		}

		public NSPropertyList ReadPlistFile(string sourcePath)
		{
			using (Stream fsPhoneSrc = this.OpenRead(sourcePath))
			{
				return NSPropertyList.FromStream(fsPhoneSrc);
			}
		}

		/// <summary>
		/// Wraps a local destination path in a FileStorage; see the IStreamStorage overload.
		/// </summary>
		public AsyncTask GetFile(string sourcePath, string destPath, SyncCompletedHandler completed,
			object userState)
		{
			return GetFile(sourcePath, new FileStorage(destPath), completed, userState);
		}

		public AsyncTask GetFileTask(string sourcePath, string destPath, SyncCompletedHandler completed,
			object userState)
		{
			return GetFileTask(sourcePath, new FileStorage(destPath), completed, userState);
		}

		/// <summary>
		/// Builds the download task without queueing it, so the caller decides how to run it.
		/// </summary>
		public AsyncTask GetFileTask(string sourcePath, IStreamStorage destStorage, SyncCompletedHandler completed, object userState)
		{
			return new AFCFileTansferTask(this, sourcePath, destStorage, completed, userState);
		}

		/// <summary>
		/// Queues the task on taskSendFileScheduler and returns it whatever QL reports.
		/// </summary>
		public AsyncTask GetFile(string sourcePath, IStreamStorage destStorage, SyncCompletedHandler completed, object userState)
		{
			AsyncTask task = GetFileTask(sourcePath, destStorage, completed, userState);
			bool bAddSuccess = taskSendFileScheduler.QL(task);
			return task;
		}

		public AsyncTask PutFile(string destPath, string sourcePath, SyncCompletedHandler completed,
			object userState)
		{
			return PutFile(destPath, new FileSource(sourcePath), completed, userState);
		}

		public AsyncTask PutFileTask(string destPath, IStreamSource source, SyncCompletedHandler completed, object userState)
		{
			return new AFCFileTansferTask2(this, destPath, source, completed, userState);
		}

		/// <summary>
		/// Uses the same scheduler as downloads, and the task is returned whatever QL reports.
		/// </summary>
		public AsyncTask PutFile(string destPath, IStreamSource source, SyncCompletedHandler completed, object userState)
		{
			AsyncTask task = PutFileTask(destPath, source, completed, userState);
			bool bAddSuccess = this.taskSendFileScheduler.QL(task);
			return task;
		}

		/// <summary>
		/// Checks the connection on every access: a socket that is no longer connected causes a
		/// Stop, and a stopped service is started, which builds a fresh mClient. The client is read
		/// after the lock is released, so another thread may restart the service in between.
		/// </summary>
		public AFCClient Client
		{
			get
			{
				lock (mStubLock)
				{
					if (Socket != null && !Socket.Connected)
					{
						Stop();
					}
					if (!this.Started)
					{
						Start();
					}
				}
				return this.mClient;
			}
		}

		/// <summary>
		/// Exposes the GCHandle from GetClientPtr, which stays valid until the service stops.
		/// </summary>
		[Obsolete]
		public IntPtr AFCHandle
		{
			get
			{
				return GetClientPtr();
			}
		}
	}
}
