/*
 * Represents one media folder, identified by its full path, that owns a MediaItemList of its files
 * and reports title, category and id. AcceptChanges cascades to the item list, so committing a
 * folder also commits its items. RequestSyncItem wraps OnSyncItemCompleted in a SyncItemCommand
 * and starts it; the completion callback commits the folder again when the result is Successful.
 */
using System.Drawing;

using ZALRELIN.Device;

namespace ZALRELIN.Device.WinPhone
{
    internal class MediaFolder : DataItemBase<MediaFolder.PersistData>, IMediaFolder, IPathItem, IThumbnailSource, IRecordItem, IDataItem, ISyncItem
    {
        private MediaCategory owner;
        private MediaItemList items;
        private string path;

        public MediaFolder(MediaCategory owner, string path, MediaFolderCategory category)
        {
            this.owner = owner;
            this.items = new MediaItemList(this);
            // Path-built folders get record Id 0. The path is kept in a field rather than in the
            // persisted record, so a folder built from PersistData has a null FullPath and Title.
            this.record.Id = 0;
            this.Category = category;
            this.path = path;
        }

        public MediaFolder(MediaCategory owner, PersistData data)
        {
            this.owner = owner;
            this.items = new MediaItemList(this);
            this.record = data;
        }

        public override void AcceptChanges()
        {
            base.AcceptChanges();
            items.AcceptChanges();
        }

        public MediaCategory Owner
        {
            get { return owner; }
        }

        IMediaItemList IMediaFolder.Items
        {
            get { return items; }
        }

        public MediaItemList Items
        {
            get { return items; }
        }

        public object Id
        {
            get { return record.Id; }
        }

        public SyncCommand DownloadThumbnail(ITargetFile target, Size size, SyncCompletedHandler handler, object tag)
        {
            return null;
        }

        public MediaFolderCategory Category { get; set; }

        public string FullPath
        {
            get { return path; }
        }

        public ItemStatus Status
        {
            get { return ItemStatus.None; }
        }

        protected virtual bool OnSyncItemCompleted(SyncCommandDispatcher dispatcher, object state)
        {
            // A folder marked Deleted is only committed here; no device call is made, and the
            // handler returns true in every case.
            if (State == DataItemState.Deleted)
            {
                AcceptChanges();
            }

            return true;
        }

        private void CommandCompletedPostProcessingCallback(object sender, SyncCompletedEventArgs e)
        {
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

        public string Title
        {
            // Returns the last segment of the path, so a path ending in \Unnamed gives "Unnamed".
            // Assigning to the setter has no effect.
            get { return System.IO.Path.GetFileName(path); }
            set {}
        }

        new internal class PersistData : DataItemBase.PersistData
        {
            public PersistData()
            {
            }

            public long Id { get; set; }
        }
    }
}
