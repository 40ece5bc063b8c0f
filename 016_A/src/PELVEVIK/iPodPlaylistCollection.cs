/*
 * Keeps the device's playlists as an in-memory list that is filled from the device database and
 * written back to it through two queues. A refresh runs on the read queue. It empties the list,
 * reloads the playlists the device reports along with their track ids, and then puts back the
 * local playlists flagged New or Deleting so that unsynced edits stay in the list. A write pass
 * runs on the write queue as one KFV batch holding a job per changed playlist. Both paths use the
 * database of the owning DeviceTask, and the collection's SyncRoot is the read queue's sync
 * object.
 */
using System;
using A;
using Melrono.MediaDevices.iPod;
using System.Collections;
using System.Collections.Generic;

namespace PELVEVIK
{
    internal class iPodPlaylistCollection : ZALRELIN.Device.DataItemList<Playlist, EJP>, YJP, ICollection, IEnumerable, DRN, CIN, HIN, FIN
    {
        #region Fields

        DeviceTask owner;
        IBO readQueue;
        IBO writeQueue;
        EIN syncState;
        /// <summary>
        /// No code in this class assigns access after this initializer, so WL always reports
        /// Remote.
        /// </summary>
        UIN access = UIN.Remote;

        #endregion

        public iPodPlaylistCollection(DeviceTask owner, IBO readQueue, IBO writeQueue)
        {
            this.owner = owner;
            this.readQueue = readQueue;
            this.writeQueue = writeQueue;
        }

        /// <summary>
        /// Takes a fresh id from the database through EL before the Playlist is built, then adds it
        /// to this list. No device write happens here beyond the id request.
        /// </summary>
        public EJP Z(string name)
        {
            long id;
            Database.EL(out id);
            Playlist playlist = new Playlist(id, name);
            Add(playlist);
            return playlist;
        }

        /// <summary>
        /// SyncState becomes Syncing before the operation is queued, so callers see the pending
        /// refresh at once. RefreshOperation later sets Synced, or GW sets Failed.
        /// </summary>
        public XJN I(ZALRELIN.Device.SyncCompletedHandler completed, object userState)
        {
            syncState = EIN.Syncing;
            var operation = new RefreshOperation(this, completed, userState);
            readQueue.LL(operation);
            return operation;
        }

        public XJN LL(ZALRELIN.Device.SyncCompletedHandler completed, object userState)
        {
            return LL(completed, null, userState);
        }

        /// <summary>
        /// Playlists whose SyncState already carries Uploading or Deleting are skipped, so they get
        /// no second job in this batch. The batch is queued even when it holds no jobs.
        /// </summary>
        public XJN LL(ZALRELIN.Device.SyncCompletedHandler completed, ZALRELIN.Device.SyncItemCompletedHandler itemCompleted, object userState)
        {
            KFV operation = new KFV(completed, userState);
            // The start and finish events bracket the whole batch with one Database.DL call and
            // one Database.Z call, not one pair per playlist.
            operation.YW += OnOperationStarting;
            operation.EW += OnOperationFinished;
            foreach (Playlist playlist in GetChanges())
            {
                if ((playlist.SyncState & BNP.Uploading) != BNP.Uploading
                    && (playlist.SyncState & BNP.Deleting) != BNP.Deleting)
                {
                    operation.YV(playlist.CreateSyncJob(itemCompleted, userState));
                }
            }
            writeQueue.LL(operation);
            return operation;
        }

        private void OnOperationFinished(object sender, EventArgs e)
        {
            Database.Z();
        }

        private void OnOperationStarting(object sender, EventArgs e)
        {
            Database.DL();
        }

        /// <summary>
        /// The cast unboxes, so the id must be a boxed long; a boxed int or any other type throws
        /// InvalidCastException.
        /// </summary>
        EJP YJP.UQ(object id)
        {
            return UQ((long)id);
        }

        /// <summary>
        /// Linear search over the current items by NL. It returns null when no playlist matches,
        /// for example when a refresh has not yet loaded that id.
        /// </summary>
        public Playlist UQ(long id)
        {
            foreach (Playlist playlist in (IEnumerable<EJP>)this)
            {
                if (playlist.NL == id)
                {
                    return playlist;
                }
            }
            return null;
        }

        protected override void OnDataItemChanged(HKQ e)
        {
            base.OnDataItemChanged(e);
        }

        /// <summary>
        /// Runs the base handling first. Only Modified and Created changes point the playlist's
        /// Database back at this collection; other MKQ values leave it unchanged.
        /// </summary>
        protected override void CX(HKQ e)
        {
            base.CX(e);
            if (e.I == MKQ.Modified || e.I == MKQ.Created)
            {
                Playlist playlist = (Playlist)e.DataItem;
                playlist.Database = this;
            }
        }

        public UIN WL
        {
            get { return access; }
        }

        public EIN SyncState
        {
            get { return syncState; }
        }

        public KIN DL
        {
            get { return KIN.ReadWrite; }
        }

        /// <summary>
        /// The lock object is shared with the read queue, so locking on SyncRoot also contends with
        /// that queue.
        /// </summary>
        public object SyncRoot
        {
            get { return readQueue.SyncObject; }
        }

