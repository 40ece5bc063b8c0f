/*
 * One playlist, held as a WZL record plus a WTL of entries; QTL creates it either from a stored
 * record or from a title. Each read of QT copies the current entries into the record's Items, so
 * any record taken from QT carries them. DH also accepts the entry list's changes. CQ copies
 * playlist settings from another backup playlist.
 */
using DEVICE = ZALRELIN.Device;

namespace A
{
    internal class DTL : QAL<WZL>, EJP, QRN, JNP, RJP, IKQ, WRN
    {
        private QTL owner;
        private WTL items;
        private BNP syncType = BNP.CalendarSync;

        internal DTL(QTL owner, WZL record)
        {
            this.owner = owner;
            items = new WTL(this);
            QT = record;
        }

        internal DTL(QTL owner, string title)
        {
            this.owner = owner;
            items = new WTL(this);
            // A playlist made from a title gets its id afterwards, when QTL.Z sets NL.
            QT.Title = title;
        }

        public virtual void CQ(object source)
        {
            // The playing and smart-list facts are read from a backup playlist (DTL); the playlist
            // contract EJP does not carry them.
            var playlist = VKL.I(source) as DTL;
            if (playlist != null)
            {
                QT.Title = ((JNP)playlist).Title;
                QT.PlayOrder = playlist.ZX;
                QT.IsSmart = playlist.MX;
                QT.IsFolder = playlist.JX;
                QT.Shuffled = playlist.HX;
                QT.ShuffleItems = playlist.GX;
                QT.SmartCriteria = playlist.AX;
                QT.SmartInfo = playlist.TX;
                // MinValue dates count as unset and leave the record's time unchanged; other dates
                // go through ZZL.I.
                if (playlist.QW != System.DateTime.MinValue) QT.AddedTime = ZZL.I(playlist.QW);
                if (playlist.BW != System.DateTime.MinValue) QT.ModifiedTime = ZZL.I(playlist.BW);
            }
        }

        /// <summary>
        /// Every read rebuilds Items from the entry list before returning the record.
        /// </summary>
        public override WZL QT
        {
            get
            {
                var record = base.QT;
                record.Items = items.GetRecords<QZL>();
                return record;
            }
        }

        public override void DH() { base.DH(); items.AcceptChanges(); }

        public XJN FL(GDN kind, System.Drawing.Size size, DEVICE.SyncCompletedHandler onCompleted, object state) => null;

        object RJP.NL => QT.Id;
        /// <summary>
        /// Narrows QT.Id to int; RJP.NL returns the id without that cast.
        /// </summary>
        public int NL { get { return (int)QT.Id; } set { QT.Id = value; } }
        public string Title { get { return QT.Title; } set { QT.Title = value; } }
        public FJP YP => default(FJP);
        public BNP GL => syncType;
        public HNP Category => HNP.BookCover;
        CJP EJP.IG => items;
        public WTL IG => items;
        private long ParentId => QT.ParentId;
        object EJP.EZ => QT.ParentId;
        public bool MX => QT.IsSmart;
        public bool JX => QT.IsFolder;
        public byte[] AX => QT.SmartCriteria;
        public byte[] TX => QT.SmartInfo;
        public System.DateTime QW => QT.AddedTime;
        public System.DateTime BW => QT.ModifiedTime;
        public bool HX => QT.Shuffled;
        public bool JU => QT.Reversed;
        public int ZX => QT.PlayOrder;
        public bool GX => QT.ShuffleItems;
        public bool YX => false;
        XJN WRN.LL(DEVICE.SyncItemCompletedHandler onItemCompleted, object state) => LL(onItemCompleted, state);
    }
}
