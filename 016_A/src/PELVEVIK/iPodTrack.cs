/*
 * Represents one track on the device. Its data lives in a TrackData wrapping the device property
 * record (BDO), and most properties read or write that record directly, with text fields in its WF
 * map. A track built from a file path starts flagged New. KL starts an upload on the owner's
 * Secondary queue, and JU/LL either join that pending upload or create a TrackSyncOperation that
 * adds, deletes or updates the device record according to WY. Only one sync per track runs at a
 * time: JU sets isSyncing and the operation's completion clears it. Every device call goes through
 * MediaLibrary cast to DeviceTask, so Owner must be set first.
 */
using System;
using A;
using System.Drawing;
using System.IO;

namespace PELVEVIK
{
    internal class iPodTrack : XKQ<iPodTrack.TrackData>, FPV, IXVONO, UXP, CXP, FXP, IKQ, WRN, WNP, RJP, CPV
    {
        #region Fields

        /// <summary>
        /// These are BNP flags. The path constructor sets New, KL adds Uploading, and JU adds
        /// Deleting. TrackSyncOperation.GW clears all three together.
        /// </summary>
        BNP state;
        AWO owner;
        /// <summary>
        /// Holds the upload made by KL. While Uploading is set, JU hands this operation back
        /// instead of creating a new one.
        /// </summary>
        TrackSyncOperation pendingUpload;
        /// <summary>
        /// This is true from JU until TrackSyncOperation.GW finishes. While it is set, JU returns
        /// null.
        /// </summary>
        bool isSyncing;

        #endregion

        /// <summary>
        /// For "C:\Music\song.mp3" the extension is "mp3" and the title is "song". A path with no
        /// extension, such as "song", throws ArgumentException.
        /// </summary>
        public iPodTrack(string path, ZALRELIN.Device.MediaCategoryType category)
        {
            var ext = Path.GetExtension(path).TrimStart('.');
            if (string.IsNullOrEmpty(ext))
            {
                throw new ArgumentException(UBO.I(69225), UBO.I(69314));
            }
            // QT must exist before DW is set, because the DW setter writes into QT.Properties.WF.
            QT = new TrackData();
            DW = Path.GetFileNameWithoutExtension(path);
            HL = ext;
            // AL holds the full path given here, while a TrackData built from a BDO holds only the
            // file name.
            AL = path;
            DI = category;
            state = BNP.New;
        }

        /// <summary>
        /// This path leaves state at the default BNP value, so a loaded track carries no New flag.
        /// </summary>
        public iPodTrack(BDO properties)
        {
            CQ(properties);
        }

        /// <summary>
        /// QT is replaced as a whole, so RelativePath and Ext are derived again from the record's
        /// TL, and PersistentId and Location return to their defaults.
        /// </summary>
        public void CQ(BDO properties)
        {
            QT = new TrackData(properties);
        }

        /// <summary>
        /// After this call, NL, JT and RJP.NL all return the new id.
        /// </summary>
        public void CQ(long id)
        {
            QT.Properties.NL = id;
        }

        /// <summary>
        /// Queues the operation from JU; when JU returns null the null is passed back and nothing
        /// is queued, and a pending upload, which KL has queued already, is passed back unqueued.
        /// </summary>
        public XJN LL(ZALRELIN.Device.SyncItemCompletedHandler completed, object userState)
        {
            YFV operation = JU(completed, userState);
            if (operation != null && operation != pendingUpload)
            {
                ((DeviceTask)MediaLibrary).Secondary.LL((RBO)operation);
            }
            return operation;
        }

        internal YFV JU(ZALRELIN.Device.SyncItemCompletedHandler completed, object userState)
        {
            // A second call while a sync is running returns null, and LL then queues nothing.
            if (isSyncing)
            {
                return null;
            }
            // A deleted item gets the Deleting flag here, so the flag is set only once a sync is
            // requested.
            if (WY == RKQ.Deleted)
            {
                state |= BNP.Deleting;
            }
            // This joins the pending upload by appending the caller's handler to its
            // ItemCompleted, so each caller is notified when that one operation finishes.
            if ((state & BNP.Uploading) == BNP.Uploading)
            {
                isSyncing = true;
                pendingUpload.ItemCompleted += completed;
                return pendingUpload;
            }
            isSyncing = true;
            var operation = new TrackSyncOperation(this, completed, userState);
            operation.EW += OnOperationFinished;
            operation.YW += OnOperationStarting;
            return operation;
        }

        private void OnOperationStarting(object sender, EventArgs e)
        {
            ((DeviceTask)MediaLibrary).Database.DL();
        }

