/*
 * Represents one track of a playlist in a media library and keeps its data in a TrackInfo, either
 * read from a native device track or built from a local path. Changes reach the device through
 * AsyncCommit tasks. Upload builds and queues an upload task and marks the track Busy; Commit and
 * CreateCommitTask either reuse that running task or build one that adds, deletes or updates the
 * track according to its State. When a commit finishes it clears the Busy and Created flags, and
 * after a successful add it reloads the track's data from the device under its native id. The
 * library and the connection are always reached through the owning playlist.
 */
using System;
using System.Drawing;
using System.IO;
using WCD = ZALRELIN.Device;

namespace ZALRELIN.Device
{
    internal class Track : DataItemBase<Track.TrackInfo>, ITrack, IMediaFile, IUploadable, IDownloadable, IThumbnailSource, IDataItem, IStreamSource, ICommittable, IIdentifiable, ILabeled
    {
        private Playlist _playlist;

        /// <summary>
        /// Keeps the upload task started by Upload, so a commit requested while the track is Busy
        /// returns that task instead of starting another.
        /// </summary>
        private Track.AsyncCommit _commit;

        private DataItemStatus _status = DataItemStatus.Default;

        public Track(NativeTrack nativeTrack)
        {
            Info = new Track.TrackInfo(nativeTrack);
        }

        /// <summary>
        /// Builds a track that is not yet saved from a path. "C:\Music\song.mp3" gives the name
        /// "song", the file name "song.mp3" and the extension ".mp3" with its dot kept. The Created
        /// flag stays set until Reload, MarkSaved or a finished commit clears it.
        /// </summary>
        public Track(long id, string path, WCD.MediaCategoryType category, DateTime createdTime)
        {
            Info.Id = id;
            Info.Name = Path.GetFileNameWithoutExtension(path);
            Info.FileName = Path.GetFileName(path);
            Info.Extension = Path.GetExtension(path);
            Info.ServerPath = path;
            Info.CreatedTime = createdTime;
            Info.CategoryType = category;
            _status |= DataItemStatus.Created;
        }

        /// <summary>
        /// Replaces all track data with a fresh TrackInfo from the device record and clears
        /// Created; labels and rating then come from that record.
        /// </summary>
        internal void Reload(NativeTrack nativeTrack)
        {
            Info = new Track.TrackInfo(nativeTrack);
            _status &= ~DataItemStatus.Created;
        }

        public void MarkSaved()
        {
            _status &= ~DataItemStatus.Created;
        }

        /// <summary>
        /// When the track is Busy, CreateCommitTask returns the upload task that is already queued,
        /// and the comparison keeps it from being queued twice. Only a new task goes on the
        /// library's AsyncManager, and the returned handle is whichever task applies.
        /// </summary>
        public IAsyncHandle Commit(WCD.SyncItemCompletedHandler itemCompleted, object state)
        {
            AsyncOperation operation = CreateCommitTask(itemCompleted, state);
            if (operation != _commit)
                Library.AsyncManager.Enqueue((IAsyncTask)operation);
            return operation;
        }

        /// <summary>
        /// Only Upload sets Busy, and it also stores _commit, so when Busy is seen _commit is the
        /// running upload. Its item callback is replaced with the new one and the state argument is
        /// dropped. Otherwise a new commit task is returned without being queued.
        /// </summary>
        internal AsyncOperation CreateCommitTask(WCD.SyncItemCompletedHandler itemCompleted, object state)
        {
            if ((_status & DataItemStatus.Busy) == DataItemStatus.Busy)
            {
                _commit.ItemCompleted = itemCompleted;
                return _commit;
            }
            Track.AsyncCommit commit = new Track.AsyncCommit(this, itemCompleted, state);
            return commit;
        }

        private void OnTaskFinished(object sender, EventArgs e)
        {
            ((DeviceObject)Library).Connection.EndSession();
        }

        private void OnTaskStarting(object sender, EventArgs e)
        {
            ((DeviceObject)Library).Connection.BeginSession();
        }

        /// <summary>
        /// Returns null without queuing anything when an upload is already running. Busy stays set
        /// until the task's OnCompleted clears it.
        /// </summary>
        public IAsyncHandle Upload(UploadSource source, WCD.SyncCompletedHandler completed, object state)
        {
            if ((_status & DataItemStatus.Busy) == DataItemStatus.Busy)
                return null;
            _status |= DataItemStatus.Busy;
            _commit = new Track.AsyncCommit(this, source, completed, state);
            Library.AsyncManager.Enqueue((IAsyncTask)_commit);
            return _commit;
        }

