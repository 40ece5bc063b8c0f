/*
 * Loads and syncs an iPod's audio library and playlists through the PDO held in base.JU. Sync
 * queues SyncAudioSynchronousSyncJob, which rebuilds the playlist collection from the database as
 * a library playlist plus one iPodPlaylist per user playlist, and sets syncState to Loaded on
 * success. SyncChanges bundles the sync jobs of every changed playlist into one KFV. SyncPlaylists
 * queues SyncAudioPlaylistsJob, and first chains a load when the state is not Loaded. syncState,
 * syncVersion and storage are shared between these methods and the nested jobs, which write them
 * directly.
 */
namespace Melrono.MediaDevices.iPod
{
    using System;
    using A;
    using ZALRELIN.Device;

    internal class iPodDevice : PWO, UJP, PJP, DRN, CIN, HIN, FIN, XNP
    {
        /// <summary>
        /// Filled once by the static constructor with five entries, and returned as-is by
        /// ListAvailableLibraryProperties.
        /// </summary>
        internal static string[] ListSupportedProperties;
        private AQO playlists;
        private EIN syncState;
        /// <summary>
        /// Incremented by OnJobFinished after each change batch and by each successful load.
        /// </summary>
        private int syncVersion;
        /// <summary>
        /// Starts as KIN.Ios and is overwritten from the database's PW whenever either nested job
        /// completes while a database is present.
        /// </summary>
        private KIN storage = KIN.Ios;

        public iPodDevice(JUV usbDevice, IBO mms, IBO dd) : base(usbDevice, mms, dd, MediaType.Audio)
        {
            this.playlists = new AQO(this);
        }

        static iPodDevice()
        {
            string[] properties = HOO.I(5);
            properties[0] = UBO.I(68810);
            properties[1] = UBO.I(68817);
            properties[2] = UBO.I(68824);
            properties[3] = UBO.I(68831);
            properties[4] = UBO.I(68838);
            ListSupportedProperties = properties;
        }

        protected override void WT(bool disposing)
        {
            base.WT(disposing);
            // The PDO in base.JU is disposed only when disposing is true, after the base class's
            // own cleanup.
            if (disposing)
            {
                if (base.JU != null)
                {
                    base.JU.Dispose();
                }
            }
        }

        public XJN Sync(SyncCompletedHandler syncCompletedHandler, object userState)
        {
            // syncState becomes Loading before the job is queued, so it reads Loading while the
            // job waits.
            this.syncState = EIN.Loading;
            SyncAudioSynchronousSyncJob job = SyncAudioSynchronousJob(syncCompletedHandler, userState);
            base.JU.LL(job);
            return job;
        }

        private SyncAudioSynchronousSyncJob SyncAudioSynchronousJob(SyncCompletedHandler syncCompletedHandler, object userState)
        {
            return new SyncAudioSynchronousSyncJob(this, syncCompletedHandler, userState);
        }

        public XJN SyncChanges(SyncCompletedHandler syncCompletedHandler, object userState)
        {
            return this.SyncChanges(syncCompletedHandler, null, userState);
        }

        public XJN SyncChanges(SyncCompletedHandler syncCompletedHandler, SyncItemCompletedHandler syncItemCompletedHandler, object userState)
        {
            KFV job = this.SyncAudioAsynchronousJob(syncCompletedHandler, syncItemCompletedHandler, userState);
            // This batch goes to oz, while Sync queues on JU and the fallback in SyncPlaylists
            // queues on AU.
            this.oz.LL(job);
            return job;
        }

        private KFV SyncAudioAsynchronousJob(SyncCompletedHandler syncCompletedHandler, SyncItemCompletedHandler syncItemCompletedHandler, object userState)
        {
            KFV job = new KFV(syncCompletedHandler, userState);
            job.EW += new EventHandler(this.OnJobStarting);
            job.YW += new EventHandler(this.OnJobFinished);
            // Each changed playlist contributes one child job through its CreateSyncJob.
            iPodPlaylist[] changedPlaylists = this.playlists.GetChanges();
            int i = 0;
            while (i < NSO.I(changedPlaylists))
            {
                iPodPlaylist playlist = changedPlaylists[i];
                job.YV(playlist.CreateSyncJob(syncItemCompletedHandler, userState));
                i++;
            }
            return job;
        }

        private void OnJobFinished(object sender, EventArgs e)
        {
            base.JU.DL();
            // Runs after JU.DL, so SyncVersion rises by one for each finished change batch.
            this.syncVersion++;
        }

        private void OnJobStarting(object sender, EventArgs e)
        {
            base.JU.Z();
        }

