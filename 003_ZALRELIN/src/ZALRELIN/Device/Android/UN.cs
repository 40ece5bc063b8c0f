/*
 * Represents one song of a KN audio library, with its fields in the nested record b (QT) and a BNP
 * flag set. A UN is built either from a device AudioNode during a read or from a local path, and
 * the local path sets UnAvail until an upload or a reread clears it. JU turns the change state WY
 * into a remove or update IQ wrapped in a TN, LL sends that on the owner's connection, and the
 * response handlers then settle the record. KL uploads new file data and refreshes the record from
 * the scan result, while the image and stream members hand TL to the device's JW.
 */
using A;
using MI = ZALRELIN.Device.Android.Protocols.AsyncTask.MediaScanTask;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using ZALRELIN.Device;
using ZALRELIN.Device.Android.Protocols.Packets;

namespace ZALRELIN.Device.Android
{
    internal class UN : XKQ<UN.b>,
        OAP, // 文件数据接口。
        IXVONO, // 可设置显示名称。
        UXP, // 允许获取当前文件歌手信息。
        CXP, // 允许获取当前文件专辑信息。
        FXP, // 允许获取当前文件流派信息。
        IKQ, // 基本数据信息。
        WRN, // 类别信息的容器。
        WNP, // 表示当前数据项可应用高清图像（即使不一定拥有高清图像）。
        RJP  // 同步对象。
    {
        private KN owner;
        /// <summary>
        /// Starts from a fixed flag combination, and the constructors and handlers add or clear
        /// UnAvail and CoverChanged on top of it.
        /// </summary>
        private BNP flags = (BNP)391;

        /// <summary>
        /// Used during a list read; every field comes from the node and the shared category
        /// objects.
        /// </summary>
        internal UN(KN iq, AudioNode item, WI album, WI artist, WI genre)
        {
            owner = iq;
            InnerUpdate(item, album, artist, genre);
        }

        internal UN(KN iq, int id, string name, string path, DateTime add, DateTime last)
        {
            owner = iq;
            QT = new UN.b(id, name, path, add, last);
            // A locally created item is marked UnAvail until CoverSyncCompleted or a reread's
            // InnerRefresh clears it.
            flags |= BNP.UnAvail;
        }

        internal void InnerUpdate(AudioNode node, WI album, WI artist, WI genre)
        {
            QT.InnerUpdate(node, album, artist, genre);
        }

        internal void InnerUpdate(MediaScanResponse.MediaNode node)
        {
            QT.InnerUpdate(node);
        }

        /// <summary>
        /// Uploads the song's file to its path (the file service's media upload, whose scan result
        /// refreshes the record); CoverSyncCompleted runs before the caller's handler because it
        /// was added to the delegate first.
        /// </summary>
        public XJN KL(KDN image, ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            // 修改图像
            // The source's length is the song's size, as the video and photo items take it before
            // their upload (IN.KL, PhotoFile.WriteData); it stood assigned to the storage kind
            // Cover (a QNP, which JL answers), which a length cannot be.
            QT.Size = ((EUX)image).JL;
            // CoverChanged stays set until the upload's completion handler runs.
            flags |= BNP.CoverChanged;

            ZALRELIN.Device.SyncCompletedHandler callback = new ZALRELIN.Device.SyncCompletedHandler(CoverSyncCompleted);
            callback += completed;
            // The file service is the hub's (KN.JU is the helper app's connection, KN.Device the hub).
            XJN req = owner.Device.JW.DL(TL, image, callback, state);
            return req;
        }

        private void CoverSyncCompleted(object sender, ZALRELIN.Device.SyncCompletedEventArgs e)
        {
            // Both flags are cleared whatever the result or sender, before any check.
            flags &= ~BNP.UnAvail;
            flags &= ~BNP.CoverChanged;
            MI request = sender as MI;
            if (request != null)
            {
                if (e.Result == PRN.Success)
                {
                    // The record is refreshed only when the sender is an MI, the upload succeeded
                    // and WY is not Unchanged. Without a scan node, only DH runs.
                    if (WY != RKQ.Unchanged)
                    {
                        // The upload's scan reply is MediaScanTask.Device (MI.YV of another version).
                        if (request.Device != null && request.Device.mediascanner != null)
                        {
                            InnerUpdate(request.Device.mediascanner);
                        }
                        DH();
                    }
                }
            }
        }

        public XJN FL(GDN image, Size size, ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            return owner.Device.JW.BL(QT.ID, size, TL, image, LW, completed, state);
        }

        public XJN UL(KDN image, ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            // Always throws, for every input.
            throw new NotSupportedException();
        }

        public XJN EL(GDN image, ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            // EL, FL and YL all pass TL to the device's JW, so they address the path held in QT at
            // the time of the call.
            return owner.Device.JW.Z(TL, image, completed, state);
        }

        public Stream YL(AKN access, FileOptions options)
        {
            return owner.Device.JW.QL(TL, access, options);
        }

        internal void InnerRefresh()
        {
            // Clears only UnAvail and keeps every other flag.
            flags = flags & ~BNP.UnAvail;
        }

        public XJN LL(ZALRELIN.Device.SyncItemCompletedHandler I, object J)
        {
            JN rd = JU(I, J);
            // JU returns null when there is nothing to send; LL then sends nothing and returns
            // null too.
            if (rd != null)
            {
                rd.PL(owner.JU);
            }
            return rd;
        }

        public JN JU(ZALRELIN.Device.SyncItemCompletedHandler I, object J)
        {
            switch (WY)
            {
                case RKQ.Deleted:
                    // With id 0 no IQ is sent. DH runs, itemCompleted (if given) gets Success with
                    // SRN.Delete at once, and null is returned.
                    if (NL != 0)
                    {
                        return _InnerSync(MediaAction.remove,
                            new IQResponseEventHandler(RemoveIQResponseEventHandler),
                            I, J
                            );
                    }
                    else
                    {
                        DH();
                        if (I != null)
                        {
                            I(this, new ZALRELIN.Device.SyncItemCompletedEventArgs(J, this, PRN.Success, 0, string.Empty, SRN.Delete));
                        }
                    }
                    break;
                case RKQ.Modified:
                    // A modified item with id 0 sends nothing. Every other state, including Added
                    // and Unchanged, also returns null.
                    if (NL != 0)
                    {
                        return _InnerSync(MediaAction.update,
                            new IQResponseEventHandler(UpdateIQResponseEventHandler),
                            I, J
                            );
                    }
                    break;
            }
            return null;
        }

        private JN _InnerSync(MediaAction action,
            IQResponseEventHandler handler,
            ZALRELIN.Device.SyncItemCompletedHandler I, object J)
        {
            // ToAudioNode fills the node by WY: a remove carries only the id, and an update
            // carries the id plus the editable fields.
            AudioNode node = QT.ToAudioNode(
                WY                       // 当前的数据状态。
                );

            IQPacket input = new IQPacket(IQPacketType.set,
                new AudioQuery(action, node)
                );

            JN jn = new TN(this, input, handler, I, J); // 异步完成条目同步。
            return jn;
        }

        private void RemoveIQResponseEventHandler(object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.error)
            {
                string errText = e.ErrorText;
                if (!string.IsNullOrEmpty(errText))
                {
                    // A failed remove whose text reads like could not remove /sdcard/Music/a.mp3
                    // (ENOENT) means the file is already gone, so the error becomes a response and
                    // DH runs. StartsWith ignores case, but EndsWith does not.
                    bool isNotExisted = errText.StartsWith("Could not remove", StringComparison.InvariantCultureIgnoreCase)
                         && errText.EndsWith("(ENOENT)");
                    if (isNotExisted)
                    {
                        e.State = IQResponseType.response;
                        DH();
                    }
                }
            }
        }