        /// <summary>
        /// The thumbnail task goes on the connection's own queue, not on the library's
        /// AsyncManager.
        /// </summary>
        public IAsyncHandle GetThumbnail(DownloadTarget target, Size size, WCD.SyncCompletedHandler completed, object state)
        {
            Track.AsyncThumbnail thumbnail = new Track.AsyncThumbnail(this, target, completed, state);
            ((DeviceObject)Library).Connection.Enqueue((IAsyncTask)thumbnail);
            return thumbnail;
        }

        public IAsyncHandle Replace(UploadSource source, WCD.SyncCompletedHandler completed, object state)
        {
            throw new NotSupportedException();
        }

        public IAsyncHandle Download(DownloadTarget target, WCD.SyncCompletedHandler completed, object state)
        {
            // Copies the file at ServerPath from the device into target through the connection's
            // service handle, and returns whatever FileTransfer.Copy gives back.
            return FileTransfer.Copy(((DeviceObject)Library).Connection.Service.Handle, ServerPath, target, completed, state);
        }

        public Stream OpenStream(StreamAccess access, FileOptions options)
        {
            return ((DeviceObject)Library).Connection.FileSystem.OpenStream(ServerPath, access, options);
        }

        /// <summary>
        /// Only marks the item through the base class. The device record is removed when an
        /// AsyncCommit runs with the track in the Deleted state.
        /// </summary>
        public void Delete()
        {
            base.MarkDeleted();
        }

