/*
 * Represents one video in an XN folder. Its data lives in the NN record QT, which is filled from a
 * device VideoNode, from a media-scan node, or from local values for a file not yet on the device.
 * JU chooses a remove or update command from the item state WY, and LL starts that command on the
 * folder's connection; the response handlers then adjust the local record. Transfers, thumbnails
 * and streams are passed to the device's JW object using the path TL. The flags record local
 * state: RP marks an item created locally until device data replaces it, and RJP is set while a
 * transfer started by KL runs.
 */
namespace A
{
    using BW = ZALRELIN.Device.Connection.AdbCommands;
    using MI = ZALRELIN.Device.Android.Protocols.AsyncTask.MediaScanTask;
    using System;
    using System.Drawing;
    using System.IO;
    using ZALRELIN.Device.Android.Protocols.Packets;

    internal class IN : XKQ<IN.NN>, DAP, IXVONO, UXP, CXP, FXP, IKQ, WRN, WNP, RJP, LNP
    {
        private XN folder;
        private BNP flags = BNP.DP;

        /// <summary>
        /// The category is set to CameraVideo for a camera folder and to Movie otherwise, which
        /// overrides whatever NN derived from the node's folder id.
        /// </summary>
        public IN(XN owner, VideoNode node)
        {
            folder = owner;
            QT = new NN(node);
            if (owner.Category == HNP.Camera)
            {
                QT.jo = ZALRELIN.Device.MediaCategoryType.CameraVideo;
            }
            else
            {
                QT.jo = ZALRELIN.Device.MediaCategoryType.Movie;
            }
        }

        /// <summary>
        /// Creates an item that is not yet on the device. MN.Z passes id 0 here, which makes IsNew
        /// true, and RP stays set until device data arrives. For example, path "/x/clip.mp4" gives
        /// AL "clip.mp4" and HL "mp4".
        /// </summary>
        public IN(XN owner, int id, string name, string path, DateTime addTime, DateTime modifiedTime)
        {
            folder = owner;
            QT.I = id;
            QT.jg = name;
            QT.LL = path;
            QT.Z = Path.GetFileName(path);
            QT.DL = Path.GetExtension(path).TrimStart(new char[] { '.' });
            QT.ji = addTime;
            QT.jj = modifiedTime;
            // A folder that is not a camera folder keeps the record's current category, which is
            // Movie by the NN default.
            if (owner.Category == HNP.Camera)
            {
                QT.jo = ZALRELIN.Device.MediaCategoryType.CameraVideo;
            }
            flags |= BNP.RP;
        }

        /// <summary>
        /// Merges a media-scanner result into the record. The name and path are overwritten only
        /// when they are non-empty, and every other field is always overwritten. Duration arrives
        /// in milliseconds: 90500 becomes 90.5 seconds.
        /// </summary>
        public void I(MediaScanResponse.MediaNode node)
        {
            QT.I = node.id;
            if (!string.IsNullOrEmpty(node.name))
            {
                QT.jg = node.name;
            }
            if (!string.IsNullOrEmpty(node.path))
            {
                QT.LL = node.path;
                QT.Z = Path.GetFileName(node.path);
                QT.DL = Path.GetExtension(node.path).TrimStart(new char[] { '.' });
            }
            QT.jh = node.size;
            QT.jk = ((double)node.duration) / 1000.0;
            QT.jl = ConvertHelper.ParseSize(node.resolution);
            QT.ji = ConvertHelper.FromUnixTimestamp(node.addtime);
            QT.jj = ConvertHelper.FromUnixTimestamp(node.lastmodified);
            if (folder.Category == HNP.Camera)
            {
                QT.jo = ZALRELIN.Device.MediaCategoryType.CameraVideo;
            }
        }

        /// <summary>
        /// Replaces the whole record with device data, then clears RP because the item now matches
        /// the device.
        /// </summary>
        public void I(VideoNode node)
        {
            QT = new NN(node);
            flags &= ~BNP.RP;
            DH();
        }

        public void JU()
        {
            flags &= ~BNP.RP;
        }

        /// <summary>
        /// Returns null when JU creates nothing to send. A Deleted item with id 0 has already been
        /// finished synchronously by that point.
        /// </summary>
        public XJN LL(ZALRELIN.Device.SyncItemCompletedHandler completedHandler, object userState)
        {
            JN task = JU(completedHandler, userState);
            if (task != null)
            {
                task.PL(folder.JU.Client);
            }
            return task;
        }

