/*
 * Represents one folder of an Android device's video library during sync. The folder's id, name
 * and path sit in the base class's _NodeInfo, while the category, a flag set with a cached bit and
 * the folder's own item collection are kept here. One constructor builds a folder from a path
 * resolved against the device's MTP or media root, and the other copies a node reported by the
 * device. CreateSyncOperation turns the base ChangeState into one add, remove or rename request,
 * and BeginSync starts that request on the library's sync processor.
 */
using A;
using System;
using System.Collections.Generic;
using ZALRELIN.Device.Android.Protocols.Packets;
using ZALRELIN.Reflection;
using ZALRELIN.IO;
using System.IO;
using ZALRELIN.Media;
using ZALRELIN.Utility;
using System.Drawing;

namespace ZALRELIN.Device.Android
{
    class AndroidMediaFolder : CacheItemCollection<AndroidMediaFolder.InfoNode>, IMediaFolder, MediaFolder, IMediaFolderItem, IUniqueKey, ICacheItem, IAsyncSyncItem
    {
        private AndroidVideoLibrary m_Library;
        private AndroidMediaItemCollection m_Items;
        private FolderCategory m_Category;
        private MediaItemState m_State;

        #region Internal

        /// <summary>
        /// An empty path becomes the root folder itself, a bare name with no directory part is
        /// joined onto the root, and a path with a directory part is kept unchanged. The MTP
        /// category uses the MTP root and sets id 3, which the other constructor reads back as MTP.
        /// Every other category starts with id 0, and for id 0 CreateSyncOperation sends no remove
        /// or rename request to the device.
        /// </summary>
        internal AndroidMediaFolder(AndroidVideoLibrary library, string path, FolderCategory category, MediaItemState state)
        {
            this.m_Library = library;
            _NodeInfo.id = 0;
            string rootFolder;
            if (category == FolderCategory.MTPPath)
            {
                rootFolder = library.SourceDevice.MediaInfo.MtpRootFolder;
                _NodeInfo.id = 3;
            }
            else
            {
                rootFolder = library.SourceDevice.MediaInfo.MediaRootFolder;
            }
            if (string.IsNullOrEmpty(path))
            {
                _NodeInfo.path = path = rootFolder;
            }
            else
            {
                if (string.IsNullOrEmpty(Path_Common.GetDirectoryName(path)))
                {
                    _NodeInfo.path = Path_Common.Combine(rootFolder, path);
                }
                else
                {
                    _NodeInfo.path = path;
                }
            }
            // For an empty argument, path was set to the root just above, so the name is the root
            // folder's last segment.
            _NodeInfo.name = System.IO.Path.GetFileName(path);
            m_Category = category;
            m_State = state;
            m_Items = new AndroidMediaItemCollection(this);
        }

        /// <summary>
        /// The id and name come from the device node and the path from the argument. The category
        /// is MTP when the id is 3 or the path equals the device's MTP root ignoring case, and
        /// media path otherwise.
        /// </summary>
        internal AndroidMediaFolder(AndroidVideoLibrary library, MediaFolderNode info, string path, FolderCategory category)
        {
            this.m_Library = library;
            _NodeInfo.Apply(info, path);
            if (_NodeInfo.id == 3 || string.Equals(path, library.SourceDevice.MediaInfo.MtpRootFolder, StringComparison.OrdinalIgnoreCase))
            {
                m_Category = FolderCategory.MTPPath;
                m_State = MediaItemState.Default;
            }
            else
            {
                m_Category = FolderCategory.MediaPath;
                m_State = MediaItemState.Default;
            }
            m_Items = new AndroidMediaItemCollection(this);
        }

        /// <summary>
        /// Changes only the cached bit. AndroidVideoLibrary clears it on each folder that receives
        /// an item from a sync response. At the end of that sync, a non-root folder that has
        /// neither the bit nor any items is removed.
        /// </summary>
        public void SetCached(bool cached)
        {
            if (cached)
            {
                m_State |= MediaItemState.cached;
            }
            else
            {
                m_State &= ~MediaItemState.cached;
            }
        }

        #endregion

        #region IAsyncSync

        public IAsyncSyncOperation BeginGetThumbnail(ThumbnailType type, Size size, SyncCompletedHandler completed, object userState)
        {
            return null;
        }

