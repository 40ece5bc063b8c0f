/*
 * Represents a connected portable music device as track, album, genre, artist and playlist lists
 * that are filled from the device and written back to it through its native connection. The public
 * calls Load, Sync, Reset, Open and Close do no device work themselves. Each one builds a nested
 * task object and puts it on a queue, and the task later runs against the connection. The running
 * tasks update the shared fields _syncState, _syncVersion and _deviceStatus and the lists. Load
 * rebuilds the lists from the device, Sync commits each changed track inside one session, and
 * Reset wipes playlists and audio tracks from the device, loading first when nothing is loaded
 * yet.
 */
using System;
using System.Collections.Generic;
using WCD = ZALRELIN.Device;

namespace ZALRELIN.Device
{
    internal class AppleDevice : DeviceBase, ITrackDevice, ISynchronizable, IAsyncDispose, IDeviceIO, ISyncStateProvider, ISessionDevice, IPlaylistSource, ICategorySource, IDeviceFormat
    {
        /// <summary>
        /// The static constructor fills this once with seven entries read from the string table,
        /// and every instance shares it through MediaExtensions.
        /// </summary>
        internal static string[] _mediaExtensions;

        private TrackList _tracks;

        private DriveList _deviceData;

        private DeviceSyncState _syncState;

        private int _syncVersion;

        /// <summary>
        /// Only AsyncLoad rebuilds the album, genre and artist lists, from the loaded tracks, and
        /// AsyncReset empties them; nothing else in this class adds to them.
        /// </summary>
        private CategoryList _albums = new CategoryList();

        private CategoryList _genres = new CategoryList();

        private CategoryList _artists = new CategoryList();

        private DeviceIOState _deviceState = DeviceIOState.Ready;

        internal MediaFilter _mediaFilter = MediaFilter.Default;

        /// <summary>
        /// Copied from the connection's Phase whenever a load or reset task reports completion, so
        /// it reflects the device as of the last finished task.
        /// </summary>
        private DeviceDevicePhase _deviceStatus = DeviceDevicePhase.Connected;

        /// <summary>
        /// The track list and the playlist list both get a back-reference to this device, and the
        /// playlist list also receives both playlist containers passed in.
        /// </summary>
        public AppleDevice(PortableDevice service, PlaylistContainer source, PlaylistContainer target) : base(service, source, target, (WCD.MediaType)1)
        {
            _tracks = new TrackList(this);
            _deviceData = new DriveList(this, source, target);
        }

        static AppleDevice()
        {
            string[] extensions = new string[7];
            extensions[0] = StringData.Get(3141);
            extensions[1] = StringData.Get(68845);
            extensions[2] = StringData.Get(68880);
            extensions[3] = StringData.Get(68873);
            extensions[4] = StringData.Get(68852);
            extensions[5] = StringData.Get(68859);
            extensions[6] = StringData.Get(68866);
            _mediaExtensions = extensions;
        }

