/*
 * Wraps a native store session. Init opens a session for a connection id, registers a notification
 * callback, loads the folder tree and begins a standing transaction; HandleCleanup undoes these
 * steps in reverse. Transactions are counted, so each BeginSession must be paired with Disconnect,
 * Close or Abort, and only the call that brings the count to zero commits and closes the native
 * transaction. Load walks the folder tree, records each subfolder as a NetworkEntry and hands
 * every native entry to the overridable SpecificCallback. The write, rename and delete helpers
 * each wrap one native call in its own BeginSession/Disconnect pair, and progress and change
 * events go out through two caller-set delegates.
 */
namespace WindowsMobile.Device.Symbian
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Threading;

    internal class AliasNetworkAdapter : IDisposable
    {
        /// <summary>
        /// Receives the values computed in ReadFolder and any value passed to ReportProgress; when
        /// it is null, no progress is reported.
        /// </summary>
        private ProgressDelegate _progressCallback;
        /// <summary>
        /// Called by RaiseEntryChanged for change notifications of types 2 to 6; when it is null,
        /// those notifications are dropped.
        /// </summary>
        private NetworkCompleteDelegate _whenCompleteCallback;
        protected string _base;
        /// <summary>
        /// Native session handle. IntPtr.Zero means there is no session, and the save, remove and
        /// cleanup paths check it before calling native code.
        /// </summary>
        protected IntPtr _iNetwork;
        protected int _connectionId;
        /// <summary>
        /// Subfolders collected by LoadFolder in depth-first order, each parent before its
        /// children. Nothing here clears it, so each Load call appends to what is already there.
        /// </summary>
        private List<NetworkEntry> _networkEntries;
        /// <summary>
        /// Native folder tree filled by LoadFolderTree and released by FreeFolderTree; its Size
        /// field is set before each fill.
        /// </summary>
        private NetWorkEntries _entries;
        /// <summary>
        /// Held in a field so the delegate stays reachable for the garbage collector while native
        /// code may still call it. Cleanup sets it to null and Init recreates it.
        /// </summary>
        private StoreNotifyDelegate _notifyCallback;
        /// <summary>
        /// Nesting depth of the BeginSession calls that share _openResult. The native transaction
        /// is committed and closed only when EndSession brings this back to zero.
        /// </summary>
        private int _openCount;
        /// <summary>
        /// Handle of the open native transaction, or IntPtr.Zero when none is open.
        /// </summary>
        private IntPtr _openResult;
        private bool _isConnected;

        /// <summary>
        /// A connectionId of 0 skips Init and leaves the adapter without a session, so a subclass
        /// can choose the id later through Init.
        /// </summary>
        public AliasNetworkAdapter(string baseName, int connectionId)
        {
            _base = baseName;
            _networkEntries = new List<NetworkEntry>();
            _notifyCallback = new StoreNotifyDelegate(OnNotify);
            if (connectionId != 0)
            {
                Init(connectionId);
            }
        }

        ~AliasNetworkAdapter()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Both the finalizer and Dispose end here. The disposing flag is not used, so both paths
        /// release the same native state.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            HandleCleanup();
        }

        /// <summary>
        /// Tears down in the reverse order of Init: it ends one transaction level with a commit,
        /// removes the notification, frees the folder tree and then closes the session. Once
        /// _iNetwork is zero it does nothing, so a second call has no effect.
        /// </summary>
        private void HandleCleanup()
        {
            if (_iNetwork != IntPtr.Zero)
            {
                bool result = Disconnect();
                Unregister(_iNetwork);
                NativeMethods.FreeFolderTree(ref _entries);
                CloseSession(_iNetwork);
                _notifyCallback = null;
                _iNetwork = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Acts only when the id differs from the current one, so calling Init again with the same
        /// id does nothing. The previous session is torn down first. Then the new session is
        /// opened, the callback is recreated if cleanup cleared it, the callback is registered, the
        /// folder tree is loaded, and a standing transaction is begun; if that transaction opens,
        /// the depth is left at one.
        /// </summary>
        protected void Init(int connectionId)
        {
            if (connectionId != _connectionId)
            {
                HandleCleanup();
                _connectionId = connectionId;
                _iNetwork = OpenSession(_base, connectionId);
                if (_notifyCallback == null)
                {
                    _notifyCallback = new StoreNotifyDelegate(OnNotify);
                }
                Register(_iNetwork);
                LoadFolderTree();
                BeginSession(out _openResult);
            }
        }

        private IntPtr OpenSession(string deviceId, int connectionId)
        {
            IntPtr handle;
            // Passed by reference, so the native call may write a value back; that value is not
            // read afterwards.
            int version = 1;
            int result = NativeMethods.OpenSession(deviceId, ref version, connectionId, out handle);
            return handle;
        }

        private void CloseSession(IntPtr handle)
        {
            int result = NativeMethods.CloseSession(handle);
        }

        private void Register(IntPtr handle)
        {
            // The same callback is passed with 16 here to register and with 32 in Unregister.
            int result = NativeMethods.SetNotification(handle, 16, _notifyCallback);
        }

        private void Unregister(IntPtr handle)
        {
            NativeMethods.SetNotification(handle, 32, _notifyCallback);
        }

        private void RaiseEntryChanged(int type, NativeEntry entry)
        {
            // Copied to a local so that a concurrent reset of the property to null between the
            // check and the call cannot cause a call through null.
            NetworkCompleteDelegate callback = _whenCompleteCallback;
            if (callback != null)
            {
                callback((EntryChangeType)type, entry);
            }
        }

        /// <summary>
        /// Notification types 2 to 6 are forwarded as EntryChangeType values and traced, types 7
        /// and 8 are only traced, and type 1 or any other type is ignored. The method always
        /// returns 0.
        /// </summary>
        private int OnNotify(IntPtr session, int type, int flags, ref NativeEntry entry)
        {
            switch (type)
            {
                case 1:
                    break;
                case 2:
                    Trace.TraceInformation(RSN.I(2421));
                    RaiseEntryChanged(type, entry);
                    break;
                case 3:
                    RaiseEntryChanged(type, entry);
                    Trace.TraceInformation(RSN.I(2498));
                    break;
                case 4:
                    RaiseEntryChanged(type, entry);
                    Trace.TraceInformation(RSN.I(2579));
                    break;
                case 5:
                    RaiseEntryChanged(type, entry);
                    Trace.TraceInformation(RSN.I(2660));
                    break;
                case 6:
                    RaiseEntryChanged(type, entry);
                    Trace.TraceInformation(RSN.I(2737));
                    break;
                case 8:
                    Trace.TraceInformation(RSN.I(2820));
                    break;
                case 7:
                    Trace.TraceInformation(RSN.I(2901));
                    break;
            }
            return 0;
        }

        /// <summary>
        /// A native transaction is started only at depth zero and only with a live session; a
        /// negative result leaves _openResult zero. The depth grows only when a transaction handle
        /// exists, so a failed call needs no matching EndSession. Example: after Init the depth is
        /// 1, Write raises it to 2, and its Disconnect brings it back to 1, so the transaction
        /// stays open.
        /// </summary>
        protected bool BeginSession(out IntPtr session)
        {
            int result;
            if (_openCount == 0)
            {
                if (_iNetwork != IntPtr.Zero)
                {
                    result = NativeMethods.OpenTransaction(_iNetwork, 0, out _openResult);
                    if (result < 0)
                    {
                        _openResult = IntPtr.Zero;
                    }
                }
            }
            bool opened = _openResult != IntPtr.Zero;
            if (opened)
            {
                _openCount++;
            }
            session = _openResult;
            return opened;
        }

        /// <summary>
        /// Ends one transaction level with a commit, exactly as Close does.
        /// </summary>
        protected bool Disconnect()
        {
            return EndSession(true);
        }

        /// <summary>
        /// Returns true when no transaction is open. At depth zero it clears _isConnected and
        /// commits if asked; success then follows the commit result, or stays true when there is no
        /// commit. It then always closes the transaction and forgets the handle.
        /// </summary>
        protected bool EndSession(bool commit)
        {
            bool success = true;
            if (_openResult != IntPtr.Zero)
            {
                _openCount--;
                if (_openCount == 0)
                {
                    _isConnected = false;
                    int result = 0;
                    if (commit)
                    {
                        result = NativeMethods.CommitTransaction(_openResult, IntPtr.Zero);
                    }
                    success = result >= 0;
                    result = NativeMethods.CloseTransaction(_openResult);
                    _openResult = IntPtr.Zero;
                }
            }
            return success;
        }

        /// <summary>
        /// When the adapter is not yet connected and no transaction is open, this begins one and
        /// returns whether that worked. If a transaction already exists, it only marks the adapter
        /// connected, without raising the depth, and returns true.
        /// </summary>
        public bool Open()
        {
            if (!_isConnected)
            {
                _isConnected = true;
                if (_openResult == IntPtr.Zero)
                {
                    IntPtr session;
                    _isConnected = BeginSession(out session);
                    return _isConnected;
                }
            }
            return true;
        }

        /// <summary>
        /// Ends one level without committing; at depth zero the transaction is closed uncommitted.
        /// </summary>
        public void Abort()
        {
            bool result = EndSession(false);
        }

        public bool Close()
        {
            return EndSession(true);
        }

        private void NotifyModified()
        {
        }

        protected void ReportProgress(int value)
        {
            if (_progressCallback != null)
            {
                _progressCallback(value);
            }
        }

        /// <summary>
        /// Sets the struct size the native call expects, then fills _entries in place.
        /// </summary>
        private void LoadFolderTree()
        {
            _entries.Size = Marshal.SizeOf(_entries);
            int result = NativeMethods.GetFolderTree(_iNetwork, ref _entries);
        }

        /// <summary>
        /// start and range form the progress window: LoadFolder divides the range among folders,
        /// and ReadFolder reports values inside it.
        /// </summary>
        public bool Load(int start, int range)
        {
            return LoadFolder(_entries, start, range);
        }

        private unsafe bool ReadFolder(NetWorkEntries folder, int start, int range)
        {
            int result = 0;
            NativeEntryList list = new NativeEntryList();
            list.Size = Marshal.SizeOf(list);
            result = NativeMethods.GetEntries(_iNetwork, folder.Id, 0, ref list);
            // For this one result code the call is retried once after a one-second pause. Any
            // negative result after that is traced and ends the read with false.
            if (result == -2145386491)
            {
                Thread.Sleep(1000);
                result = NativeMethods.GetEntries(_iNetwork, folder.Id, 0, ref list);
            }
            if (result < 0)
            {
                Trace.TraceError(RSN.I(2988), MethodBase.GetCurrentMethod(), result);
                return false;
            }
            IntPtr session;
            // Entries are walked only inside a transaction; when the transaction cannot begin, the
            // list is still freed below.
            if (BeginSession(out session))
            {
                int lastProgress = 0;
                // The native list is a contiguous array of Count NativeEntry structs, read by
                // stepping a pointer through it.
                NativeEntry* item = (NativeEntry*)list.Items.ToPointer();
                for (int i = 0; i < list.Count; i++)
                {
                    NativeEntry entry = *item;
                    // An entry whose callback throws is traced and skipped, so the rest of the
                    // folder still loads.
                    try
                    {
                        SpecificCallback(entry, session);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(RSN.I(3059) + ex.ToString());
                    }
                    if (_progressCallback != null && list.Count + start != 0)
                    {
                        // Example: with start 0, range 100, Count 10 and i 5, this gives (5*100/10
                        // + 0)/2 = 25. A value is sent only when it differs from the last one
                        // sent.
                        int progress = (i * range / list.Count + start) / 2;
                        if (progress != lastProgress)
                        {
                            _progressCallback(progress);
                            lastProgress = progress;
                        }
                    }
                    item++;
                }
                // Balances the BeginSession above.
                bool closed = Disconnect();
            }
            // Frees the native list whether or not the session began. A failure here is only
            // traced, and the method still returns true.
            result = NativeMethods.FreeEntries(ref list);
            if (result < 0)
            {
                Trace.TraceError(RSN.I(3114), MethodBase.GetCurrentMethod(), result);
            }
            return true;
        }

        /// <summary>
        /// Called once for each native entry of a folder while its transaction is open; subclasses
        /// read the item here.
        /// </summary>
        protected virtual void SpecificCallback(NativeEntry entry, IntPtr session)
        {
        }

        /// <summary>
        /// Splits range into one share for the folder itself and one share per child, with rounding
        /// leftovers going to later children. Example: range 10 with 3 children gives share 2 and
        /// remaining 8, and the children get 8/3=2, 6/2=3 and 3/1=3.
        /// </summary>
        private unsafe bool LoadFolder(NetWorkEntries folder, int start, int range)
        {
            int share = range / (folder.ChildCount + 1);
            int remaining = range - share;
            NetWorkEntries* child = (NetWorkEntries*)folder.Children.ToPointer();
            for (int i = 0; i < folder.ChildCount; i++)
            {
                int childRange = remaining / (folder.ChildCount - i);
                remaining -= childRange;
                NetWorkEntries current = *child;
                // Each child is recorded, with the parent folder's Access as its authority, before
                // its own subtree is loaded.
                NetworkEntry entry = new NetworkEntry();
                entry.Name = Marshal.PtrToStringAuto(current.Name);
                entry.Id = current.Id;
                entry.ParentId = folder.Id;
                entry.AccessAuthority = folder.Access;
                _networkEntries.Add(entry);
                LoadFolder(current, start, childRange);
                // Moves the window so that the next child's progress starts where this child's
                // range ended.
                start += childRange;
                child++;
            }
            // With connection id 1, only the root folder (Id 0) has its items read; with any other
            // id, every folder does. The folder's own read uses the whole range and starts after
            // its children.
            if (_connectionId != 1 || folder.Id == 0)
            {
                ReadFolder(folder, start, range);
            }
            return true;
        }

        /// <summary>
        /// Builds an entry that names the folder by FolderId with ItemId 0 and removes it through
        /// RemoveFolder.
        /// </summary>
        protected bool DeleteFolder(NetworkEntry folder)
        {
            NativeEntry entry = new NativeEntry();
            entry.Size = Marshal.SizeOf(entry);
            entry.Flags = 0;
            entry.FolderId = folder.Id;
            entry.ItemId = 0;
            bool result = RemoveFolder(entry);
            return true;
        }

        /// <summary>
        /// Returns 0 when there is no session. A nonzero ItemId renames that folder, and zero
        /// creates a new one; either change ends one transaction level with a commit.
        /// </summary>
        protected int SaveFolder(NativeEntry entry, string name)
        {
            if (_iNetwork == IntPtr.Zero)
            {
                return 0;
            }
            int result;
            IntPtr session;
            if (BeginSession(out session))
            {
                if (entry.ItemId != 0)
                {
                    result = NativeMethods.RenameFolder(session, ref entry, name);
                }
                else
                {
                    result = NativeMethods.CreateFolder(session, ref entry, name);
                }
                NotifyModified();
                bool closed = Disconnect();
                NativeMethods.FreeFolderTree(ref _entries);
                LoadFolderTree();
            }
            // The id is looked up by name in the folder tree, reloaded after the change; when the
            // session could not begin, the tree held until then is searched.
            entry.ItemId = FindFolderId(name);
            return entry.ItemId;
        }

        /// <summary>
        /// Key bytes, when present, are copied into unmanaged memory for the native call and freed
        /// in the finally block even if RemoveItem throws. A null key leaves Key zero.
        /// </summary>
        public bool Delete(StoreEntry item)
        {
            NativeEntry entry = new NativeEntry();
            entry.Size = Marshal.SizeOf(entry);
            entry.Flags = 0;
            entry.FolderId = item.FolderId;
            entry.ItemId = item.Id;
            try
            {
                if (item.Key != null)
                {
                    entry.KeyLength = item.Key.Length;
                    entry.Key = Marshal.AllocCoTaskMem(entry.KeyLength);
                    Marshal.Copy(item.Key, 0, entry.Key, entry.KeyLength);
                }
                return RemoveItem(entry);
            }
            finally
            {
                if (entry.Key != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(entry.Key);
                }
            }
        }

        /// <summary>
        /// Depth-first search by exact comparison of UniqueName: each child is checked, then its
        /// subtree, before the next sibling. Returns 0 when no folder matches; the starting folder
        /// itself is never compared.
        /// </summary>
        private unsafe int FindFolderId(NetWorkEntries folder, string name)
        {
            int id = 0;
            NetWorkEntries* child = (NetWorkEntries*)folder.Children.ToPointer();
            for (int i = 0; i < folder.ChildCount; i++)
            {
                string childName = Marshal.PtrToStringUni((*child).UniqueName);
                if (childName == name)
                {
                    id = (*child).Id;
                    break;
                }
                id = FindFolderId(*child, name);
                if (id != 0)
                {
                    break;
                }
                child++;
            }
            return id;
        }

        private int FindFolderId(string name)
        {
            int id = FindFolderId(_entries, name);
            return id;
        }

        /// <summary>
        /// The entry carries the folder, the id and an optional copy of the key. The finally block
        /// ends the transaction level and frees the key even when WriteItem throws. Returns false
        /// when no transaction can begin.
        /// </summary>
        protected bool Write(StoreItem item, NativeItemData data)
        {
            bool success = false;
            int result;
            IntPtr session;
            NativeEntry entry = new NativeEntry();
            if (BeginSession(out session))
            {
                try
                {
                    entry.Size = Marshal.SizeOf(entry);
                    entry.FolderId = item.FolderId;
                    entry.Flags = 0;
                    entry.ItemId = item.Id;
                    if (item.Key != null)
                    {
                        entry.KeyLength = item.Key.Length;
                        entry.Key = Marshal.AllocCoTaskMem(entry.KeyLength);
                        Marshal.Copy(item.Key, 0, entry.Key, entry.KeyLength);
                    }
                    result = NativeMethods.WriteItem(session, ref entry, 0, 1, ref data);
                    NotifyModified();
                    success = result >= 0;
                }
                finally
                {
                    Disconnect();
                    if (entry.Key != IntPtr.Zero)
                    {
                        Marshal.FreeCoTaskMem(entry.Key);
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Same as the other Write, except that data is first marshalled into an unmanaged buffer
        /// sized by Marshal.SizeOf(data). It must therefore be a structure the marshaller can lay
        /// out, and the buffer is freed in the finally block.
        /// </summary>
        protected bool Write(StoreEntry item, object data)
        {
            bool success = false;
            int result = 0;
            IntPtr session;
            IntPtr buffer;
            NativeEntry entry = new NativeEntry();
            if (BeginSession(out session))
            {
                buffer = Marshal.AllocCoTaskMem(Marshal.SizeOf(data));
                try
                {
                    Marshal.StructureToPtr(data, buffer, false);
                    entry.Size = Marshal.SizeOf(entry);
                    entry.FolderId = item.FolderId;
                    entry.Flags = 0;
                    entry.ItemId = item.Id;
                    if (item.Key != null)
                    {
                        entry.KeyLength = item.Key.Length;
                        entry.Key = Marshal.AllocCoTaskMem(entry.KeyLength);
                        Marshal.Copy(item.Key, 0, entry.Key, entry.KeyLength);
                    }
                    result = NativeMethods.WriteItem(session, ref entry, 0, 1, buffer);
                    NotifyModified();
                    success = result >= 0;
                }
                finally
                {
                    Disconnect();
                    if (buffer != IntPtr.Zero)
                    {
                        Marshal.FreeCoTaskMem(buffer);
                    }
                    if (entry.Key != IntPtr.Zero)
                    {
                        Marshal.FreeCoTaskMem(entry.Key);
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Returns false when there is no session or no transaction can begin; otherwise returns
        /// true only for a non-negative native result.
        /// </summary>
        protected bool RemoveFolder(NativeEntry entry)
        {
            if (_iNetwork == IntPtr.Zero)
            {
                return false;
            }
            int result = -1;
            IntPtr session;
            if (BeginSession(out session))
            {
                result = NativeMethods.DeleteFolder(session, ref entry);
                NotifyModified();
                Disconnect();
            }
            return result >= 0;
        }

        /// <summary>
        /// Same pattern as RemoveFolder, calling DeleteItem instead.
        /// </summary>
        protected bool RemoveItem(NativeEntry entry)
        {
            if (_iNetwork == IntPtr.Zero)
            {
                return false;
            }
            int result = -1;
            IntPtr session;
            if (BeginSession(out session))
            {
                result = NativeMethods.DeleteItem(session, ref entry, 0);
                NotifyModified();
                Disconnect();
            }
            return result >= 0;
        }

        /// <summary>
        /// Counts entries over the loaded folder tree, with one native GetEntries call per folder.
        /// </summary>
        public int GetItemCount()
        {
            int count = 0;
            CountItems(_entries, ref count);
            return count;
        }

        /// <summary>
        /// Children are counted before the folder itself. For connection ids 4 and 5, the root
        /// folder (Id 0) is left out.
        /// </summary>
        private unsafe void CountItems(NetWorkEntries folder, ref int count)
        {
            NetWorkEntries* child = (NetWorkEntries*)folder.Children.ToPointer();
            for (int i = 0; i < folder.ChildCount; i++)
            {
                NetWorkEntries current = *child;
                CountItems(current, ref count);
                child++;
            }
            if (!((_connectionId == 4 || _connectionId == 5) && folder.Id == 0))
            {
                CountFolderItems(folder, ref count);
            }
        }

        /// <summary>
        /// A failed GetEntries adds nothing, and the native list is freed only after a successful
        /// call.
        /// </summary>
        private void CountFolderItems(NetWorkEntries folder, ref int count)
        {
            int result = 0;
            NativeEntryList list = new NativeEntryList();
            list.Size = Marshal.SizeOf(list);
            result = NativeMethods.GetEntries(_iNetwork, folder.Id, 0, ref list);
            if (result >= 0)
            {
                count = count + list.Count;
                NativeMethods.FreeEntries(ref list);
            }
        }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public List<NetworkEntry> NetworkEntries
        {
            get
            {
                return _networkEntries;
            }
        }

        public ProgressDelegate ProgressCallback
        {
            get
            {
                return _progressCallback;
            }
            set
            {
                _progressCallback = value;
            }
        }

        public NetworkCompleteDelegate WhenCompleteCallback
        {
            get
            {
                return _whenCompleteCallback;
            }
            set
            {
                _whenCompleteCallback = value;
            }
        }

        public bool IsConnected
        {
            get
            {
                return _isConnected;
            }
        }
    }
}
