/*
 * Wraps one playlist's state for a device database and turns its pending change into a queued sync
 * job. The constructors and ApplyPlaylistState replace the PlaylistState held in base.QT, and most
 * properties read from that state. The PlaylistItems collection is built once per instance. Sync
 * calls CreateSyncJob, which sets the Removing or Saving bit from the RKQ value in base.WY and
 * queues the nested PlaylistAsyncJob on the collection's WriteQueue. When the job runs it adds,
 * deletes or updates the record through the PDO from Db; on completion it clears the sync bits
 * and, on success, refreshes state and accepts item changes.
 */
namespace Melrono.MediaDevices.iPod
{
    using System;
    using A;
    using PELVEVIK;
    using System.Drawing;
    using ZALRELIN.Device;

    internal class Playlist : XKQ<Playlist.PlaylistState>, EJP, JNP, RJP, IKQ, WRN
    {
        /// <summary>
        /// Owning collection that Db, UsbDevice, AppleDevice and Sync all read through, so it must
        /// be assigned via Database before any of them is used.
        /// </summary>
        private iPodPlaylistCollection database;
        private PlaylistItems items;
        /// <summary>
        /// Bit set exposed as SyncState: CreateSyncJob adds Removing or Saving, and the job's GW
        /// clears Marked, Saving and Removing together.
        /// </summary>
        private BNP syncFlags;

        public Playlist(long dbId, string title)
        {
            // A new local playlist starts as Marked, with Kind Normal and both dates set to the
            // current local time.
            base.QT = new PlaylistState(dbId, title);
            this.items = new PlaylistItems(this);
            this.syncFlags = BNP.Marked;
        }

        public Playlist(ODO playlist)
        {
            // syncFlags is not assigned here, so it keeps the BNP default value.
            ApplyPlaylistState(playlist);
            this.items = new PlaylistItems(this);
        }

        /// <summary>
        /// Replaces the whole state object rather than copying fields, so a local Title edit is
        /// overwritten and Context and IsPodcasts go back to 0 and false.
        /// </summary>
        public void ApplyPlaylistState(ODO playlist)
        {
            base.QT = new PlaylistState(playlist);
        }

        public XJN Sync(SyncItemCompletedHandler itemCompletedHandler, object userState)
        {
            YFV job = CreateSyncJob(itemCompletedHandler, userState);
            // This is the same queue that AppleDevice returns and that PlaylistItem.Sync uses, so
            // playlist jobs and item jobs share one queue.
            this.database.WriteQueue.LL(job);
            return job;
        }

        public YFV CreateSyncJob(SyncItemCompletedHandler itemCompletedHandler, object userState)
        {
            // An Unchanged playlist gets no flag but still gets a job; that job's UW finishes at
            // once through MW.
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
            PlaylistAsyncJob job = new PlaylistAsyncJob(this, itemCompletedHandler, userState);
            // The job's start and finish events call Db.Z and Db.DL, pairing the two calls around
            // each run.
            job.EW += new EventHandler(this.OnJobStarting);
            job.YW += new EventHandler(this.OnJobFinished);
            return job;
        }

        private void OnJobFinished(object sender, EventArgs e)
        {
            this.Db.DL();
        }

        private void OnJobStarting(object sender, EventArgs e)
        {
            this.Db.Z();
        }

        public XJN SyncArtwork(GDN trackArtworkType, Size artworkSize, SyncCompletedHandler itemCompletedHandler, object userState)
        {
            return null;
        }

        public long NL =>
        base.QT.Id;

        object RJP.NL =>
        base.QT.Id;

        public string Title
        {
            get => base.QT.Title;
            set => base.QT.Title = value;
        }

        public HNP Category =>
        HNP.Playlist;

        public PlaylistItems PlaylistItems =>
        this.items;

        CJP EJP.IG =>
        this.PlaylistItems;

        public FJP YP =>
        base.QT.Kind;

        public BNP SyncState =>
        this.syncFlags;

        internal iPodPlaylistCollection Database
        {
            get => 
        this.database;
            set => 
        this.database = value;
        }

        public PDO Db =>
        this.database.Database;

