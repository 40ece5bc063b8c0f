/*
 * Represents one file in a device media folder, backed by an MtpObject once one exists. Most
 * properties read the live MtpObject and fall back to the FileBuffer fields when there is none, as
 * with items created from a path before they are uploaded. Upload, Download, DownloadThumbnail and
 * Sync each wrap a private worker in a SyncTask, start it and return the task; the worker gets the
 * stream source or target through its state argument. A successful upload replaces the backing
 * object and commits the folder's file list, and a sync of a deleted item removes its object from
 * the device.
 */
using System;
using System.Diagnostics;
using System.IO;
using ZALRELIN.Device;
using ZALRELIN.Device.WinPhone.Serialization;

namespace ZALRELIN.Device.WinPhone
{
    internal class MediaFileItem : DataItem<MediaFileItem.FileBuffer>, IMediaFileItem, IKeyedItem
    {
        private MediaFolderItem folder;
        /// <summary>
        /// Changed in this class only by ClearSyncing, which removes the Syncing flag.
        /// </summary>
        private ItemAttributes attributes;
        /// <summary>
        /// Null for items created from a path until DoUpload assigns a new object. Key, FileName,
        /// Path and Size switch to reading it from then on.
        /// </summary>
        private MtpObject mtpObject;
        private FileKind kind;

        /// <summary>
        /// A buffer is always created. The fields are copied from source only when it is non-null,
        /// so with a null source the buffer keeps its defaults and ItemBuffer.Kind is left unset,
        /// while the kind field still holds the argument.
        /// </summary>
        public MediaFileItem(MediaFolderItem folder, MtpObject source, FileKind kind)
        {
            this.kind = kind;
            this.mtpObject = source;
            this.folder = folder;
            ItemBuffer = new FileBuffer();
            if (source != null)
            {
                ItemBuffer.FileName = source.Name;
                ItemBuffer.Title = System.IO.Path.GetFileNameWithoutExtension(source.Name);
                ItemBuffer.Path = source.Path;
                ItemBuffer.Kind = this.kind;
                // The media type starts at one fixed value and is replaced by another one only
                // when the kind is Photo.
                ItemBuffer.MediaType = (ZALRELIN.Device.MediaType)4;
                if (ItemBuffer.Kind == FileKind.Photo)
                {
                    ItemBuffer.MediaType = (ZALRELIN.Device.MediaType)2;
                }
            }
        }

        public Stream OpenStream(MediaStreamKind streamKind, FileOptions options)
        {
            // Only the Original stream kind opens the device object, in read mode; every other
            // kind returns null.
            if (streamKind == MediaStreamKind.Original)
            {
                return mtpObject.Open(MtpStreamMode.Read);
            }
            return null;
        }

        /// <summary>
        /// Runs on the SyncTask, with state being the IStreamSource given to Upload. Nothing is
        /// sent unless the session has a file system and the item has a non-empty file name.
        /// </summary>
        private bool DoUpload(SyncTask task, object state)
        {
            bool uploaded = false;
            IStreamSource source = (IStreamSource)state;
            if (folder.Storage.Session.FileSystem != null)
            {
                if (ItemBuffer.FileName.Length > 0)
                {
                    // The parent folder is looked up by the folder's path and created when it
                    // isn't found, so an upload into a new folder still has a parent.
                    MtpObject parent = folder.Storage.Session.FileSystem.FindFolder(folder.Path);
                    if (parent == null)
                    {
                        parent = folder.Storage.Session.FileSystem.CreateFolder(folder.Path);
                    }
                    try
                    {
                        using (Stream input = source.OpenRead(FileOptions.None))
                        {
                            // mtpObject is replaced before the transfer, so the item's properties
                            // read this new object even if Upload then returns false.
                            mtpObject = new MtpObject(parent.Path, parent, ItemBuffer.FileName, null, MtpObjectKind.File);
                            uploaded = mtpObject.Upload(task, input);
                        }
                    }
                    catch (Exception ex)
                    {
                        string error = ex.ToString();
                        Trace.WriteLine(StringTable.Get(3004) + error + StringTable.Get(3055) + ItemBuffer.Title);
                    }
                }
            }
            // Only a successful upload commits the folder's file list and marks the folder
            // refreshed; after a failure neither is touched.
            if (uploaded)
            {
                folder.Files.AcceptChanges();
                folder.OnRefreshed();
            }
            return uploaded;
        }

        public ISyncJob Upload(IStreamSource source, SyncCompletedHandler callback, object args)
        {
            SyncTask task = new SyncTask(new SyncTaskProc(DoUpload), source, callback, args);
            task.Start();
            return task;
        }