        /// <summary>
        /// Gives an empty string when the track has no native record or the label is absent. Tracks
        /// built from a path have no native record.
        /// </summary>
        protected string GetLabel(LabelType type)
        {
            if (Info.Native != null)
            {
                string label;
                if (Info.Native.LabelMap.TryGetValue(type, out label))
                {
                    return label;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Without a native record the value is dropped, so labels set on a track built from a path
        /// are lost until the track is reloaded from the device.
        /// </summary>
        protected void SetLabel(LabelType type, string value)
        {
            if (Info.Native != null)
            {
                Info.Native.LabelMap[type] = value;
            }
        }

        object IIdentifiable.Id
        {
            get
            {
                return Info.Id;
            }
        }

        public long Id
        {
            get
            {
                return Info.Id;
            }
        }

        public string Name
        {
            get
            {
                return Info.Name;
            }
            set
            {
                Info.Name = value;
            }
        }

        public string FileName
        {
            get
            {
                return Info.FileName;
            }
        }

        public string Extension
        {
            get
            {
                return Info.Extension;
            }
        }

        public string ServerPath
        {
            get
            {
                return Info.ServerPath;
            }
        }

        public long FileSize
        {
            get
            {
                return Info.FileSize;
            }
        }

        public DateTime CreatedTime
        {
            get
            {
                return Info.CreatedTime;
            }
        }

        public DateTime LastModifiedTime
        {
            get
            {
                return Info.LastModifiedTime;
            }
        }

        public double Duration
        {
            get
            {
                return Info.Duration;
            }
        }

        public Size Dimensions
        {
            get
            {
                return Info.Dimensions;
            }
        }

        public FileStatus Status
        {
            get
            {
                return Info.Status;
            }
        }

        public WCD.MediaType Category
        {
            get
            {
                return Info.Type;
            }
        }

        public DataItemStatus ItemStatus
        {
            get
            {
                return _status;
            }
        }

        public string Title
        {
            get
            {
                return string.Empty;
            }
        }

        public string Album
        {
            get
            {
                return GetLabel(LabelType.Album);
            }
            set
            {
                SetLabel(LabelType.Album, value);
            }
        }

        public string Genre
        {
            get
            {
                return GetLabel(LabelType.Genre);
            }
            set
            {
                SetLabel(LabelType.Genre, value);
            }
        }

        public string Artist
        {
            get
            {
                return GetLabel(LabelType.Artist);
            }
            set
            {
                SetLabel(LabelType.Artist, value);
            }
        }

        /// <summary>
        /// Without a native record, Rating reads 0 and ignores writes.
        /// </summary>
        public int Rating
        {
            get
            {
                if (Info.Native == null)
                    return 0;
                return Info.Native.Rating;
            }
            set
            {
                if (Info.Native == null)
                    return;
                Info.Native.Rating = value;
            }
        }

        public WCD.MediaCategoryType ItunesCategory
        {
            get
            {
                return Info.CategoryType;
            }
        }

        public Playlist Playlist
        {
            get
            {
                return _playlist;
            }
            internal set
            {
                _playlist = value;
            }
        }

        /// <summary>
        /// Requires the track to be in a playlist, and a null playlist here throws
        /// NullReferenceException. TrackCollection sets Playlist when a track is added or replaced.
        /// </summary>
        public MediaLibrary Library
        {
            get
            {
                return _playlist.Library;
            }
        }

        /// <summary>
        /// Plain data holder for a track. Native keeps the device record the data was read from,
        /// when there is one.
        /// </summary>
        public class TrackInfo : DataItemInfo
        {
            public long Id;

            public string Name;

            public string FileName;

            public string Extension;

            public string ServerPath;

            public long FileSize;

            public DateTime CreatedTime;

            public DateTime LastModifiedTime;

            public double Duration;

            public Size Dimensions;

            public FileStatus Status;

            internal NativeTrack Native;

            public WCD.MediaType Type = (WCD.MediaType)2;

            public WCD.MediaCategoryType CategoryType = (WCD.MediaCategoryType)2;

            public TrackInfo()
            {
            }

            /// <summary>
            /// Duration arrives in milliseconds and is stored in seconds, so 215000 becomes 215.0.
            /// The extension loses its leading dot, so "song.mp3" gives "mp3". CategoryType is set
            /// to its default first and then replaced by the converted native kind.
            /// </summary>
            public TrackInfo(NativeTrack nativeTrack)
            {
                Type = (WCD.MediaType)2;
                CategoryType = (WCD.MediaCategoryType)2;
                Id = nativeTrack.Id;
                Name = nativeTrack.Title;
                ServerPath = nativeTrack.Path;
                FileName = Path.GetFileName(ServerPath);
                string extension = Path.GetExtension(ServerPath);
                char[] trimChars = new char[1];
                trimChars[0] = '.';
                Extension = extension.TrimStart(trimChars);
                FileSize = nativeTrack.Size;
                Duration = (double)nativeTrack.Duration / 1000.0;
                Dimensions = nativeTrack.Dimensions;
                Status = FileStatus.Available;
                CreatedTime = nativeTrack.DateAdded;
                Native = nativeTrack;
                CategoryType = CategoryConverter.ToCategoryType(nativeTrack.Kind);
            }

            /// <summary>
            /// Builds a new native record holding only the id, path, size, duration, dimensions and
            /// date added. Duration goes back to milliseconds with truncation, e.g. 215.4567
            /// seconds becomes 215456.
            /// </summary>
            public NativeTrack ToNativeTrack(ItemState state)
            {
                NativeTrack nativeTrack = new NativeTrack();
                nativeTrack.Id = Id;
                nativeTrack.Path = ServerPath;
                nativeTrack.Size = FileSize;
                nativeTrack.Duration = (long)(Duration * 1000.0);
                nativeTrack.Dimensions = Dimensions;
                nativeTrack.DateAdded = CreatedTime;
                return nativeTrack;
            }
        }

        /// <summary>
        /// Runs one commit or upload of a track against the device. On completion it updates the
        /// track's flags and data and reports to the per-item callback.
        /// </summary>
        public class AsyncCommit : AsyncTask
        {
            private Track _track;

            private UploadSource _source;

            private WCD.SyncItemCompletedHandler _itemCompleted;

            private SyncItemAction _action;

            /// <summary>
            /// Upload form: both the track and the source are required, and the completed callback
            /// goes to the base task.
            /// </summary>
            public AsyncCommit(Track track, UploadSource source, WCD.SyncCompletedHandler completed, object state) : base((object)track, state, completed)
            {
                if (track == null || source == null)
                {
                    throw new ArgumentNullException();
                }
                _track = track;
                _source = source;
            }

            /// <summary>
            /// Commit form: only the state object goes to the base, and the caller hears back
            /// through itemCompleted, which OnCompleted invokes.
            /// </summary>
            public AsyncCommit(Track track, WCD.SyncItemCompletedHandler itemCompleted, object state) : base(state)
            {
                if (track == null)
                {
                    throw new ArgumentNullException(StringData.Get(1187));
                }
                _track = track;
                _itemCompleted = itemCompleted;
            }

            /// <summary>
            /// Result starts as Succeeded, and a failed delete or update turns it into Failed with
            /// an error message. The task itself is passed to the device calls; only an unhandled
            /// State completes it directly here. Everything runs between BeginSession and
            /// EndSession.
            /// </summary>
            protected override void Execute()
            {
                base.Result = TaskResult.Succeeded;
                NativeConnection connection = ((DeviceObject)_track.Library).Connection;
                connection.BeginSession();
                switch (_track.State)
                {
                    case ItemState.Added:
                        connection.UploadTrack(_track.Id, _track.Name, _track.FileName, _track.ServerPath, _source, CategoryConverter.ToNative(_track.ItunesCategory), this);
                        break;
                    case ItemState.Deleted:
                        // A track with id 0 has no device record, so no delete call is made, but
                        // the item is still reported Removed.
                        if (_track.Id != 0L)
                        {
                            if (!connection.DeleteTrack(_track.Id, this))
                            {
                                base.ErrorMessage = StringData.Get(69331);
                                base.Result = TaskResult.Failed;
                            }
                        }
                        _action = SyncItemAction.Removed;
                        break;
                    // A track with id 0 has no device record to update, but the item is still
                    // reported updated.
                    case ItemState.Modified:
                        if (_track.Id != 0L)
                        {
                            if (!connection.UpdateTrack(_track.Info.ToNativeTrack(_track.State), this))
                            {
                                base.ErrorMessage = StringData.Get(69331);
                                base.Result = TaskResult.Failed;
                            }
                        }
                        _action = SyncItemAction.Updated;
                        break;
                    default:
                        Complete();
                        break;
                }
                connection.EndSession();
            }

            private NativeConnection GetConnection()
            {
                NativeConnection connection = ((DeviceObject)_track.Playlist.Library).Connection;
                return connection;
            }

            /// <summary>
            /// Busy and Created are cleared on every outcome, so Upload accepts a new request even
            /// after a failure. On success an added track is looked up again: its library id and
            /// category give the native id, and the device record read under that id replaces the
            /// track's data.
            /// </summary>
            protected override void OnCompleted(EventArgs e)
            {
                _track._status &= ~(DataItemStatus.Created | DataItemStatus.Busy);
                if (base.Result == TaskResult.Succeeded)
                {
                    if (_track.State == ItemState.Added)
                    {
                        NativeConnection connection = GetConnection();
                        long nativeId;
                        connection.GetNativeTrackId(_track.Id, CategoryConverter.ToNative(_track.ItunesCategory), out nativeId);
                        NativeTrack nativeTrack = connection.GetTrack(nativeId);
                        if (nativeTrack != null)
                        {
                            _track.Reload(nativeTrack);
                        }
                    }
                    // AcceptChanges runs only on success, so a failed commit leaves the track's
                    // change state in place for a later commit.
                    _track.AcceptChanges();
                }
                if (_itemCompleted != null)
                {
                    _itemCompleted((object)this, new WCD.SyncItemCompletedEventArgs((object)base.AsyncState, (object)this, base.ErrorMessage, 0, base.ErrorMessage, _action));
                }
                base.OnCompleted(e);
            }

            /// <summary>
            /// CreateCommitTask replaces this when a later commit reuses a running upload, so only
            /// the last caller's item callback is invoked.
            /// </summary>
            public WCD.SyncItemCompletedHandler ItemCompleted
            {
                get
                {
                    return _itemCompleted;
                }
                set
                {
                    _itemCompleted = value;
                }
            }
        }

        /// <summary>
        /// Reads the track's thumbnail into target, passing int.MaxValue as both width and height
        /// bounds.
        /// </summary>
        private class AsyncThumbnail : AsyncTask
        {
            private Track _track;

            private DownloadTarget _target;

            public AsyncThumbnail(Track track, DownloadTarget target, WCD.SyncCompletedHandler completed, object state) : base((object)track, state, completed)
            {
                if (track == null || target == null)
                {
                    throw new ArgumentNullException();
                }
                _track = track;
                _target = target;
            }

            protected override void Execute()
            {
                ((DeviceObject)_track.Library).Connection.ReadThumbnail(_track.Id, _target, int.MaxValue, int.MaxValue, this);
            }
        }
    }
}