        /// <summary>
        /// UsbDevice maps to the collection's read queue, and AppleDevice maps to its write queue.
        /// </summary>
        public IBO UsbDevice =>
        this.database.ReadQueue;

        public IBO AppleDevice =>
        this.database.WriteQueue;

        public bool Master =>
        base.QT.IsMaster;

        public byte[] PLST =>
        base.QT.Plst;

        public byte[] PHNA =>
        base.QT.Phna;

        public DateTime DateCreated =>
        base.QT.DateCreated;

        public DateTime DateModified =>
        base.QT.DateModified;

        public object DbContext =>
        base.QT.Context;

        object EJP.EZ =>
        this.DbContext;

        XJN JNP.FL(GDN I, Size Z, SyncCompletedHandler DL, object LL) =>
        this.SyncArtwork(I, Z, DL, LL);

        BNP JNP.GL =>
        this.SyncState;

        XJN WRN.LL(SyncItemCompletedHandler I, object Z) =>
        this.Sync(I, Z);

        public bool IsPodCasts =>
        base.QT.IsPodcasts;

        public int PlayOrder =>
        base.QT.PlayOrder;

        public bool Shuffled =>
        base.QT.Shuffled;

        public bool ShuffleItems =>
        base.QT.ShuffleItems;

        /// <summary>
        /// True only when SmartRules is positive; a value of 0 or a negative value reads as false.
        /// </summary>
        public bool IsSmarted =>
        base.QT.SmartRules > 0L;

        /// <summary>
        /// Plain field bag stored in base.QT; the parameterless constructor leaves every field at
        /// its default.
        /// </summary>
        public class PlaylistState : NKQ
        {
            public long Id;
            public long Context;
            public string Title;
            public bool IsMaster;
            public bool IsPodcasts;
            public int PlayOrder;
            public byte[] Plst;
            public byte[] Phna;
            public FJP Kind;
            public DateTime DateCreated;
            public DateTime DateModified;
            public bool Shuffled;
            public bool ShuffleItems;
            public long SmartRules;

            public PlaylistState()
            {
            }

            public PlaylistState(long id, string title)
            {
                this.Id = id;
                this.Title = title;
                this.Kind = FJP.Normal;
                this.DateCreated = DateTime.Now;
                this.DateModified = DateTime.Now;
            }

            /// <summary>
            /// Maps a database record: VL sets both Kind (Master or Normal) and IsMaster, and XL
            /// becomes SmartRules; Context and IsPodcasts are always reset.
            /// </summary>
            public PlaylistState(ODO playlist)
            {
                this.Id = playlist.I;
                this.Context = 0L;
                this.IsPodcasts = false;
                this.Title = playlist.Z;
                this.Kind = playlist.VL ? FJP.Master : FJP.Normal;
                this.IsMaster = playlist.VL;
                this.Plst = playlist.QL;
                this.Phna = playlist.BL;
                this.DateCreated = playlist.LL;
                this.DateModified = playlist.WL;
                this.PlayOrder = playlist.PlayOrder;
                this.Shuffled = playlist.Shuffled;
                this.ShuffleItems = playlist.ShuffleItems;
                this.SmartRules = playlist.XL;
            }
        }

        private class PlaylistAsyncJob : EFV
        {
            private Playlist playlist;
            private SyncItemCompletedHandler itemCompletedHandler;
            private SRN syncType;

            /// <summary>
            /// MOO.I fills the third base slot, which the device jobs use for their
            /// SyncCompletedHandler; per-item completion goes through itemCompletedHandler instead.
            /// </summary>
            public PlaylistAsyncJob(Playlist playlist, SyncItemCompletedHandler itemCompletedHandler, object userState) : base(playlist, userState, MOO.I)
            {
                if (playlist == null)
                {
                    throw new ArgumentNullException(UBO.I(69800));
                }
                this.playlist = playlist;
                this.itemCompletedHandler = itemCompletedHandler;
            }

