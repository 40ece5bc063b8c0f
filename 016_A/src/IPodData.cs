/*
 * Wraps device media records as items and runs their device work through queued tasks. DBO keeps
 * an FQO snapshot copied from a BDO record, exposes its fields as properties, and puts import,
 * update, add and artwork tasks on the owning library's Primary or Secondary queues. ImportTask
 * picks its action from the item's WY. When it completes it clears the Synchronizing flag that KL
 * set, reloads the record after a successful download and reports to any item-completed handler.
 * BBO initializes a device by reading store info between WL and BL calls, then building two volume
 * descriptions, and moves its sync state from Initializing to Ready or Error. Item operations need
 * Owner set first, because JU and every queue are reached through it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Resources;
using System.ComponentModel;
using System.IO;
using System.Threading;


namespace A
{
    #region IpodMediaItem
    /// <summary>
    /// Media item whose data lives in QT. It is replaced wholesale by CQ(BDO), and only the id
    /// changes with CQ(long). The flags field tracks whether an import is in flight.
    /// </summary>
    internal class DBO : XKQ<DBO.FQO>, OAP, IXVONO, UXP,CXP, FXP, IKQ, WRN, WNP, RJP
    {
        #region Classes
        /// <summary>
        /// Editable snapshot of one BDO record, plus status, media type and category fields that
        /// have no record source and keep their defaults.
        /// </summary>
        public class FQO : NKQ
        {

            #region Public fields
            public long I;
            public string sn;
            public string Z;
            public string DL;
            public string LL;
            public double so;
            public long sp;
            public DateTime st;
            public DateTime su;
            public string QL;
            public string sv;
            public string VL;
            public int sw;

            public string WL = String.Empty;
            public QNP sq = QNP.Ok;
            public ZALRELIN.Device.MediaType sr = ZALRELIN.Device.MediaType.Unknown;
            public ZALRELIN.Device.MediaCategoryType ss = ZALRELIN.Device.MediaCategoryType.Unknown;
            #endregion
            #region Private field
            /// <summary>
            /// Set only by the record constructor. BL writes back into this instance, so BL needs
            /// an FQO built from a record.
            /// </summary>
            private BDO record;
            #endregion

            #region Constructors
            public FQO()
            {
            }
            public FQO(BDO record)
            {
                WL = String.Empty;
                sq = QNP.Ok;
                sr = ZALRELIN.Device.MediaType.Unknown;

                ss =  ZALRELIN.Device.MediaCategoryType.Unknown;

                this.I = record.NL;
                this.sn = record.IB;
                this.LL = record.TL;
                // Both Z and DL come from the stored path, not from the record. For "x/song.mp3",
                // Z is "song.mp3" and DL is "mp3", with the dot trimmed.
                this.Z = System.IO.Path.GetFileName(this.LL);
                this.DL = System.IO.Path.GetExtension(this.LL).TrimStart('.');
     
                // The record keeps FN in thousandths, so 215000 becomes 215.0 here.
                this.so = (double)record.FN / 1000.0;
                this.sp =  record.JU;
                this.st = record.QW;
                this.su = record.BW;
                this.QL = record.WI;
                this.sv = record.LI;
                this.VL = record.QI;
                this.sw = record.BI;
                this.record = record;

                // The category is converted by JWO.AU from the record's own category value.
                this.ss = JWO.AU(record.DI);
            }
            #endregion
            #region Public functions
            /// <summary>
            /// Copies the edited snapshot back into the original record and returns that same
            /// record instance, which the Update path hands to the agent's XL.
            /// </summary>
            public BDO BL(RKQ action)
            {
                this.record.IB= this.sn;
                this.record.TL = this.LL;
                // Reverses the constructor's scaling: 215.5 becomes 215500, and any fraction below
                // a thousandth is truncated.
                this.record.FN = (int)(this.so * 1000);
                // The long size is narrowed to int. Values above Int32.MaxValue do not survive
                // this cast.
                this.record.JU = (int)this.sp;
                // QW is stamped with the current time on every write-back, whatever st holds.
                this.record.QW = DateTime.Now;
                this.record.IB = this.sn;
                // A null text field leaves the record's existing value in place, so null means
                // "unchanged" rather than "clear".
                if (this.QL != null)
                {
                    this.record.WI = this.QL;
                }
                if (this.sv != null)
                {
                    this.record.LI = this.sv;
                }
                if (this.VL != null)
                {
                    this.record.QI = this.VL;
                }
                this.record.BI = this.sw;
                return record;
            }
            #endregion
        }

       

        /// <summary>
        /// Asks the device database for an item's artwork and sends it to the target. It runs on
        /// the Primary queue.
        /// </summary>
        private class ArtworkTask : EFV
        {
            #region Private fields
            private DBO item;
            private GDN target;
            #endregion

            #region Constructors
            public ArtworkTask(DBO item, GDN target,  ZALRELIN.Device.SyncCompletedHandler completed, object state)
                : base(item, state, completed)
            {
                // Both arguments are required, because UW uses the item's id and the target.
                if (item == null || target == null)
                {
                    throw new ArgumentNullException();
                }
                this.item = item;
                this.target = target;
            }
            #endregion
            #region Protected functions

            /// <summary>
            /// Passes Int32.MaxValue for both size limits, so the size given to FL is not
            /// forwarded.
            /// </summary>
            protected override void UW()
            {
                ((DeviceTask)this.item.JU).Database.IL(this.item.NL, target, Int32.MaxValue, Int32.MaxValue, this);
            }
            #endregion
        }
        /// <summary>
        /// Performs the Download, Update or Add action chosen by the item's WY. Completion is
        /// handled in GW.
        /// </summary>
        private class ImportTask : EFV
        {
            #region Private Field
            private DBO item;
            private KDN source;
            private ZALRELIN.Device.SyncItemCompletedHandler itemCompleted;
            private SRN result;
            #endregion

            #region Public functions
            /// <summary>
            /// Used by KL. It carries the source stream and a plain completion handler, with no
            /// item-completed callback.
            /// </summary>
            public ImportTask(DBO item,  KDN source, ZALRELIN.Device.SyncCompletedHandler completed, object state)
                : base(item, state, completed)
            {
                this.item = item;
                this.source = source;
            }
            /// <summary>
            /// Used by GetImportTask. There is no source, so the Download branch would pass null as
            /// the source.
            /// </summary>
            public ImportTask(DBO item, ZALRELIN.Device.SyncItemCompletedHandler itemCompleted, object state)
                : base(item, state, (ZALRELIN.Device.SyncCompletedHandler)null)
            {
                if (item == null)
                {
                    throw new ArgumentNullException(UBO.I(4240));
                }
                this.item = item;

                this.itemCompleted = itemCompleted;
            }
            #endregion
            #region Protected functions
            protected override void UW()
            {
                PDO agent = this.GetAgent();
                switch (this.item.WY)
                {
                    case RKQ.Download:
                        {
                            // If the agent refuses to start the transfer, the task fails and
                            // completes at once. Otherwise the agent finishes it through this
                            // task.
                            if (!agent.TL(item.NL, item.DW, item.AL, item.TL, source, JWO.JU(item.DI), this))
                            {
                                base.ZW = PRN.Failure;
                                this.MW();
                            }
                        }
                        break;

                    case RKQ.Update:
                        {

                            // A zero id means the item has no record on the device, so there is
                            // nothing to write. The update counts as done.
                            if (item.NL != 0)
                            {
                                if (!agent.XL(item.QT.BL(this.item.WY), this))
                                {
                                    base.WL = UBO.I(69331);
                                    base.ZW = PRN.Failure;
                                }
                            }
                            else
                            {
                                // Only this branch sets Updated. A successful XL leaves the result
                                // at its default.
                                this.result = SRN.Updated;
                            }
                    
                        }
                        break;
                    case RKQ.Add:
                        {

                            // A zero id skips the agent call entirely.
                            if (item.NL != 0)
                            {
                                if (!agent.NL(item.NL, this))
                                {
                                    base.WL = UBO.I(69331);
                                    base.ZW = PRN.Failure;
                                    this.MW();
                                }
                            }
                            // Set even after a failed NL call, so callers must check the status as
                            // well as the result.
                            this.result = SRN.Added;

                        }
                        break;
                    default:
                        // Any other action does nothing and just completes the task.
                        this.MW();
                        break;
                }
            }
            private PDO GetAgent()
            {
                PDO agent = ((DeviceTask)this.item.JU).Database;
                return agent;
            }

            /// <summary>
            /// Runs on completion, in this order: reset flags, refresh the item, report to the item
            /// handler, then complete the base.
            /// </summary>
            protected override void GW(EventArgs e)
            {
                // Clearing Synchronizing here is what allows KL to start another import.
                this.item.flags &= ~(BNP.Unknown | BNP.Synchronizing);
                if (base.ZW == PRN.Ok)
                {
                    if (this.item.WY == RKQ.Download)
                    {
                        PDO agent = this.GetAgent();
                        long recordId;
                        // After a download the record is looked up again by id, so the item holds
                        // what the device actually stored.
                        bool found = agent.HL(this.item.NL, LDO.DL, out recordId);
                        BDO record = agent.SL(recordId);
                        if (record != null)
                        {
                            // A null record leaves the old snapshot untouched.
                            this.item.CQ(record);
                        }
                    }

                    this.item.DH();
                }
                // Args carry the task's state, status, message and result. Result stays default
                // when no branch set it.
                if (this.itemCompleted != null)
                {
                    this.itemCompleted(this, new ZALRELIN.Device.SyncItemCompletedEventArgs(base.AsyncState, this, base.ZW, 0, base.WL, this.result));
                }
                base.GW(e);
            }

            /// <summary>
            /// Reassigned by GetImportTask, so a later caller takes over the callback of an import
            /// already in flight.
            /// </summary>
            public ZALRELIN.Device.SyncItemCompletedHandler ItemCompleted
            {
                get
                {
                    return this.itemCompleted;
                }
                set
                {
                    this.itemCompleted = value;
                }
            }

            #endregion
          
        }
        #endregion
        #region Private fields
        /// <summary>
        /// Holds Synchronizing from KL until ImportTask.GW clears it. Unknown is set by the path
        /// constructor.
        /// </summary>
        private BNP flags;
        private KQO owner;
        /// <summary>
        /// The last task created by KL. It is not cleared after completion.
        /// </summary>
        private ImportTask importTask;
        #endregion

        #region Constructors
        public DBO()
        {
            this.QT = new FQO();
        }
        /// <summary>
        /// Builds an item from a local file path, with no device id yet. Here DL keeps the leading
        /// dot, so "a/b.mp3" gives sn "b" and DL ".mp3".
        /// </summary>
        public DBO(string path, ZALRELIN.Device.MediaCategoryType category)
        {
            this.QT = new FQO();
            this.QT.sn = System.IO.Path.GetFileNameWithoutExtension(path);
            this.QT.Z = System.IO.Path.GetFileName(path);
            this.QT.DL = System.IO.Path.GetExtension(path);
            this.QT.ss = category;
            this.QT.LL = path;

            this.flags = BNP.Unknown;
        }
        /// <summary>
        /// QT is built from the record, so BL can write back.
        /// </summary>
        public DBO(BDO record)
        {
            this.CQ(record);
        }
        #endregion

        #region Public methods

        #region Common part of IMediaItem

        public void CQ(BDO record)
        {
            this.QT = new FQO(record);
        }

        /// <summary>
        /// Changes only the id and keeps the rest of the snapshot.
        /// </summary>
        public void CQ(long id)
        {
            this.QT.I = id;
        }

        #endregion

        #region Progress

        /// <summary>
        /// Returns the running import if there is one. Otherwise it creates a new task and queues
        /// it on Secondary.
        /// </summary>
        public XJN LL(ZALRELIN.Device.SyncItemCompletedHandler itemCompleted, object state)
        {
            YFV task = this.GetImportTask(itemCompleted, state);
            // The running import is already queued, so queuing it again is skipped.
            if (task != this.importTask)
            {
                ((DeviceTask)this.JU).Secondary.LL((RBO)task);
            }
            return task;

        }
        /// <summary>
        /// While Synchronizing is set, it reuses importTask and moves the callback to the new
        /// handler. Otherwise it returns a fresh, unqueued task that is not stored in importTask.
        /// </summary>
        internal YFV GetImportTask(ZALRELIN.Device.SyncItemCompletedHandler itemCompleted, object state)
        {
            if ((this.flags & BNP.Synchronizing) == BNP.Synchronizing)
            {
                this.importTask.ItemCompleted = itemCompleted;
                return this.importTask;

            }
            else
            {
                ImportTask task = new ImportTask(this, itemCompleted, state);
                return task;
            }
        }

        #endregion


        #region Import


        /// <summary>
        /// Starts a device import from source. Only one import may run per item: the flag is set
        /// before queuing, and a second call returns null until completion clears it.
        /// </summary>
        public XJN KL(KDN source, ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            if ((this.flags & BNP.Synchronizing) == BNP.Synchronizing)
            {
                return null;
            }
            else
            {
                // The item's size is taken from the source before the transfer starts.
                this.QT.sp = ((EUX)source).JL;
                this.flags |= BNP.Synchronizing;
                this.importTask = new ImportTask(this, source, completed, state);
                ((DeviceTask)this.JU).Secondary.LL(this.importTask);


                return this.importTask;
            }
        }
        /// <summary>
        /// Queues on Primary rather than Secondary, so artwork requests do not wait behind imports.
        /// </summary>
        public XJN FL(GDN target, System.Drawing.Size size, ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            ArtworkTask task = new ArtworkTask(this, target, completed, state);
            ((DeviceTask)this.JU).Primary.LL(task);
            return task;

        }
        /// <summary>
        /// This direction is not supported and always throws.
        /// </summary>
        public XJN UL(KDN source, ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            throw new NotSupportedException();
        }
        public XJN EL(GDN target, ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            // Exports the file at the item's path through the context's ZW.EL transfer, via MDO.Z.
            return MDO.Z(((DeviceTask)this.JU).Context.ZW.EL, this.TL, target, completed, state);
        }
        /// <summary>
        /// The stream is opened from the item's path with the caller's mode and options.
        /// </summary>
        public Stream YL(AKN mode, FileOptions options)
        {
            return ((DeviceTask)this.JU).Context.JW.QL(this.TL, mode, options);
        }
        #endregion


        #endregion

        #region Public properties
        #region Common part of IMediaItem

        /// <summary>
        /// In seconds, scaled from the record's thousandths.
        /// </summary>
        public double FN
        {
            get
            {
                return this.QT.so;
            }
        }
        public string ZL
        {
            get
            {
                return this.QT.WL;
            }
        }
        public string LI
        {
            get
            {
                return this.QT.sv;
            }
            set
            {
                this.QT.sv = value;
            }
        }
        public string WI
        {
            get
            {
                return this.QT.QL;
            }
            set
            {
                this.QT.QL = value;
            }
        }
        public string QI
        {
            get
            {
                return this.QT.VL;
            }
            set
            {
                this.QT.VL = value;
            }
        }
        public int BI
        {
            get
            {
                return this.QT.sw;
            }
            set
            {
                this.QT.sw = value;
            }
        }
        public string DW
        {
            get
            {
                return this.QT.sn;
            }
            set
            {
                this.QT.sn = value;
            }
        }
        public string AL
        {
            get
            {
                return this.QT.Z;
            }
        }
        public string TL
        {
            get
            {
                return this.QT.LL;
            }
        }
        public string HL
        {
            get
            {
                return this.QT.DL;
            }
        }
        public long WW
        {
            get
            {
                return this.QT.sp;
            }
        }
        public DateTime QW
        {
            get
            {
                return this.QT.st;
            }
        }
        public DateTime BW
        {
            get
            {
                return this.QT.su;
            }
        }
        public QNP JL
        {
            get
            {
                return this.QT.sq;
            }
        }
        public ZALRELIN.Device.MediaType LW
        {
            get
            {
                return this.QT.sr;
            }
        }
        public BNP GL
        {
            get
            {
                return this.flags;
            }
        }
        public ZALRELIN.Device.MediaCategoryType DI
        {
            get
            {
                return this.QT.ss;
            }
        }
        public long NL
        {
            get
            {
                return this.QT.I;
            }
        }
        /// <summary>
        /// Explicit interface version that returns the same id boxed as object.
        /// </summary>
        object RJP.NL
        {
            get
            {
                return this.QT.I;
            }
        }
        #endregion
        #endregion


        #region Implementation of IMediaItem

        /// <summary>
        /// Requires Owner to have been set. Every device operation casts the result to the device library (DeviceTask).
        /// </summary>
        public EQO JU
        {
            get
            {
                return this.owner.JU;
            }
        }

        /// <summary>
        /// Must be assigned before any device operation, because JU reads through it.
        /// </summary>
        public KQO Owner
        {
            get
            {
                return this.owner;
            }
            internal set
            {
                this.owner = value;
            }
        }

        #endregion
    }
    #endregion
    #region MediaItemCollection
    #endregion
    #region Playlist
    #endregion

    #region MediaDevice
    /// <summary>
    /// Device with three volumes and a sync state. Initialization runs as a queued InitializeTask.
    /// </summary>
    internal class BBO : MTP,	HIN
    {
        #region Classes
        /// <summary>
        /// Reads device store info and fills in the volume fields. Status checks and retries go
        /// through GFV.I.
        /// </summary>
        private class InitializeTask : EFV
        {
            #region private field

            private BBO owner;
            #endregion
            #region constructors
            public InitializeTask(BBO owner,  ZALRELIN.Device.SyncCompletedHandler completed, object state)
                : base(owner, state, completed)
            {
                if (owner == null)
                {
                    throw new ArgumentNullException(UBO.I(7407));
                }
                this.owner = owner;
            }
            #endregion
            #region protected functions
            protected override void UW()
            {
                this.owner.syncState = EIN.Initializing;

                int retries = 0;
                GUV store = this.owner.device.ZW;
                FRX info;
                // BL runs even if QL throws, so each WL is matched by a BL.
                try
                {
                    store.WL();
                    info = store.QL(UBO.I(11733));
                }
                finally
                {
                    store.BL();
                }

                if (info != null)
                {
                    long blockSize = FRX.I(info, UBO.I(11846));
                    long totalBlocks = FRX.I(info, UBO.I(11887));
                    long availableBlocks = FRX.I(info, UBO.I(11774));
                    long badBlocks = FRX.I(info, UBO.I(11809));

                    string driveName = String.Empty;

                    DriveInfo[] drives = this.owner.device.AW.FY.VW;

                    // With no drives, the media volume keeps an empty name.
                    if (drives.Length > 0)
                    {
                        driveName = drives[0].Name;

                    }

                    // The third value is the first minus the second. For 1000 and 512 it is 488.
                    this.owner.systemVolume = new VBO(totalBlocks, blockSize, (totalBlocks - blockSize), String.Empty, QNP.Ok, ATP.Available);
                    // Built the same way from the other two counts. For 800 and 3 it is 797. It is
                    // marked Warning where the other is Ok.
                    this.owner.mediaVolume = new VBO(availableBlocks, badBlocks, (availableBlocks - badBlocks), driveName, QNP.Warning, ATP.Available);
                }
                else
                {
                    // Missing info fails the task, but the volume fields keep their previous
                    // values.
                    base.ZW = PRN.Failure;
                }

                PRN status = base.ZW;
                // retries starts at zero for each run. When GFV.I returns true, the task ends in
                // Error without bumping syncVersion.
                if (GFV.I(this, ref status, ref retries, 80))
                {
                    base.ZW = status;
                    this.owner.syncState = EIN.Error;
                    this.MW();
                    return;
                }
                this.YV = PRN.Ok;
                // Rises once per initialization that gets past the retry check, so readers can
                // spot a fresh result.
                this.owner.syncVersion++;
                // Ready only when the status stayed Ok. A failed lookup still bumps the version
                // but ends in Error.
                this.owner.syncState = ((status == PRN.Ok) ? EIN.Ready : EIN.Error);
                this.MW();
            }
            #endregion

        }
        #endregion
        #region Private fields
        private JUV device;
        private VBO systemVolume;
        private VBO mediaVolume;
        private VBO extraVolume;
        private EIN syncState;
        private int syncVersion;
        private IBO worker;
        #endregion
        #region MediaDrive overide functions
        /// <summary>
        /// Sets the flag on e for every connection type except Network.
        /// </summary>
        private void JU(object sender, XBO e)
        {
            if (this.device.VW.SQ != YUQ.Network)
            {
                e.I = true;
            }
        }

        #endregion

        #region Public functions
        #region Initialization functions
        /// <summary>
        /// Queues initialization on the worker and returns the task. Its progress shows in
        /// SyncState and SyncVersion.
        /// </summary>
        public XJN I(ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            BBO.InitializeTask task = new BBO.InitializeTask(this, completed, state); 
            this.worker.LL(task);
            return task;
        }
        #endregion
        #endregion

        #region Public properties
        /// <summary>
        /// Null until an initialization has found the store info.
        /// </summary>
        public JTP NQ
        {
            get
            {
                return this.systemVolume;
            }
        }

        public JTP QA
        {
            get
            {
                return this.mediaVolume;
            }
        }

        public JTP BA
        {
            get
            {
                return this.extraVolume;
            }
        }
        #endregion
        /// <summary>
        /// Initializing while the task runs, then Ready or Error.
        /// </summary>
        public EIN SyncState
        {
            get
            {
                return this.syncState;
            }
        }

        public int SyncVersion
        {
            get
            {
                return this.syncVersion;
            }
        }

        /// <summary>
        /// Always returns the same constant.
        /// </summary>
        public KIN DL
        {
            get
            {
                return KIN.ObdaVikLib;
            }
        }

        protected virtual void CC(EventArgs e)
        {
            // Copied to a local first, so an unsubscribe between the null check and the call
            // cannot cause a null call.
            EventHandler handler = VA;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler VA;
    }
    #endregion
    #region Copy Helper


    #endregion
}