        /// <summary>
        /// Runs on the SyncTask, with state being the IStreamTarget given to Download. A null read
        /// stream is traced and the method returns false.
        /// </summary>
        private bool DoDownload(SyncTask task, object state)
        {
            bool done = false;
            IStreamTarget target = (IStreamTarget)state;
            uint bufferSize = 271360u;
            Stream input = mtpObject.OpenRead(task);
            if (input != null)
            {
                try
                {
                    using (Stream output = target.OpenWrite(FileOptions.None))
                    {
                        // The chunk is twice bufferSize: 2 × 271360 = 542720 bytes. Copying stops
                        // when Read returns 0; the last Write then writes 0 bytes and changes
                        // nothing.
                        byte[] buffer = new byte[(int)(bufferSize * 2u)];
                        int read;
                        do
                        {
                            read = input.Read(buffer, 0, (int)bufferSize * 2);
                            output.Write(buffer, 0, read);
                        }
                        while (read > 0);
                        output.Close();
                        // The input is disposed on the success path here and in the catch on
                        // failure. The using block disposes the output either way.
                        input.Dispose();
                        done = true;
                    }
                }
                catch (Exception ex)
                {
                    if (input != null)
                    {
                        input.Dispose();
                    }
                    string error = ex.ToString();
                    Trace.WriteLine(StringTable.Get(3080) + error);
                }
            }
            else
            {
                Trace.WriteLine(StringTable.Get(3129));
            }
            return done;
        }

        public ISyncJob Download(IStreamTarget target, SyncCompletedHandler callback, object args)
        {
            SyncTask task = new SyncTask(new SyncTaskProc(DoDownload), target, callback, args);
            task.Start();
            return task;
        }

        /// <summary>
        /// Copies the stream from ThumbnailProvider.Default to the target. That stream is the same
        /// whichever file this is.
        /// </summary>
        private bool DoDownloadThumbnail(SyncTask task, object state)
        {
            bool done = false;
            IStreamTarget target = (IStreamTarget)state;
            uint bufferSize = 271360u;
            Stream input = ThumbnailProvider.Default;
            if (input != null)
            {
                try
                {
                    using (Stream output = target.OpenWrite(FileOptions.None))
                    {
                        // Half of bufferSize is used per chunk: 271360 / 2 = 135680 bytes.
                        byte[] buffer = new byte[(int)(bufferSize / 2u)];
                        int read;
                        do
                        {
                            read = input.Read(buffer, 0, (int)(bufferSize / 2u));
                            output.Write(buffer, 0, read);
                        }
                        while (read > 0);
                        input.Dispose();
                        done = true;
                    }
                }
                catch (Exception ex)
                {
                    if (input != null)
                    {
                        input.Dispose();
                    }
                    string error = ex.ToString();
                    Trace.WriteLine(StringTable.Get(3220) + error);
                }
            }
            else
            {
                Trace.WriteLine(StringTable.Get(3287));
            }
            return done;
        }

        public ISyncJob DownloadThumbnail(IStreamTarget target, System.Drawing.Size size, SyncCompletedHandler callback, object args)
        {
            SyncTask task = new SyncTask(new SyncTaskProc(DoDownloadThumbnail), target, callback, args);
            task.Start();
            return task;
        }

        public ISyncJob UploadThumbnail(IStreamSource source, SyncCompletedHandler callback, object args)
        {
            throw new NotSupportedException();
        }

        internal void ClearSyncing()
        {
            attributes &= ~ItemAttributes.Syncing;
        }

        /// <summary>
        /// Only an item marked Deleted does any work: its device object is deleted and the item is
        /// marked refreshed. Every other state returns true without doing anything.
        /// </summary>
        protected virtual bool DoSync(SyncTask task, object state)
        {
            if (this.DataStatus == ItemStatus.Deleted)
            {
                mtpObject.Delete();
                OnRefreshed();
            }
            return true;
        }

        /// <summary>
        /// The item is marked refreshed again only when the whole sync job reports success.
        /// </summary>
        private void OnSyncCompleted(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Succeeded)
            {
                OnRefreshed();
            }
        }

        public ISyncJob Sync(SyncItemCompletedHandler callback, object args)
        {
            // OnSyncCompleted is the task's completion handler, and the caller's callback is
            // passed on separately, together with this item.
            ItemSyncTask task = new ItemSyncTask(new SyncTaskProc(DoSync), null, new SyncCompletedHandler(OnSyncCompleted), args, callback, this);
            task.Start();
            return task;
        }

        public MediaFolderItem Folder
        {
            get { return folder; }
            internal set { folder = value; }
        }

