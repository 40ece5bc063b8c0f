/*
 * Models one media file in a folder. It combines a PersistData record of names and metadata with a
 * MediaFile on the device, when one is attached. Path, Title, FullPath, Extension, FileSize and
 * the ids read the MediaFile first; Path, Title and FullPath fall back to the record. Upload,
 * Download and DownloadThumbnail each wrap a private handler in a SyncCommandDispatcher and pass
 * the source or target as the handler's state. OnUpload creates the device file under the owner
 * folder's path and commits the folder on success. OnDownload copies the device stream into the
 * target in fixed-size chunks.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Drawing;

using ZALRELIN.Device;
using ZALRELIN.Device.Storage;

namespace ZALRELIN.Device.WinPhone
{
    internal class MediaItem : DataItemBase<MediaItem.PersistData>, IMediaItem, IFileItem, IMediaInfo, IMediaTags, IMediaStream, IDataItem, ISyncItem, IDownloadable, IRecordItem, IUploadable
    {
        private MediaFolder owner;
        private ItemStatus status;
        private MediaFile file;

        public MediaItem(MediaFolder owner, int id, string path)
        {
            this.owner = owner;
            // PersistData reads the size and times from the local file system, so the path must
            // name an existing local file.
            this.record = new PersistData(path, id);
        }

        public MediaItem(MediaFolder owner, MediaFile file, string name)
        {
            this.owner = owner;
            this.file = file;
            this.record = new PersistData();

            // With a MediaFile, names and paths are copied into the record. The extension is
            // derived as in "IMG_1.JPG" to ".JPG", then " JPG", then "JPG". With a null file, the
            // record keeps only its field defaults.
            if (file != null)
            {
                record.FileName = file.Name;
                record.Title = System.IO.Path.GetFileNameWithoutExtension(file.Name);
                record.FullPath = file.FullPath;
                record.Extension = System.IO.Path.GetExtension(record.FileName).Replace('.', ' ').TrimStart();
            }
        }

        protected virtual bool OnSyncItemCompleted(SyncCommandDispatcher dispatcher, object state)
        {
            // A Deleted item removes its device file before committing, so this path needs an
            // attached MediaFile.
            if (State == DataItemState.Deleted)
            {
                file.Delete();
                AcceptChanges();
            }

            return true;
        }

        private void CommandCompletedPostProcessingCallback(object sender, SyncCompletedEventArgs e)
        {
            // Runs after the item command completes and commits the item only when the result is
            // Successful.
            if (e.Result == SyncResult.Successful)
            {
                AcceptChanges();
            }
        }

        public SyncCommand RequestSyncItem(SyncItemCompletedHandler handler, object tag)
        {
            SyncItemCommand command = new SyncItemCommand(new SyncCommandHandler(OnSyncItemCompleted), null, new SyncCompletedHandler(CommandCompletedPostProcessingCallback), tag, handler, this);
            command.RequestSync();

            return command;
        }

        public SyncCommand Upload(ISourceFile source, SyncCompletedHandler handler, object tag)
        {
            // The source becomes OnUpload's state, and the dispatcher is started before it is
            // returned.
            SyncCommandDispatcher command = new SyncCommandDispatcher(new SyncCommandHandler(OnUpload), source, handler, tag);
            command.RequestSync();

            return command;
        }

        private bool OnDownloadThumbnail(SyncCommandDispatcher command, object state)
        {
            return false;
        }

        public SyncCommand DownloadThumbnail(ITargetFile target, Size size, SyncCompletedHandler handler, object tag)
        {
            // The dispatcher is returned as built, without a RequestSync call here. Its handler
            // returns false.
            SyncCommandDispatcher command = new SyncCommandDispatcher(new SyncCommandHandler(OnDownloadThumbnail), target, handler, tag);
            return command;
        }

        public SyncCommand UploadThumbnail(ISourceFile source, SyncCompletedHandler handler, object tag)
        {
            throw new NotSupportedException();
        }

        public SyncCommand Download(ITargetFile target, SyncCompletedHandler handler, object tag)
        {
            // Unlike Upload, no RequestSync call is made here. The target becomes OnDownload's
            // state, and the dispatcher is returned as built.
            SyncCommandDispatcher command = new SyncCommandDispatcher(new SyncCommandHandler(OnDownload), target, handler, tag);
            return command;
        }

        private bool OnDownload(SyncCommandDispatcher command, object state)
        {
            bool result = false;
            ITargetFile target = (ITargetFile)state;
            // Each read asks for up to 542,720 bytes (271,360 times 2).
            int bufferSize = 271360 * 2;
            // The command is passed to OpenRead. A null stream skips the copy, and the method
            // returns false.
            Stream source = file.OpenRead(command);

            if (source != null)
            {
                try
                {
                    using (Stream output = target.OpenWrite(FileOptions.None))
                    {
                        byte[] buffer = new byte[bufferSize];
                        int read;
                        // Every chunk is written as read. The last pass writes zero bytes when
                        // Read returns 0, which ends the loop.
                        do
                        {
                            read = source.Read(buffer, 0, bufferSize);
                            output.Write(buffer, 0, read);
                        } while (read > 0);

                        output.Close();
                        source.Dispose();
                        // result becomes true only after the full copy has finished and both
                        // streams are closed.
                        result = true;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception during the copy is traced with its full text, and result stays
                    // false.
                    if (source != null)
                        source.Dispose();

                    string message = ex.ToString();
                    Trace.WriteLine("<unreadable>" + message);
                }
            }

            return result;
        }

        private bool OnUpload(SyncCommandDispatcher command, object state)
        {
            bool result = false;
            ISourceFile source = (ISourceFile)state;

            // Needs a live connection and a non-empty FileName, normally set through the Path
            // setter; otherwise nothing is sent and the method returns false.
            if (owner.Owner.Device.Connection != null)
            {
                if (record.FileName.Length > 0)
                {
                    // Finds the device folder at the owner's FullPath, or creates it when missing,
                    // before the file is written.
                    MediaFile folder = owner.Owner.Device.Connection.FindFolder(owner.FullPath);
                    if (folder == null)
                        folder = owner.Owner.Device.Connection.CreateFolder(owner.FullPath);

                    using (Stream stream = source.OpenRead(FileOptions.None))
                    {
                        // The new MediaFile replaces the file field, so later reads of Path,
                        // FullPath and Id describe the uploaded device file.
                        file = new MediaFile(folder.FullPath, folder, record.FileName, null, MtpObjectFormat.Image);
                        result = file.Write(command, stream);
                    }
                }
            }

            // On success, the owner folder's item list and the folder itself are committed.
            if (result)
            {
                owner.Items.AcceptChanges();
                owner.AcceptChanges();
            }

            return result;
        }

        /// <summary>
        /// Only StreamKind.Content opens a stream, using OpenRead with a null command. Every other
        /// kind returns null.
        /// </summary>
        public Stream OpenStream(StreamKind kind, FileOptions options)
        {
            if (kind == StreamKind.Content)
                return file.OpenRead(null);

            return null;
        }

        #region properties

        public Size Dimensions
        {
            get { return new Size(0, 0); }
        }

        public double Duration
        {
            get { return 0d; }
        }

        public string Description
        {
            get { return record.Description; }
        }

        public string Artist
        {
            get { return record.Artist; }
            set { record.Artist = value; }
        }

        public string Album
        {
            get { return record.Album; }
            set { record.Album = value; }
        }

        public string Genre
        {
            get { return record.Genre; }
            set { record.Genre = value; }
        }

        public int TrackNumber
        {
            get { return record.TrackNumber; }
            set { record.TrackNumber = value; }
        }

        public string Title
        {
            get
            {
                // With a MediaFile attached, the title comes from its name without extension, and
                // the setter's value is not read back.
                if (file != null)
                    return System.IO.Path.GetFileNameWithoutExtension(file.Name);

                return record.Title;
            }
            set { record.Title = value; }
        }

        public string Path
        {
            get
            {
                if (file != null)
                    return file.Name;

                return record.FileName;
            }
            set
            {
                // Setting a name updates the extension and title as well. For example, "a.png"
                // gives extension "png" and title "a".
                record.FileName = value;
                record.Extension = System.IO.Path.GetExtension(record.FileName).Replace('.', ' ').TrimStart();
                record.Title = System.IO.Path.GetFileNameWithoutExtension(record.FileName);
            }
        }

        public string FullPath
        {
            get
            {
                if (file != null)
                    return file.FullPath;

                return record.FullPath;
            }
            set { record.FullPath = value; }
        }

        public string Extension
        {
            get
            {
                // Unlike Path and Title, there is no record fallback here; an item without a
                // MediaFile returns an empty string.
                if (file != null && !string.IsNullOrEmpty(file.Name))
                    return System.IO.Path.GetExtension(file.Name).Replace('.', ' ').TrimStart();

                return string.Empty;
            }
        }

        public long FileSize
        {
            get
            {
                // Without a MediaFile, the size is 0, even though the record has its own FileSize.
                if (file != null)
                    return file.Size;

                return 0L;
            }
        }

        public DateTime CreationTime
        {
            get { return record.CreationTime; }
        }

        public DateTime ModifiedTime
        {
            get { return record.ModifiedTime; }
        }

        public StorageType StorageType
        {
            get { return record.StorageType; }
        }

        public MediaType MediaType
        {
            get { return record.MediaType; }
        }

        public ItemStatus Status
        {
            get { return status; }
        }

        public MediaCategoryType CategoryType
        {
            get { return record.CategoryType; }
        }

        public string Id
        {
            get
            {
                // The device file's id, or null without a MediaFile. record.Id is not used by
                // either Id property.
                if (file != null)
                    return file.Id;

                return null;
            }
        }

        object IRecordItem.Id
        {
            get
            {
                if (file != null)
                    return file.Id;

                return null;
            }
        }

        #endregion

        /// <summary>
        /// Field defaults mark a new record as a photo on phone storage with an unknown media type.
        /// </summary>
        new internal class PersistData : DataItemBase.PersistData
        {
            public Size Dimensions = new Size();
            public long Id;
            public string Title;
            public string FileName;
            public string Extension;
            public string FullPath;
            public double Duration;
            public long FileSize;
            public string Description = string.Empty;
            public StorageType StorageType = StorageType.SG_PHONE;
            public MediaType MediaType = MediaType.Unknown;
            public MediaCategoryType CategoryType = MediaCategoryType.Photos;
            public DateTime CreationTime;
            public DateTime ModifiedTime;
            public string Album;
            public string Artist;
            public string Genre;
            public int TrackNumber;

            public PersistData()
            {
            }

            public PersistData(string path, long id)
            {
                Id = id;
                Title = System.IO.Path.GetFileNameWithoutExtension(path);
                FullPath = path;
                FileName = System.IO.Path.GetFileName(path);
                // The leading dot is trimmed, so ".png" gives "png". FileInfo.Length throws
                // FileNotFoundException if the path does not exist.
                Extension = System.IO.Path.GetExtension(path).TrimStart('.');

                FileInfo info = new FileInfo(path);
                FileSize = info.Length;
                CreationTime = info.CreationTime;
                ModifiedTime = info.LastWriteTime;
            }
        }
    }
}