        public XJN SyncPlaylists(SyncCompletedHandler syncCompletedHandler, object userState)
        {
            YFV job;
            // When already Loaded, only the playlist job runs, on oz; otherwise a KFV chains a
            // fresh load and then the playlist job on AU, with null handlers and BOO.I as the
            // state for both children.
            if (this.syncState == EIN.Loaded)
            {
                job = this.CreateSyncAudioPlaylistsJob(syncCompletedHandler, userState);
                this.oz.LL(job);
                return job;
            }
            KFV job2 = new KFV(syncCompletedHandler, userState);
            job2.YV(this.SyncAudioSynchronousJob(null, BOO.I));
            job2.YV(this.CreateSyncAudioPlaylistsJob(null, BOO.I));
            base.AU.LL(job2);
            return job2;
        }

        public YFV CreateSyncAudioPlaylistsJob(SyncCompletedHandler syncCompletedHandler, object userState)
        {
            SyncAudioPlaylistsJob job = new SyncAudioPlaylistsJob(this, syncCompletedHandler, userState);
            return job;
        }

        public XJN SyncPhysicalDevice(SJP syncWay, SyncCompletedHandler syncCompletedHandler, object userState)
        {
            switch (syncWay)
            {
                case SJP.AudioToHardware:
                case SJP.HardwareToAudio:
                    // A one-way request on a device that is already Loaded returns a VJN built
                    // with true and queues nothing; otherwise a full load is queued.
                    if (this.SyncState == EIN.Loaded)
                    {
                        return new VJN(true, syncCompletedHandler, userState);
                    }
                    return this.Sync(syncCompletedHandler, userState);

                case SJP.Both:
                    return this.SyncPlaylists(syncCompletedHandler, userState);
            }
            // Any SJP value other than the three handled throws.
            throw new ArgumentOutOfRangeException(UBO.I(68795));
        }

        public XJN SyncMedatadataToPhysicalDevice(SJP syncWay, SyncCompletedHandler syncCompletedHandler, object userState)
        {
            return null;
        }

        public QAP Playlists =>
        this.playlists;

        public int AllTracksCount
        {
            get
            {
                int num = 0;
                // Only playlists whose Category is not HNP.Playlist are counted, so the library
                // built with HNP.Library is included; a 120-track library plus Playlist-category
                // lists holding 30 items gives 120.
                foreach (LAP entry in this.playlists)
                {
                    iPodPlaylist playlist = XSO.I(entry);
                    if (playlist.Category != HNP.Playlist)
                    {
                        num += playlist.PlaylistItems.Count;
                    }
                }
                return num;
            }
        }

        public UIN SupportedSoftwareMediaTypes =>
        UIN.AudioOnly;

        public EIN SyncState =>
        this.syncState;

        public int SyncVersion =>
        this.syncVersion;

        public KIN Storage =>
        this.storage;

        public string[] ListAvailableLibraryProperties =>
        ListSupportedProperties;

        public JXP DeviceDisplaySizePerMediaType =>
        MNS.DL(this.ox.AW.ScreenSize, MediaType.Audio, HOB.Portrait);

        public NNP DefaultOrientation =>
        NNP.Portrait;

        private class SyncAudioSynchronousSyncJob : EFV
        {
            private iPodDevice device;

            public SyncAudioSynchronousSyncJob(iPodDevice device, SyncCompletedHandler syncCompletedHandler, object userState) : base(device, userState, syncCompletedHandler)
            {
                this.device = device;
            }

