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
    internal class DBO : XKQ<DBO.FQO>, OAP, IXVONO, UXP,CXP, FXP, IKQ, WRN, WNP, RJP
    {
        #region Classes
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
            private BDO record;
            #endregion

            #region Constructors
            public FQO()
            {
            }
            /// <summary>
            /// Builds item fields from a device record. Duration is stored in the record as integer
            /// milliseconds and exposed in seconds, so FN 215500 gives so 215.5.
            /// </summary>
            public FQO(BDO record)
            {
                WL = String.Empty;
                sq = QNP.Ok;
                sr = ZALRELIN.Device.MediaType.Unknown;

                ss =  ZALRELIN.Device.MediaCategoryType.Unknown;

                this.I = record.NL;
                this.sn = record.IB;
                this.LL = record.TL;
                this.Z = System.IO.Path.GetFileName(this.LL);
                // The extension is stored without its leading dot, for example "mp3". The
                // path-based DBO constructor instead keeps the dot.
                this.DL = System.IO.Path.GetExtension(this.LL).TrimStart('.');
     
                this.so = (double)record.FN / 1000.0;
                this.sp =  record.JU;
                this.st = record.QW;
                this.su = record.BW;
                this.QL = record.WI;
                this.sv = record.LI;
                this.VL = record.QI;
                this.sw = record.BI;
                this.record = record;

                this.ss = JWO.AU(record.DI);
            }
            #endregion
            #region Public functions
            /// <summary>
            /// Writes the editable fields back into the wrapped record and stamps QW with the
            /// current time. Text fields that are null keep the record's old values.
            /// </summary>
            public BDO BL(RKQ action)
            {
                this.record.IB= this.sn;
                this.record.TL = this.LL;
                // Seconds become integer milliseconds, truncated: 215.5049 gives 215504. JU is
                // narrowed to int, so a size above int.MaxValue wraps around.
                this.record.FN = (int)(this.so * 1000);
                this.record.JU = (int)this.sp;
                this.record.QW = DateTime.Now;
                this.record.IB = this.sn;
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
                if (item == null || target == null)
                {
                    throw new ArgumentNullException();
                }
                this.item = item;
                this.target = target;
            }
            #endregion
            #region Protected functions

            protected override void UW()
            {
                ((OWO)this.item.JU).JU.IL(this.item.NL, target, Int32.MaxValue, Int32.MaxValue, this);
            }
            #endregion
        }
        private class ImportTask : EFV
        {
            #region Private Field
            private DBO item;
            private KDN source;
            private ZALRELIN.Device.SyncItemCompletedHandler itemCompleted;
            private SRN result;
            #endregion

            #region Public functions
            public ImportTask(DBO item,  KDN source, ZALRELIN.Device.SyncCompletedHandler completed, object state)
                : base(item, state, completed)
            {
                this.item = item;
                this.source = source;
            }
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
            /// <summary>
            /// Runs the device operation for the item's WY action. Update and Add only call the
            /// device when the item already has an id (NL != 0). Other actions finish the task
            /// without work.
            /// </summary>
            protected override void UW()
            {
                PDO agent = this.GetAgent();
                switch (this.item.WY)
                {
                    case RKQ.Download:
                        {
                            bool downloaded = agent.TL(item.NL, item.DW, item.AL, item.TL, source, JWO.JU(item.DI), this);
                        }
                        break;

                    case RKQ.Update:
                        {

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
                                this.result = SRN.Updated;
                            }
                    
                        }
                        break;
                    case RKQ.Add:
                        {

                            if (item.NL != 0)
                            {
                                if (!agent.NL(item.NL, this))
                                {
                                    base.WL = UBO.I(69331);
                                    base.ZW = PRN.Failure;
                                }
                            }
                            this.result = SRN.Added;

                        }
                        break;
                    default:
                        this.MW();
                        break;
                }
            }
            private PDO GetAgent()
            {
                PDO agent = ((OWO)this.item.JU).JU;
                return agent;
            }

            /// <summary>
            /// Completion clears the Unknown and Synchronizing flags first, so a new import can
            /// start. After a successful download it reloads the device record to pick up the id
            /// and fields the device assigned.
            /// </summary>
            protected override void GW(EventArgs e)
            {
                this.item.flags &= ~(BNP.Unknown | BNP.Synchronizing);
                if (base.ZW == PRN.Ok)
                {
                    if (this.item.WY == RKQ.Download)
                    {
                        PDO agent = this.GetAgent();
                        long recordId;
                        // recordId is used even when the lookup reports not found. A null record
                        // from SL simply leaves the item as it was.
                        bool found = agent.HL(this.item.NL, LDO.DL, out recordId);
                        BDO record = agent.SL(recordId);
                        if (record != null)
                        {
                            this.item.CQ(record);
                        }
                    }

                    this.item.DH();
                }
                if (this.itemCompleted != null)
                {
                    this.itemCompleted(this, new ZALRELIN.Device.SyncItemCompletedEventArgs(base.AsyncState, this, base.ZW, 0, base.WL, this.result));
                }
                // The base completion runs after the item callback, so ItemCompleted subscribers
                // see the task before the base completion handlers run.
                base.GW(e);
            }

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
        private BNP flags;
        private KQO owner;
        private ImportTask importTask;
        #endregion

        #region Constructors
        public DBO()
        {
            this.QT = new FQO();
        }
        /// <summary>
        /// Items made from a local path start flagged Unknown and have id 0. This makes an Update
        /// task skip the device call until an id is assigned.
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
        public DBO(BDO record)
        {
            this.CQ(record);
        }
        #endregion

        #region Public methods

        #region Common part of IMediaItem

        /// <summary>
        /// Replaces the whole FQO, so values set through properties but not yet written with BL are
        /// discarded.
        /// </summary>
        public void CQ(BDO record)
        {
            this.QT = new FQO(record);
        }

        public void CQ(long id)
        {
            this.QT.I = id;
        }

        #endregion

        #region Progress

        public XJN LL(ZALRELIN.Device.SyncItemCompletedHandler itemCompleted, object state)
        {
            YFV task = this.GetImportTask(itemCompleted, state);
            ((OWO)this.JU).AU.LL((RBO)task);
            return task;

        }
        /// <summary>
        /// While an import is in flight this returns that same task and replaces its item callback.
        /// The last caller wins and earlier callbacks are dropped.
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
        /// Only one import per item at a time: a second call while synchronising returns null. The
        /// size is taken from the source before the task is queued.
        /// </summary>
        public XJN KL(KDN source, ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            if ((this.flags & BNP.Synchronizing) == BNP.Synchronizing)
            {
                return null;
            }
            else
            {
                this.QT.sp = ((EUX)source).JL;
                this.flags |= BNP.Synchronizing;
                this.importTask = new ImportTask(this, source, completed, state);
                ((OWO)this.JU).AU.LL(this.importTask);


                return this.importTask;
            }
        }
        public XJN FL(GDN target, System.Drawing.Size size, ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            ArtworkTask task = new ArtworkTask(this, target, completed, state);
            ((OWO)this.JU).JU.LL(task);
            return task;

        }
        public XJN UL(KDN source, ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            throw new NotSupportedException();
        }
        public XJN EL(GDN target, ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            return MDO.Z(((OWO)this.JU).JU.ZW.EL, this.TL, target, completed, state);
        }
        public Stream YL(AKN mode, FileOptions options)
        {
            return ((OWO)this.JU).JU.JW.QL(this.TL, mode, options);
        }
        #endregion


        #endregion

        #region Public properties
        #region Common part of IMediaItem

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
        /// Requires Owner to have been set. Every device operation casts the result to OWO.
        /// </summary>
        public EQO JU
        {
            get
            {
                return this.owner.JU;
            }
        }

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
    /// <summary>
    /// This is the class of a collection of iPod playlists.
    /// </summary>
    internal class LBO : PAP, System.Collections.ICollection
    {
        private System.Collections.Generic.List<WBO> items;
        public LBO()
        {
            this.items = new System.Collections.Generic.List<WBO>();
        }
        /// <summary>
        /// Returns the index the playlist now has. Duplicates are allowed.
        /// </summary>
        public int Z(WBO playlist)
        {
            int index = this.items.Count;
            this.items.Add(playlist);
            return index;
        }

        SAP PAP.UQ(string name)
        {
            return UQ(name);
        }

        /// <summary>
        /// Returns the first playlist whose DW equals the name by ordinal comparison, or null if
        /// none matches.
        /// </summary>
        public WBO UQ(string name)
        {
            foreach (WBO playlist in this)
            {
                if (playlist.DW == name)
                {
                    return playlist;
                }
            }
            return null;
        }

        public void Clear()
        {
            this.items.Clear();
        }

        public void UI(SAP playlist)
        {
            this.items.Remove((WBO)playlist);
        }

        public void RemoveAt(int index)
        {
            this.items.RemoveAt(index);
        }


        [System.Runtime.CompilerServices.IndexerName("DR")]
        public SAP this[int index]
        {
            get
            {
                return this.items[index];
            }
        }


        public void CopyTo(System.Array array, int index)
        {
            ((System.Collections.ICollection)this.items).CopyTo(array, index);
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return ((System.Collections.IEnumerable)this.items).GetEnumerator();
        }
        public bool CI(SAP playlist)
        {
            return this.items.Contains((WBO)playlist);
        }
        public int Count
        {
            get
            {
                return this.items.Count;
            }
        }

        public bool IsSynchronized
        {
            get
            {
                return ((System.Collections.ICollection)this.items).IsSynchronized;
            }
        }
        public object SyncRoot
        {
            get
            {
                return ((System.Collections.ICollection)this.items).SyncRoot;
            }
        }

    }
    #endregion
    #region Playlist
    internal class WBO : SAP, IJP
    {
        #region private fields
        private long id;
        private string name;

        #endregion


        #region Constructors
        public WBO(long id, string name)
        {
            this.id = id;
            this.name = name;

        }
        #endregion
        #region IMediaCollection member

        public string DW
        {
            get
            {
                return this.name;
            }
        }
        
        public long NL
        {
            get
            {
                return this.id;
            }
        }
        #endregion
    }
    #endregion

    #region MediaDevice
    internal class BBO : MTP,	HIN
    {
        #region Classes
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
            /// <summary>
            /// Reads storage figures from the device store between WL and BL. BL runs in finally,
            /// so the store is released even if the query throws. A null result marks the task as
            /// failed.
            /// </summary>
            protected override void UW()
            {
                this.owner.syncState = EIN.Initializing;

                int retries = 0;
                GUV store = this.owner.device.ZW;
                FRX info;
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

                    // Uses the first drive reported for the device as the media volume name. It
                    // stays empty when the device reports none.
                    DriveInfo[] drives = this.owner.device.AW.FY.VW;

                    if (drives.Length > 0)
                    {
                        driveName = drives[0].Name;

                    }

                    // The third argument is computed by subtracting values of different kinds,
                    // block count minus block size. It is not a free-block count.
                    this.owner.systemVolume = new VBO(totalBlocks, blockSize, (totalBlocks - blockSize), String.Empty, QNP.Ok, ATP.Available);
                    this.owner.mediaVolume = new VBO(availableBlocks, badBlocks, (availableBlocks - badBlocks), driveName, QNP.Warning, ATP.Available);
                }
                else
                {
                    base.ZW = PRN.Failure;
                }

                PRN status = base.ZW;
                // GFV.I decides whether to stop with an error, given the status, a retry counter
                // starting at 0, and 80. On that path the state becomes Error and syncVersion is
                // not bumped.
                if (GFV.I(this, ref status, ref retries, 80))
                {
                    base.ZW = status;
                    this.owner.syncState = EIN.Error;
                    this.MW();
                    return;
                }
                this.YV = PRN.Ok;
                // syncVersion is bumped only when initialisation gets past the check above.
                // Readers can compare SyncVersion to detect a fresh read.
                this.owner.syncVersion++;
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
        /// Handler that sets the cancel flag on an XBO so the worker skips the item. It skips every
        /// item unless the device's VW.SQ reports Network.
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
        public XJN I(ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            BBO.InitializeTask task = new BBO.InitializeTask(this, completed, state); 
            this.worker.LL(task);
            return task;
        }
        #endregion
        #endregion

        #region Public properties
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

        public KIN DL
        {
            get
            {
                return KIN.ObdaVikLib;
            }
        }

        protected virtual void CC(EventArgs e)
        {
            EventHandler handler = VA;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler VA;
    }
    internal class VBO : JTP
    {
        #region private fields

        private long blocks;
        private long reservedBlocks;
        private long freeBlocks;
        private string driveName;
        private QNP status;
        private ATP availability;
        #endregion

        #region constructors
        public VBO(long blocks, long reservedBlocks, long freeBlocks, string driveName, QNP status, ATP availability)
        {
            this.blocks = blocks;
            this.reservedBlocks = reservedBlocks;
            this.freeBlocks = freeBlocks;
            this.driveName = driveName;
            this.status = status;
            this.availability = availability;

        }
        #endregion

        #region public properties
        public long I
        {
            get
            {
                return this.blocks;
            }
        }
        public long Z
        {
            get
            {
                return this.reservedBlocks;
            }
        }
        public long DL
        {
            get
            {
                return this.freeBlocks;
            }
        }
        public QNP LL
        {
            get
            {
                return this.status;
            }
        }
        public string WL
        {
            get
            {
                return this.driveName;
            }
        }

        public ATP QL
        {
            get
            {
                return this.availability;
            }
        }
        #endregion
    }
    internal	 static class OBO
    {
        public static readonly string I;
        /// <summary>
        /// The folder is created on first use of OBO. CreateDirectory succeeds if it already
        /// exists.
        /// </summary>
        static OBO()
        {
            OBO.I = OZW.Z.Z.LL;
            if (!System.IO.Directory.Exists(OBO.I))
            {
                System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(OBO.I);
            }
        }
    }
    /// <summary>
    /// This is a simple stream filter which copies information in a byte pipeline to another.
    /// </summary>
    internal class PBO
    {
        /// <summary>
        /// 1048576 is 1 MiB (1024 * 1024).
        /// </summary>
        public const int tq = 1048576;
        private System.IO.Stream source;
        private System.IO.Stream target;
        private HFV task;
        private ZALRELIN.Device.SyncCompletedHandler completed;
        private int bufferSize;
        private bool notify = true;

        public PBO(System.IO.Stream source, System.IO.Stream target, HFV task, ZALRELIN.Device.SyncCompletedHandler completed, int bufferSize, bool notify)
        {
            if (source == null)
            {
                throw new ArgumentNullException(UBO.I(70206));
            }
            if (target == null)
            {
                throw new ArgumentNullException(UBO.I(70225));
            }
            if (task == null)
            {
                throw new ArgumentNullException(UBO.I(70246));
            }
            // A non-positive buffer size is rejected here because the buffer is allocated from it
            // in I().
            if (bufferSize <= 0)
            {
                throw new ArgumentNullException(UBO.I(70267));
            }
            this.source = source;
            this.target = target;
            this.task = task;
            this.completed = completed;
            this.bufferSize = bufferSize;
            this.notify = notify;
        }

       
        public PBO(System.IO.Stream source, System.IO.Stream target, HFV task, ZALRELIN.Device.SyncCompletedHandler completed, int bufferSize)
            : this(source, target, task, completed, bufferSize, true)
        {
        }

        /// <summary>
        /// Perform the files copying action.
        /// </summary>
        public void I()
        {
            this.task.ZW = PRN.Ok;
            this.task.WL = String.Empty;
            

            byte[] buffer = new byte[this.bufferSize];
            int read;
            int lastPercent = 0;
            long copied = 0;
            try
            {
                // Reading Length requires a seekable source, otherwise it throws and the copy is
                // reported as a failure.
                long length = this.source.Length;
                while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
                {
                    copied += read;

                    lock (this.task.AW)
                    {
                        if (this.task.JW)
                        {
                            this.task.ZW = PRN.Cancel;

                            break;
                        }
                    }
                    target.Write(buffer, 0, read);
                    // Percent example: 3 MB copied of 12 MB gives 25. The cap keeps it at 100 if
                    // the source grows. A zero-length source never enters the loop.
                    int percent = Math.Min((int)((double)copied / ((double)length) * 100), 100);

                    if (percent > lastPercent)
                    {
                        this.task.IW(percent);
                        lastPercent = percent;
                    }
                }

                target.Flush();
            }
            catch (Exception e)
            {
                JKN.I(String.Format(UBO.I(70102), e.Message), MKN.Error);
                this.task.ZW = PRN.Failure;
                this.task.WL = UBO.I(70153);
            }
            // With notify true, progress is forced to 100 and the completion callback fires even
            // after a cancel or failure. Callers must read ZW for the outcome. With notify false,
            // the caller owns completion.
            if (notify)
            {

                this.task.IW(100);
                this.task.MW();

                if (this.completed != null)
                {
                    this.completed(this, new ZALRELIN.Device.SyncCompletedEventArgs(null, this.task.ZW, 0, this.task.WL));
                }
            }

        }

    }
    #endregion
    #region Copy Helper

    internal class XBO : System.EventArgs
    {
        private bool cancel;
        private RBO item;
        internal XBO(RBO item)
        {
            this.cancel = false;
            this.item = item;

        }
        internal XBO(bool cancel, RBO item)
        {
            this.cancel = cancel;
            this.item = item;
        }
        public bool I
        {
            get
            {
                return this.cancel;
            }
            set
            {
                this.cancel = value;
            }
        }

        public RBO Item
        {
            get
            {
                return this.item;
            }
        }
    }

    /// <summary>
    /// This is the helper class corresponding to multithread.
    /// </summary>
    internal class IBO : System.ComponentModel.ISynchronizeInvoke, System.IDisposable
    {
        #region	 Classes
        private class Worker : System.IDisposable
        {
            #region Private fields
            private System.Threading.Thread thread;
            private System.Threading.ApartmentState apartment;
            private bool stopped;
            private object stateLock;
            protected System.Threading.AutoResetEvent signal;
            private System.Collections.Queue queue;
            private IBO owner;
            private bool usePool;
            private object syncObject;
            #endregion
            #region Constructors
            /// <summary>
            /// With autoStart false, as IBO passes it, nothing runs until LL() or a pooled Push
            /// starts the worker. A null syncObject is replaced with a private lock object.
            /// </summary>
            public Worker(IBO owner, System.Threading.ApartmentState apartment, bool autoStart, bool usePool, object syncObject)
            {
                this.stateLock = new object();
                this.owner = owner;
                this.stopped = true;
                this.syncObject = syncObject;
                if (syncObject == null)
                {
                    this.syncObject = new object();
                }
                this.thread = null;
                this.signal = new System.Threading.AutoResetEvent(false);
                this.queue = new System.Collections.Queue();
                this.apartment = apartment;
                this.usePool = usePool;
                if (!usePool)
                {
                    if (autoStart)
                    {
                        this.Start();
                    }
                }
            }
            #endregion
            #region Destructor
            ~Worker()
            {
                this.Dispose(false);
            }
            #endregion
            #region IDisposable member
            public void Dispose()
            {
                Dispose(true);
                System.GC.SuppressFinalize(this);
            }
            #endregion
            #region Protected functions
            protected virtual void Dispose(bool disposing)
            {
                if (disposing)
                {
                    this.Stop();
                }
            }
            #endregion
            #region Methods
            public void Start()
            {
                if (!this.usePool)
                {
                    this.Stopped = false;
                    if (this.thread == null)
                    {
                        this.CreateThread();
                    }
                    // Thread.Start can be called only once per Thread object. A second Start on a
                    // thread that has already run throws, because the thread field is never reset.
                    this.thread.Start();
                }
                else
                {
                    bool queued = System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(this.Run));
                }
            }
            /// <summary>
            /// On a dedicated thread this sets the flag, wakes the thread and joins it, then closes
            /// the signal. A later Push on this worker would then call Set on a closed handle. In
            /// pool mode it only sets the flag, and the current pass returns at its next check.
            /// </summary>
            public void Stop()
            {
                if (!this.usePool)
                {
                    if (this.thread == null || !this.thread.IsAlive)
                    {
                        return;
                    }
                    this.Stopped = true;

                    bool signaled = this.signal.Set();
                    this.thread.Join();
                    if (this.signal != null)
                    {
                        this.signal.Close();
                    }
                }
                else
                {
                    this.Stopped = true;
                }
            }
            #endregion
            #region Private functions
            private void CreateThread()
            {
                this.thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(this.Run));
                this.thread.IsBackground = true;
                this.thread.SetApartmentState(this.apartment);
                this.thread.Name = UBO.I(70288);
            }

            /// <summary>
            /// Worker loop body. The queue lock is held only while dequeuing, so Push can add items
            /// while an item runs. Each item runs under syncObject, so all work shared through
            /// SyncObject is serialised.
            /// </summary>
            public void Run(object state)
            {
                while (!this.Stopped)
                {
                    while (!this.IsEmpty)
                    {
                        if (this.Stopped)
                        {
                            return;
                        }
                        RBO item = null;
                        lock (this.queue.SyncRoot)
                        {
                            item = ((RBO)this.queue.Dequeue());
                        }
                        lock (this.syncObject)
                        {
                            if (item != null)
                            {
                                XBO args = new XBO(item);
                                this.owner.DL(args);
                                if (!args.I)
                                {
                                    item.KW();
                                }
                            }
                        }
                        // QueueEmptied is raised after each item that leaves the queue empty. An
                        // item pushed during that callback is picked up by the outer loop on the
                        // next pass.
                        if (this.IsEmpty)
                        {
                            this.owner.Z(System.EventArgs.Empty);
                        }
                    }
                    // A pooled worker ends its pass and marks itself stopped, so the next Push
                    // queues a new pool work item. A dedicated thread blocks on the signal until
                    // Push or Stop sets it.
                    if (this.usePool)
                    {
                        this.Stopped = true;
                    }
                    else
                    {
                        // AutoResetEvent keeps one pending Set. A Push that happens between the
                        // IsEmpty check and this wait is therefore not lost.
                        bool signaled = this.signal.WaitOne();
                    }
                }

            } 
            #endregion
            #region Public functions
            public void Push(RBO item)
            {
                lock (this.queue.SyncRoot)
                {
                    this.queue.Enqueue(item);
                }
                // In pool mode the first Push after a pass starts a new pool run. It returns early
                // because that run drains the queue without waiting on the signal.
                if (this.usePool)
                {
                    if (this.Stopped)
                    {
                        this.Stopped = false;
                        this.Start();
                        return;

                    }
                }
                bool signaled = this.signal.Set();
            }
            /// <summary>
            /// Rebuilds the queue without the given item and swaps it in, all under the old queue's
            /// SyncRoot. Every matching entry is removed, not just the first. The method returns
            /// false when the item is not queued.
            /// </summary>
            public bool Remove(RBO item)
            {
                lock (this.queue.SyncRoot)
                {
                    if (!this.queue.Contains(item))
                    {
                        return false;
                    }
                    else
                    {
                        bool removed = false;
                        System.Collections.Queue remaining = new System.Collections.Queue();
                        while (this.queue.Count > 0)
                        {
                            object current = this.queue.Dequeue();
                            if (current != item)
                            {
                                remaining.Enqueue(current);
                            }
                            else
                            {
                                removed = true;
                            }
                        }
                        // The new queue has its own SyncRoot. Code that locked the old queue's
                        // SyncRoot no longer excludes code that locks the new one.
                        this.queue = remaining;
                        return removed;
                    }
                }
            }
            #endregion
            #region Properties
            private bool Stopped
            {
                get
                {
                    lock (this.stateLock)
                    {
                        return this.stopped;
                    }
                }
                set
                {
                    lock (this.stateLock)
                    {
                        this.stopped = value;
                    }
                }
            }

            public bool IsEmpty
            {
                get
                {
                    lock (this.queue.SyncRoot)
                    {
                        if (this.queue.Count > 0)
                        {
                            return false;
                        }
                        return true;
                    }
                }
            }
            public bool IsRunning
            {
                get
                {
                    if (this.usePool || (this.thread != null && this.thread.IsAlive))
                    {
                        return true;
                    }
                    return false;
                }
            }
            public int ThreadId
            {
                get
                {
                    return this.thread.ManagedThreadId;
                }
            }
            public object SyncObject
            {
                get
                {
                    return this.syncObject;
                }
            }

            #endregion

        }
        #endregion

        #region	 Private fields
        private Worker worker;
        
        private bool disposed;

        private System.EventHandler queueEmptied;
        private SBO beforeExecute;
        #endregion

        #region Constructors
        /// <summary>
        /// The worker is created without starting. Callers must call LL() before pushed items are
        /// processed on a dedicated thread.
        /// </summary>
        public IBO(System.Threading.ApartmentState apartment, bool usePool, object syncObject)
        {
            this.worker = new Worker(this, apartment, false, usePool, syncObject);
        }
        #endregion
        #region Destructor
        ~IBO()
        {
            this.I(false);
        }
        #endregion
        #region	IDisposable member
        public void Dispose()
        {
            this.I(true);
            this.worker.Dispose();
            System.GC.SuppressFinalize(this);
            this.disposed = true;
        }
        #endregion
        #region Protected functions
        protected virtual void I(bool disposing)
        {
        }
        #endregion
        #region	 Methods
        public void LL()
        {
            if (!this.worker.IsRunning)
            {
                this.worker.Start();
            }
        }
        public void LL(RBO item)
        {
            this.worker.Push(item);
        }
        public bool yr(RBO item)
        {
            return this.worker.Remove(item);

        }
        /// <summary>
        /// Wraps the delegate in an MBO and queues it like any other item. The returned
        /// IAsyncResult is signalled once the worker has run it.
        /// </summary>
        public System.IAsyncResult LL(System.Delegate method, object[] args, System.AsyncCallback callback, object state)
        {
            MBO invocation = new MBO(method, args, state, callback);
            this.worker.Push(invocation);
            return invocation;
        }
        #endregion
        #region ISynchronizedInvoke member

        public System.IAsyncResult BeginInvoke(System.Delegate method, object[] args)
        {
            return this.LL(method, args, null, null);
        }
        /// <summary>
        /// Blocks until the worker has run the invocation, then returns the delegate's return
        /// value. This never returns if the worker is not running or the item was cancelled by
        /// BeforeExecute.
        /// </summary>
        public object EndInvoke(System.IAsyncResult result)
        {
            bool signaled = result.AsyncWaitHandle.WaitOne();
            MBO invocation = ((MBO)result);
            return invocation.YV;
        }
        /// <summary>
        /// Called from the worker thread itself, this waits on an item that sits behind the current
        /// one, so it blocks forever.
        /// </summary>
        public object Invoke(System.Delegate method, object[] args)
        {
            System.IAsyncResult result = this.BeginInvoke(method, args);
            return this.EndInvoke(result);
        }
        public bool InvokeRequired
        {
            get
            {
                // ReferenceEquals on two boxed ints always compares separate boxes, so this
                // returns false for any thread.
                return object.ReferenceEquals(System.Threading.Thread.CurrentThread.ManagedThreadId, this.worker.ThreadId);

            }
        }
        #endregion

        #region Public properties
        public bool IsDisposed
        {
            get
            {
                return this.disposed;
            }
        }

        public bool WL
        {
            get
            {
                return this.worker.IsEmpty;
            }
        }

        public bool QL
        {
            get
            {
                return this.worker.IsRunning;
            }
        }
        public object SyncObject
        {
            get
            {
                return this.worker.SyncObject;
            }
        }
        #endregion

        #region Protected functions
        protected virtual void Z(System.EventArgs e)
        {
            System.EventHandler handler = this.queueEmptied;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void DL(XBO e)
        {
            SBO handler = this.beforeExecute;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion

        #region Public Events
        /// <summary>
        /// The add and remove accessors update the delegate lock-free. They retry CompareExchange
        /// until no other thread has replaced the field in between.
        /// </summary>
        public event EventHandler QueueEmptied
        {
            add
            {
                System.EventHandler current = this.queueEmptied;
                System.EventHandler previous;
                do
                {
                    previous = current;

                    current = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.queueEmptied, (System.EventHandler)System.Delegate.Combine(previous, value), previous);
                }
                while ((object)current != previous);

            }
            remove
            {
                System.EventHandler current = this.queueEmptied;
                System.EventHandler previous;
                do
                {
                    previous = current;
                    current = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.queueEmptied, (System.EventHandler)System.Delegate.Remove(previous, value), previous);
                }
                while ((object)current != previous);
            }
        }

        public event SBO BeforeExecute
        {
            add
            {
                SBO current = this.beforeExecute;
                SBO previous;
                do
                {
                    previous = current;
                    current = System.Threading.Interlocked.CompareExchange<SBO>(ref this.beforeExecute, (SBO)System.Delegate.Combine(previous, value), previous);
                }
                while ((object)current != previous);
            }
            remove
            {
                SBO current = this.beforeExecute;
                SBO previous;
                do
                {
                    previous = current;
                    current = System.Threading.Interlocked.CompareExchange<SBO>(ref this.beforeExecute, (SBO)System.Delegate.Remove(previous, value), previous);

                }
                while ((object)current != previous);
            }
        }
        #endregion
    }
    /// <summary>
    /// This is the class corresponding to a thread instruction.
    /// </summary>
    internal class MBO : System.IAsyncResult, RBO
    {

        #region Private fields

        private object[] args;
        private object result;
        private System.Delegate method;
        private System.AsyncCallback callback;
        private object state;
        private bool completed;
        protected System.Threading.ManualResetEvent uo = new System.Threading.ManualResetEvent(false);
        private object sync = new object();
        #endregion

        #region Constructors
        public MBO(System.Delegate method, object[] args, object state, System.AsyncCallback callback)
        {
            this.AsyncState = state;
            this.method = method;
            this.args = args;
            this.callback = callback;

        }
        public MBO(System.Delegate method, object[] args, object state)
            : this(method, args, state, null)
        {

        }
        #endregion
        #region Methods
        /// <summary>
        /// Runs the delegate and then the callback. The wait handle is set in finally, so EndInvoke
        /// also wakes when the delegate throws. In that case IsCompleted stays false and YV stays
        /// null.
        /// </summary>
        public void KW()
        {
            try
            {
                // DynamicInvoke wraps any exception from the target in TargetInvocationException.
                this.result = this.method.DynamicInvoke(this.args);
                this.IsCompleted = true;
                if (this.callback != null)
                {
                    this.callback(this);
                }
            }
            finally
            {
                bool signaled = this.uo.Set();
            }
        }
        #endregion

        #region IAsyncResult member
        public object AsyncState
        {
            get
            {
                return this.state;


            }
            protected set
            {
                this.state = value;
            }

        }

        public System.Threading.WaitHandle AsyncWaitHandle
        {
            get
            {
                return this.uo;
            }

        }

        public bool CompletedSynchronously
        {
            get
            {
                return false;
            }
        }

        public bool IsCompleted
        {
            get
            {
                lock (this.sync)
                {
                    return this.completed;
                }
            }

            protected internal set
            {
                lock (this.sync)
                {
                    this.completed = value;
                }
            }
        }
        #endregion

        #region Properties
        public object YV
        {
            get
            {
                return this.result;
            }
        }
        #endregion
    }
    #endregion
}
