/*
 * Keeps the video content of an Android device as a collection of AndroidMediaFolder objects and
 * tracks one sync state for it. A load sends a paged video query whose pages all go to
 * ProcessResponse. Two maps, rebuilt on the first page, carry folders by device folder id and
 * cached items by lower-case path from page to page. Between the first and last page the folders
 * are emptied and refilled from the response, and the last page puts the cached items back and
 * drops empty folders. BeginApply sends each folder's changed items in one batch, and BeginCommand
 * maps the load, remove and ignore commands onto these calls.
 */
using A;
using System;
using System.Collections.Generic;
using ZALRELIN.Device.Android.Protocols.Packets;
using ZALRELIN.Device.MobileDevice.References;
using ZALRELIN.Reflection;
using ZALRELIN.IO;
using ZALRELIN.Media;

namespace ZALRELIN.Device.Android
{
    class AndroidVideoLibrary : IMediaFolderLibrary, IMediaItem, IAndroidMediaItem, ISyncState, IAsyncSync, IAsyncApply, ISyncCommand
    {
        private static string[] m_AndroidSupMediaTypes = new string[] { NodeExtend.Extensions._3GP, NodeExtend.Extensions._3GPP, NodeExtend.Extensions.ASF, NodeExtend.Extensions.AVI
                                      , NodeExtend.Extensions.DIVX, NodeExtend.Extensions.M4V, NodeExtend.Extensions.MKV, NodeExtend.Extensions.MOV
                                      , NodeExtend.Extensions.MP4, NodeExtend.Extensions.MPG, NodeExtend.Extensions.QT
                                      , NodeExtend.Extensions.TS, NodeExtend.Extensions.VOB, NodeExtend.Extensions.WEBM
                                      , NodeExtend.Extensions.WMV };

        private AndroidDevice device;
        private AndroidMediaFolderCollection folders;
        private SyncState m_SyncState;
        private Dictionary<int, AndroidMediaFolder> m_SyncNodes = new Dictionary<int, AndroidMediaFolder>();
        private Dictionary<string, AndroidMediaItemInfo> m_SyncMediaItems = new Dictionary<string, AndroidMediaItemInfo>();

        public AndroidVideoLibrary(AndroidDevice device)
        {
            this.device = device;
            folders = new AndroidMediaFolderCollection(this);
        }

        /// <summary>
        /// Drops every folder and sets the state to idle, so a later Load command runs a full sync
        /// again instead of returning at once.
        /// </summary>
        internal void Reset()
        {
            m_SyncState = SyncState.idle;
            folders.ListClear();
        }

        #region IAsyncSync
        public IAsyncSyncOperation BeginSync(SyncCompletedHandler completed, object userState)
        {
            // Uses a timeout of 20 and no progress callback.
            return BeginSync(20, null, completed, userState);
        }

        public IAsyncSyncOperation BeginSync(int timeout, ContentSyncProgressHandler syncProgress, SyncCompletedHandler completed, object userState)
        {
            // The state stays processing until ProcessResponse sees the last page or an error.
            m_SyncState = SyncState.processing;
            return VideoQueryHelper.BeginQuery(device.SyncProcessor, timeout, new IQResponseEventHandler(ProcessResponse), syncProgress, completed, userState);
        }

        public IAsyncSyncOperation BeginApply(SyncCompletedHandler completed, object userState)
        {
            return BeginApply(completed, null, userState);
        }

        public IAsyncSyncOperation BeginApply(SyncCompletedHandler completed, SyncItemCompletedHandler itemCompleted, object userState)
        {
            // Only bulk_Completed on a successful result moves the state to completed, so a failed
            // batch leaves it at pushing.
            m_SyncState = SyncState.pushing;
            BatchMediaItemSyncOperation bulk = new BatchMediaItemSyncOperation(device.SyncProcessor, new SyncCompletedHandler(bulk_Completed), completed, userState);

            foreach (AndroidMediaFolder node in folders)
            {
                // Only the items that GetChanges reports are sent, and the operation returned by
                // each item's BeginSync is added to the batch.
                AndroidMediaItemInfo[] changes = node.Items.GetChanges();
                for (int i = 0; i < changes.Length; i++)
                {
                    AndroidMediaItemInfo item = changes[i];
                    bulk.Add(item.BeginSync(itemCompleted, userState));
                }
            }
            bulk.Save();
            return bulk;
        }

        void bulk_Completed(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncCompletionResult.Success)
            {
                m_SyncState = SyncState.completed;
            }
        }

