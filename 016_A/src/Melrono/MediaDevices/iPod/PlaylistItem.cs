/*
 * Represents one track entry in a Playlist and turns its pending change into a queued sync job.
 * Its state lives in a PlaylistItemState held in base.QT, and both constructors set that state's
 * Id and TrackId to the same track id. Sync calls CreateSyncJob, which sets Removing or Saving
 * from the item's RKQ value, and then queues the nested PlaylistItemSyncJob on the parent's
 * AppleDevice queue. The job adds, removes or replaces the track in the parent playlist through
 * the parent's Db; on completion it clears the sync bits and reports to the handler.
 */
namespace Melrono.MediaDevices.iPod
{
    using System;
    using A;
    using System.Diagnostics;
    using ZALRELIN.Device;

    internal class PlaylistItem : XKQ<PlaylistItem.PlaylistItemState>, KJP, RJP, IKQ, WRN
    {
        /// <summary>
        /// Parent playlist: Sync, the job hooks and every database call go through it, and the job
        /// constructor throws if it is null.
        /// </summary>
        private Playlist playlist;
        private IXVONO track;
        /// <summary>
        /// BNP bits set by CreateSyncJob and cleared by the job's GW.
        /// </summary>
        private BNP syncFlags;
        /// <summary>
        /// Hidden from the debugger's variable windows; the value is read and written only through
        /// Checked.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isChecked;

        public PlaylistItem(Playlist playlist, long trackId, int position)
        {
            this.playlist = playlist;
            // Id is given the track id as well, so NL and EX start out equal, and
            // PlaylistItems.RemoveById therefore matches by track id for items built here.
            base.QT = new PlaylistItemState(trackId, trackId, position);
        }

        /// <summary>
        /// Position defaults to 0.
        /// </summary>
        public PlaylistItem(Playlist playlist, long trackId) : this(playlist, trackId, 0)
        {
        }

        public XJN Sync(SyncItemCompletedHandler itemCompletedHandler, object userState)
        {
            YFV job = CreateSyncJob(itemCompletedHandler, userState);
            // AppleDevice is the collection's WriteQueue, the same queue Playlist.Sync uses.
            this.playlist.AppleDevice.LL(job);
            return job;
        }

        public YFV CreateSyncJob(SyncItemCompletedHandler itemCompletedHandler, object userState)
        {
            switch (base.WY)
            {
                case RKQ.Deleted:
                    this.syncFlags |= BNP.Removing;
                    break;

                case RKQ.Added:
                case RKQ.Modified:
                    this.syncFlags |= BNP.Saving;
                    break;
            }
            PlaylistItemSyncJob job = new PlaylistItemSyncJob(this.playlist, this, itemCompletedHandler, userState);
            // Start and finish call the parent's Db.Z and Db.DL around each run.
            job.EW += new EventHandler(this.OnJobStarting);
            job.YW += new EventHandler(this.OnJobFinished);
            return job;
        }

        private void OnJobFinished(object sender, EventArgs e)
        {
            this.playlist.Db.DL();
        }

        private void OnJobStarting(object sender, EventArgs e)
        {
            this.playlist.Db.Z();
        }

        object RJP.NL =>
        base.QT.Id;

        public long NL =>
        base.QT.Id;

        public long EX =>
        base.QT.TrackId;

        object KJP.EX =>
        base.QT.TrackId;

        public int Position
        {
            get => 
        base.QT.Position;
            set => 
        base.QT.Position = value;
        }

        public bool Checked
        {
            get => 
        this.isChecked;
            set => 
        this.isChecked = value;
        }

        public IXVONO Track
        {
            get => 
        this.track;
            set => 
        this.track = value;
        }

        int KJP.KX
        {
            get => this.Position;
            set => this.Position = value;
        }

        IXVONO KJP.FX
        {
            get => this.Track;
            set => this.Track = value;
        }

        XJN WRN.LL(SyncItemCompletedHandler I, object Z) =>
        this.Sync(I, Z);

        public class PlaylistItemState : NKQ
        {
            public long Id;
            public int Position;
            public long TrackId;

            public PlaylistItemState()
            {
            }

            public PlaylistItemState(long id, long trackId, int position)
            {
                this.Id = id;
                this.TrackId = trackId;
                this.Position = position;
            }
        }

        private class PlaylistItemSyncJob : EFV
        {
            private Playlist playlist;
            private PlaylistItem item;
            private SyncItemCompletedHandler itemCompletedHandler;
            private SRN syncType;

            public PlaylistItemSyncJob(Playlist playlist, PlaylistItem item, SyncItemCompletedHandler itemCompletedHandler, object userState) : base(playlist, userState, MOO.I)
            {
                if (playlist == null)
                {
                    throw new ArgumentNullException(UBO.I(69800));
                }
                this.playlist = playlist;
                this.item = item;
                this.itemCompletedHandler = itemCompletedHandler;
            }

            /// <summary>
            /// The branch depends on this item's own change state, not on the parent playlist's
            /// state.
            /// </summary>
            protected override void UW()
            {
                PDO db = this.playlist.Db;
                switch (this.item.WY)
                {
                    case RKQ.Added:
                        AddTrack(db, this);
                        this.syncType = SRN.Add;
                        break;

                    case RKQ.Deleted:
                        RemoveTrack(db, this);
                        this.syncType = SRN.Delete;
                        break;

                    case RKQ.Modified:
                        this.syncType = SRN.Update;
                        ReplaceTrack(db, this);
                        break;

                    case RKQ.Unchanged:
                        base.MW();
                        break;
                }
            }

            protected override void GW(EventArgs e)
            {
                // The flags clear on every outcome, while DH runs only on success.
                this.item.syncFlags &= ~(BNP.Marked | BNP.Saving | BNP.Removing);
                if (base.ZW == PRN.Success)
                {
                    this.item.DH();
                }
                if (this.itemCompletedHandler != null)
                {
                    // The item is passed as the sender, and the parent playlist goes into the
                    // event args.
                    this.itemCompletedHandler(this.item, new SyncItemCompletedEventArgs(this.AsyncState, this.playlist, base.ZW, 0, base.WL, this.syncType));
                }
                base.GW(e);
            }

            private void AddTrack(PDO db, HFV routine)
            {
                // The parent's record is fetched by its NL and the track is added under the
                // record's I; the record is then applied back, replacing the parent's whole state.
                ODO target = db.GL(this.playlist.NL);
                db.LW(target.I, this.item.EX, routine);
                this.playlist.ApplyPlaylistState(target);
            }

            private void RemoveTrack(PDO db, HFV routine)
            {
                // With a parent id of 0, the job ends through MW without a database call.
                if (this.playlist.NL == 0L)
                {
                    routine.MW();
                }
                else
                {
                    db.WW(this.playlist.NL, this.item.EX, routine);
                }
            }

            private void ReplaceTrack(PDO db, HFV routine)
            {
                // Two-step CFV: TQ comes before both the remove under QY.TrackId and the add under
                // EX, and MW closes it.
                CFV subTasks = new CFV(routine, 2);
                subTasks.TQ();
                db.WW(this.playlist.NL, this.item.QY.TrackId, subTasks);
                subTasks.TQ();
                db.LW(this.playlist.NL, this.item.EX, subTasks);
                subTasks.MW();
            }
        }
    }
}
