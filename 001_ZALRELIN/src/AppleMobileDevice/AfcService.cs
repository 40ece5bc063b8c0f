/*
 * Provides file operations on a device through a single client, which is created on each connect
 * and reached through the Afc property. That property drops a dead connection and connects again
 * before returning the client. Path queries turn the client's file-info values and directory names
 * into entries, and directory recursion drives the recursive listing, GetEntries and the delete
 * methods. Copies, uploads and downloads run as tasks: the Create methods only build a task, while
 * DownloadFile, UploadFile and CopyFileAsync also enqueue it on one of two queues, which Dispose
 * clears. One lock guards the reconnect check in Afc and the GC handle exposed through AfcHandle,
 * which is freed whenever the service disconnects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

using StringEncrypt;

namespace AppleMobileDevice
{
    public class AfcService : DeviceService
    {
        /// <summary>
        /// Name used by the one-argument constructor.
        /// </summary>
        public static readonly string ServiceName = CEStringEncrypt.GetString(42827);

        /// <summary>
        /// Replaced in OnConnected on every connect and not cleared on disconnect; RawAfc returns
        /// it without any reconnect check.
        /// </summary>
        private AfcClient m_objAfc;
        /// <summary>
        /// GC handle to the client. GetHandle creates it on first use and ReleaseHandle frees it;
        /// zero means none.
        /// </summary>
        private IntPtr m_ptrAfcHandle;
        /// <summary>
        /// Shared by GetHandle, ReleaseHandle and the Afc getter.
        /// </summary>
        private object m_objLock = new object();
        private readonly ITaskQueue m_objUploadQueue = new TaskQueue();
        private readonly ITaskQueue m_objDownloadQueue = new TaskQueue();

        public AfcService(IosDevice objDevice) : this(objDevice, ServiceName)
        {
        }

        public AfcService(IosDevice objDevice, string strServiceName) : base(objDevice, strServiceName)
        {
        }

        /// <summary>
        /// Disconnects first, then drops any pending tasks from both queues before the base
        /// cleanup.
        /// </summary>
        protected override void Dispose(bool bDisposing)
        {
            if (bDisposing)
            {
                Disconnect();
                m_objDownloadQueue.Clear();
                m_objUploadQueue.Clear();
            }
            base.Dispose(bDisposing);
        }

        protected override void OnDisconnected()
        {
            // Freeing the handle here means the next GetHandle after a reconnect allocates a new
            // one for the new client.
            ReleaseHandle();
            base.OnDisconnected();
        }

        private IntPtr GetHandle()
        {
            lock (m_objLock)
            {
                if (m_ptrAfcHandle == IntPtr.Zero)
                {
                    // Reading Afc here may connect, and it takes the same lock. Monitor locks are
                    // reentrant, so the nested lock on the same thread does not block. A Normal GC
                    // handle keeps the client reachable until it is freed.
                    m_ptrAfcHandle = GCHandle.ToIntPtr(GCHandle.Alloc(Afc, GCHandleType.Normal));
                }
                return m_ptrAfcHandle;
            }
        }

        private void ReleaseHandle()
        {
            lock (m_objLock)
            {
                if (m_ptrAfcHandle != IntPtr.Zero)
                {
                    GCHandle.FromIntPtr(m_ptrAfcHandle).Free();
                    m_ptrAfcHandle = IntPtr.Zero;
                }
            }
        }

        protected override void OnConnected()
        {
            // Each connect builds a new client over the base class's current Connection.
            m_objAfc = new AfcClient(Connection);
        }

        public AfcFileStream OpenFile(string strPath, AfcFileMode objMode)
        {
            return new AfcFileStream(this, strPath, objMode);
        }

        public AfcFileStream OpenFile(string strPath, AfcFileMode objMode, long lnOffset, long lnLength)
        {
            return new AfcFileStream(this, strPath, objMode, lnOffset, lnLength);
        }

        /// <summary>
        /// Read maps to ReadOnly, ReadWrite to ReadWriteTruncate and Write to WriteOnly. Any other
        /// access value opens with AfcFileMode.None.
        /// </summary>
        public AfcFileStream OpenFile(string strPath, FileAccessKind objAccess, FileOptions objOptions)
        {
            AfcFileMode objMode = AfcFileMode.None;
            if (objAccess == FileAccessKind.Read)
            {
                objMode = AfcFileMode.ReadOnly;
            }
            else if (objAccess == FileAccessKind.ReadWrite)
            {
                objMode = AfcFileMode.ReadWriteTruncate;
            }
            else if (objAccess == FileAccessKind.Write)
            {
                objMode = AfcFileMode.WriteOnly;
            }
            return OpenFile(strPath, objMode);
        }

        public AfcFileStream OpenRead(string strPath)
        {
            return OpenFile(strPath, AfcFileMode.ReadOnly);
        }

        public AfcFileStream OpenWrite(string strPath)
        {
            return OpenFile(strPath, AfcFileMode.ReadWriteTruncate);
        }

        /// <summary>
        /// The entry lookup serves two purposes: it checks that the source exists, and it keeps its
        /// modified time so the time can be copied to the destination once the copy succeeds.
        /// </summary>
        public bool CopyFile(ITaskContext objContext, string strSource, string strDestination)
        {
            bool bSuccess = false;
            AfcFileEntry objEntry = GetFileEntry(strSource);
            if (objEntry != null)
            {
                using (AfcFileStream objSource = OpenRead(strSource))
                {
                    // The destination's parent directory is created first whenever
                    // GetDirectoryName yields a non-empty string.
                    string strDirectory = Path.GetDirectoryName(strDestination).Replace(CEStringEncrypt.GetString(4761), CEStringEncrypt.GetString(42507));
                    if (!string.IsNullOrEmpty(strDirectory))
                    {
                        CreateDirectory(strDirectory);
                    }
                    using (AfcFileStream objTarget = OpenWrite(strDestination))
                    {
                        // The copy runs as a subtask of the caller's context. Both streams are
                        // disposed before the modified time is set.
                        bSuccess = objContext.RunSubTask(StreamCopier.Create(objSource, objTarget));
                    }
                }
                if (bSuccess)
                {
                    SetModifiedTime(strDestination, objEntry.ModifiedTime);
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Returns null on any GetFileInfo error. Otherwise it fills the entry from the info's
        /// string values, and a missing value leaves its field at the default.
        /// </summary>
        public AfcFileEntry ReadFileEntry(string strPath)
        {
            AfcFileInfo objInfo;
            AfcError hr = Afc.GetFileInfo(strPath, out objInfo);
            if (hr == AfcError.Success)
            {
                AfcFileEntry objEntry = new AfcFileEntry(strPath);

                string strSize = objInfo.GetValue(CEStringEncrypt.GetString(42510), string.Empty);
                if (!string.IsNullOrEmpty(strSize))
                {
                    // long.Parse throws FormatException if a size value is present but not
                    // numeric.
                    objEntry.Size = long.Parse(strSize);
                }

                string strType = objInfo.GetValue(CEStringEncrypt.GetString(42525), string.Empty);
                if (!string.IsNullOrEmpty(strType))
                {
                    // The type string is compared against a fixed set of values. An unmatched
                    // value leaves Type at zero, and that entry then never passes the bitwise type
                    // filter in the listing methods.
                    if (strType == CEStringEncrypt.GetString(42540))
                    {
                        objEntry.Type = AfcFileType.Directory;
                    }
                    else if (strType == CEStringEncrypt.GetString(42555))
                    {
                        objEntry.Type = AfcFileType.File;
                    }
                    else if (strType == CEStringEncrypt.GetString(42570))
                    {
                        objEntry.Type = AfcFileType.CharacterDevice;
                    }
                    else if (strType == CEStringEncrypt.GetString(42585))
                    {
                        objEntry.Type = AfcFileType.BlockDevice;
                    }
                    else if (strType == CEStringEncrypt.GetString(42600))
                    {
                        objEntry.Type = AfcFileType.Fifo;
                    }
                    else if (strType == CEStringEncrypt.GetString(42615))
                    {
                        objEntry.Type = AfcFileType.SymbolicLink;
                        // A link target is read only for symbolic links.
                        objEntry.LinkTarget = objInfo.GetValue(CEStringEncrypt.GetString(42660), string.Empty);
                    }
                    else if (strType == CEStringEncrypt.GetString(42630))
                    {
                        objEntry.Type = AfcFileType.Socket;
                    }
                    else if (strType == CEStringEncrypt.GetString(42643))
                    {
                        objEntry.Type = AfcFileType.Other;
                    }
                }

                long lnNanoseconds;
                string strBirthTime = objInfo.GetValue(CEStringEncrypt.GetString(42681), string.Empty);
                if (long.TryParse(strBirthTime, out lnNanoseconds))
                {
                    // Times are stored as integer nanoseconds and converted to seconds for
                    // UnixTime. Example: 1500000000250000000 becomes 1500000000.25. Values that
                    // are missing or not numeric fail TryParse and leave the default DateTime.
                    objEntry.BirthTime = UnixTime.ToDateTime(lnNanoseconds / 1e+09);
                }

                string strModifiedTime = objInfo.GetValue(CEStringEncrypt.GetString(42706), string.Empty);
                if (long.TryParse(strModifiedTime, out lnNanoseconds))
                {
                    objEntry.ModifiedTime = UnixTime.ToDateTime(lnNanoseconds / 1e+09);
                }

                string strChangedTime = objInfo.GetValue(CEStringEncrypt.GetString(42723), string.Empty);
                if (long.TryParse(strChangedTime, out lnNanoseconds))
                {
                    objEntry.ChangedTime = UnixTime.ToDateTime(lnNanoseconds / 1e+09);
                }

                return objEntry;
            }
            return null;
        }

        public AfcFileEntry GetFileEntry(string strPath)
        {
            return ReadFileEntry(strPath);
        }

        public long GetFileSize(string strPath)
        {
            if (!string.IsNullOrEmpty(strPath))
            {
                AfcFileEntry objEntry = GetFileEntry(strPath);
                if (objEntry != null)
                {
                    return objEntry.Size;
                }
            }
            // Returns -1 for an empty path or an entry that cannot be read. A 0 can mean either a
            // real size of zero or no size value in the info.
            return -1L;
        }

        public DateTime GetModifiedTime(string strPath)
        {
            if (!string.IsNullOrEmpty(strPath))
            {
                AfcFileEntry objEntry = GetFileEntry(strPath);
                if (objEntry != null)
                {
                    return objEntry.ModifiedTime;
                }
            }
            // Returns default(DateTime) when the path is empty or the entry cannot be read.
            return default(DateTime);
        }

        public bool SetModifiedTime(string strPath, DateTime dtTime)
        {
            // This is the inverse of the reading conversion, and the cast truncates. Example: 1.5
            // seconds past the Unix base becomes 1500000000 nanoseconds.
            long lnTime = (long)(UnixTime.ToSeconds(dtTime) * 1e+09);
            return Afc.SetFileTime(strPath, lnTime) == AfcError.Success;
        }

        public bool SetModifiedTime(string strPath, double dSeconds)
        {
            long lnTime = (long)(dSeconds * 1e+09);
            return Afc.SetFileTime(strPath, lnTime) == AfcError.Success;
        }

        public bool DeleteFile(string strPath)
        {
            return Afc.RemovePath(strPath) == AfcError.Success;
        }

        public bool DeleteDirectory(string strPath)
        {
            // Children are removed first, and the directory itself is removed only if every child
            // removal succeeded.
            bool bSuccess = RemoveChildren(strPath);
            if (bSuccess)
            {
                bSuccess = Afc.RemovePath(strPath) == AfcError.Success;
            }
            return bSuccess;
        }

        /// <summary>
        /// Removes files first, then each subdirectory depth-first. It keeps going after a failure,
        /// but a subtree that failed keeps its directory and makes the result false. Only entries
        /// typed File or Directory are visited.
        /// </summary>
        private bool RemoveChildren(string strPath)
        {
            bool bSuccess = true;
            foreach (string strFile in GetEntryPaths(strPath, AfcFileType.File))
            {
                bSuccess &= Afc.RemovePath(strFile) == AfcError.Success;
            }
            foreach (string strDirectory in GetDirectories(strPath))
            {
                if (RemoveChildren(strDirectory))
                {
                    bSuccess &= Afc.RemovePath(strDirectory) == AfcError.Success;
                }
                else
                {
                    bSuccess = false;
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Reconnects and repeats the lookup for as long as it reports a lost or absent connection
        /// and reconnecting succeeds. Any other error counts as existing, unless it is not-found,
        /// an invalid path, or the Empty info.
        /// </summary>
        public bool Exists(string strPath)
        {
            if (!string.IsNullOrEmpty(strPath))
            {
                AfcFileInfo objInfo;
                AfcError hr;
                bool bExists;
                while (true)
                {
                    hr = Afc.GetFileInfo(strPath, out objInfo);
                    bExists = hr != AfcError.ObjectNotFound && hr != AfcError.InvalidPath && !ReferenceEquals(objInfo, AfcFileInfo.Empty);
                    // Each Afc read also connects by itself when the service is down. This loop
                    // adds an explicit disconnect and connect whenever the lookup reports a
                    // connection error.
                    if (hr != AfcError.ServiceNotConnected && hr != AfcError.ConnectionLost)
                    {
                        break;
                    }
                    Disconnect();
                    Connect();
                    if (!IsConnected)
                    {
                        break;
                    }
                }
                return bExists;
            }
            return false;
        }

        /// <summary>
        /// Performs a single lookup with no retry loop. The Afc getter can still connect when the
        /// service is not connected.
        /// </summary>
        public bool ExistsNoReconnect(string strPath)
        {
            bool bExists = false;
            if (!string.IsNullOrEmpty(strPath))
            {
                AfcFileInfo objInfo;
                AfcError hr = Afc.GetFileInfo(strPath, out objInfo);
                bExists = hr != AfcError.ObjectNotFound && hr != AfcError.InvalidPath && !ReferenceEquals(objInfo, AfcFileInfo.Empty);
            }
            return bExists;
        }

        public bool CreateDirectory(string strPath)
        {
            return Afc.MakeDirectory(strPath) == AfcError.Success;
        }

        public bool Rename(string strSource, string strDestination)
        {
            return Afc.RenamePath(strSource, strDestination) == AfcError.Success;
        }

        public string[] GetDirectories(string strPath)
        {
            return GetEntryPaths(strPath, AfcFileType.Directory);
        }

        public string[] GetFiles(string strPath)
        {
            return GetEntryPaths(strPath, AfcFileType.File);
        }

        /// <summary>
        /// Lists this directory's files first, then descends into each subdirectory in listing
        /// order. Example: a directory holding a.txt and sub/b.txt yields a.txt, then sub/b.txt.
        /// </summary>
        public string[] GetFilesRecursive(string strPath)
        {
            List<string> lstResult = new List<string>();
            string[] arrFiles = GetFiles(strPath);
            if (arrFiles != null && arrFiles.Length > 0)
            {
                lstResult.AddRange(arrFiles);
            }
            string[] arrDirectories = GetDirectories(strPath);
            if (arrDirectories != null && arrDirectories.Length > 0)
            {
                foreach (string strDirectory in arrDirectories)
                {
                    string[] arrChildren = GetFilesRecursive(strDirectory);
                    if (arrChildren != null && arrChildren.Length > 0)
                    {
                        lstResult.AddRange(arrChildren);
                    }
                }
            }
            return lstResult.ToArray();
        }

        public string[] GetEntryPaths(string strPath, AfcFileType objFilter)
        {
            if (string.IsNullOrEmpty(strPath))
            {
                // An empty path is replaced by a fixed root path.
                strPath = CEStringEncrypt.GetString(42507);
            }
            List<string> lstResult = new List<string>();
            string[] arrNames;
            // Each listed name also costs one GetFileInfo call through GetFileEntry, so a
            // directory of N names takes N+1 client calls.
            AfcError hr = Afc.ReadDirectory(strPath, out arrNames);
            if (hr == AfcError.Success)
            {
                foreach (string strName in arrNames)
                {
                    // Empty names and the two fixed names are skipped, which keeps the recursion
                    // from revisiting the same directory or its parent.
                    if (!string.IsNullOrEmpty(strName) && strName != CEStringEncrypt.GetString(42740) && strName != CEStringEncrypt.GetString(42743))
                    {
                        string strFullPath = UnixPath.Combine(strPath, strName);
                        AfcFileEntry objEntry = GetFileEntry(strFullPath);
                        // The filter is tested with a bitwise AND, so an entry matches when its
                        // type shares any bit with the filter.
                        if (objEntry != null && (objEntry.Type & objFilter) != 0)
                        {
                            lstResult.Add(strFullPath);
                        }
                    }
                }
            }
            else
            {
                // A listing failure is logged and gives an empty array, which callers cannot tell
                // apart from an empty directory.
                Logger.Write(string.Format(CEStringEncrypt.GetString(42748), (object)strPath, (object)(int)hr), LogLevel.Error);
            }
            return lstResult.ToArray();
        }

        public AfcFileEntry[] GetEntries(ITaskContext objContext, string strPath, AfcFileType objFilter, bool bRecursive)
        {
            return GetEntries(objContext, strPath, objFilter, string.Empty, bRecursive);
        }

        /// <summary>
        /// Works like GetEntryPaths but returns entries with FullPath set. It descends into every
        /// directory whether or not the filter matches directories. Symbolic links are not
        /// followed, because their Type is SymbolicLink.
        /// </summary>
        public AfcFileEntry[] GetEntries(ITaskContext objContext, string strPath, AfcFileType objFilter, string strExclude, bool bRecursive)
        {
            if (string.IsNullOrEmpty(strPath))
            {
                strPath = CEStringEncrypt.GetString(42507);
            }
            List<AfcFileEntry> lstResult = new List<AfcFileEntry>();
            string[] arrNames;
            AfcError hr = Afc.ReadDirectory(strPath, out arrNames);
            if (hr == AfcError.Success)
            {
                foreach (string strName in arrNames)
                {
                    if (!string.IsNullOrEmpty(strName) && strName != CEStringEncrypt.GetString(42740) && strName != CEStringEncrypt.GetString(42743))
                    {
                        if (string.IsNullOrEmpty(strExclude) || !string.Equals(strName, strExclude))
                        {
                            string strFullPath = UnixPath.Combine(strPath, strName);
                            AfcFileEntry objEntry = GetFileEntry(strFullPath);
                            if (objEntry != null)
                            {
                                objEntry.FullPath = strFullPath;
                                if ((objEntry.Type & objFilter) != 0)
                                {
                                    lstResult.Add(objEntry);
                                }
                                if (bRecursive && objEntry.Type == AfcFileType.Directory)
                                {
                                    // The exclusion name is passed on as empty, so it only applies
                                    // to names directly under the starting path.
                                    AfcFileEntry[] arrChildren = GetEntries(objContext, strFullPath, objFilter, string.Empty, bRecursive);
                                    if (arrChildren != null && arrChildren.Length > 0)
                                    {
                                        lstResult.AddRange(arrChildren);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                Logger.Write(string.Format(CEStringEncrypt.GetString(42748), (object)strPath, (object)(int)hr), LogLevel.Error);
            }
            return lstResult.ToArray();
        }

        public void AddDownload(TaskBase objTask)
        {
            m_objDownloadQueue.Enqueue(objTask);
        }

        public void QueueDownload(TaskBase objTask)
        {
            m_objDownloadQueue.Enqueue(objTask);
        }

        public PropertyList ReadPropertyList(string strPath)
        {
            using (Stream objStream = OpenRead(strPath))
            {
                // The stream is disposed after PropertyList.Load returns or throws.
                return PropertyList.Load(objStream);
            }
        }

        public TaskBase DownloadFile(string strDevicePath, string strLocalPath, TaskCallback objCallback, object objState)
        {
            return DownloadFile(strDevicePath, new LocalWritableFile(strLocalPath), objCallback, objState);
        }

        public TaskBase CreateDownload(string strDevicePath, string strLocalPath, TaskCallback objCallback, object objState)
        {
            return CreateDownload(strDevicePath, new LocalWritableFile(strLocalPath), objCallback, objState);
        }

        /// <summary>
        /// Only builds the task; nothing is queued, so the caller has to run or enqueue it.
        /// </summary>
        public TaskBase CreateDownload(string strDevicePath, IWritableFile objTarget, TaskCallback objCallback, object objState)
        {
            return new DownloadTask(this, strDevicePath, objTarget, objCallback, objState);
        }

        public TaskBase DownloadFile(string strDevicePath, IWritableFile objTarget, TaskCallback objCallback, object objState)
        {
            TaskBase objTask = CreateDownload(strDevicePath, objTarget, objCallback, objState);
            m_objDownloadQueue.Enqueue(objTask);
            return objTask;
        }

        public TaskBase UploadFile(string strDevicePath, string strLocalPath, TaskCallback objCallback, object objState)
        {
            return UploadFile(strDevicePath, new LocalReadableFile(strLocalPath), objCallback, objState);
        }

        public TaskBase CreateUpload(string strDevicePath, IReadableFile objSource, TaskCallback objCallback, object objState)
        {
            return new UploadTask(this, strDevicePath, objSource, objCallback, objState);
        }

        public TaskBase UploadFile(string strDevicePath, IReadableFile objSource, TaskCallback objCallback, object objState)
        {
            TaskBase objTask = CreateUpload(strDevicePath, objSource, objCallback, objState);
            m_objUploadQueue.Enqueue(objTask);
            return objTask;
        }

        public ITask CopyFileAsync(string strSource, string strDestination, bool bUseStream, TaskCallback objCallback, object objState)
        {
            if (bUseStream)
            {
                // With bUseStream set, the device source is opened as a stream and sent through
                // the ordinary upload path. Both branches go on the upload queue.
                return UploadFile(strDestination, LocalReadableFile.FromStream(OpenFile(strSource, AfcFileMode.ReadOnly), true), objCallback, objState);
            }
            // The destination comes before the source here, matching UploadTask's device-path
            // parameter.
            DeviceCopyTask objTask = new DeviceCopyTask(this, strDestination, strSource, objCallback, objState);
            m_objUploadQueue.Enqueue(objTask);
            return objTask;
        }

        internal AfcClient RawAfc
        {
            get
            {
                return m_objAfc;
            }
        }

        public AfcClient Afc
        {
            get
            {
                lock (m_objLock)
                {
                    // A connection that exists but is no longer alive is dropped first. Then a
                    // connect is tried whenever the service is not connected, so each use of Afc
                    // can reconnect.
                    if (Connection != null && !Connection.IsAlive)
                    {
                        Disconnect();
                    }
                    if (!IsConnected)
                    {
                        Connect();
                    }
                }
                return m_objAfc;
            }
        }

        /// <summary>
        /// The value changes across reconnects, because OnDisconnected frees the handle and the
        /// next read allocates a new one for the current client.
        /// </summary>
        [Obsolete]
        public IntPtr AfcHandle
        {
            get
            {
                return GetHandle();
            }
        }

        /// <summary>
        /// Base for the service's tasks; it only holds the service that the task works against.
        /// </summary>
        public class AfcTask : TaskBase
        {
            private AfcService m_objService;

            public AfcTask(AfcService objService, TaskCallback objCallback, object objState) : base(objCallback, objState)
            {
                this.m_objService = objService;
            }

            public AfcService Service
            {
                get
                {
                    return m_objService;
                }
            }
        }

        private class DownloadTask : AfcTask
        {
            private string m_strDevicePath;
            protected IWritableFile m_objTarget;

            public DownloadTask(AfcService objService, string strDevicePath, IWritableFile objTarget, TaskCallback objCallback, object objState) : base(objService, objCallback, objState)
            {
                m_strDevicePath = strDevicePath;
                m_objTarget = objTarget;
            }

            /// <summary>
            /// Connects if needed and copies the device file to the target with a 524288-byte (512
            /// KiB) buffer. If the service still is not connected, it returns false without opening
            /// anything.
            /// </summary>
            protected override bool Execute(object objState)
            {
                bool bSuccess = false;
                if (!Service.IsConnected)
                {
                    Service.Connect();
                }
                if (Service.IsConnected)
                {
                    try
                    {
                        using (AfcFileStream objSource = Service.OpenRead(m_strDevicePath))
                        using (Stream objTarget = m_objTarget.OpenWrite(FileOptions.SequentialScan))
                        {
                            TaskBase objCopy = StreamCopier.Create(objSource, objTarget, 524288);
                            bSuccess = RunSubTask(objCopy);
                        }
                    }
                    finally
                    {
                        // Runs on failure and on exceptions alike. Only a target that is a
                        // LocalFile and exists is deleted; other IWritableFile targets are left as
                        // they are.
                        if (!bSuccess)
                        {
                            LocalFile objFile = m_objTarget as LocalFile;
                            if (objFile != null && objFile.Exists)
                            {
                                objFile.Delete();
                            }
                        }
                    }
                }
                return bSuccess;
            }
        }

        private class UploadTask : AfcTask
        {
            protected IReadableFile m_objSource;
            private string m_strDevicePath;

            public UploadTask(AfcService objService, string strDevicePath, IReadableFile objSource, TaskCallback objCallback, object objState) : base(objService, objCallback, objState)
            {
                m_objSource = objSource;
                m_strDevicePath = strDevicePath;
            }

            /// <summary>
            /// Creates the device parent directory, opens the device file for writing and copies
            /// from the source with a buffer sized from the source length.
            /// </summary>
            protected override bool Execute(object objState)
            {
                bool bSuccess = false;
                bool bTargetOpened = false;
                if (!Service.IsConnected)
                {
                    Service.Connect();
                }
                if (Service.IsConnected)
                {
                    try
                    {
                        using (Stream objSource = m_objSource.OpenRead(FileOptions.SequentialScan))
                        {
                            string strDirectory = Path.GetDirectoryName(m_strDevicePath).Replace(CEStringEncrypt.GetString(4761), CEStringEncrypt.GetString(42854));
                            if (!string.IsNullOrEmpty(strDirectory))
                            {
                                Service.CreateDirectory(strDirectory);
                            }
                            using (AfcFileStream objTarget = Service.OpenWrite(m_strDevicePath))
                            {
                                // Set only after OpenWrite returns, so if the open itself fails,
                                // the finally block does not delete a device file that may already
                                // exist at that path.
                                bTargetOpened = true;
                                int nBufferSize = 1048576;
                                long lnLength = m_objSource.Length;
                                if (lnLength > 0L)
                                {
                                    // Takes one twentieth of the length, rounds it down to a
                                    // multiple of 4096 and caps it at 2 MiB, never going below 1
                                    // MiB. Example: 30000000 bytes gives 1500000, then 366 blocks,
                                    // then 1499136 bytes. Any length of 41943040 or more reaches
                                    // the 2097152 cap.
                                    nBufferSize = Math.Max(nBufferSize, Math.Min(2097152, (int)(lnLength / 20L / 4096L) * 4096));
                                }
                                TaskBase objCopy = StreamCopier.Create(objSource, objTarget, nBufferSize);
                                bSuccess = RunSubTask(objCopy, 1d);
                            }
                        }
                    }
                    finally
                    {
                        // On any failure after the device file was opened for writing, including
                        // an exception, the device path is deleted so that no partial upload
                        // remains.
                        if (!bSuccess && bTargetOpened)
                        {
                            RemovePartialFile(m_strDevicePath);
                        }
                    }
                }
                return bSuccess;
            }

            private void RemovePartialFile(string strPath)
            {
                Service.DeleteFile(strPath);
            }
        }

        private class DeviceCopyTask : UploadTask
        {
            private string m_strSourcePath;
            private string m_strDestinationPath;

            /// <summary>
            /// Passes a null source to the base; Execute is fully overridden, so the base upload
            /// path is not used.
            /// </summary>
            public DeviceCopyTask(AfcService objService, string strDevicePath, string strSourcePath, TaskCallback objCallback, object objState) : base(objService, strDevicePath, null, objCallback, objState)
            {
                m_strSourcePath = strSourcePath;
                m_strDestinationPath = strDevicePath;
            }

            protected override bool Execute(object objState)
            {
                bool bSuccess = false;
                // The lookup checks that the source exists and captures its modified time, which
                // is copied onto the destination after a successful copy.
                AfcFileEntry objEntry = Service.GetFileEntry(m_strSourcePath);
                if (objEntry != null)
                {
                    using (AfcFileStream objSource = Service.OpenRead(m_strSourcePath))
                    using (AfcFileStream objTarget = Service.OpenWrite(m_strDestinationPath))
                    {
                        bSuccess = RunSubTask(StreamCopier.Create(objSource, objTarget));
                    }
                    if (bSuccess)
                    {
                        Service.SetModifiedTime(m_strDestinationPath, objEntry.ModifiedTime);
                    }
                }
                return bSuccess;
            }
        }

        public class AfcFileEntry
        {
            public AfcFileType Type;
            public long Size;
            public string FullPath;
            public string Name;
            public string LinkTarget;
            public DateTime BirthTime;
            public DateTime ModifiedTime;
            public DateTime ChangedTime;

            /// <summary>
            /// Name is taken from the path at construction, and GetEntries sets FullPath again to
            /// the same combined path.
            /// </summary>
            public AfcFileEntry(string strPath)
            {
                FullPath = strPath;
                Name = Path.GetFileName(strPath);
            }
        }

        public enum TransferKind
        {
            Download = 0,
            Upload = 1,
        }
    }
}