        public MtpObjectBase Source
        {
            get { return mtpObject; }
        }

        public MediaStorage Storage
        {
            get
            {
                if (folder != null)
                {
                    return folder.Storage;
                }
                return null;
            }
        }

        object IKeyedItem.Key
        {
            get { return Key; }
        }

        /// <summary>
        /// The MTP object id. It is null until an object exists, which is what
        /// MediaFileList.GetItemById compares against.
        /// </summary>
        public string Key
        {
            get
            {
                if (mtpObject != null)
                {
                    return mtpObject.ObjectId;
                }
                return null;
            }
        }

        /// <summary>
        /// The getter prefers the object's name without its extension, so a value set here can only
        /// be read back while mtpObject is null.
        /// </summary>
        public string Title
        {
            get
            {
                if (mtpObject != null)
                {
                    return System.IO.Path.GetFileNameWithoutExtension(mtpObject.Name);
                }
                return ItemBuffer.Title;
            }
            set
            {
                ItemBuffer.Title = value;
            }
        }

        public string FileName
        {
            get
            {
                if (mtpObject != null)
                {
                    return mtpObject.Name;
                }
                return ItemBuffer.FileName;
            }
            // Extension and Title are derived from the name. For "clip.mp4", GetExtension gives
            // ".mp4", the dot becomes a space that TrimStart removes, leaving "mp4", and Title
            // becomes "clip".
            set
            {
                ItemBuffer.FileName = value;
                ItemBuffer.Extension = System.IO.Path.GetExtension(ItemBuffer.FileName).Replace('.', ' ').TrimStart();
                ItemBuffer.Title = System.IO.Path.GetFileNameWithoutExtension(ItemBuffer.FileName);
            }
        }

        public string Extension
        {
            get
            {
                if (mtpObject != null && !string.IsNullOrEmpty(mtpObject.Name))
                {
                    return System.IO.Path.GetExtension(mtpObject.Name).Replace('.', ' ').TrimStart();
                }
                return ItemBuffer.Extension;
            }
        }

        public string Path
        {
            get
            {
                if (mtpObject != null)
                {
                    return mtpObject.Path;
                }
                return ItemBuffer.Path;
            }
            set
            {
                ItemBuffer.Path = value;
            }
        }

        /// <summary>
        /// Gives 0 when there is no device object, for example before an upload.
        /// </summary>
        public long Size
        {
            get
            {
                if (mtpObject != null)
                {
                    return mtpObject.Size;
                }
                return 0L;
            }
        }

        public DateTime AddedTime
        {
            get { return ItemBuffer.AddedTime; }
        }

        public DateTime ModifiedTime
        {
            get { return ItemBuffer.ModifiedTime; }
        }

        public PhotoOrientation Orientation
        {
            get { return PhotoOrientation.Up; }
        }

        public FileKind Kind
        {
            get { return kind; }
        }

        public string FolderKey
        {
            get { return Folder.Key; }
        }

        public StoreMediumType StoreMedium
        {
            get { return ItemBuffer.StoreMedium; }
        }

        public ZALRELIN.Device.MediaType MediaType
        {
            get { return ItemBuffer.MediaType; }
        }

        public string MimeType
        {
            get { return ItemBuffer.MimeType; }
        }

        public ItemAttributes Attributes
        {
            get { return attributes; }
        }

        public MediaCategoryType Category
        {
            get
            {
                if (MediaType == (ZALRELIN.Device.MediaType)2)
                {
                    return MediaCategoryType.CameraVideo;
                }
                return MediaCategoryType.CameraPhoto;
            }
        }

        public double Latitude
        {
            get { return 0d; }
        }

        public double Longitude
        {
            get { return 0d; }
        }

        public System.Drawing.Size Resolution
        {
            get
            {
                ulong width = 0ul;
                ulong height = 0ul;
                return new System.Drawing.Size((int)width, (int)height);
            }
        }

        /// <summary>
        /// Plain field record behind the properties. It is filled by the constructor and the
        /// FileName, Title and Path setters, and the remaining fields keep the defaults written
        /// here.
        /// </summary>
        public class FileBuffer : RecordBase
        {
            public int Id;
            public string Title;
            public string FileName;
            public string Extension;
            public string Path;
            public long Size;
            public DateTime AddedTime;
            public FileKind Kind;
            public DateTime ModifiedTime = DateTime.MinValue;
            public PhotoOrientation Orientation = PhotoOrientation.Left;
            public StoreMediumType StoreMedium = StoreMediumType.Phone;
            public ZALRELIN.Device.MediaType MediaType = (ZALRELIN.Device.MediaType)4;
            public string MimeType = string.Empty;
        }
    }
}