        public PDO Database
        {
            get { return owner.Database; }
        }

        public IBO ReadQueue
        {
            get { return readQueue; }
        }

        public IBO WriteQueue
        {
            get { return writeQueue; }
        }

        bool YJP.CI(EJP item)
        {
            return base.Contains(item);
        }

        void YJP.Clear()
        {
            base.Clear();
        }

        bool YJP.UI(EJP item)
        {
            return base.Remove(item);
        }

        void YJP.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        EJP YJP.this[int index]
        {
            get { return base[index]; }
        }

        int HIN.SyncVersion
        {
            get { return base.AU; }
        }

        private class RefreshOperation : EFV
        {
            private iPodPlaylistCollection owner;

            public RefreshOperation(iPodPlaylistCollection owner, ZALRELIN.Device.SyncCompletedHandler completed, object userState)
                : base(owner, userState, completed)
            {
                this.owner = owner;
            }

            protected override void UW()
            {
                CFV progress = new CFV(this, 3);
                // ZW starts as Succeeded, so the database.LL shortcut and the early cancel returns
                // finish as Succeeded; only the catch below sets Failed.
                ZW = PRN.Succeeded;
                PDO database = owner.Database;
                // When database.LL is true, the list is left untouched and marked Synced without
                // reading the device.
                if (database.LL)
                {
                    owner.syncState = EIN.Synced;
                    MW();
                    return;
                }
                owner.syncState = EIN.Syncing;
                List<Playlist> added = new List<Playlist>();
                Dictionary<long, Playlist> deleted = new Dictionary<long, Playlist>();
                try
                {
                    if (database != null)
                    {
                        database.WL();
                    }
                    // Walking from the end collects playlists flagged New into added and those
                    // flagged Deleting into deleted by NL. Two Deleting playlists with the same NL
                    // make Dictionary.Add throw, which the catch turns into Failed.
                    for (int index = owner.Count - 1; index >= 0; index--)
                    {
                        Playlist playlist = (Playlist)owner[index];
                        if ((playlist.SyncState & BNP.New) == BNP.New)
                        {
                            added.Add(playlist);
                        }
                        if ((playlist.SyncState & BNP.Deleting) == BNP.Deleting)
                        {
                            deleted.Add(playlist.NL, playlist);
                        }
                    }
                    // The kept playlists survive the clear only through the added and deleted
                    // collections, which the finally block adds back.
                    owner.ListClear();
                    // Cancelling at any check returns early and leaves the list cleared or partly
                    // rebuilt; the finally block still adds the kept playlists back and runs QL.
                    if (GFV.I(progress, 20))
                    {
                        progress.YV();
                        return;
                    }
                    ODO[] devicePlaylists = database.ZL();
                    if (GFV.I(progress, 50))
                    {
                        progress.YV();
                        return;
                    }
                    int total = devicePlaylists.Length;
                    int done = 0;
                    progress.TQ();
                    foreach (ODO devicePlaylist in devicePlaylists)
                    {
                        // The percentage runs from 0 upward. With 4 device playlists the checks
                        // are at 0, 25, 50 and 75. An empty array skips the loop, so total is
                        // never used as a zero divisor.
                        if (GFV.I(progress, done * 100 / total))
                        {
                            progress.YV();
                            return;
                        }
                        done++;
                        if (devicePlaylist.OL)
                        {
                            continue;
                        }
                        // A device playlist whose id is pending deletion is not rebuilt, so the
                        // local copy re-added in finally is the only entry for that id.
                        if (!deleted.ContainsKey(devicePlaylist.I))
                        {
                            Playlist playlist = new Playlist(devicePlaylist);
                            // Items get positions 0, 1, 2 and so on in the order YL returns the
                            // track ids.
                            int position = 0;
                            LDO categories = database.VW();
                            long[] trackIds = database.YL(devicePlaylist.I, categories);
                            foreach (long trackId in trackIds)
                            {
                                PlaylistItem entry = new PlaylistItem(playlist, trackId, position++);
                                playlist.PlaylistItems.ListAdd(entry);
                                entry.DH();
                            }
                            owner.ListAdd(playlist);
                            playlist.DH();
                        }
                    }
                    ZW = PRN.Succeeded;
                    owner.syncState = EIN.Synced;
                }
                catch
                {
                    // The finally block completes the refresh, so a failure must be set here.
                    ZW = PRN.Failed;
                    throw;
                }
                finally
                {
                    // Kept playlists go after the device ones. Because added was filled from the
                    // end of the old list, New playlists come back in reverse of their former
                    // order.
                    foreach (Playlist playlist in added)
                    {
                        owner.ListAdd(playlist);
                    }
                    foreach (KeyValuePair<long, Playlist> pair in deleted)
                    {
                        owner.ListAdd(pair.Value);
                    }
                    if (database != null)
                    {
                        database.QL();
                    }
                    progress.YV();
                }
            }

            /// <summary>
            /// Any result other than Succeeded marks the collection Failed before the base
            /// completion runs.
            /// </summary>
            protected override void GW(EventArgs e)
            {
                if (ZW != PRN.Succeeded)
                {
                    owner.syncState = EIN.Failed;
                }
                base.GW(e);
            }
        }
    }
}