        private void OnOperationFinished(object sender, EventArgs e)
        {
            ((DeviceTask)MediaLibrary).Database.Z();
        }

        /// <summary>
        /// Only one upload can run per track; a call while Uploading is set returns null. The
        /// source must be an EUX or the cast throws InvalidCastException, and its JL becomes the
        /// file size stored in WW.
        /// </summary>
        public XJN KL(KDN source, ZALRELIN.Device.SyncCompletedHandler completed, object userState)
        {
            if ((state & BNP.Uploading) == BNP.Uploading)
            {
                return null;
            }
            WW = ((EUX)source).JL;
            state |= BNP.Uploading;
            // The upload is queued here, which is why LL does not queue the operation again when
            // JU returns pendingUpload.
            pendingUpload = new TrackSyncOperation(this, source, completed, userState);
            ((DeviceTask)MediaLibrary).Secondary.LL(pendingUpload);
            return pendingUpload;
        }

        /// <summary>
        /// Artwork reads go on the Primary queue, while track syncs use Secondary.
        /// </summary>
        public XJN FL(GDN target, Size size, ZALRELIN.Device.SyncCompletedHandler completed, object userState)
        {
            var operation = new ArtworkOperation(this, target, completed, userState);
            ((DeviceTask)MediaLibrary).Primary.LL(operation);
            return operation;
        }

        public XJN UL(KDN source, ZALRELIN.Device.SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }

        public XJN EL(GDN target, ZALRELIN.Device.SyncCompletedHandler completed, object userState)
        {
            return MDO.Z(((DeviceTask)MediaLibrary).Context.ZW.EL, TL, target, completed, userState);
        }

        public Stream YL(AKN access, FileOptions options)
        {
            return ((DeviceTask)MediaLibrary).Context.JW.QL(TL, access, options);
        }

        /// <summary>
        /// A missing key yields an empty string instead of null.
        /// </summary>
        protected string GetString(DSV key)
        {
            string value;
            if (!WF.TryGetValue(key, out value))
            {
                value = string.Empty;
            }
            return value;
        }

        protected void SetString(DSV key, string value)
        {
            WF[key] = value;
        }

        public long NL { get { return QT.Properties.NL; } }

        public long JT { get { return QT.Properties.NL; } }

        object RJP.NL { get { return QT.Properties.NL; } }

        public int BI { get { return QT.Properties.BI; } set { QT.Properties.BI = value; } }

        public int CE { get { return QT.Properties.CE; } set { QT.Properties.CE = value; } }

        public DateTime UE { get { return QT.Properties.UE; } set { QT.Properties.UE = value; } }

        public int DK { get { return QT.Properties.DK; } set { QT.Properties.DK = value; } }

        public int LK { get { return QT.Properties.LK; } set { QT.Properties.LK = value; } }

        /// <summary>
        /// The stored value is divided by 1000, so 215000 reads as 215.0.
        /// </summary>
        public double FN { get { return QT.Properties.FN / 1000d; } }

        public int WK { get { return QT.Properties.WK; } set { QT.Properties.WK = value; } }

        public long WW { get { return QT.Properties.FileSize; } set { QT.Properties.FileSize = value; } }

        public DateTime QW { get { return QT.Properties.QW; } set { QT.Properties.QW = value; } }

        public DateTime BW { get { return QT.Properties.BW; } set { QT.Properties.BW = value; } }

        public int BK { get { return QT.Properties.BK; } set { QT.Properties.BK = value; } }

        public int VK { get { return QT.Properties.VK; } set { QT.Properties.VK = value; } }

        /// <summary>
        /// The value is cast to short, which in the default unchecked context wraps; 70000 is
        /// stored as 4464.
        /// </summary>
        public int PK { get { return QT.Properties.PK; } set { QT.Properties.PK = (short)value; } }

        public int SK { get { return QT.Properties.SK; } set { QT.Properties.SK = value; } }

        public int XK { get { return QT.Properties.XK; } set { QT.Properties.XK = value; } }

        public int NK { get { return QT.Properties.NK; } set { QT.Properties.NK = value; } }

        public DateTime IK { get { return QT.Properties.IK; } set { QT.Properties.IK = value; } }

        public string ZL
        {
            get { return QT.PersistentId; }
        }

        public string DW { get { return GetString(DSV.Title); } set { WF[DSV.Title] = value; } }

        public string LI { get { return GetString(DSV.Artist); } set { SetString(DSV.Artist, value); } }

