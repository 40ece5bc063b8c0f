/*
 * Represents a playlist inside the device's AQO collection and builds the composite job that
 * writes its changes. Device is reached through the owner, so Owner must be set before Sync or
 * CreateSyncJob is called. CreateSyncJob puts the playlist-level AudioPlaylistDeleter and one job
 * per changed JQO item into an FFV on the device's AU queue, ordered by the playlist's RKQ value.
 * cSyncState holds capability bits that the nested job checks before deleting or renaming, plus
 * the Marked bit that serves as the podcast flag.
 */
namespace Melrono.MediaDevices.iPod
{
    using System;
    using A;
    using ZALRELIN.Device;

    internal class iPodPlaylist : XKQ<iPodPlaylist.iPodPlaylistState>, LAP, ANP, JNP, RJP, IKQ, WRN
    {
        private AQO owner;
        private TQO AudioPlaylistItems;
        private HNP cCategory;
        private BNP cSyncState;

        private void PlaylistItems_Changed(object sender, HKQ e)
        {
            MKQ action = e.I;
            // Only Modified, Created and Removed item actions call CG, and only while this
            // playlist reports Unchanged.
            if ((action == MKQ.Modified) || (action == MKQ.Created) || (action == MKQ.Removed))
            {
                if (base.WY == RKQ.Unchanged)
                {
                    base.CG();
                }
            }
        }

        /// <summary>
        /// Sets cSyncState to a fixed set that lacks Marked, so a playlist marked as a podcast
        /// reads IsPodcast false after this call; the category becomes HNP.Playlist.
        /// </summary>
        internal void ApplyPlaylist(ODO playlist)
        {
            base.QT.Id = playlist.I;
            base.QT.Title = playlist.Z;
            this.cCategory = HNP.Playlist;
            this.cSyncState = BNP.Visible | BNP.Sortable | BNP.Editable | BNP.Renamable | BNP.Deletable;
        }

        /// <summary>
        /// Toggles only the Marked bit and keeps every other bit.
        /// </summary>
        public void MarkAsPodCastList(bool podcast)
        {
            if (podcast)
            {
                this.cSyncState |= BNP.Marked;
            }
            else
            {
                this.cSyncState &= ~BNP.Marked;
            }
        }

        public XJN Sync(SyncItemCompletedHandler itemCompletedHandler, object userState)
        {
            YFV job = this.CreateSyncJob(itemCompletedHandler, userState);
            this.Device.AU.LL(job);
            return job;
        }

        internal YFV CreateSyncJob(SyncItemCompletedHandler itemCompletedHandler, object userState)
        {
            // The FFV gets the AU queue and a null completion handler; Z and DL on the device's JU
            // run at its start and finish.
            FFV mainJob = new FFV(this.Device.AU, null, userState);
            mainJob.EW += new EventHandler(this.JobMain_EW);
            mainJob.YW += new EventHandler(this.JobMain_YW);
            switch (base.WY)
            {
                // For Added, the playlist step comes first and the item jobs follow; for Deleted
                // and Modified, the item jobs come first and the playlist step comes last.
                case RKQ.Added:
                {
                    mainJob.YV(new AudioPlaylistDeleter(this, itemCompletedHandler, userState));
                    JQO[] changes = this.PlaylistItems.GetChanges();
                    for (int i = 0; i < MSO.I(changes); i++)
                    {
                        mainJob.YV(changes[i].JU(itemCompletedHandler, userState));
                    }
                    return mainJob;
                }
                case RKQ.Deleted:
                case RKQ.Modified:
                {
                    JQO[] changes = this.PlaylistItems.GetChanges();
                    for (int i = 0; i < MSO.I(changes); i++)
                    {
                        mainJob.YV(changes[i].JU(itemCompletedHandler, userState));
                    }
                    mainJob.YV(new AudioPlaylistDeleter(this, itemCompletedHandler, userState));
                    return mainJob;
                }
            }
            // Unchanged, or any other value, returns null.
            return null;
        }

        private void JobMain_YW(object sender, EventArgs e)
        {
            this.Device.JU.DL();
        }

        private void JobMain_EW(object sender, EventArgs e)
        {
            this.Device.JU.Z();
        }

        object RJP.NL =>
        base.QT.Id;

        public long NL =>
        base.QT.Id;

        public string Title
        {
            get => 
        base.QT.Title;
            set
            {
                // The title changes only when DPO.I(value, current title) returns true.
                if (DPO.I(value, base.QT.Title))
                {
                    base.QT.Title = value;
                }
            }
        }

