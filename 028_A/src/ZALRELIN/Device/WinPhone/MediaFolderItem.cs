/*
 * Represents a folder on device media storage, holding a MediaFileList of its files. The folder's
 * Title is the last segment of its path. OnFilesChanged flags the folder as modified when its file
 * list gains, loses or replaces an item, but only while the folder is Fresh. Sync works like it
 * does for a file: an ItemSyncTask runs DoSync, and OnSyncCompleted marks the folder refreshed on
 * success. FolderBuffer carries the id, name and category that Set assigns together.
 */
using System;
using ZALRELIN.Device;
using ZALRELIN.Device.WinPhone.Serialization;

namespace ZALRELIN.Device.WinPhone
{
    internal class MediaFolderItem : DataItem<MediaFolderItem.FolderBuffer>, IMediaFolder, IKeyedItem
    {
        private MediaFileList files;
        private MediaStorage storage;
        private ItemAttributes attributes;
        private string path;
        private string title;
        private FolderCategory category;

        internal void UpdateItemCount(int count)
        {
        }

        /// <summary>
        /// Only Add, Remove and Replace count as changes, and only a Fresh folder is flagged, so a
        /// folder that is already in another state isn't flagged again.
        /// </summary>
        private void OnFilesChanged(object sender, ItemsChangedEventArgs e)
        {
            switch (e.Action)
            {
                case ItemsChangedAction.Add:
                case ItemsChangedAction.Remove:
                case ItemsChangedAction.Replace:
                    if (this.DataStatus == ItemStatus.Fresh)
                    {
                        this.OnItemModified();
                    }
                    break;
            }
        }

        internal void ClearSyncing()
        {
            attributes &= ~ItemAttributes.Syncing;
        }

        public MediaStorage Storage
        {
            get { return storage; }
        }

        public FolderCategory Category
        {
            get { return category; }
        }

        public ItemAttributes Attributes
        {
            get { return attributes; }
        }

        public MediaFileList Files
        {
            get { return files; }
        }

        IMediaFileList IMediaFolder.Files
        {
            get { return files; }
        }

        object IKeyedItem.Key
        {
            get { return Key; }
        }

        public string Key
        {
            get { return string.Empty; }
        }

        public string Title
        {
            get
            {
                // Derived from path by Path.GetFileName, so it returns the segment after the last
                // separator, and null when path is null.
                return System.IO.Path.GetFileName(path);
            }
            set
            {
                if (Title != value)
                {
                    title = value;
                }
            }
        }

        public string Path
        {
            get { return path; }
        }

        public event SyncItemCompletedHandler ItemSyncCompleted
        {
            add
            {
            }
            remove
            {
            }
        }

        /// <summary>
        /// A Deleted folder is only marked refreshed; nothing is removed from the device here. The
        /// method always returns true.
        /// </summary>
        protected virtual bool DoSync(SyncTask task, object state)
        {
            if (this.DataStatus == ItemStatus.Deleted)
            {
                OnRefreshed();
            }
            return true;
        }

        private void OnSyncCompleted(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Succeeded)
            {
                OnRefreshed();
            }
        }

        public ISyncJob Sync(SyncItemCompletedHandler callback, object args)
        {
            ItemSyncTask task = new ItemSyncTask(new SyncTaskProc(DoSync), null, new SyncCompletedHandler(OnSyncCompleted), args, callback, this);
            task.Start();
            return task;
        }

        public class FolderBuffer : RecordBase
        {
            public int Id;
            public string Name;
            public FolderCategory Category;

            /// <summary>
            /// Assigns all three fields in a single call.
            /// </summary>
            public void Set(int id, string name, FolderCategory category)
            {
                this.Id = id;
                this.Name = name;
                this.Category = category;
            }
        }
    }
}
