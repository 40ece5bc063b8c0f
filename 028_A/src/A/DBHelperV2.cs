using System;
using System.IO;

namespace A
{
    /// <summary>
    /// Base for item helpers; LL returns a task that is built with a false flag: an item does not
    /// sync on its own, and the item handler hears that outcome.
    /// </summary>
    internal abstract class DWI<TItem> : XKQ<TItem> where TItem : class, ICloneable, new()
    {
        public DWI()
        {
        }

        public XJN LL(ZALRELIN.Device.SyncItemCompletedHandler handler, object state)
        {
            return new VJN(false, handler, state);
        }
    }

    internal class WWI : TMP
    {
        private WmRapiConnection device;

        private object syncRoot = new object();

        public WWI(WmRapiConnection device)
        {
            this.device = device;
        }

        public void FL()
        {
        }

        /// <summary>
        /// Read needs an existing file. Create and Write both create or truncate, with Write
        /// opening read-write while letting others read. Any other AKN value returns null, so
        /// callers must check the stream.
        /// </summary>
        public Stream QL(string path, AKN mode, FileOptions options)
        {
            switch (mode)
            {
                case AKN.Read:
                    return File.OpenRead(path);
                case AKN.Create:
                    return File.Create(path);
                case AKN.Write:
                    return File.Open(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns a new LWI on each read; it keeps no state, so instances are interchangeable.
        /// </summary>
        public HMP KL
        {
            get { return new LWI(); }
        }

        public XJN Z(string path, GDN item, ZALRELIN.Device.SyncCompletedHandler handler, object state)
        {
            var x = IDN.I((KDN)XDN.BW(path), item, handler, state);
            x.PL();
            return x;
        }

        public XJN I(string path, KDN target, ZALRELIN.Device.SyncCompletedHandler handler, object state)
        {
            var x = IDN.I(target, HDN.BW(path), handler, state);
            x.PL();

            return x;
        }


        // The rest of TMP on the same local paths that QL opens, as the other devices' file
        // systems do it (005 WAL, 025 GON): delete, move, copy, size, folders, listings.
        public bool OL(string path)
        {
            // File.Delete does not throw for a missing file, so the result tells whether anything
            // was removed.
            bool existed = File.Exists(path);
            File.Delete(path);
            return existed;
        }

        public bool PL(string path, string target)
        {
            // File.Move throws if target already exists, so true means the move happened.
            File.Move(path, target);
            return true;
        }

        /// <summary>
        /// Moves or copies before returning, then hands back a VJN built with true. A copy
        /// overwrites target and a move does not; exceptions skip the handler and reach the caller.
        /// </summary>
        public XJN SL(string path, string target, bool move, ZALRELIN.Device.SyncCompletedHandler handler, object state)
        {
            if (move)
            {
                File.Move(path, target);
            }
            else
            {
                File.Copy(path, target, true);
            }
            return new VJN(true, handler, state);
        }

        public long JL(string path)
        {
            // A missing file or a folder path gives 0, the same as an empty file.
            return File.Exists(path) ? new FileInfo(path).Length : 0;
        }

        public bool AL(string path)
        {
            // CreateDirectory also makes any missing parents and succeeds when the folder already
            // exists.
            Directory.CreateDirectory(path);
            return true;
        }

        public bool HL(string path, bool recursive)
        {
            Directory.Delete(path, recursive);
            return true;
        }

        public bool XL(string path)
        {
            return File.Exists(path);
        }

        public ZMP IL(string path)
        {
            // Any path that is not an existing folder is wrapped as a FileInfo, whether or not the
            // file exists.
            return new FileEntry(Directory.Exists(path) ? (FileSystemInfo)new DirectoryInfo(path) : new FileInfo(path));
        }

        public string NL(string path)
        {
            throw new NotSupportedException();
        }

        public ZMP[] ZL(string path)
        {
            // ZL lists files, GL lists folders and YL lists both; each throws
            // DirectoryNotFoundException when path is missing.
            return Array.ConvertAll(new DirectoryInfo(path).GetFiles(), f => (ZMP)new FileEntry(f));
        }

        public ZMP[] GL(string path)
        {
            return Array.ConvertAll(new DirectoryInfo(path).GetDirectories(), d => (ZMP)new FileEntry(d));
        }

        public ZMP[] YL(string path)
        {
            return Array.ConvertAll(new DirectoryInfo(path).GetFileSystemInfos(), e => (ZMP)new FileEntry(e));
        }

        public bool EL(string path)
        {
            return Directory.Exists(path);
        }

        public XJN BL(GDN target, string path, System.Drawing.Size size, ZALRELIN.Device.SyncCompletedHandler handler, object state)
        {
            throw new NotSupportedException();
        }

        public XJN VL(string path, string target, ZALRELIN.Device.SyncCompletedHandler handler, VJP format, object state)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A local file or folder as TMP lists it.
        /// </summary>
        private class FileEntry : ZMP
        {
            private readonly FileSystemInfo info;

            public FileEntry(FileSystemInfo info)
            {
                this.info = info;
            }

            public string I { get { return info.Name; } }

            public string Z { get { return info.FullName; } }

            public long DL { get { return (info as FileInfo)?.Length ?? 0; } }

            public GMP LL { get { return GMP.I; } }

            public DateTime WL { get { return info.CreationTime; } }

            public DateTime QL { get { return info.LastWriteTime; } }

            public bool BL { get { return info is DirectoryInfo; } }

            public string VL { get { return string.Empty; } }

            public bool OL { get { return (info.Attributes & FileAttributes.ReadOnly) != 0; } }
        }

        /// <summary>
        /// Joins two path parts, and a null part drops out: I(null, "b") gives "b", and two nulls
        /// give an empty string. Path.Combine returns second alone when second is rooted.
        /// </summary>
        private class LWI : HMP
        {
            public string I(string first, string second)
            {
                if (null != first && null != second)
                {
                    return Path.Combine(first, second);
                }
                else if (null != first)
                {
                    return first;
                }
                else if (null != second)
                {
                    return second;
                }
                else
                {
                    return string.Empty;
                }
            }

            public char Z
            {
                get { return Path.DirectorySeparatorChar; }
            }
        }
    }
}