        /// <summary>
        /// The numeric id as text, so an id of 42 gives 42.
        /// </summary>
        public string TL =>
        this.NL.ToString();

        public HNP Category =>
        this.cCategory;

        public bool IsPodcast =>
        ((this.cSyncState & BNP.Marked) == BNP.Marked);

        public BNP SyncState =>
        this.cSyncState;

        public TQO PlaylistItems =>
        this.AudioPlaylistItems;

        WAP LAP.IG =>
        this.AudioPlaylistItems;

        public iPodDevice Device =>
        this.owner.JU;

        public AQO Owner
        {
            get => 
        this.owner;
            internal set => 
        this.owner = value;
        }

        public class iPodPlaylistState : NKQ
        {
            public long Id;
            public string Title;

            public iPodPlaylistState()
            {
            }

            public void Apply(ODO playlist)
            {
                this.Id = playlist.I;
                this.Title = playlist.Z;
            }
        }

        /// <summary>
        /// Playlist-level step of the composite job, which creates, deletes or renames the record
        /// according to the playlist's RKQ value.
        /// </summary>
        private class AudioPlaylistDeleter : EFV
        {
            private iPodPlaylist iPodPlaylist;
            private SyncItemCompletedHandler itemCompletedHandler;
            private SRN syncType;

            public AudioPlaylistDeleter(iPodPlaylist sender, SyncItemCompletedHandler itemCompletedHandler, object userState) : base(sender, userState, MOO.I)
            {
                if (sender == null)
                {
                    throw new ArgumentNullException(UBO.I(70053));
                }
                this.iPodPlaylist = sender;
                this.itemCompletedHandler = itemCompletedHandler;
            }

            protected override void FW(EventArgs e)
            {
                base.FW(e);
                // JU.Z is called after base.FW, and JU.DL after base.CW below.
                this.iPodPlaylist.Device.JU.Z();
            }

            protected override void CW(EventArgs e)
            {
                base.CW(e);
                this.iPodPlaylist.Device.JU.DL();
            }

            protected override void UW()
            {
                PDO db = this.iPodPlaylist.Device.JU;
                switch (this.iPodPlaylist.WY)
                {
                    case RKQ.Added:
                    {
                        ODO playlist;
                        // KL creates the record with this job as routine; ApplyPlaylist then
                        // copies its id and title and resets the category and capability bits.
                        db.KL(this.iPodPlaylist.NL, this.iPodPlaylist.Title, out playlist, this);
                        this.iPodPlaylist.ApplyPlaylist(playlist);
                        this.syncType = SRN.Add;
                        break;
                    }
                    case RKQ.Deleted:
                        // An id of 0 finishes with no database call, a Deletable playlist goes to
                        // UL, and any other playlist fails with a message from UBO.I and finishes
                        // at once.
                        if (this.iPodPlaylist.NL == 0L)
                        {
                            base.MW();
                        }
                        else if ((this.iPodPlaylist.cSyncState & BNP.Deletable) == BNP.Deletable)
                        {
                            db.UL(this.iPodPlaylist.NL, this);
                        }
                        else
                        {
                            base.ZW = PRN.Failure;
                            base.WL = UBO.I(69955);
                            base.MW();
                        }
                        this.syncType = SRN.Delete;
                        break;

                    case RKQ.Modified:
                        // A Renamable playlist whose title differs from QY.Title is renamed
                        // through DW; an unchanged title succeeds at once, and a changed title
                        // without Renamable fails.
                        if (((this.iPodPlaylist.cSyncState & BNP.Renamable) == BNP.Renamable) && !string.Equals(this.iPodPlaylist.QY.Title, this.iPodPlaylist.Title))
                        {
                            db.DW(this.iPodPlaylist.NL, this.iPodPlaylist.Title, this);
                            break;
                        }
                        if (string.Equals(this.iPodPlaylist.QY.Title, this.iPodPlaylist.Title))
                        {
                            base.ZW = PRN.Success;
                        }
                        else
                        {
                            base.ZW = PRN.Failure;
                            base.WL = UBO.I(70004);
                        }
                        base.MW();
                        break;
                }
            }

            protected override void GW(EventArgs e)
            {
                // DH runs only on success, while the handler is called either way with the
                // playlist as both the sender and the subject of the args.
                if (base.ZW == PRN.Success)
                {
                    this.iPodPlaylist.DH();
                }
                if (this.itemCompletedHandler != null)
                {
                    this.itemCompletedHandler(this.iPodPlaylist, new SyncItemCompletedEventArgs(base.AsyncState, this.iPodPlaylist, base.ZW, 0, base.WL, this.syncType));
                }
                base.GW(e);
            }
        }
    }
}
