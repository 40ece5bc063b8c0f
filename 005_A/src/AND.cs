/*
 * Keeps the device's music tracks and photo folders as in-memory lists that are loaded from and
 * saved to list files through the device's JW object. ZAL owns a GAL of YAL tracks and a QTL of
 * playlists. EAL owns a KAL of FAL folders, and each folder holds a CAL of UAL photos. The SA
 * overrides rebuild the lists from stored records with ListAdd and DH, and raise the id counters
 * to the largest loaded id. The PA overrides write the records back and accept changes only after
 * the write succeeds. New items take their ids from counters that only ever rise.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using DEVICE = ZALRELIN.Device;

namespace A
{
    /// <summary>
    /// Music store. PA is the save step that HAL's save task runs, and SA rebuilds the lists. The
    /// same device object is handed to the playlist list, so tracks and playlists go through one
    /// store.
    /// </summary>
    internal class ZAL : HAL, BAP, PJP, DRN, CIN, HIN, FIN, ONP, VNP, XNP
    {
        private const string MusicListName = "Music.list";
        private CRL device;
        private GAL musics;
        private QTL playlists;
        /// <summary>
        /// Shared by every ZAL and returned as is by JW, so a caller that writes into the array
        /// changes it for all instances.
        /// </summary>
        private static string[] fileTypes = new string[] { UZL.I(16), UZL.I(1199), UZL.I(1206), UZL.I(1213), UZL.I(1220), UZL.I(1227), UZL.I(1234), UZL.I(1243) };

        public ZAL(CRL device)
        {
            this.device = device;
            musics = new GAL(this);
            playlists = new QTL(device);
        }

        /// <summary>
        /// Returns true even when no list is stored, which leaves the track list empty. lastId is
        /// not reset here; it is only raised to the largest loaded id.
        /// </summary>
        protected override bool SA(YMN task, object state)
        {
            musics.ListClear();
            var list = device.JW.FL<STL>(UZL.I(1178));
            if (list != null)
            {
                foreach (var record in list.Musics)
                {
                    var music = new YAL(this, record);
                    musics.ListAdd(music);
                    music.DH();
                    if ((long)music.NL > musics.lastId) musics.lastId = (long)music.NL;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the write's result. When the write fails, the changes other than deletions stay
        /// unaccepted for the next save.
        /// </summary>
        protected override bool PA(YMN task, object state)
        {
            var list = new STL();
            // Deleted tracks are accepted (taken out) before the records are read; the other
            // changes are accepted only when the write succeeds.
            musics.AcceptChanges(RKQ.Deleted);
            list.Musics = musics.GetRecords<XTL>();
            var saved = device.JW.FL(UZL.I(1178), list);
            if (saved) musics.AcceptChanges();
            return saved;
        }

        public CRL JU { get { return device; } }
        public VAP HI { get { return musics; } }
        public YJP DX { get { return playlists; } }
        /// <summary>
        /// Music keeps no LX, WX or QX lists, so these report null.
        /// </summary>
        public PAP LX { get { return null; } }
        public PAP WX { get { return null; } }
        public PAP QX { get { return null; } }
        public string[] JW => fileTypes;
        /// <summary>
        /// Built from the device's screen size for audio media, with the four HOB sizes combined as
        /// flags; EAL reports null here instead.
        /// </summary>
        public JXP AW => MNS.DL(device.AW.ScreenSize, DEVICE.MediaType.Audio,
            HOB.H640x360 | HOB.H320x180 | HOB.H256x144 | HOB.HDefault);
        public NNP TW => NNP.MediaSync;
    }

    /// <summary>
    /// Track list. lastId is the counter that ZAL.SA raises while loading and that Z increments for
    /// each new track.
    /// </summary>
    internal class GAL : IAL<YAL, OAP>, VAP, System.Collections.ICollection, System.Collections.IEnumerable
    {
        private const string MusicFolderName = "Music";
        private ZAL owner;
        internal long lastId;

        internal GAL(ZAL owner) { this.owner = owner; }

        public OAP Z(string path) => Z(path, DEVICE.MediaCategoryType.Recording);

        /// <summary>
        /// When NKN.DL finds nothing in path, the track is placed under the device folder QA.WL,
        /// joined with a fixed subfolder and the KEN.LL part of path. Otherwise the KEN.LL part is
        /// used alone.
        /// </summary>
        public OAP Z(string path, DEVICE.MediaCategoryType category)
        {
            var devicePath = string.IsNullOrEmpty(NKN.DL(path))
                ? NKN.Z(owner.JU.QW.QA.WL, NKN.Z(UZL.I(1250), KEN.LL(path)))
                : KEN.LL(path);
            // After loading ids 3, 7 and 5, lastId is 7, so the first new track gets 8 and lastId
            // becomes 8.
            var music = new YAL(owner, ++lastId, devicePath, DEVICE.MediaCategoryType.Recording);
            // New tracks go in through Add, while loading uses ListAdd followed by DH.
            Add(music);
            return music;
        }

        OAP VAP.UQ(string path) => UQ(path);
        /// <summary>
        /// The cast selects NAL's id lookup for this interface member.
        /// </summary>
        OAP VAP.UQ(object id) => ((NAL<YAL, OAP>)this).UQ(id);
        bool VAP.CI(OAP item) => Contains(item);
        void VAP.Clear() => base.Clear();
        bool VAP.UI(OAP item) => Remove(item);
        void VAP.RemoveAt(int index) => RemoveAt(index);
        OAP VAP.this[int index] => base[index];
    }

    /// <summary>
    /// One music track. It wraps an XTL record and forwards the track interfaces to members it
    /// inherits from OAL.
    /// </summary>
    internal class YAL : OAL<XTL>, OAP, IXVONO, UXP, CXP, FXP, IKQ, WRN, WNP, RJP
    {
        private ZAL owner;

        /// <summary>
        /// Loaded track: the stored record is taken as is.
        /// </summary>
        public YAL(ZAL owner, XTL record)
        {
            this.owner = owner;
            QT = record;
            // JL is worked out in both constructors from the device's QW and the track's TL.
            JL = ZZL.I(owner.JU.QW, TL);
        }

        /// <summary>
        /// New track: base receives the path and category, the id comes from GAL.Z's counter, and
        /// the media type is fixed to audio.
        /// </summary>
        public YAL(ZAL owner, long id, string path, DEVICE.MediaCategoryType category) : base(path, category)
        {
            this.owner = owner;
            NL = id;
            LW = DEVICE.MediaType.Audio;
            JL = ZZL.I(owner.JU.QW, TL);
        }

        /// <summary>
        /// This is the same device JW object through which ZAL reads and writes its list.
        /// </summary>
        public override WAL EQ => owner.JU.JW;

        double IXVONO.FN => FN;
        DEVICE.MediaCategoryType UXP.DI => DI;
        string CXP.AL => AL;
        string CXP.TL => TL;
        string CXP.HL => HL;
        string CXP.ZL => ZL;
        QNP CXP.JL => JL;
        BNP CXP.GL => GL;
        Stream CXP.YL(AKN mode, FileOptions options) => YL(mode, options);
        XJN CXP.EL(GDN kind, DEVICE.SyncCompletedHandler onCompleted, object state) => EL(kind, onCompleted, state);
        XJN CXP.KL(KDN target, DEVICE.SyncCompletedHandler onCompleted, object state) => KL(target, onCompleted, state);
        XJN CXP.FL(GDN kind, Size size, DEVICE.SyncCompletedHandler onCompleted, object state) => FL(kind, size, onCompleted, state);
        XJN CXP.UL(KDN target, DEVICE.SyncCompletedHandler onCompleted, object state) => UL(target, onCompleted, state);
        string FXP.DW { get => DW; set => DW = value; }
        DEVICE.MediaType FXP.LW => LW;
        long FXP.WW => WW;
        DateTime FXP.QW => QW;
        DateTime FXP.BW => BW;
        XJN WRN.LL(DEVICE.SyncItemCompletedHandler onItemCompleted, object state) => LL(onItemCompleted, state);
        string WNP.LI { get => LI; set => LI = value; }
        string WNP.WI { get => WI; set => WI = value; }
        string WNP.QI { get => QI; set => QI = value; }
        int WNP.BI { get => BI; set => BI = value; }
        object RJP.NL => NL;
    }

    /// <summary>
    /// Photo store. fc is the photo id counter shared by every folder, so photo ids are unique
    /// across all folders, not just within one.
    /// </summary>
    internal class EAL : HAL, XAP, PJP, DRN, CIN, HIN, FIN, PNP, XNP
    {
        private const string PhotoListName = "Photos.list";
        private CRL device;
        private KAL folders;
        private BackupDevice.FavoriteFolderList library;
        internal long fc;

        public EAL(CRL device)
        {
            this.device = device;
            folders = new KAL(this);
            // The favorite-folder list is built over this store; SA clears it but fills only the
            // folders.
            library = new BackupDevice.FavoriteFolderList(this);
        }

        private static string[] fileTypes = new string[] { UZL.I(16), UZL.I(1284), UZL.I(1291), UZL.I(1300), UZL.I(1307) };

        /// <summary>
        /// Each stored folder is added and DH'd before its photos, then each photo is added to the
        /// folder's CAL and DH'd. For example, photos 4 and 11 spread over two folders leave fc at
        /// 11.
        /// </summary>
        protected override bool SA(YMN task, object state)
        {
            folders.ListClear();
            library.ListClear();
            var list = device.JW.FL<EHL>(UZL.I(1261));
            if (list != null)
            {
                foreach (var record in list.Folders)
                {
                    var folder = new FAL(this, record);
                    folders.ListAdd(folder);
                    folder.DH();
                    if ((long)folder.NL > folders.lastId) folders.lastId = (long)folder.NL;
                    foreach (var itemRecord in record.Items)
                    {
                        var photo = new UAL(folder, itemRecord);
                        folder.IG.ListAdd(photo);
                        photo.DH();
                        if ((long)photo.NL > fc) fc = (long)photo.NL;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Folder records are gathered first. The loop then fills each folder's QT record with its
        /// photo records, after accepting deleted photos so they are left out of Items.
        /// </summary>
        protected override bool PA(YMN task, object state)
        {
            var list = new EHL();
            list.Folders = folders.GetRecords<KHL>();
            // HZ is the same KAL as folders.
            foreach (object item in (System.Collections.IEnumerable)HZ)
            {
                var folder = LKL.I(item);
                var record = folder.QT;
                folder.IG.AcceptChanges(RKQ.Deleted);
                record.Items = folder.IG.GetRecords<FHL>();
            }
            var saved = device.JW.FL(UZL.I(1261), list);
            // Only deleted photos were accepted in the loop; accepting the folders (FAL.DH)
            // accepts their photos too, and only when the write succeeds.
            if (saved)
            {
                folders.AcceptChanges();
            }
            return saved;
        }

        public CRL JU { get { return device; } }
        public MAP HZ => folders;

        /// <summary>
        /// Total number of photos across all folders, summed from each CAL's count; it is 0 when
        /// there are no folders.
        /// </summary>
        public int QR
        {
            get
            {
                var count = 0;
                foreach (RAP folder in (IEnumerable<RAP>)folders)
                    count += ((System.Collections.ICollection)folder.IG).Count;
                return count;
            }
        }

        public HJP LR => library;
        public string[] JW => fileTypes;
        public JXP AW => null;
        public NNP TW => NNP.PhotoSync;
    }

    /// <summary>
    /// Folder list of an EAL. lastId is raised by EAL.SA and incremented for each folder made by Z
    /// or RG.
    /// </summary>
    internal class KAL : DEVICE.DataItemList<FAL, RAP>, MAP, System.Collections.ICollection, System.Collections.IEnumerable
    {
        private EAL owner;
        internal long lastId;

        public KAL(EAL owner) { this.owner = owner; }

        /// <summary>
        /// The name is passed through NKN.VL and becomes the folder's path; the new folder goes in
        /// through Add.
        /// </summary>
        public RAP Z(string name, HNP category)
        {
            name = NKN.VL(name);
            var folder = new FAL(owner, ++lastId, name, category);
            Add(folder);
            return folder;
        }

        /// <summary>
        /// Returns the first folder whose TL equals name, ignoring case under the current culture,
        /// or null. A null name matches only a folder whose TL is null.
        /// </summary>
        public RAP UQ(string name)
        {
            foreach (RAP folder in (IEnumerable<RAP>)this)
            {
                if (string.Equals(((ANP)folder).TL, name, StringComparison.CurrentCultureIgnoreCase))
                    return folder;
            }
            return null;
        }

        /// <summary>
        /// Reading this property can change the list. With no Photostream folder, it creates one
        /// under the device's QA.WL, uses up an id, and adds it through ListAdd and DH as loading
        /// does, so later reads return that same folder.
        /// </summary>
        public FAL RG
        {
            get
            {
                foreach (RAP item in (IEnumerable<RAP>)this)
                {
                    var folder = LKL.I(item);
                    if (folder.DI == HNP.Photostream) return folder;
                }
                var photostream = new FAL(owner, ++lastId, NKN.Z(owner.JU.QW.QA.WL, UZL.I(1314)), HNP.Photostream);
                ListAdd(photostream);
                photostream.DH();
                return photostream;
            }
        }

        RAP MAP.RG => RG;

        /// <summary>
        /// Returns the first folder of that category, or null; unlike RG, it never creates one.
        /// </summary>
        public FAL UQ(HNP category)
        {
            foreach (RAP item in (IEnumerable<RAP>)this)
            {
                var folder = LKL.I(item);
                if (folder.DI == category)
                    return folder;
            }
            return null;
        }

        void MAP.Clear() => base.Clear();
        bool MAP.UI(RAP item) => Remove(item);
        void MAP.RemoveAt(int index) => RemoveAt(index);
        RAP MAP.this[int index] => base[index];
    }

    /// <summary>
    /// Photo folder. Its CAL and medium are set in both constructors, and DH also accepts the
    /// changes of its photos.
    /// </summary>
    internal class FAL : XAL<KHL>, RAP, ANP, JNP, RJP, IKQ, WRN, JJP
    {
        private EAL owner;
        private CAL photos;
        private QNP medium;

        public FAL(EAL owner, long id, string path, HNP category) : base(path, category)
        {
            this.owner = owner;
            photos = new CAL(this);
            QT.Id = id;
            // The medium comes from the device's QW and the folder's TL; CAL.Z copies it onto each
            // new photo.
            medium = ZZL.I(owner.JU.QW, TL);
        }

        public FAL(EAL owner, KHL record)
        {
            this.owner = owner;
            photos = new CAL(this);
            QT = record;
            medium = ZZL.I(owner.JU.QW, TL);
        }

        public override void DH() { base.DH(); photos.AcceptChanges(); }
        public EAL JU { get { return owner; } }
        protected override WAL EQ { get { return owner.JU.JW; } }
        JAP RAP.IG { get { return photos; } }
        public CAL IG { get { return photos; } }
        public object NL { get { return QT.Id; } }
        /// <summary>
        /// Returns a VJN built with false at once, without starting any task.
        /// </summary>
        public XJN FL(GDN kind, Size size, DEVICE.SyncCompletedHandler onCompleted, object state) { return new VJN(false, onCompleted, state); }
        internal QNP JL { get { return medium; } }
        string ANP.TL { get { return TL; } }
        string JNP.Title { get { return DW; } set { DW = value; } }
        HNP JNP.Category { get { return DI; } }
        BNP JNP.GL { get { return GL; } }
        XJN WRN.LL(DEVICE.SyncItemCompletedHandler onItemCompleted, object state) => LL(onItemCompleted, state);
    }

    /// <summary>
    /// Photos of one folder; new photos take their ids from the owning EAL's fc.
    /// </summary>
    internal class CAL : IAL<UAL, NAP>, JAP, System.Collections.ICollection, System.Collections.IEnumerable
    {
        private FAL folder;

        public CAL(FAL folder) { this.folder = folder; }

        /// <summary>
        /// Defaults to an image whose added and modified times are both the same current local
        /// time.
        /// </summary>
        public NAP Z(string path)
        {
            var now = DateTime.Now;
            return Z(path, DEVICE.MediaType.Image, now, now);
        }

        public NAP Z(string path, DEVICE.MediaType type, DateTime added, DateTime modified)
        {
            // The path is the folder's TL joined with the KEN.LL part of path, so the photo sits
            // inside its folder.
            var devicePath = NKN.Z(folder.TL, KEN.LL(path));
            var photos = folder.JU;
            // fc is shared: if it is 11, a photo added to any folder gets 12.
            var photo = new UAL(folder, ++photos.fc, devicePath, type, added, modified);
            // New photos share the folder's medium; loaded photos do not have JL set here.
            photo.JL = folder.JL;
            Add(photo);
            return photo;
        }

        protected override void CX(HKQ change)
        {
            base.CX(change);
            var kind = change.I;
            if (kind == MKQ.Modified || kind == MKQ.Created || kind == MKQ.Removed)
            {
                // An added, changed or removed photo calls CG on the folder while the folder is
                // unchanged, so it becomes modified.
                if (folder.WY == RKQ.Unchanged) folder.CG();
            }
        }

        NAP JAP.UQ(object id) => ((NAL<UAL, NAP>)this).UQ(id);
        void JAP.Clear() => base.Clear();
        bool JAP.UI(NAP item) => Remove(item);
        void JAP.RemoveAt(int index) => RemoveAt(index);
        NAP JAP.this[int index] => base[index];
    }

    /// <summary>
    /// One photo, wrapping an FHL record.
    /// </summary>
    internal class UAL : VAL<FHL>, NAP, LNP, UXP, CXP, FXP, IKQ, WRN, RJP
    {
        private FAL folder;

        public UAL(FAL folder, FHL record) { this.folder = folder; QT = record; }

        public UAL(FAL folder, long id, string path, DEVICE.MediaType type, DateTime added, DateTime modified) : base(path)
        {
            this.folder = folder;
            QT.Id = id;
            LW = type;
            QW = added;
            BW = modified;
        }

        /// <summary>
        /// Reaches the device through the folder, then the EAL, then its CRL.
        /// </summary>
        public override WAL EQ { get { return folder.JU.JU.JW; } }

        /// <summary>
        /// After the base copy, if BKL.I yields a photo from source, its orientation, latitude,
        /// longitude and resolution are copied into the record. Otherwise only the base copy is
        /// made.
        /// </summary>
        public override void CQ(object source)
        {
            base.CQ(source);
            var photo = BKL.I(source);
            if (photo != null)
            {
                QT.Orientation = photo.VR;
                QT.Latitude = photo.OR;
                QT.Longitude = photo.PR;
                QT.Resolution = ((LNP)photo).UN;
            }
        }

        public DEVICE.PhotoOrientation VR { get { return QT.Orientation; } }
        public object NL { get { return QT.Id; } }
        public double OR { get { return QT.Latitude; } set { QT.Latitude = value; } }
        public double PR { get { return QT.Longitude; } set { QT.Longitude = value; } }
        public Size UN { get { return QT.Resolution; } set { QT.Resolution = value; } }

        DEVICE.MediaCategoryType UXP.DI => DI;
        string CXP.AL => AL;
        string CXP.TL => TL;
        string CXP.HL => HL;
        string CXP.ZL => ZL;
        QNP CXP.JL => JL;
        BNP CXP.GL => GL;
        Stream CXP.YL(AKN mode, FileOptions options) => YL(mode, options);
        XJN CXP.EL(GDN kind, DEVICE.SyncCompletedHandler onCompleted, object state) => EL(kind, onCompleted, state);
        XJN CXP.KL(KDN target, DEVICE.SyncCompletedHandler onCompleted, object state) => KL(target, onCompleted, state);
        XJN CXP.FL(GDN kind, Size size, DEVICE.SyncCompletedHandler onCompleted, object state) => FL(kind, size, onCompleted, state);
        XJN CXP.UL(KDN target, DEVICE.SyncCompletedHandler onCompleted, object state) => UL(target, onCompleted, state);
        string FXP.DW { get => DW; set => DW = value; }
        DEVICE.MediaType FXP.LW => LW;
        long FXP.WW => WW;
        DateTime FXP.QW => QW;
        DateTime FXP.BW => BW;
        XJN WRN.LL(DEVICE.SyncItemCompletedHandler onItemCompleted, object state) => LL(onItemCompleted, state);
    }
}