        /// <summary>
        /// Base disposal runs first. The native connection is disposed only on an explicit Dispose
        /// and only when one exists.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                if (((DeviceObject)this).Connection != null)
                {
                    ((DeviceObject)this).Connection.Dispose();
                }
            }
        }

        /// <summary>
        /// _syncState becomes Loading at once, before the task runs, so SyncState already reads
        /// Loading when this call returns. The returned handle is the queued task itself.
        /// </summary>
        public IAsyncHandle Load(WCD.SyncCompletedHandler completed, object state)
        {
            _syncState = DeviceSyncState.Loading;
            AppleDevice.AsyncLoad task = CreateLoadTask(completed, state);
            _loadQueue.Enqueue((IAsyncTask)task);
            return task;
        }

        private AppleDevice.AsyncLoad CreateLoadTask(WCD.SyncCompletedHandler completed, object state)
        {
            return new AppleDevice.AsyncLoad(this, completed, state);
        }

        public IAsyncHandle Sync(WCD.SyncCompletedHandler completed, object state)
        {
            return Sync(completed, (WCD.SyncItemCompletedHandler)null, state);
        }

        /// <summary>
        /// The batch commits only the tracks that the track list reports as changed at the moment
        /// of this call; later changes are not in it. With no changes the batch is empty but is
        /// still queued and returned.
        /// </summary>
        public IAsyncHandle Sync(WCD.SyncCompletedHandler completed, WCD.SyncItemCompletedHandler itemCompleted, object state)
        {
            AsyncBatch batch = CreateSyncBatch(completed, itemCompleted, state);
            _syncQueue.Enqueue((IAsyncTask)batch);
            return batch;
        }

        private AsyncBatch CreateSyncBatch(WCD.SyncCompletedHandler completed, WCD.SyncItemCompletedHandler itemCompleted, object state)
        {
            // The batch's Starting and Finished events begin and end one connection session around
            // all its commit tasks.
            AsyncBatch batch = new AsyncBatch(completed, state);
            batch.Starting += new EventHandler(OnBatchStarting);
            batch.Finished += new EventHandler(OnBatchFinished);
            DeviceTrack[] changes = _tracks.GetChanges();
            for (int i = 0; i < changes.Length; i++)
            {
                DeviceTrack track = changes[i];
                // Each commit task reports its per-track result through itemCompleted and carries
                // the caller's state object.
                batch.Add(track.CreateCommitTask(itemCompleted, state));
            }
            return batch;
        }

        private void OnBatchFinished(object sender, EventArgs e)
        {
            ((DeviceObject)this).Connection.EndSession();
        }

        private void OnBatchStarting(object sender, EventArgs e)
        {
            ((DeviceObject)this).Connection.BeginSession();
        }

        /// <summary>
        /// When the device is already loaded, the reset task runs alone on the sync queue.
        /// Otherwise a batch runs a load and then the reset, so the reset follows a fresh load, and
        /// this batch goes on the base AsyncManager instead. Its inner tasks get no callbacks of
        /// their own; only the batch reports to the caller.
        /// </summary>
        public IAsyncHandle Reset(WCD.SyncCompletedHandler completed, object state)
        {
            AsyncOperation operation;
            if (_syncState == DeviceSyncState.Loaded)
            {
                operation = CreateResetTask(completed, state);
                _syncQueue.Enqueue((IAsyncTask)operation);
                return operation;
            }
            AsyncBatch batch = new AsyncBatch(completed, state);
            batch.Add((AsyncOperation)CreateLoadTask((WCD.SyncCompletedHandler)null, EmptyState.Value));
            batch.Add(CreateResetTask((WCD.SyncCompletedHandler)null, EmptyState.Value));
            base.AsyncManager.Enqueue((IAsyncTask)batch);
            return batch;
        }

        public AsyncOperation CreateResetTask(WCD.SyncCompletedHandler completed, object state)
        {
            AppleDevice.AsyncReset task = new AppleDevice.AsyncReset(this, completed, state);
            return task;
        }

        /// <summary>
        /// Load and Reload behave alike: when already loaded they return a handle that is already
        /// complete and do no device work; otherwise they queue a load. Any other type, including
        /// values not listed, throws ArgumentOutOfRangeException.
        /// </summary>
        public IAsyncHandle Synchronize(SynchronizeType type, WCD.SyncCompletedHandler completed, object state)
        {
            switch (type)
            {
                case SynchronizeType.Load:
                case SynchronizeType.Reload:
                    if (SyncState == DeviceSyncState.Loaded)
                    {
                        return new CompletedHandle(true, completed, state);
                    }
                    return Load(completed, state);
                case SynchronizeType.Reset:
                    return Reset(completed, state);
                default:
                    throw new ArgumentOutOfRangeException(StringData.Get(68795));
            }
        }

        public IAsyncHandle Revert(SynchronizeType type, WCD.SyncCompletedHandler completed, object state)
        {
            return null;
        }

        /// <summary>
        /// Open and Close only queue session begin and end tasks on the sync queue. They take
        /// effect in order with the sync and reset work queued there, not at the moment of the
        /// call.
        /// </summary>
        public void Open()
        {
            AppleDevice.AsyncOpen task = new AppleDevice.AsyncOpen(this, EmptyHandler.Value);
            _syncQueue.Enqueue((IAsyncTask)task);
        }

        public void Close()
        {
            AppleDevice.AsyncClose task = new AppleDevice.AsyncClose(this, EmptyHandler.Value);
            _syncQueue.Enqueue((IAsyncTask)task);
        }

        public DeviceIOState DeviceIOState
        {
            get
            {
                return _deviceState;
            }
        }

        public DeviceSyncState SyncState
        {
            get
            {
                return _syncState;
            }
        }

        public int SyncVersion
        {
            get
            {
                return _syncVersion;
            }
        }

        public DeviceDevicePhase DeviceStatus
        {
            get
            {
                return _deviceStatus;
            }
        }

        public string[] MediaExtensions
        {
            get
            {
                return _mediaExtensions;
            }
        }

        public DeviceType Type
        {
            get
            {
                return DeviceTypes.Get(DeviceFamily.IPod);
            }
        }

        public FormatDevice FormatType
        {
            get
            {
                return FormatDevice.IPod;
            }
        }

        public TrackList Tracks
        {
            get
            {
                return _tracks;
            }
        }

        ITrackList ITrackDevice.Tracks
        {
            get
            {
                return _tracks;
            }
        }

        public CategoryList Albums
        {
            get
            {
                return _albums;
            }
        }

        ICategoryList ICategorySource.Albums
        {
            get
            {
                return _albums;
            }
        }

        public CategoryList Genres
        {
            get
            {
                return _genres;
            }
        }

        ICategoryList ICategorySource.Genres
        {
            get
            {
                return _genres;
            }
        }

        public CategoryList Artists
        {
            get
            {
                return _artists;
            }
        }

        ICategoryList ICategorySource.Artists
        {
            get
            {
                return _artists;
            }
        }

        public DriveList Playlists
        {
            get
            {
                return _deviceData;
            }
        }

        IPlaylistLibrary IPlaylistSource.Playlists
        {
            get
            {
                return _deviceData;
            }
        }

        public MediaFilter Filter
        {
            set
            {
                _mediaFilter = value;
            }
            get
            {
                return _mediaFilter;
            }
        }

        /// <summary>
        /// Handlers are attached to the track list's own change notifier, so this event fires for
        /// the changes that list reports.
        /// </summary>
        public event DataChangedHandler Changed
        {
            add
            {
                ((IChangeNotifier)_tracks).Changed += value;
            }
            remove
            {
                ((IChangeNotifier)_tracks).Changed -= value;
            }
        }

        /// <summary>
        /// Opens a connection session and completes at once. The session stays open until an
        /// AsyncClose or another EndSession call ends it.
        /// </summary>
        private class AsyncOpen : AsyncTask
        {
            private AppleDevice _device;

            public AsyncOpen(AppleDevice device, WCD.SyncCompletedHandler completed) : base((object)device, (object)null, completed)
            {
                _device = device;
            }

            protected override void Execute()
            {
                ((DeviceObject)_device).Connection.BeginSession();
                Complete();
            }
        }

        private class AsyncClose : AsyncTask
        {
            private AppleDevice _device;

            public AsyncClose(AppleDevice device, WCD.SyncCompletedHandler completed) : base((object)device, (object)null, completed)
            {
                _device = device;
            }

            protected override void Execute()
            {
                ((DeviceObject)_device).Connection.EndSession();
                Complete();
            }
        }

        private class AsyncLoad : AsyncTask
        {
            private AppleDevice _device;

            public AsyncLoad(AppleDevice device, WCD.SyncCompletedHandler completed, object state) : base((object)device, state, completed)
            {
                _device = device;
            }

            protected override void Execute()
            {
                _device._syncState = DeviceSyncState.Loading;
                NativeConnection connection = ((DeviceObject)_device).Connection;
                // The tracker is created with 2 and passed to the database load and to every
                // cancellation check. Each check that sees a cancel finishes the tracker and
                // leaves the state NotLoaded.
                ProgressTracker tracker = new ProgressTracker(this, 2);
                try
                {
                    // The local lists are emptied before the device is read, so a failed or
                    // cancelled load leaves them empty instead of holding the previous contents.
                    _device._tracks.ListClear();
                    _device._genres.Clear();
                    _device._albums.Clear();
                    _device._artists.Clear();
                    // A false result from the database load ends the task as NotLoaded, and Result
                    // is not set here.
                    if (!((IDatabaseLoader)connection).Load((IProgressContext)tracker))
                    {
                        tracker.Finish();
                        _device._syncState = DeviceSyncState.NotLoaded;
                        return;
                    }
                    // These dictionaries act as sets of the names already seen during this load,
                    // and AddCategory uses them to keep each category list free of duplicates.
                    Dictionary<string, string> albums = new Dictionary<string, string>();
                    Dictionary<string, string> genres = new Dictionary<string, string>();
                    Dictionary<string, string> artists = new Dictionary<string, string>();
                    connection.GetMediaFilter();
                    if (ProgressHelper.IsCancelled((IProgressContext)tracker, 10))
                    {
                        tracker.Finish();
                        _device._syncState = DeviceSyncState.NotLoaded;
                        return;
                    }

                    if (ProgressHelper.IsCancelled((IProgressContext)tracker, 30))
                    {
                        tracker.Finish();
                        _device._syncState = DeviceSyncState.NotLoaded;
                        return;
                    }

                    NativeTrack[] nativeTracks = connection.GetTracks(MediaKind.Audio);
                    if (ProgressHelper.IsCancelled((IProgressContext)tracker, 30))
                    {
                        tracker.Finish();
                        _device._syncState = DeviceSyncState.NotLoaded;
                        return;
                    }
                    // GetTracks is asked for audio and each track's kind is checked again. Only
                    // audio tracks become DeviceTrack entries and feed the category lists.
                    for (int i = 0; i < nativeTracks.Length; i++)
                    {
                        NativeTrack nativeTrack = nativeTracks[i];
                        if (nativeTrack.MediaKind == MediaKind.Audio)
                        {
                            DeviceTrack track = new DeviceTrack(nativeTrack);
                            _device._tracks.ListAdd(track);
                            // AcceptChanges runs right after the add, so the freshly read track
                            // starts with no pending local change.
                            track.AcceptChanges();
                            AddCategory(nativeTrack.Album, albums, _device._albums);
                            AddCategory(nativeTrack.Genre, genres, _device._genres);
                            AddCategory(nativeTrack.Artist, artists, _device._artists);
                        }
                    }
                    base.Result = TaskResult.Succeeded;

                    if (ProgressHelper.IsCancelled((IProgressContext)tracker, 70))
                    {
                        tracker.Finish();
                        _device._syncState = DeviceSyncState.NotLoaded;
                        return;
                    }
                }
                catch
                {
                    base.Result = TaskResult.Failed;
                    _device._syncState = DeviceSyncState.Failed;
                    Complete();
                    return;
                }
                // _syncVersion rises by one, e.g. from 3 to 4, only after a load that ran to the
                // end, so a changed value means a completed load rebuilt the lists.
                ++_device._syncVersion;
                _device._syncState = DeviceSyncState.Loaded;
                Complete();
            }

            /// <summary>
            /// The connection can be null here, and then the last known phase is kept.
            /// </summary>
            protected override void OnSyncCompleted(WCD.SyncCompletedEventArgs e)
            {
                NativeConnection connection = ((DeviceObject)_device).Connection;
                if (connection != null)
                {
                    _device._deviceStatus = connection.Phase;
                }
                base.OnSyncCompleted(e);
            }

            /// <summary>
            /// Null or empty names are skipped. The dictionary uses the default ordinal,
            /// case-sensitive comparer, so "Rock", "Rock" and "rock" give two items. New items get
            /// id 0.
            /// </summary>
            private void AddCategory(string name, Dictionary<string, string> names, CategoryList list)
            {
                string existing;
                if (!string.IsNullOrEmpty(name) && !names.TryGetValue(name, out existing))
                {
                    names.Add(name, name);
                    CategoryItem item = new CategoryItem(0L, name);
                    list.AddItem(item);
                }
            }
        }

        /// <summary>
        /// Removes every non-master playlist and every audio track from the device after emptying
        /// the local lists. On success it leaves the device Loaded with empty lists.
        /// </summary>
        private class AsyncReset : AsyncTask
        {
            private AppleDevice _device;

            /// <summary>
            /// Holds the first audio track sent for deletion. While it stays null the task
            /// completes itself at the end of Execute; otherwise Execute leaves completion to the
            /// deletion tracker.
            /// </summary>
            private NativeTrack _pending;

            public AsyncReset(AppleDevice device, WCD.SyncCompletedHandler completed, object state) : base((object)device, state, completed)
            {
                if (device == null)
                {
                    throw new ArgumentNullException(StringData.Get(69141));
                }
                _device = device;
            }

            protected override void Execute()
            {
                // The local lists, playlists included, are cleared before the device is touched,
                // so they are already empty if a device call later throws.
                _device._syncState = DeviceSyncState.Syncing;
                _device._tracks.ListClear();
                _device._genres.Clear();
                _device._albums.Clear();
                _device._artists.Clear();
                _device._deviceData.Clear();
                NativeConnection connection = ((DeviceObject)_device).Connection;
                try
                {
                    // The whole reset runs in one session, and the finally block ends it even when
                    // a device call throws.
                    connection.BeginSession();

                    NativePlaylist[] playlists = connection.GetPlaylists();
                    for (int i = 0; i < playlists.Length; i++)
                    {
                        NativePlaylist playlist = playlists[i];
                        // The master playlist is kept, and the deletions pass no callbacks.
                        if (!playlist.IsMaster)
                        {
                            connection.DeletePlaylist(playlist.Id, AsyncCallbacks.None);
                        }
                    }

                    NativeTrack[] nativeTracks = connection.GetTracks(MediaFilter.Audio);
                    if (nativeTracks != null && nativeTracks.Length > 0)
                    {
                        // step spreads 100 percent across all returned tracks, not only the audio
                        // ones. With 4 tracks step is 25, and the loop reports 0, 25, 50 and 75
                        // because percent is computed from i before the current track counts.
                        double step = 100.0 / nativeTracks.Length;
                        int percent = 0;
                        int audioCount = 0;
                        for (int i = 0; i < nativeTracks.Length; i++)
                        {
                            if (nativeTracks[i].MediaKind == MediaKind.Audio)
                            {
                                audioCount++;
                            }
                        }
                        // The tracker has one part per audio track, counted first so its size is
                        // known before any deletion starts.
                        ProgressTracker deletions = new ProgressTracker(this, audioCount);
                        for (int i = 0; i < nativeTracks.Length; i++)
                        {
                            if (nativeTracks[i].MediaKind == MediaKind.Audio)
                            {
                                // Every audio deletion reports to one tracker with a part for
                                // each, so the last of them to finish finishes the task.
                                if (_pending == null)
                                {
                                    _pending = nativeTracks[i];
                                }
                                connection.DeleteTrack(nativeTracks[i].Id, (IProgressContext)deletions);
                            }
                            percent = (int)(i * step);
                            if (percent <= 100)
                            {
                                base.ReportProgress(percent);
                            }
                        }
                    }
                }
                finally
                {
                    connection.EndSession();
                }

                // When no audio track was sent for deletion, nothing else will finish the task, so
                // it completes here.
                if (_pending == null)
                    Complete();
            }

            /// <summary>
            /// On success the state becomes Loaded and the now-empty track and playlist lists
            /// accept their changes; any other result marks the device Failed.
            /// </summary>
            protected override void OnCompleted(EventArgs e)
            {
                if (base.Result == TaskResult.Succeeded)
                {
                    _device._syncState = DeviceSyncState.Loaded;
                    _device._tracks.AcceptChanges();
                    _device._deviceData.AcceptChanges();
                }
                else
                {
                    _device._syncState = DeviceSyncState.Failed;
                }
                base.OnCompleted(e);
            }

            protected override void OnSyncCompleted(WCD.SyncCompletedEventArgs e)
            {
                NativeConnection connection = ((DeviceObject)_device).Connection;
                if (connection != null)
                {
                    _device._deviceStatus = connection.Phase;
                }
                base.OnSyncCompleted(e);
            }
        }
    }
}