            protected override void UW()
            {
                PDO db = this.playlist.Db;
                // Branches on the playlist's RKQ value as it is when the job runs, not when
                // CreateSyncJob was called; Unchanged completes immediately through MW.
                switch (this.playlist.WY)
                {
                    case RKQ.Added:
                        AddPlaylist(db, this);
                        this.syncType = SRN.Add;
                        break;

                    case RKQ.Deleted:
                        RemovePlaylist(db, this);
                        this.syncType = SRN.Delete;
                        break;

                    case RKQ.Modified:
                        this.syncType = SRN.Update;
                        UpdatePlaylist(db, this);
                        break;

                    case RKQ.Unchanged:
                        base.MW();
                        break;
                }
            }

            protected override void GW(EventArgs e)
            {
                // All three bits clear whatever the outcome, so a failed job also leaves SyncState
                // without Marked, Saving or Removing.
                this.playlist.syncFlags &= ~(BNP.Marked | BNP.Saving | BNP.Removing);
                if (base.ZW == PRN.Success)
                {
                    // For an added playlist, the id is looked up again through FL from the local
                    // NL and the record is re-read with GL; a null record leaves the current state
                    // in place.
                    if (this.playlist.WY == RKQ.Added)
                    {
                        PDO db = this.playlist.Db;
                        long num;
                        db.FL(this.playlist.NL, out num);
                        ODO playlist = db.GL(num);
                        if (playlist != null)
                        {
                            this.playlist.ApplyPlaylistState(playlist);
                        }
                    }
                    // Accepting item changes and calling DH happen only on success, while the
                    // handler below is invoked in both cases.
                    this.playlist.PlaylistItems.AcceptChanges();
                    this.playlist.DH();
                }
                if (this.itemCompletedHandler != null)
                {
                    this.itemCompletedHandler(this.playlist, new SyncItemCompletedEventArgs(this.AsyncState, this.playlist, base.ZW, 0, base.WL, this.syncType));
                }
                base.GW(e);
            }

            private void AddPlaylist(PDO db, HFV routine)
            {
                ODO created;
                // KL receives the routine; if the job already counts as completed after the call,
                // the record is fetched again by id through FL and GL.
                db.KL(this.playlist.NL, this.playlist.Title, out created, routine);
                if (base.IsCompleted)
                {
                    long id;
                    db.FL(this.playlist.NL, out id);
                    created = db.GL(id);
                }
                // Each existing item is added under the new record's I, and each call gets its own
                // fresh ZFV rather than the job's routine.
                foreach (KJP entry in this.playlist.PlaylistItems)
                {
                    PlaylistItem item = SSO.I(entry);
                    db.LW(created.I, item.EX, new ZFV());
                }
                this.playlist.ApplyPlaylistState(created);
            }

            private void RemovePlaylist(PDO db, HFV routine)
            {
                // An id of 0 finishes through MW without any database call.
                if (this.playlist.NL == 0L)
                {
                    routine.MW();
                }
                else
                {
                    db.UL(this.playlist.NL, routine);
                }
            }

            private void UpdatePlaylist(PDO db, HFV routine)
            {
                // The CFV count is one more than the number of changed items, matching the single
                // DW title call plus one pass per item; 3 changes give 4.
                PlaylistItem[] changes = this.playlist.items.GetChanges();
                CFV subTasks = new CFV(routine, (int)PSO.I(changes) + 1);
                db.DW(this.playlist.NL, this.playlist.Title, subTasks);
                for (int i = 0; i < (int)PSO.I(changes); i++)
                {
                    PlaylistItem item = changes[i];
                    switch (item.WY)
                    {
                        case RKQ.Deleted:
                            db.WW(this.playlist.NL, item.EX, subTasks);
                            continue;

                        case RKQ.Added:
                            db.LW(this.playlist.NL, item.EX, subTasks);
                            continue;

                        // A modified item is removed under QY.TrackId and re-added under EX, the
                        // current TrackId, with IW(20) and IW(60) between the steps and MW after
                        // them.
                        case RKQ.Modified:
                            subTasks.IW(20);
                            db.WW(this.playlist.NL, item.QY.TrackId, subTasks);
                            subTasks.IW(60);
                            db.LW(this.playlist.NL, item.EX, subTasks);
                            subTasks.MW();
                            continue;
                    }
                    // Items whose RKQ value matches none of the cases, Unchanged included, reach
                    // here and call MW without a database call.
                    subTasks.MW();
                }
            }
        }
    }
}