        public string WI { get { return GetString(DSV.Album); } set { SetString(DSV.Album, value); } }

        public string RK { get { return GetString(DSV.Category); } set { SetString(DSV.Category, value); } }

        public string QI { get { return GetString(DSV.Genre); } set { SetString(DSV.Genre, value); } }

        public string BT { get { return GetString(DSV.Comment); } set { SetString(DSV.Comment, value); } }

        public string MK { get { return GetString(DSV.Description); } set { SetString(DSV.Description, value); } }

        public string AL { get { return QT.RelativePath; } private set { QT.RelativePath = value; } }

        public string TL { get { return QT.Properties.TL; } }

        public string HL { get { return QT.Ext; } set { QT.Ext = value; } }

        public QNP JL { get { return QT.Location; } }

        public ZALRELIN.Device.MediaType LW
        {
            get
            {
                return JWO.JU(QT.Properties.LW);
            }
        }

        public BNP GL
        {
            get { return state; }
        }

        public ZALRELIN.Device.MediaCategoryType DI
        {
            get
            {
                return JWO.AU(QT.Properties.DI);
            }
            set
            {
                QT.Properties.DI = JWO.JU(value);
            }
        }

        /// <summary>
        /// This throws NullReferenceException until Owner has been set.
        /// </summary>
        public JWO MediaLibrary
        {
            get { return owner.JU; }
        }

        public AWO Owner
        {
            get { return owner; }
            internal set { owner = value; }
        }

        public bool JK { get { return QT.Properties.JK; } set { QT.Properties.JK = value; } }
        public int AK { get { return QT.Properties.AK; } set { QT.Properties.AK = value; } }
        public int TK { get { return QT.Properties.TK; } set { QT.Properties.TK = value; } }
        public int HK { get { return QT.Properties.HK; } set { QT.Properties.HK = value; } }
        public int ZK { get { return QT.Properties.ZK; } set { QT.Properties.ZK = value; } }
        public int GK { get { return QT.Properties.GK; } set { QT.Properties.GK = value; } }
        public int YK { get { return QT.Properties.YK; } set { QT.Properties.YK = value; } }
        public DateTime EK { get { return QT.Properties.EK; } set { QT.Properties.EK = value; } }
        public DateTime KK { get { return QT.Properties.KK; } set { QT.Properties.KK = value; } }
        public int FK { get { return QT.Properties.FK; } set { QT.Properties.FK = value; } }
        public int CK { get { return QT.Properties.CK; } set { QT.Properties.CK = value; } }
        public int UK { get { return QT.Properties.UK; } set { QT.Properties.UK = value; } }

        public KPV DF
        {
            get { return QT.Properties.DF; }
        }

        public bool LF
        {
            get { return QT.Properties.LF; }
        }

        public UPV WF
        {
            get { return QT.Properties.WF; }
        }

        /// <summary>
        /// Always false for this track type.
        /// </summary>
        public bool QK { get { return false; } }

        #region Nested Types

        public class TrackData : NKQ
        {
            public BDO Properties;
            public string RelativePath;
            public string Ext;
            public string PersistentId = string.Empty;
            public QNP Location = QNP.Unknown;

            public TrackData()
            {
                Properties = new BDO();
            }

            /// <summary>
            /// For a TL ending in "x\y.m4a", RelativePath is "y.m4a" and Ext is "m4a". TL must not
            /// be null, because TrimStart is called on the result of GetExtension.
            /// </summary>
            public TrackData(BDO properties)
            {
                Properties = properties;
                RelativePath = Path.GetFileName(properties.TL);
                Ext = Path.GetExtension(properties.TL).TrimStart('.');
            }

            /// <summary>
            /// The type argument is ignored, and the same property record is returned for every RKQ
            /// value.
            /// </summary>
            public BDO BL(RKQ type)
            {
                return Properties;
            }
        }

        /// <summary>
        /// Applies the track's pending change to the device database and reports it to the item and
        /// completion handlers.
        /// </summary>
        private class TrackSyncOperation : EFV
        {
            private iPodTrack track;
            private KDN source;
            private ZALRELIN.Device.SyncItemCompletedHandler itemCompleted;
            private SRN reason;

            /// <summary>
            /// This is the upload form: it keeps the source to copy from and takes a
            /// whole-operation completion handler.
            /// </summary>
            public TrackSyncOperation(iPodTrack track, KDN source, ZALRELIN.Device.SyncCompletedHandler completed, object userState)
                : base(track, userState, completed)
            {
                this.track = track;
                this.source = source;
            }