        public IAsyncSyncOperation BeginSync(SyncItemCompletedHandler itemCompleted, object userState)
        {
            ItemSyncOperation task = CreateSyncOperation(itemCompleted, userState);
            if (task != null)
            {
                IAsyncSyncOperation operation = task.Start(m_Library.SyncProcessor);
            }
            return task;
        }

        /// <summary>
        /// A deleted folder with Key 0 sends nothing: it is saved at once, and itemCompleted, if
        /// given, reports a successful remove. Added always sends an add request, and Modified
        /// sends a rename only for a non-zero Key. Every other case yields null, which BeginSync
        /// returns without starting anything.
        /// </summary>
        public ItemSyncOperation CreateSyncOperation(SyncItemCompletedHandler itemCompleted, object userState)
        {
            ItemSyncOperation task = null;
            switch (base.ChangeState)
            {
                case ChangeState.Deleted:
                    if (this.Key != 0)
                    {
                        task = CreateFileOperation(FileAction.remove, new IQResponseEventHandler(RemoveResponse), itemCompleted, userState);
                    }
                    else
                    {
                        this.Save();
                        if (itemCompleted != null)
                        {
                            itemCompleted(this, new SyncItemCompletedEventArgs(userState, this, SyncCompletionResult.Success, 0, string.Empty, SyncItemAction.Remove));
                        }
                    }
                    break;
                case ChangeState.Added:
                    task = CreateFileOperation(FileAction.add, new IQResponseEventHandler(AddResponse), itemCompleted, userState);
                    break;
                case ChangeState.Modified:
                    if (this.Key != 0)
                    {
                        // Renames from the path held before the edit in _OriginalInfo to the
                        // current Title.
                        IQPacket packet = new IQPacket(IQPacketType.set, new RenameFileQuery(base._OriginalInfo.path, Title));
                        return new RenameSyncOperation(this, packet, new IQResponseEventHandler(RenameResponse), itemCompleted, userState);
                    }
                    break;
            }
            return task;
        }

        private ItemSyncOperation CreateFileOperation(FileAction action, IQResponseEventHandler handler, SyncItemCompletedHandler itemCompleted, object userState)
        {
            IQPacket packet = new IQPacket(IQPacketType.set, new CreateFileQuery(action, this.TransferPath, true));
            return new FileSyncOperation(this, packet, handler, itemCompleted, userState);
        }

        private void AddResponse(object sender, IQResponseEventArgs e)
        {
            // Picks a random id from 1 to int.MaxValue - 1, so Key is non-zero afterwards and a
            // later delete or rename sends a device request.
            _NodeInfo.id = new Random(Guid.NewGuid().GetHashCode()).Next(1, int.MaxValue);
        }

        private void RenameResponse(object sender, IQResponseEventArgs e)
        {
        }

        private void RemoveResponse(object sender, IQResponseEventArgs e)
        {
        }
        #endregion
       
        #region IMediaFolder
        internal AndroidVideoLibrary Library
        {
            get { return m_Library; }
        }

        object IUniqueKey.Key
        {
            get { return _NodeInfo.id; }
        }

        public int Key
        {
            get { return _NodeInfo.id; }
        }

        public string Title
        {
            get
            {
                return _NodeInfo.name;
            }
            set
            {
                // Only the last path segment changes: the directory of the current path is kept
                // and joined with the new name, so a folder at root/Movies titled Clips moves to
                // root/Clips. Assigning the current name does nothing.
                if (value != _NodeInfo.name)
                {
                    _NodeInfo.name = value;
                    _NodeInfo.path = Path_Common.Combine(Path_Common.GetDirectoryName(_NodeInfo.path), value);
                }
            }
        }

        public string TransferPath
        {
            get { return _NodeInfo.path; }
        }

        public FolderCategory Category
        {
            get { return m_Category; }
        }

        public bool IsCached
        {
            get
            {
                return ((int)m_State & (int)MediaItemState.cached) == (int)MediaItemState.cached;
            }
        }

        public MediaItemState State
        {
            get { return m_State; }
        }

        public AndroidMediaItemCollection Items
        {
            get { return m_Items; }
        }

        IMediaItemCollection IMediaFolder.Items
        {
            get { return m_Items; }
        }
        #endregion

        public class InfoNode : KeyNode
        {
            public int id;
            public string name;
            public string path;

            public InfoNode()
            {
            }

            public void Apply(MediaFolderNode info, string path)
            {
                this.id = info.id;
                name = info.name;
                this.path = path;
            }
        }
    }
}
