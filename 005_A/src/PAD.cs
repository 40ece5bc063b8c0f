/*
 * Stores playlists. QTL is the list of DTL playlists, and each DTL holds a WTL of LTL entries that
 * point at media by id. QTL.SA rebuilds playlists and entries from the stored list, and PA writes
 * them back and accepts changes only on success. A change to an entry marks its playlist modified.
 * Playlist ids come from QTL's per-instance counter, and entry ids from LTL's static one.
 */
using System.Collections.Generic;
using DEVICE = ZALRELIN.Device;

namespace A
{
    internal class LTL : QAL<QZL>, KJP, RJP, IKQ, WRN
    {
        private DTL playlist;
        private IXVONO kind;
        /// <summary>
        /// Static, so ids for new playlist entries are shared by all playlists; loaded records raise
        /// it to their ids.
        /// </summary>
        private static int lastId;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool isChecked;

        /// <summary>
        /// Loading entries with ids 4 and 9 leaves lastId at 9, so the next new entry gets 10.
        /// </summary>
        public LTL(DTL playlist, QZL record) { this.playlist = playlist; QT = record; if (record.Id > lastId) lastId = (int)record.Id; }

        public LTL(DTL playlist, long mediaId)
        {
            this.playlist = playlist;
            QT.MediaId = mediaId;
            QT.Id = ++lastId;
        }

        static LTL() { }

        public object EX => QT.MediaId;
        public int KX { get { return QT.Order; } set { QT.Order = value; } }
        object RJP.NL => QT.Id;
        public int NL { get { return (int)QT.Id; } set { QT.Id = value; } }
        public bool Checked { get { return isChecked; } set { isChecked = value; } }
        public IXVONO FX { get { return kind; } set { kind = value; } }
        XJN WRN.LL(DEVICE.SyncItemCompletedHandler onItemCompleted, object state) => LL(onItemCompleted, state);
    }

    internal class WTL : DEVICE.DataItemList<LTL, KJP>, CJP, System.Collections.ICollection, System.Collections.IEnumerable
    {
        private DTL playlist;

        public WTL(DTL playlist) { this.playlist = playlist; }

        protected override void CX(HKQ change)
        {
            base.CX(change);
            var kind = change.I;
            if (kind == MKQ.Modified || kind == MKQ.Created || kind == MKQ.Removed)
            {
                // Changes to entries call CG on the playlist while it is unchanged, so it
                // becomes modified.
                if (playlist.WY == RKQ.Unchanged) playlist.CG();
            }
        }

        /// <summary>
        /// mediaId must be a boxed long; a boxed int throws InvalidCastException when unboxed.
        /// </summary>
        KJP CJP.Z(object mediaId)
        {
            var item = new LTL(playlist, (long)mediaId);
            Add(item);
            return item;
        }

        public KJP DN(object id)
        {
            foreach (KJP entry in (IEnumerable<KJP>)this)
            {
                var item = OKL.I(entry);
                // Compares both the int id and the boxed long id with Equals.
                if (item.NL.Equals(id) || ((RJP)item).NL.Equals(id)) return item;
            }
            return null;
        }

        /// <summary>
        /// Scans from the end and removes only the last matching entry. Unlike DN, only the RJP id
        /// is compared, so id must be boxed as the same type as QT.Id for Equals to match.
        /// </summary>
        public bool LN(object id)
        {
            for (var index = Count - 1; index >= 0; --index)
            {
                KJP item = this[index];
                if (((RJP)item).NL.Equals(id))
                {
                    RemoveAt(index);
                    return true;
                }
            }
            return false;
        }

        bool CJP.CI(KJP item) => Contains(item);
        void CJP.Clear() => base.Clear();
        bool CJP.UI(KJP item) => Remove(item);
        void CJP.RemoveAt(int index) => RemoveAt(index);
        KJP CJP.this[int index] => base[index];
    }

    internal class QTL : AAL<DTL, EJP>, YJP, System.Collections.ICollection, System.Collections.IEnumerable, DRN, CIN, HIN, FIN
    {
        private CRL device;
        private const string PlaylistListName = "Playlist.list";
        private int lastId;

        internal QTL(CRL device) { this.device = device; }

        /// <summary>
        /// Loaded entries raise LTL's static counter through their constructor, while playlist ids
        /// raise this instance's lastId.
        /// </summary>
        protected override bool SA(YMN task, object state)
        {
            ListClear();
            var list = device.JW.FL<LZL>(UZL.I(1337));
            if (list != null)
            {
                foreach (var record in list.Playlists)
                {
                    var playlist = new DTL(this, record);
                    ListAdd(playlist);
                    if (playlist.NL > lastId) lastId = playlist.NL;
                    playlist.DH();
                    foreach (var itemRecord in record.Items)
                    {
                        var item = new LTL(playlist, itemRecord);
                        playlist.IG.ListAdd(item);
                        item.DH();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Unlike ZAL.PA, deleted playlists are not accepted before the records are gathered.
        /// </summary>
        protected override bool PA(YMN task, object state)
        {
            var list = new LZL();
            list.Playlists = GetRecords<WZL>();
            var saved = device.JW.FL(UZL.I(1337), list);
            if (saved) AcceptChanges();
            return saved;
        }

        /// <summary>
        /// The id may be a boxed int or the boxed long a playlist reports.
        /// </summary>
        EJP YJP.UQ(object id) => UQ(System.Convert.ToInt32(id));

        /// <summary>
        /// Linear search returning the first playlist with that id, or null. The interface lookup
        /// above uses Convert.ToInt32, which throws OverflowException for a long outside the int
        /// range.
        /// </summary>
        public DTL UQ(int id)
        {
            foreach (EJP item in (IEnumerable<EJP>)this)
            {
                var playlist = PKL.I(item);
                if (playlist.NL == id) return playlist;
            }
            return null;
        }

        /// <summary>
        /// Loaded ids 2 and 5 leave lastId at 5, so a new playlist gets 6; it goes in through Add.
        /// </summary>
        public EJP Z(string title)
        {
            var playlist = new DTL(this, title);
            // The counter starts at zero for each instance and is raised to loaded ids when
            // playlists are loaded.
            playlist.NL = ++lastId;
            Add(playlist);
            return playlist;
        }

        bool YJP.CI(EJP item) => Contains(item);
        void YJP.Clear() => base.Clear();
        bool YJP.UI(EJP item) => Remove(item);
        void YJP.RemoveAt(int index) => RemoveAt(index);
        EJP YJP.this[int index] => base[index];
    }
}