        private void UpdateIQResponseEventHandler(object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.response)
            {
                // 文件扩展名。
                string newName = NKN.QL(QT.Path);
                // 在设备中新路径名。
                string newPath = NKN.Z(NKN.DL(QT.Path), NKN.I(QT.Name, newName));
                // The comparison is ordinal and case-sensitive, so a change of case alone counts
                // as a new path. GG must run before Path changes and YG after it, then DH.
                if (!string.Equals(newPath, QT.Path))
                {
                    GG();
                    QT.Path = newPath;
                    YG();
                    DH();
                }
            }
        }

        #region RJP 成员

        public void AU()
        {
            FG();
        }

        object RJP.NL
        {
            // Returned as a boxed int, so DI.UQ(object) finds this item when given this value.
            get { return QT.ID; }
        }

        #endregion

        public int NL
        {
            get { return QT.ID; }
        }

        public string DW
        {
            get
            {
                return QT.Name;
            }
            set
            {
                QT.Name = value;
            }
        }

        public string AL
        {
            get { return QT.Display; }
        }

        public string HL
        {
            get { return QT.Format; }
        }

        /// 文件路径
        public string TL
        {
            get { return QT.Path; }
        }

        /// 时长（秒）
        public double FN
        {
            get { return QT.Duration; }
        }

        /// 大小
        public long WW
        {
            get { return QT.Size; }
        }

        public string ZL
        {
            get { return QT.Mime; }
        }

        public QNP JL
        {
            get { return QT.Cover; }
        }

        public System.DateTime QW
        {
            get { return QT.Add; }
        }

        public DateTime BW
        {
            get { return QT.LastModify; }
        }

        // 作者名称。
        public string LI
        {
            get
            {
                return QT.Artist;
            }
            set
            {
                QT.Artist = value;
            }
        }

        // 专辑名称
        public string WI
        {
            get
            {
                return QT.Album;
            }
            set
            {
                QT.Album = value;
            }
        }

        // 流派名称
        public string QI
        {
            get
            {
                return QT.Genre;
            }
            set
            {
                QT.Genre = value;
            }
        }

        public int BI
        {
            get { return QT.Year; }
            set { QT.Year = value; }
        }

        public ZALRELIN.Device.MediaType LW
        {
            get { return QT.Type; }
        }

        /// <summary>
        /// KN reads these flags during a reread to find UnAvail items.
        /// </summary>
        public BNP GL
        {
            get { return flags; }
        }

        public ZALRELIN.Device.MediaCategoryType DI
        {
            get { return QT.OwnerType; }
        }


        #region 数据类

        /// <summary>
        /// Plain field record behind UN; Cover defaults to QNP.Unknown and OwnerType to Audio.
        /// </summary>
        public class b : NKQ
        {
            public int ID;
            public string Name;
            public string Display;
            public string Format;
            public string Path;
            /// <summary>
            /// Held in seconds; device nodes carry milliseconds, which are converted on the way in
            /// and out.
            /// </summary>
            public double Duration;
            public long Size;
            public string Mime;
            public DateTime Add;
            public DateTime LastModify;
            /// <summary>
            /// Album, Artist and Genre are empty for a missing category. In a list read they are
            /// null when the category name was &lt;unknown&gt;, and ToAudioNode sends no node for a
            /// null name.
            /// </summary>
            public string Album;
            public string Artist;
            public string Genre;
            public int Year;
            public QNP Cover = QNP.Unknown;
            public MediaType Type = ZALRELIN.Device.MediaType.Unknown;
            public ZALRELIN.Device.MediaCategoryType OwnerType = ZALRELIN.Device.MediaCategoryType.Audio;

            public b()
            {

            }

            /// <summary>
            /// Used for local items that have no device record yet.
            /// </summary>
            public b(int id, string name, string path, DateTime add, DateTime last)
            {
                ID = id;
                Name = name;
                Path = path;
                // For /sdcard/Music/a.mp3, Display becomes a.mp3 and Format becomes mp3; a path
                // with no extension gives an empty Format.
                Display = System.IO.Path.GetFileName(path);
                Format = System.IO.Path.GetExtension(path).TrimStart('.');
                Add = add;
                LastModify = last;
            }

            internal void InnerUpdate(AudioNode node, WI album, WI artist, WI genre)
            {
                ID = node.id;
                Name = node.name;
                // For example, 215500 ms gives 215.5 s.
                Duration = node.duration / 1000.0;
                Size = node.filesize;
                Add = ConvertHelper.FromUnixTimestamp(node.addtime);
                LastModify = ConvertHelper.FromUnixTimestamp(node.lastmodified);
                Album = album == null ? string.Empty : album.DW;
                Artist = artist == null ? string.Empty : artist.DW;
                Genre = genre == null ? string.Empty : genre.DW;
                Year = node.year;
                Mime = node.mimetype;

                try
                {
                    // The path fields are set inside try, so a bad path is logged through JKN.I
                    // and the fields already copied stay.
                    Path = node.path;
                    Display = NKN.I(node.path);
                    if (string.IsNullOrEmpty(node.name))
                    {
                        // A node without a name takes NKN.Z of its path as Name.
                        Name = NKN.Z(node.path);
                    }
                    Format = NKN.QL(node.path).TrimStart('.');
                }
                catch (Exception ex)
                {
                    JKN.I("Set File Path Error", ex);
                }
            }

            internal void InnerUpdate(MediaScanResponse.MediaNode node)
            {
                // Called with the media scan result of an upload; the ID and the timing fields are
                // taken from the scan.
                ID = node.id;
                Duration = node.duration / 1000.0;
                Size = node.size;
                Add = ConvertHelper.FromUnixTimestamp(node.addtime);
                LastModify = ConvertHelper.FromUnixTimestamp(node.lastmodified);
                // The scan reports a missing category as <unknown>, and here it is stored as
                // empty, unlike in the list read.
                Album = (node.album != null) && node.album.name != "<unknown>" ? node.album.name : string.Empty;
                Artist = (node.artist != null) && node.artist.name != "<unknown>" ? node.artist.name : string.Empty;
                Genre = (node.genre != null) && node.genre.name != "<unknown>" ? node.genre.name : string.Empty;
                Year = node.year;
                Mime = node.mediatype;
                // Name and Path are overwritten only when the scan supplies them, and Display is
                // never changed here.
                if (!string.IsNullOrEmpty(node.name))
                {
                    Name = node.name;
                }
                if (!string.IsNullOrEmpty(node.path))
                {
                    try
                    {
                        Path = node.path;
                        Format = NKN.QL(node.path).TrimStart('.');
                    }
                    catch (Exception ex)
                    {
                        JKN.I("Set File Path Error", ex);
                    }
                }
            }

            public AudioNode ToAudioNode(RKQ state)
            {
                AudioNode rd = new AudioNode();
                // Every state sends the id; a Deleted state sends nothing else.
                rd.id = ID;

                if (state == RKQ.Added)
                {
                    // Only an Added state sends path, size, times and MIME type, with the times in
                    // Unix milliseconds.
                    rd.name = Name;
                    rd.path = Path;
                    // Duration is truncated to whole seconds before scaling, so 215.5 gives
                    // 215000.
                    rd.duration = (long)Duration * 1000;
                    rd.size = Size;
                    rd.addtime = ConvertHelper.ToUnixMilliseconds(Add);
                    rd.lastmodified = ConvertHelper.ToUnixMilliseconds(LastModify);
                    rd.mimetype = Mime;
                }
                // Added and Modified both send the name, the non-null category names and the year.
                if (state == RKQ.Added || state == RKQ.Modified)
                {
                    rd.name = Name;
                    if (Album != null)
                    {
                        rd.album = new MediaCategoryNode();
                        rd.album.name = Album;
                    }
                    if (Artist != null)
                    {
                        rd.artist = new MediaCategoryNode();
                        rd.artist.name = Artist;
                    }
                    if (Genre != null)
                    {
                        rd.genre = new MediaCategoryNode();
                        rd.genre.name = Genre;
                    }
                    rd.year = Year;
                }
                return rd;
            }
        }
        #endregion
    }
}
