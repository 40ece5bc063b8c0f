/*
 * Represents one media file of an album as a JSW record held in the inherited QT, and exposes that
 * record through properties for the device interfaces it implements. The record is filled in one
 * of two ways: from an id, title, path, creation time and media type, or by SetFrom from a ZSW
 * source, in which case the album the item belongs to is also kept. Album, Owner, BZ and EL reach
 * outward through that album, so they depend on it being set, and TSW passes no album. The sync
 * and thumbnail calls throw NotSupportedException, while PR, OR and UN return zero or an empty
 * size.
 */
using System;
using System.IO;
using System.Xml.Serialization;

using ZALRELIN.Device.BlackBerry;
using ZALRELIN.Device;

namespace A
{
    internal class ASW : XKQ<ASW.JSW>, NAP, LNP, UXP, CXP, FXP, RJP
    {
        private RSW album;

        BNP flags;

        public System.String DW
        {
            get { return QT.at; }
            set { QT.at = value; }
        }

        public System.String AL
        {
            get { return QT.Z; }
        }

        public System.String HL
        {
            get { return QT.DL; }
        }

        public System.String TL
        {
            get { return QT.LL; }
            set { QT.LL = value; }
        }

        public System.Int64 WW
        {
            get { return QT.au; }
        }

        public System.DateTime QW
        {
            get { return QT.av; }
        }

        public System.DateTime BW
        {
            get { return QT.aw; }
        }

        public ZALRELIN.Device.PhotoOrientation VR
        {
            get { return QT.ax; }
        }

        public ZALRELIN.Device.BlackBerry.PhotoType JU
        {
            get { return QT.ba; }
        }

        public Int32 BZ
        {
            get { return Album.NL; }
        }

        public QNP JL
        {
            get { return QT.ay; }
        }

        public MediaType LW
        {
            get { return QT.az; }
        }

        public String ZL
        {
            get { return QT.WL; }
        }

        public BNP GL
        {
            get { return flags; }
        }

        /// <summary>
        /// Only a Video media type maps to Movie; Image and every other value map to Music.
        /// </summary>
        public ZALRELIN.Device.MediaCategoryType DI
        {
            get { return this.LW == MediaType.Video ? MediaCategoryType.Movie : MediaCategoryType.Music; }
        }

        public class JSW : NKQ
        {
            public Int32 I;

            public String at; 

            public string Z;

            public string DL;
            public string LL;

            public Int64 au;

            public DateTime av;

            public DateTime aw = DateTime.MinValue;

            public ZALRELIN.Device.PhotoOrientation ax = PhotoOrientation.Ninety;

            public QNP ay = QNP.Cover;

            public MediaType az = MediaType.Image;

            public ZALRELIN.Device.BlackBerry.PhotoType ba;

            public String WL = String.Empty;
        }

        /// <summary>
        /// For path C:\Music\a.mp3 the record gets Z a.mp3 and DL mp3, because the dot is trimmed
        /// so that DL holds the bare extension.
        /// </summary>
        public ASW(Int32 id, String title, String path, DateTime created, MediaType type)
        {
            QT = new JSW
            {
                I = id,
                at = title,
                Z = Path.GetFileName(path),
                DL = Path.GetExtension(path).TrimStart('.'),
                LL = path,
                av = created,
                az = type
            };
        }

        public ASW(ZSW source, RSW album)
        {
            SetFrom(source);
            this.album = album;
        }

        /// <summary>
        /// Copies the source's id, date, title, file name and extension onto the record and always
        /// sets ay to CallLog. For a source path of x\clip.mp4, DL becomes mp4 and Z becomes
        /// clip.mp4; a null path gives an empty DL through the ?? fallback.
        /// </summary>
        internal void SetFrom(ZSW source)
        {
            QT.I = source.I;

            QT.av = source.WL;

            QT.DL = (Path.GetExtension(source.DL) ?? String.Empty).TrimStart('.');
            QT.at = source.Z;

            QT.Z = Path.GetFileName(source.DL);
            QT.ay = QNP.CallLog;

            // Only Video and Photo change az; any other PhotoType leaves az at its current value.
            switch (source.QL)
            {
                case (PhotoType.Video):
                    QT.az = MediaType.Video;
                    break;

                case (PhotoType.Photo):
                    QT.az = MediaType.Image;
                    break;
            }

            // The path is replaced only when the source has one, so an empty source path keeps any
            // earlier LL.
            if (!string.IsNullOrEmpty(source.DL))
            {
                QT.LL = source.DL;
            }

            QT.ba = source.QL;
            QT.au = source.LL;

            // WL is derived from the extension, so this must run after DL has been set above.
            QT.WL = YKN.Z((string)QT.DL);
        }

        internal void SetId(int id)
        {
            base.QT.I = id;
        }

        /// <summary>
        /// Hands the item's path to the device reached through album, owner and device, so the
        /// album and its owner must be set.
        /// </summary>
        public XJN EL(GDN options, SyncCompletedHandler completed, object state)
        {
            return this.album.Owner.Device.JW.Z(this.TL, options, completed, state);
        }

        public Stream YL(AKN mode, FileOptions options)
        {
            return File.OpenRead(TL);
        }

        /// <summary>
        /// Clears only the TitleSet bit and keeps every other flag bit.
        /// </summary>
        internal void ClearTitleSet()
        {
            this.flags &= ~BNP.TitleSet;
        }

        public RSW Album
        {
            get { return this.album; }
            internal set { album = value; }
        }

        public WSW Owner
        {
            // Null when the item has no album, as for a TSW.
            get { return this.album != null ? this.album.Owner : null; }
        }

        object RJP.NL
        {
            get
            {
                return NL;
            }
        }
        
        public Int32 NL
        {
            get { return QT.I; }
        }

        public XJN UL(KDN target, SyncCompletedHandler completed, object state)
        {
            throw new NotSupportedException();
        }

        public XJN KL(KDN target, SyncCompletedHandler completed, object state)
        {
            throw new NotSupportedException();
        }

        public XJN FL(GDN options, System.Drawing.Size size, SyncCompletedHandler completed, object state)
        {
            throw new NotSupportedException();
        }

        public double PR
        {
            get { return 0; }
        }

        public double OR
        {
            get { return 0; }
        }

        public System.Drawing.Size UN
        {
            get { return new System.Drawing.Size(); }
        }

        public XJN LL(SyncItemCompletedHandler itemCompleted, object state)
        {
            throw new NotSupportedException();
        }
    }
}