        /// <summary>
        /// Only Deleted and Modified items produce a command, and only when they have a device id.
        /// Every other state returns null.
        /// </summary>
        public JN JU(ZALRELIN.Device.SyncItemCompletedHandler completedHandler, object userState)
        {
            switch (base.WY)
            {
                case RKQ.Deleted:
                    // An id of 0 means the item never reached the device, so the delete is
                    // finished locally: DH is called, the handler is called synchronously with
                    // Success, and no command is returned.
                    if (NL != 0)
                    {
                        return CreateTask(ZALRELIN.Device.Android.Protocols.Packets.MediaAction.remove, new IQResponseEventHandler(this.OnRemoveResponse), completedHandler, userState);
                    }
                    DH();
                    if (completedHandler != null)
                    {
                        completedHandler(this, new ZALRELIN.Device.SyncItemCompletedEventArgs(userState, this, PRN.Success, 0, string.Empty, SRN.Delete));
                    }
                    break;

                case RKQ.Modified:
                    // A Modified item with id 0 sends nothing and notifies no handler.
                    if (NL != 0)
                    {
                        return CreateTask(ZALRELIN.Device.Android.Protocols.Packets.MediaAction.update, new IQResponseEventHandler(this.OnUpdateResponse), completedHandler, userState);
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// Runs inside TN.SL through base.SL, after TN's success check and before its failure
        /// check. Rewriting e.State here, together with calling DH directly, keeps TN from calling
        /// KG. AN.SL then builds the completion args from the rewritten state.
        /// </summary>
        private void OnRemoveResponse(object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.error)
            {
                string errorText = e.ErrorText;
                if (!string.IsNullOrEmpty(errorText) && errorText.StartsWith(IJ.I(6238), StringComparison.InvariantCultureIgnoreCase) && errorText.EndsWith(IJ.I(6259)))
                {
                    e.State = IQResponseType.response;
                    DH();
                }
            }
        }

        private JN CreateTask(ZALRELIN.Device.Android.Protocols.Packets.MediaAction action, IQResponseEventHandler responseHandler, ZALRELIN.Device.SyncItemCompletedHandler completedHandler, object userState)
        {
            // BL puts only the fields that the item state needs into the node.
            VideoNode node = QT.BL(base.WY);
            IQPacket packet = new IQPacket(ZALRELIN.Device.Android.Protocols.Packets.IQPacketType.set, new VideoQuery(action, node));
            return new TN(this, packet, responseHandler, completedHandler, userState);
        }

        /// <summary>
        /// After the phone confirms a rename, the local path is rebuilt from the new name with the
        /// old extension, and it is updated only if the new path differs.
        /// </summary>
        private void OnUpdateResponse(object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.response)
            {
                string extension = NKN.QL(QT.LL);
                string newPath = NKN.Z(NKN.DL(QT.LL), NKN.I(QT.jg, extension));
                // When the rebuilt path equals the current one, the GG/YG pair and DH are skipped.
                if (newPath != QT.LL)
                {
                    base.GG();
                    QT.LL = newPath;
                    base.YG();
                    DH();
                }
            }
        }

        /// <summary>
        /// Sets RJP and copies the source's JL into the size before starting. OnTransferCompleted
        /// is combined ahead of the caller's handler, so the flags are cleared and the record
        /// refreshed before the caller is notified; a null caller handler leaves only
        /// OnTransferCompleted.
        /// </summary>
        public XJN KL(KDN source, ZALRELIN.Device.SyncCompletedHandler completedHandler, object userState)
        {
            flags |= BNP.RJP;
            QT.jh = ((EUX)source).JL;
            ZALRELIN.Device.SyncCompletedHandler handler = (ZALRELIN.Device.SyncCompletedHandler)(Delegate.Combine(new ZALRELIN.Device.SyncCompletedHandler(this.OnTransferCompleted), completedHandler));
            return folder.JU.Device.JW.DL(TL, source, handler, userState);
        }

        private void OnTransferCompleted(object sender, ZALRELIN.Device.SyncCompletedEventArgs e)
        {
            // RP and RJP are both cleared whatever the transfer result was.
            flags &= ~BNP.RP;
            flags &= ~BNP.RJP;
            if (sender is MI)
            {
                MI mi = (MI)sender;
                // The record is refreshed from the scanner node only when the sender is a
                // MediaScanTask, the result is Success and the state is not RKQ.I.
                if ((e.Result == PRN.Success) && (base.WY != RKQ.I))
                {
                    if ((mi.Device != null) && (mi.Device.mediascanner != null))
                    {
                        I(mi.Device.mediascanner);
                    }
                    DH();
                }
            }
        }

        public XJN FL(GDN target, Size size, ZALRELIN.Device.SyncCompletedHandler completedHandler, object userState)
        {
            // Passes the device id, the requested size, the path and the media type.
            return folder.JU.Device.JW.BL(NL, size, TL, target, LW, completedHandler, userState);
        }

        public XJN UL(KDN source, ZALRELIN.Device.SyncCompletedHandler completedHandler, object userState)
        {
            throw new NotSupportedException();
        }

        public XJN EL(GDN target, ZALRELIN.Device.SyncCompletedHandler completedHandler, object userState)
        {
            return folder.JU.Device.JW.Z(TL, target, completedHandler, userState);
        }

        public Stream YL(AKN access, FileOptions options)
        {
            return folder.JU.Device.JW.QL(TL, access, options);
        }

        public XN Folder =>
            folder;

        /// <summary>
        /// The explicit RJP.NL returns the same id as NL, boxed.
        /// </summary>
        object RJP.NL =>
            QT.I;

        public int NL =>
            QT.I;

        /// <summary>
        /// An id of 0 is what MN.Z gives new files, and it is what makes JU skip the device for
        /// them.
        /// </summary>
        public bool IsNew =>
            (QT.I == 0);

        public string DW
        {
            get =>
                QT.jg;
            set =>
                QT.jg = value;
        }

        public string AL =>
            QT.Z;

        public string HL =>
            QT.DL;

        public string TL
        {
            get =>
                QT.LL;
            set =>
                QT.LL = value;
        }

        public long WW =>
            QT.jh;

        public DateTime QW =>
            QT.ji;

        public DateTime BW =>
            QT.jj;

        public double FN =>
            QT.jk;

        public Size UN =>
            QT.jl;

        public QNP JL =>
            QT.jm;

        public ZALRELIN.Device.MediaType LW =>
            QT.jn;

        public BNP GL =>
            flags;

        public ZALRELIN.Device.MediaCategoryType DI
        {
            get =>
                QT.jo;
            set =>
                QT.jo = value;
        }

        public string ZL =>
            QT.WL;

        /// <summary>
        /// LI, WI, QI and BI have no video data behind them: reads give an empty string or 0, and
        /// writes are ignored.
        /// </summary>
        public string LI
        {
            get =>
                string.Empty;
            set
            {
            }
        }

        public string WI
        {
            get =>
                string.Empty;
            set
            {
            }
        }

        public string QI
        {
            get =>
                string.Empty;
            set
            {
            }
        }

        public int BI
        {
            get =>
                0;
            set
            {
            }
        }

        public class NN : NKQ
        {
            public int I;
            public string jg;
            public string Z;
            public string DL;
            public string LL;
            public long jh;
            public DateTime ji;
            public DateTime jj;
            public double jk;
            public Size jl;
            public QNP jm;
            public string WL;
            /// <summary>
            /// These defaults apply when the record is built empty and are kept by any path that
            /// does not set the category.
            /// </summary>
            public ZALRELIN.Device.MediaType jn = ZALRELIN.Device.MediaType.Video;
            public ZALRELIN.Device.MediaCategoryType jo = ZALRELIN.Device.MediaCategoryType.Movie;

            public NN()
            {
            }

            public NN(VideoNode node)
            {
                I = node.id;
                jg = node.name;
                LL = node.path;
                Z = NKN.I(node.path);
                DL = NKN.QL(node.path).TrimStart(new char[] { '.' });
                jh = node.size;
                if (node.folder != null)
                {
                    // Folder id 3 sets category CameraVideo; any other folder keeps Movie.
                    switch (node.folder.id)
                    {
                        case 3:
                            jo = ZALRELIN.Device.MediaCategoryType.CameraVideo;
                            break;
                    }
                }
                // The node's duration is in milliseconds: 125000 becomes 125.0 seconds.
                jk = ((double)node.duration) / 1000.0;
                jl = ConvertHelper.ParseSize(node.resolution);
                jm = QNP.Unknown;
                ji = ConvertHelper.FromUnixTimestamp(node.addtime);
                jj = ConvertHelper.FromUnixTimestamp(node.lastmodified);
                WL = node.mimetype;
            }

            /// <summary>
            /// The id is always filled in. Added also fills in the path, size, duration, resolution
            /// and both times, Added or Modified fills in the name, and Deleted sends the id alone.
            /// </summary>
            public ZALRELIN.Device.Android.Protocols.Packets.VideoNode BL(RKQ state)
            {
                VideoNode node = new VideoNode();
                node.id = I;
                if (state == RKQ.Added)
                {
                    node.path = LL;
                    node.size = jh;
                    // The cast happens before the multiply, so 90.5 seconds is sent as 90000
                    // milliseconds and the fraction is dropped.
                    node.duration = ((long)jk) * 1000L;
                    node.resolution = ConvertHelper.FormatSize(jl);
                    node.addtime = ConvertHelper.ToUnixMilliseconds(ji);
                    node.lastmodified = ConvertHelper.ToUnixMilliseconds(jj);
                }
                if ((state == RKQ.Added) || (state == RKQ.Modified))
                {
                    node.name = jg;
                }
                return node;
            }
        }
    }
}
