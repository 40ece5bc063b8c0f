/*
 * Models a media folder and its files on top of the generic XKQ base, whose QT holds a FolderData
 * or FileData record. A MediaFolder owns a MediaFileList created in its constructor. Files enter
 * that list through MediaFileList.JU, which wraps a ZMP entry and a GON source into a MediaFile
 * tied to the list's folder. Each MediaFile copies name, path, size and time from the ZMP once,
 * then forwards content work (EL, KL, YL) to the GON source with its stored path. PathUtil joins
 * and compares path strings.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using ZALRELIN.Device;

using ZALRELIN_Device;
using DevicesUtilities;

namespace A
{
    internal class MediaFolder : XKQ<MediaFolder.FolderData>, LAP, ANP, JNP, RJP, IKQ, WRN
    {
        private MediaFileList _files;

        private HNP _category;

        private BNP _kind;

        public MediaFolder(ZMP folder, HNP category)
        {
            QT.Set(0, folder.I, folder.Z);
            _category = category;
            if (category == HNP.Camera)
            {
                QT.Id = 3;
            }
            else if (category == HNP.Library)
            {
                QT.Id = 4;
            }
            else
            {
                QT.Id = 0;
            }

            _files = new MediaFileList(this);
            _kind = BNP.None;
        }

        /// <summary>
        /// Unlike the ZMP constructor, this one keeps the Id of 0 passed to Set whatever the
        /// category.
        /// </summary>
        public MediaFolder(string title, string folderPath, HNP category)
        {
            QT.Set(0, title, folderPath);
            _category = category;
            _files = new MediaFileList(this);
            _kind = BNP.None;
        }

        // Properties
        public MediaFileList IG
        {
            get
            {
                return _files;
            }
        }

        WAP LAP.IG
        {
            get
            {
                return _files;
            }
        }

        public string Title
        {
            get
            {
                return QT.Title;
            }
            set
            {
                // Setting the same title leaves both Title and FolderPath untouched. A new title
                // rebuilds FolderPath from the old path's parent directory, the string
                // RSN.GetString(4607) and the title.
                if (value != QT.Title)
                {
                    QT.Title = value;
                    // If FolderPath is null or a root, GetDirectoryName returns null, and the new
                    // path starts directly with the RSN string.
                    QT.FolderPath = Path.GetDirectoryName(QT.FolderPath) + RSN.GetString(4607) + value;
                }
            }
        }

        public string TL
        {
            get
            {
                return QT.FolderPath;
            }
            set
            {
                QT.FolderPath = value;
            }
        }

        public HNP Category
        {
            get
            {
                return _category;
            }
        }

        public BNP GL
        {
            get
            {
                return _kind;
            }
        }

        public object NL
        {
            get
            {
                return QT.Id;
            }
            set
            {
                if (QT != null)
                {
                    // Any value is turned into text and parsed. Text that does not parse sets Id
                    // to 0, because TryParse clears its out argument, and a null value throws
                    // NullReferenceException.
                    int.TryParse(value.ToString(), out QT.Id);
                }
            }
        }

        // Methods
        public XJN LL(SyncItemCompletedHandler handler, object state)
        {
            // Returns null without starting anything, so callers get no XJN to wait on; FL below
            // does the same.
            return null;
        }

        public XJN FL(GDN target, Size size, SyncCompletedHandler handler, object state)
        {
            return null;
        }

        public class FolderData : NKQ
        {
            public int Id;

            public string Title;

            public string FolderPath;

            public void Set(int id, string title, string folderPath)
            {
                Id = id;
                Title = title;
                FolderPath = folderPath;
            }
        }
    }

    internal partial class MediaFileList : DataItemList<MediaFile, DAP>, WAP, System.Collections.ICollection, System.Collections.IEnumerable
    {
        private MediaFolder _folder;

        public MediaFileList(MediaFolder folder)
        {
            _folder = folder;
        }

        // Methods
        public DAP Z(string name)
        {
            // Forwards with Photo, so both overloads end in NotSupportedException.
            return Z(name, MediaCategoryType.Photo);
        }

        /// <summary>
        /// Adding a local file to a phone folder is shown nowhere (the photo list VPN refuses it too).
        /// </summary>
        public DAP Z(string name, MediaCategoryType category)
        {
            throw new NotSupportedException();
        }

        public DAP JU(ZMP file, GON source)
        {
            // The new file is bound to this list's own folder, so every file added here points
            // back to the same MediaFolder; it is then appended and returned.
            MediaFile item = new MediaFile(_folder, source, file);
            Add(item);
            return item;
        }

        void WAP.Clear()
        {
            // The explicit WAP members forward to DataItemList, so WAP callers see the same
            // contents as direct users.
            base.Clear();
        }

        bool WAP.UI(DAP item)
        {
            // Returns whether the base list found and removed the item.
            return base.Remove(item);
        }

        void WAP.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        DAP WAP.this[int index]
        {
            get
            {
                return base[index];
            }
        }
    }

    internal class MediaFile : XKQ<MediaFile.FileData>, DAP, IXVONO, UXP, CXP, FXP, IKQ, WRN, WNP, RJP, LNP
    {
        private LAP _folder;

        private GON _source;

        public MediaFile(LAP folder, GON source, ZMP file)
        {
            _folder = folder;
            _source = source;
            // The ZMP values are copied into QT once, and later changes to that ZMP do not reach
            // this file.
            QT.Set(file);
        }

        // Methods
        public XJN EL(GDN target, SyncCompletedHandler handler, object state)
        {
            // Forwards to the source's Z with the stored FilePath; KL below does the same through
            // I.
            return _source.Z(TL, target, handler, state);
        }

        public XJN KL(KDN destination, SyncCompletedHandler handler, object state)
        {
            return _source.I(TL, destination, handler, state);
        }

        public XJN FL(GDN target, Size size, SyncCompletedHandler handler, object state)
        {
            // Returns a fresh VJN built with false, without contacting the source.
            return new VJN(false, handler, state);
        }

        public XJN UL(KDN destination, SyncCompletedHandler handler, object state)
        {
            throw new NotSupportedException();
        }

        // Properties
        public LAP JU
        {
            get
            {
                return _folder;
            }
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
            get
            {
                return QT.FileName;
            }
        }

        public string HL
        {
            get
            {
                return QT.Extension;
            }
        }

        public string TL
        {
            get
            {
                return QT.FilePath;
            }
        }

        public long WW
        {
            get
            {
                return QT.Length;
            }
        }

        public DateTime QW
        {
            get
            {
                return QT.Created;
            }
        }

        public DateTime BW
        {
            get
            {
                return QT.Modified;
            }
        }

        public QNP JL
        {
            get
            {
                return QT.Location;
            }
        }

        public BNP GL
        {
            get
            {
                return BNP.None;
            }
        }

        public MediaType LW
        {
            get
            {
                return QT.Kind;
            }
        }

        public MediaCategoryType DI
        {
            get
            {
                return MediaCategoryType.Photo;
            }
        }

        public object NL
        {
            get
            {
                return QT.Id;
            }
        }

        public Size UN
        {
            get
            {
                return Size.Empty;
            }
        }

        public double FN
        {
            get
            {
                return QT.Duration;
            }
        }

        public int BI
        {
            get
            {
                // Always reads 0, and the setter discards its value; LI, QI and WI below behave
                // the same with empty strings.
                return 0;
            }
            set
            {
            }
        }

        public string ZL
        {
            get
            {
                return string.Empty;
            }
        }

        public string LI
        {
            get
            {
                return string.Empty;
            }
            set
            {
            }
        }

        public string QI
        {
            get
            {
                return string.Empty;
            }
            set
            {
            }
        }

        public string WI
        {
            get
            {
                return string.Empty;
            }
            set
            {
            }
        }

        public XJN LL(SyncItemCompletedHandler handler, object state)
        {
            throw new NotSupportedException();
        }

        public Stream YL(AKN mode, FileOptions options)
        {
            // Opens the stream through the source, passing the stored FilePath along with the
            // caller's mode and options.
            return _source.QL(TL, mode, options);
        }

        public class FileData : NKQ
        {
            public int Id;

            public string Name;

            public string FileName;

            public string Extension;

            public string FilePath;

            public long Length;

            public double Duration;

            public DateTime Created;

            public DateTime Modified;

            public QNP Location = QNP.Internal;

            public MediaType Kind = MediaType.Image;

            public void Set(ZMP file)
            {
                Id = 0;
                Name = Path.GetFileNameWithoutExtension(file.I);
                FileName = file.I;
                Extension = Path.GetExtension(file.I).TrimStart('.');
                Duration = 0d;
                FilePath = file.Z;
                Length = file.DL;
                // The ZMP supplies one timestamp, QL, so Created and Modified always hold the same
                // value.
                Created = file.QL;
                Modified = file.QL;
                // Location is Internal only when the path contains the RSN string, compared
                // ordinally and case-sensitively; any other path is classed as SDCard.
                Location = !file.Z.Contains(RSN.GetString(4391)) ? QNP.SDCard : QNP.Internal;
            }
        }
    }

    internal class PathUtil
    {
        /// <summary>
        /// Built once per process from the resource pattern; IsSamePath reads its first capture
        /// group.
        /// </summary>
        private static readonly Regex _pattern = new Regex(RSN.GetString(4828));

        public static string Combine(string first, string second)
        {
            // A null or empty side returns the other side unchanged. Otherwise the RSN string is
            // inserted only when first does not end with a backslash and second does not start
            // with one, so Combine("x\", "y") returns "x\y".
            if (string.IsNullOrEmpty(first))
            {
                return second;
            }

            if (string.IsNullOrEmpty(second))
            {
                return first;
            }

            if (first[first.Length - 1] != '\\' && second[0] != '\\')
            {
                return first + RSN.GetString(4106) + second;
            }

            return first + second;
        }

        public static bool IsSamePath(string first, string second)
        {
            // Exact equality short-circuits. Otherwise both strings are reduced to group 1 of the
            // pattern and compared. If first does not match, the result is false even when second
            // would. If only first matches, its group is compared with the whole of second. A null
            // first that differs from second throws ArgumentNullException from Regex.Match.
            if (first == second)
            {
                return true;
            }

            Match firstMatch = _pattern.Match(first);
            if (firstMatch != null && firstMatch.Success)
            {
                first = firstMatch.Groups[1].Value;
                Match secondMatch = _pattern.Match(second);
                if (secondMatch != null && secondMatch.Success)
                {
                    second = secondMatch.Groups[1].Value;
                }

                if (first == second)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