            protected override void UW()
            {
                // Each early exit below calls subTasks.YV, sets syncState to Off and returns
                // before base.MW; only the full path reaches Success and Loaded.
                this.device.syncState = EIN.Loading;
                PDO db = this.device.JU;
                CFV subTasks = new CFV(this, 2);
                try
                {
                    // The collection is emptied before the database check, so an abort leaves it
                    // empty or partly rebuilt.
                    this.device.playlists.ListClear();
                    if (!((ZUV) db).I(subTasks))
                    {
                        this.device.syncState = EIN.Off;
                        subTasks.YV();
                        return;
                    }
                    BDO[] tracks = db.PL(WDO.DL);
                    // GFV.I is checked with 10, 50 and 80 between stages, and a true result aborts
                    // with Off.
                    if (GFV.I(subTasks, 10))
                    {
                        subTasks.YV();
                        this.device.syncState = EIN.Off;
                        return;
                    }
                    string title = RCR.I(UBO.I(69817), UBO.I(69850));
                    iPodPlaylist library = new iPodPlaylist(0L, title, HNP.Library, BNP.Sortable | BNP.Editable);
                    // Only tracks whose LW equals WDO.DL, the value the list was requested with,
                    // are added to the library playlist.
                    for (int i = 0; i < KVO.I(tracks); i++)
                    {
                        BDO track = tracks[i];
                        if (track.LW == WDO.DL)
                        {
                            JQO item = new JQO(track);
                            library.PlaylistItems.ListAdd(item);
                            item.DH();
                        }
                    }
                    this.device.playlists.ListAdd(library);
                    library.DH();
                    if (GFV.I(subTasks, 50))
                    {
                        subTasks.YV();
                        this.device.syncState = EIN.Off;
                        return;
                    }
                    ODO[] userPlaylists = db.ZL();
                    for (int i = 0; i < CVO.I(userPlaylists); i++)
                    {
                        ODO source = userPlaylists[i];
                        // Records with OL set are skipped.
                        if (source.OL)
                        {
                            continue;
                        }
                        iPodPlaylist playlist = new iPodPlaylist(source);
                        // Track ids are read for the record's I, and each one is resolved with SL
                        // into a JQO; these are added with Add, whereas the library loop uses
                        // ListAdd.
                        long[] trackIds = db.YL(source.I, LDO.LL);
                        int index = 0;
                        while (index < UVO.I(trackIds))
                        {
                            long trackId = trackIds[index];
                            BDO track = db.SL(trackId);
                            JQO playlistItem = new JQO(track);
                            playlist.PlaylistItems.Add(playlistItem);
                            playlistItem.DH();
                            index++;
                        }
                        this.device.playlists.ListAdd(playlist);
                        playlist.DH();
                    }
                    if (GFV.I(subTasks, 80))
                    {
                        subTasks.YV();
                        this.device.syncState = EIN.Off;
                        return;
                    }
                    // Success increments syncVersion, marks the device Loaded and calls
                    // AcceptChanges on the rebuilt collection.
                    base.ZW = PRN.Success;
                    this.device.syncVersion++;
                    this.device.syncState = EIN.Loaded;
                    this.device.playlists.AcceptChanges();
                }
                catch
                {
                    // An exception sets Failure but leaves syncState at its last value, and
                    // base.MW still runs below.
                    base.ZW = PRN.Failure;
                }
                base.MW();
            }

            protected override void LQ(SyncCompletedEventArgs e)
            {
                PDO db = this.device.JU;
                if (db != null)
                {
                    this.device.storage = db.PW;
                }
                base.LQ(e);
            }
        }

        private class SyncAudioPlaylistsJob : EFV
        {
            private iPodDevice device;
            private JUV usbDevice;
            private BDO masterPlaylist;

            public SyncAudioPlaylistsJob(iPodDevice device, SyncCompletedHandler syncCompletedHandler, object userState) : base(device, userState, syncCompletedHandler)
            {
                if (device == null)
                {
                    throw new ArgumentNullException(UBO.I(69871));
                }
                this.device = device;
                this.usbDevice = device.ox;
            }

            protected override void UW()
            {
                this.device.playlists.ListClear();
                PDO db = this.device.JU;
                // masterPlaylist starts from RSO.I. While it is null, the first entry with LW
                // equal to WDO.DL is taken and its NL call gets this job as routine; later matches
                // get ZFV.YV.
                this.masterPlaylist = RSO.I;
                try
                {
                    // db.Z and db.DL bracket the scan, with DL in finally so it runs even if a
                    // call throws.
                    db.Z();
                    BDO[] plists = db.PL(LDO.Z);
                    if (plists != null && KVO.I(plists) > 0)
                    {
                        // Progress is i times 100 divided by the count, truncated; with 4 entries
                        // IW receives 0, 25, 50 and 75, so this loop never reports 100.
                        double step = 100.0 / KVO.I(plists);
                        int progress = 0;
                        for (int i = 0; i < KVO.I(plists); i++)
                        {
                            if (plists[i].LW == WDO.DL)
                            {
                                if (this.masterPlaylist == null)
                                {
                                    this.masterPlaylist = plists[i];
                                    db.NL(plists[i].NL, this);
                                }
                                else
                                {
                                    db.NL(plists[i].NL, ZFV.YV);
                                }
                            }
                            progress = (int) (i * step);
                            if (progress <= 100)
                            {
                                base.IW(progress);
                            }
                        }
                    }
                }
                finally
                {
                    db.DL();
                }
                // If no matching entry was found, YB is called; otherwise completion comes through
                // the NL call that received this job.
                if (this.masterPlaylist == null)
                {
                    base.YB();
                }
            }

            protected override void LQ(SyncCompletedEventArgs e)
            {
                // Only a successful run sets Loaded; a failure leaves syncState unchanged.
                if (base.ZW == PRN.Success)
                {
                    this.device.syncState = EIN.Loaded;
                }
                PDO db = this.device.JU;
                if (db != null)
                {
                    this.device.storage = db.PW;
                }
                base.LQ(e);
            }
        }
    }
}