        private void ProcessResponse(object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.response)
            {
                VideoResponse response = e.GetResponse<VideoResponse>();
                // These maps are rebuilt on the first page and kept for the later pages of the
                // same sync.
                if (e.IsFirstPage)
                {
                    m_SyncNodes = new Dictionary<int, AndroidMediaFolder>();
                    m_SyncMediaItems = new Dictionary<string, AndroidMediaItemInfo>();
                }
                Dictionary<int, AndroidMediaFolder> nodes = m_SyncNodes;
                Dictionary<string, AndroidMediaItemInfo> mediaItems = m_SyncMediaItems;
                if (e.IsFirstPage)
                {
                    // Every folder already present is registered under its Key, and the first
                    // folder wins when two share a key. This lets response items find their folder
                    // by device folder id.
                    foreach (AndroidMediaFolder node in folders)
                    {
                        if (!nodes.ContainsKey(node.Key))
                            nodes.Add(node.Key, node);

                        // Empties each folder from the back, which keeps the lower indexes valid
                        // during removal. Items with the cached bit are stashed under their
                        // lower-cased TransferPath for reuse, and all others are dropped unless
                        // the response lists them again. Two cached items whose paths are equal
                        // after ToLower would make Add throw.
                        for (int index = node.Items.Count - 1; index >= 0; index--)
                        {
                            AndroidMediaItemInfo mediaItem = (AndroidMediaItemInfo)node.Items[index];
                            node.Items.ListRemoveAt(index);
                            if ((((int)mediaItem.State) & (int)MediaItemState.cached) == (int)MediaItemState.cached)
                            {
                                mediaItems.Add(mediaItem.TransferPath.ToLower(), mediaItem);
                            }
                        }
                    }
                }
                if (response.items != null)
                {
                    foreach (VideoNode item in response.items)
                    {
                        // An item is used only when it names a folder with a non-zero id and has a
                        // non-empty path; anything else in the page is skipped.
                        if (item.folder != null && item.folder.id != 0)
                        {
                            if (!string.IsNullOrEmpty(item.path))
                            {
                                int folderID = item.folder.id;
                                AndroidMediaFolder folderNode;
                                // The folder is looked up first in the id map, then in the
                                // collection by the item's directory, and only then created as a
                                // media-path folder that is added, registered under the id and
                                // saved. A folder found by path is not put in the map, so later
                                // items of that folder repeat the path search. An item without a
                                // directory part finds no folder and is skipped.
                                if (!nodes.TryGetValue(folderID, out folderNode))
                                {
                                    string folderPath = Path_Common.GetDirectoryName(item.path);
                                    if (!string.IsNullOrEmpty(folderPath))
                                    {
                                        if ((folderNode = folders.FindByPath(folderPath)) == null)
                                        {
                                            folderNode = new AndroidMediaFolder(this, item.folder, folderPath, FolderCategory.MediaPath);
                                            folders.ListAdd(folderNode);
                                            nodes.Add(folderID, folderNode);
                                            folderNode.Save();
                                        }
                                    }
                                }
                                if (folderNode != null)
                                {
                                    // A folder that receives a response item loses its cached bit,
                                    // which makes it removable on the last page if it ends up
                                    // empty.
                                    folderNode.SetCached(false);
                                    AndroidMediaItemInfo mediaItem;
                                    // A stashed item with the same lower-cased path is updated in
                                    // place and stays in the stash, and it is put back into a
                                    // folder on the last page. Otherwise a new item is created and
                                    // added to the folder.
                                    if (mediaItems.TryGetValue(item.path.ToLower(), out mediaItem))
                                    {
                                        mediaItem.Apply(item);
                                        mediaItem.Save();
                                    }
                                    else
                                    {
                                        mediaItem = new AndroidMediaItemInfo(folderNode, item);
                                        folderNode.Items.ListAdd(mediaItem);
                                        mediaItem.Save();
                                    }
                                }
                            }
                        }
                    }
                }
                if (e.IsLastPage)
                {
                        // The media root folder is created only when the collection holds no
                        // folders at all. When other folders exist but the root is not among them,
                        // rootFolder stays null.
                        string mediaRootFolder = device.MediaInfo.MediaRootFolder;
                        AndroidMediaFolder rootFolder = folders.FindByPath(mediaRootFolder);
                        if (rootFolder == null)
                        {
                            if (folders.Count == 0)
                            {
                                rootFolder = new AndroidMediaFolder(this, mediaRootFolder, FolderCategory.MediaPath, MediaItemState.Default);
                                folders.Add(rootFolder);
                            }
                        }
                        //external
                        foreach (AndroidMediaItemInfo item in mediaItems.Values)
                        {
                            // Every stashed item, whether or not the response matched it, goes
                            // into the folder named by its own Folder property.
                            item.Folder.Items.ListAdd(item);
                        }
                        //delete empty folder
                        for (int i = folders.Count - 1; i >= 0; i--)
                        {
                            // The loop runs from the back so indexes stay valid during removal. A
                            // folder is removed only when it is not the root, lacks the cached bit
                            // and holds no items. When rootFolder is null, the root check excludes
                            // nothing.
                            AndroidMediaFolder node = (AndroidMediaFolder)folders[i];
                            if (node != rootFolder)
                            {
                                if (!node.IsCached)
                                {
                                    if (node.Items.Count == 0)
                                        folders.RemoveAt(i);
                                }
                            }
                        }
                }

                //last Page
                if (e.IsLastPage)
                    m_SyncState = SyncState.completed;
            }
            else
            {
                // Any state other than a response marks the whole sync as failed on whatever page
                // it arrives, and the maps keep what earlier pages built.
                m_SyncState = SyncState.error;
            }
        }

        public IAsyncSyncOperation BeginRemoveAll(SyncCompletedHandler completed, object userState)
        {
            // Asks the device to remove all video content in one request. RemoveResponse clears
            // the local folders only after the device answers with a response.
            return SyncProcessor.BeginIQSetRequest(new IQPacket(IQPacketType.set, new MediaIQQuery("video", MediaAction.remove)), new IQResponseEventHandler(RemoveResponse), completed, userState);
        }

        private void RemoveResponse(object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.response)
            {
                folders.ListClear();
                m_SyncState = SyncState.completed;
            }
            else
            {
                m_SyncState = SyncState.error;
            }
        }

        public IAsyncSyncOperation BeginCommand(SyncCommand command, SyncCompletedHandler completed, object userState)
        {
            switch (command)
            {
                case SyncCommand.Ignore:
                    return new CompletedSyncOperation(true, completed, userState);
                case SyncCommand.Load:
                    // Load returns at once only when a sync has completed. After Reset, an error
                    // or a push that has not finished, the query runs again.
                    if (SyncState == SyncState.completed)
                    {
                        return new CompletedSyncOperation(true, completed, userState);
                    }
                    return BeginSync(completed, userState);
                case SyncCommand.Remove:
                    return BeginRemoveAll(completed, userState);
                default:
                    throw new ArgumentOutOfRangeException("command");
            }
        }

        public IAsyncSyncOperation BeginApplyCommand(SyncCommand command, SyncCompletedHandler completed, object userState)
        {
            return null;
        }
        #endregion

        #region IMediaFolderLibrary
        public AndroidDevice SourceDevice
        {
            get { return device; }
        }

        public AndroidSyncProcessor SyncProcessor
        {
            get { return device.SyncProcessor; }
        }

        public AndroidMediaFolderCollection Folders
        {
            get { return folders; }
        }

        IMediaFolderCollection IMediaFolderLibrary.Folders
        {
            get { return folders; }
        }

        /// <summary>
        /// Computed on each read by summing every folder's item count.
        /// </summary>
        public int ItemCount
        {
            get
            {
                int retVal = 0;
                foreach (AndroidMediaFolder node in folders)
                {
                    retVal += node.Items.Count;
                }
                return retVal;
            }
        }

        public SyncType SyncType
        {
            get { return SyncType.OnDemand; }
        }

        public SyncState SyncState
        {
            get { return m_SyncState; }
        }

        public int SyncVersion
        {
            get { return ((CacheCollection)folders).Version; }
        }

        public ContentType ContentType
        {
            get { return ContentType.Video; }
        }
        #endregion

        #region IMediaItem
        public string[] SupMediaTypes
        {
            get { return m_AndroidSupMediaTypes; }
        }

        public MediaSize MediaSize
        {
            get
            {
                // Derived from the device screen size in Fit mode for video.
                return MediaSizeHelper.GetMediaSize(device.DeviceInfo.ScreenSize, ZALRELIN.Device.MediaType.Video, SizeMode.Fit);
            }
        }

        public MediaCategory MediaCategory
        {
            get
            {
                return MediaCategory.Video;
            }
        }
        #endregion
    }
}
