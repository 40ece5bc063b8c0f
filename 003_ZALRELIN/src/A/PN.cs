namespace A
{
    using UR = ZALRELIN.Device.Android.Connection;
    using ZALRELIN.Device;
    using ZALRELIN.Device.Android.Protocols.Packets;

    /// <summary>
    /// The hub's video service (UJP), written from its callers: FV creates it for its device and
    /// releases it (JU()); its folders (HZ, the list RN of XN) read the device's storage
    /// (Device.QW); the list comes from the helper app in pages (MediaRequests.GetVideoInfo), each
    /// video put in the folder of its path.
    /// </summary>
    internal class PN : UJP
    {
        // The video extensions another version's video library (AndroidVideoLibrary) lists, its
        // names (_3GP ... WMV) written in 016's form: lower case without the dot, as USP.I compares.
        private static readonly string[] formats = new string[] { "3gp", "3gpp", "asf", "avi", "divx", "m4v", "mkv", "mov", "mp4", "mpg", "qt", "ts", "vob", "webm", "wmv" };
        private FV device;
        private RN folders;
        private EIN syncState;
        private int count;

        public PN(FV device)
        {
            this.device = device;
            folders = new RN(this);
        }

        /// <summary>
        /// Drops the loaded folders; the hub calls it when it releases its services.
        /// </summary>
        internal void JU()
        {
            syncState = EIN.None;
            count = 0;
            folders.ListClear();
        }

        public FV Device
        {
            get { return device; }
        }

        public UR Client
        {
            get { return device.Client; }
        }

        public QAP HZ
        {
            get { return folders; }
        }

        public int EN
        {
            get { return count; }
        }

        public XJN I(SyncCompletedHandler completed, object state)
        {
            // Pages of 50 videos with no progress callback.
            return I(50, null, completed, state);
        }

        public XJN I(int pageSize, VJP progress, SyncCompletedHandler completed, object state)
        {
            syncState = EIN.Syncing;
            folders.ListClear();
            count = 0;
            return MediaRequests.GetVideoInfo(device.Client, pageSize, OnVideoResponse, progress, completed, state);
        }

        private void OnVideoResponse(object sender, IQResponseEventArgs e)
        {
            if (e.State != IQResponseType.response)
            {
                syncState = EIN.Failed;
                return;
            }
            VideoResponse response = e.GetResponse<VideoResponse>();
            if (response.items != null)
            {
                foreach (VideoNode node in response.items)
                {
                    string path = NKN.DL(node.path);
                    XN folder = folders.UQ(path);
                    if (folder == null)
                    {
                        folder = new XN(this, path, HNP.Library, BNP.DP);
                        folders.ListAdd(folder);
                        folder.DH();
                    }
                    IN video = new IN(folder, node);
                    folder.IG.ListAdd(video);
                    video.DH();
                    count++;
                }
            }
            syncState = EIN.Synced;
        }

        public XJN LL(SyncCompletedHandler completed, object state)
        {
            return LL(completed, null, state);
        }

        /// <summary>
        /// Sends each folder's and video's pending change over the helper-app connection, one
        /// batch.
        /// </summary>
        public XJN LL(SyncCompletedHandler completed, SyncItemCompletedHandler itemCompleted, object state)
        {
            YN batch = new YN(device.Client, completed, state);
            foreach (XN folder in folders.GetChanges())
            {
                // A folder sends nothing of its own (XN.LL gives null), which the batch skips.
                batch.YV((JN)folder.LL(itemCompleted, state));
            }
            foreach (XN folder in folders)
            {
                foreach (IN video in folder.IG.GetChanges())
                {
                    // JU builds the video's command unsent; LL would also send it on its own.
                    batch.YV(video.JU(itemCompleted, state));
                }
            }
            batch.PL();
            return batch;
        }

        public EIN SyncState
        {
            get { return syncState; }
        }

        public int SyncVersion
        {
            get { return ((PKQ)folders).AU; }
        }

        public KIN DL
        {
            get { return KIN.Component; }
        }

        public UIN WL
        {
            get { return UIN.VideoOnly; }
        }

        public string[] JW
        {
            get { return formats; }
        }

        /// <summary>
        /// Video sized from the device's screen, as another version's video library does.
        /// </summary>
        public JXP AW
        {
            get { return MNS.DL(device.AW.ScreenSize, MediaType.Video, HOB.Android); }
        }

        public NNP TW
        {
            get { return NNP.All; }
        }
    }
}