            /// <summary>
            /// This is the per-item form made by JU: it has no source and no SyncCompletedHandler,
            /// and reports through itemCompleted.
            /// </summary>
            public TrackSyncOperation(iPodTrack track, ZALRELIN.Device.SyncItemCompletedHandler completed, object userState)
                : base(track, userState, (ZALRELIN.Device.SyncCompletedHandler)null)
            {
                if (track == null)
                {
                    throw new ArgumentNullException(UBO.I(4240));
                }
                this.track = track;
                itemCompleted = completed;
            }

            protected override void UW()
            {
                PDO database = GetDatabase();
                switch (track.WY)
                {
                    // The add succeeds only if an upload was started through KL and database.TL
                    // accepts it. Otherwise the operation fails at once with a message and
                    // completes.
                    case RKQ.Added:
                        if (!((track.state & BNP.Uploading) == BNP.Uploading
                            && database.TL(track.NL, track.DW, track.AL, track.TL, source, JWO.JU(track.DI), this)))
                        {
                            ZW = PRN.Failed;
                            WL = UBO.I(69368);
                            MW();
                        }
                        break;
                    case RKQ.Deleted:
                        // An NL of 0 means the track has no device id yet. Nothing is removed, and
                        // the delete succeeds at once with reason Delete.
                        if (track.NL != 0L)
                        {
                            if (!database.NL(track.NL, this))
                            {
                                WL = UBO.I(69331);
                                ZW = PRN.Failed;
                                MW();
                            }
                        }
                        else
                        {
                            ZW = PRN.Succeeded;
                            reason = SRN.Delete;
                            MW();
                        }
                        break;
                    case RKQ.Modified:
                        // A track with a device id has its property record written through XL.
                        // With an NL of 0 it succeeds at once with reason Update and no database
                        // call.
                        if (track.NL != 0L)
                        {
                            if (!database.XL(track.QT.BL(track.WY), this))
                            {
                                WL = UBO.I(69331);
                                ZW = PRN.Failed;
                            }
                            return;
                        }
                        ZW = PRN.Succeeded;
                        reason = SRN.Update;
                        MW();
                        break;
                    // Any other WY value completes without changing ZW.
                    default:
                        MW();
                        break;
                }
            }

            private PDO GetDatabase()
            {
                PDO database = ((DeviceTask)track.MediaLibrary).Database;
                return database;
            }

            protected override void GW(EventArgs e)
            {
                // The flags are cleared whatever the result, so after a failed upload KL can start
                // another one.
                track.state &= ~(BNP.New | BNP.Uploading | BNP.Deleting);
                if (ZW == PRN.Succeeded)
                {
                    // After a successful add, the device's track id is looked up and its fresh
                    // record replaces QT. If SL returns null, the old record is kept.
                    if (track.WY == RKQ.Added)
                    {
                        PDO database = GetDatabase();
                        long trackId;
                        database.HL(track.NL, JWO.JU(track.DI), out trackId);
                        BDO properties = database.SL(trackId);
                        if (properties != null)
                        {
                            track.CQ(properties);
                        }
                    }
                    track.DH();
                }
                // The item handler runs before the base completion and before isSyncing is reset,
                // so a JU call made from either handler returns null.
                if (itemCompleted != null)
                {
                    itemCompleted(track, new ZALRELIN.Device.SyncItemCompletedEventArgs(AsyncState, track, ZW, 0, WL, reason));
                }
                base.GW(e);
                track.isSyncing = false;
            }

            /// <summary>
            /// JU appends handlers here with += when a caller joins a pending upload.
            /// </summary>
            public ZALRELIN.Device.SyncItemCompletedHandler ItemCompleted
            {
                get { return itemCompleted; }
                set { itemCompleted = value; }
            }
        }

        private class ArtworkOperation : EFV
        {
            private iPodTrack track;
            private GDN target;

            public ArtworkOperation(iPodTrack track, GDN target, ZALRELIN.Device.SyncCompletedHandler completed, object userState)
                : base(track, userState, completed)
            {
                if (track == null || target == null)
                {
                    throw new ArgumentNullException();
                }
                this.track = track;
                this.target = target;
            }

            /// <summary>
            /// ZW becomes Succeeded only when IL returns true; otherwise it keeps its current
            /// value.
            /// </summary>
            protected override void UW()
            {
                if (((DeviceTask)track.MediaLibrary).Database.IL(track.NL, target, int.MaxValue, int.MaxValue, this))
                {
                    ZW = PRN.Succeeded;
                }
            }
        }

        #endregion
    }
}
