/*
 * Wraps disk files, directories and drives as interface-typed items, and adds a Stream over a
 * memory mapping. TCX provides static create, open, delete and move helpers, and it reaches each
 * child through a directory's UL and DW factories. GCX and YCX each hold one FileInfo or
 * DirectoryInfo and pass most properties straight through. They build a new parent or root wrapper
 * on every read, and ZCX does the same for a DriveInfo. VUX maps a caller's file handle, a
 * temporary backing file or a region with no file descriptor. It remaps a Granularity-aligned view
 * whenever a read or write falls outside the current one, and it picks its native calls by JEN.LL.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Security.AccessControl;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Security.Policy;

namespace A
{
    /// <summary>
    /// Static helpers that act on a named child of a directory. Each one builds the child item
    /// through UL for directories or DW for files, so name checks happen in those factories.
    /// </summary>
    [YYN]
    public static class TCX
    {
        /// <summary>
        /// Builds the child directory item through UL and calls ZL on it.
        /// </summary>
        [YYN]
        public static void I(AUX directory, string name)
        {
            directory.UL(name).ZL();
        }

        /// <summary>
        /// Behaves the same as the three-argument overload called with FileOptions.None.
        /// </summary>
        [YYN]
        public static Stream cn(AUX directory, string name)
        {
            return directory.DW(name).ZL(FileOptions.None); 
        }

        /// <summary>
        /// The options value is passed through to the file item's ZL. The returned stream is not
        /// disposed here, so the caller must close it.
        /// </summary>
        [YYN]
        public static Stream I(AUX directory, string name, FileOptions options)
        {
            return directory.DW(name).ZL(options);
        }

        /// <summary>
        /// The cast to MUX throws InvalidCastException if the item from UL does not implement MUX.
        /// The recursive flag is passed unchanged to its IL.
        /// </summary>
        [YYN]
        public static void I(AUX directory, string name, bool recursive)
        {
            ((MUX)directory.UL(name)).IL(recursive);
        }

        /// <summary>
        /// Deletes the named file through the IL of the item that DW returns.
        /// </summary>
        [YYN]
        public static void Z(AUX directory, string name)
        {
            directory.DW(name).IL();
        }


        /// <summary>
        /// Moves the directory item under targetDir's path, and does nothing when item does not
        /// exist. When neither side reports VL, a single DirectoryInfo.MoveTo does the work, and
        /// that call requires targetDir's path not to exist yet. Otherwise the target is created if
        /// missing, and each child is passed to FL along with a same-named counterpart under the
        /// target. The source is then deleted recursively.
        /// </summary>
        [YYN]
        public static void I(AUX item, AUX targetDir)
        {
            if (item.SL)
            {
                // YCX reports false for VL, so a pair of YCX-based items always takes the MoveTo
                // branch.
                if (!item.VL && !targetDir.VL)
                {
                    DirectoryInfo di = new DirectoryInfo(item.Z);
                    di.MoveTo(targetDir.Z);
                }
                else
                {
                    if (!targetDir.SL)
                    {
                        targetDir.ZL();
                    }

                    // QW receives the IUX.LL filter. Any child whose OL matches neither case in
                    // the switch is skipped.
                    foreach (var filesystemItem in item.QW(IUX.LL))
                    {
                        switch (filesystemItem.OL)
                        {
                            case CUX.Z:
                                AUX sourceDir = filesystemItem as AUX;
                                AUX destDir = targetDir.UL(filesystemItem.XL);
                                sourceDir.FL(destDir);
                                break;
                            case CUX.DL:
                                GUX sourceFile = filesystemItem as GUX;
                                GUX destFile = targetDir.DW(filesystemItem.XL);
                                sourceFile.FL(destFile);
                                break;
                        }
                    }
                    ((MUX)item).IL(true);
                }
            }

        }

    }

    /// <summary>
    /// Directory wrapper built from a DirectoryInfo or a path. All of its behaviour comes from YCX.
    /// </summary>
    public class HCX : YCX, XUX, YUX, KUX
    {
        public HCX(DirectoryInfo di) : base(di)
        {
            this.I = di;
        }

        public HCX(string path) : base(path)
        {
        }
    }

    /// <summary>
    /// Exposes one DriveInfo's root directory and space figures. Because it derives from
    /// MarshalByRefObject, it can be used by reference across application domain boundaries.
    /// </summary>
    public class ZCX : MarshalByRefObject, ECX
    {
        private DriveInfo mDrive;
        /// <summary>
        /// Chains to the DriveInfo overload, so both constructors end with mDrive set.
        /// </summary>
        public ZCX(string rootPath) : this(new DriveInfo(rootPath))
        {
        }

        public ZCX(DriveInfo d)
        {
            this.mDrive = d;
        }

        public NUX LL
        {
            get {
                // A new HCX is built on each read, so two reads give distinct objects over the
                // same root.
                return new HCX(this.mDrive.RootDirectory);
            }
        }

        public long I
        {
            get
            {
                return this.mDrive.TotalSize;
            }
        }
        
        public long Z
        {
            get
            {
                // AvailableFreeSpace takes per-user disk quotas into account, so it can be lower
                // than the TotalFreeSpace reported by DL.
                return this.mDrive.AvailableFreeSpace;
            }
        }

        public long DL
        {
            get
            {
                return this.mDrive.TotalFreeSpace;
            }
        }
    }

    /// <summary>
    /// Abstract file item over one FileInfo. FileInfo caches its state, so property reads reflect
    /// the disk only as of the last Refresh, which NL triggers.
    /// </summary>
    public abstract class GCX : WCX, TUX, UUX, EUX, KDN, HUX, YUX, KUX
    {
        protected FileInfo mFile;

        public GCX(FileInfo fi)
        {
            mFile = fi;
        }

        public GCX(string path)
        {
            mFile = new FileInfo(path);
        }

        public override string ToString()
        {
            return mFile.ToString();
        }

        #region IHasPath
        /// <summary>
        /// XL is the name with its extension, Z is the absolute path, and DL is the extension
        /// including the leading dot, or empty when there is none.
        /// </summary>
        public string XL
        {
            get
            {
                return mFile.Name;
            }
        }

        public string Z
        {
            get
            {
                return mFile.FullName;
            }
        }

        public string DL
        {
            get
            {
                return mFile.Extension;
            }
        }
        #endregion //IHasPath

        #region ILengthInfo
        /// <summary>
        /// FileInfo.Length throws FileNotFoundException when the file does not exist.
        /// </summary>
        public long JL
        {
            get
            {
                return mFile.Length;
            }
        }
        #endregion //ILengthInfo

        #region UIDInfo
        /// <summary>
        /// This value comes from the extension through YKN.Z, not from the file's content.
        /// </summary>
        public string I
        {
            get
            {
                return YKN.Z(mFile.Extension);
            }
        }

        /// <summary>
        /// The setters on LL, WL and QL write the timestamp to the file on disk at once. YL uses
        /// them to carry the times over to a copy.
        /// </summary>
        public DateTime LL
        {
            get
            {
                return mFile.CreationTime;
            }

            set
            {
                mFile.CreationTime = value;
            }
        }

        public DateTime WL
        {
            get
            {
                return mFile.LastWriteTime;
            }

            set
            {
                mFile.LastWriteTime = value;
            }
        }

        public DateTime QL
        {
            get
            {
                return mFile.LastAccessTime;
            }

            set
            {
                mFile.LastAccessTime = value;
            }
        }

        public FileAttributes BL
        {
            get
            {
                return mFile.Attributes;
            }

            set
            {
                mFile.Attributes = value;
            }
        }
        #endregion //UIDInfo

        /// <summary>
        /// Exists reflects cached FileInfo state, so call NL after creating or deleting the file
        /// before relying on it.
        /// </summary>
        public bool SL
        {
            get
            {
                return mFile.Exists;
            }
        }

        /// <summary>
        /// YL reads VL on its destination to choose between FileInfo.CopyTo and copying through
        /// streams. This class always reports false.
        /// </summary>
        public bool VL
        {
            get
            {
                return false;
            }
        }

        public bool AL
        {
            get
            {
                return mFile.IsReadOnly;
            }
        }

        /// <summary>
        /// Type of File System Item
        /// </summary>
        public CUX OL
        {
            get
            {
                return CUX.DL;
            }
        }

        /// <summary>
        /// Parent directory
        /// </summary>
        public NUX TL
        {
            // Builds a new BCX around the containing directory on each read.
            get
            {
                return new BCX(mFile.Directory);
            }
        }

        public DDN PL
        {
            get
            {
                return OCX.g;
            }
        }

        /// <summary>
        /// Refreshes all the information from the file system item
        /// </summary>
        public void NL()
        {
            mFile.Refresh();
        }

        /// <summary>
        /// Ignores options and always opens the file for reading. FileShare.ReadWrite lets other
        /// handles keep reading and writing the file, and the caller disposes the stream.
        /// </summary>
        public virtual Stream HL(FileOptions options)
        {
            return mFile.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }

        /// <summary>
        /// Copies this file to destination, and skips the whole step when destination exists and
        /// overwrite is false. If destination's VL is false, the copy uses FileInfo.CopyTo after
        /// creating the parent directory when needed. Otherwise the bytes are streamed from HL into
        /// the stream that SDN.DL returns. Both routes then copy the creation, access and write
        /// times and refresh the destination.
        /// </summary>
        public virtual void YL(GUX destination, bool overwrite)
        {
            if (overwrite || !destination.SL)
            {
                if (!destination.VL)
                {
                    // Comparing full paths while ignoring case keeps a file from being copied onto
                    // itself.
                    if (!string.Equals(Z,destination.Z, StringComparison.OrdinalIgnoreCase))
                    {
                        // TL is typed NUX, so the as-cast yields null when the parent item is not
                        // an AUX. In that case the directory-creation step is skipped.
                        AUX dir = destination.TL as AUX;
                        if (dir != null)
                        {
                            if (!dir.SL)
                            {
                                // create the destination directory
                                dir.ZL();
                            }
                        }
                        // overwrite is passed on, so an existing destination is replaced only when
                        // the caller asked for it.
                        mFile.CopyTo(destination.Z, overwrite);
                        // Times are set after the copy, so the destination carries the source's
                        // timestamps instead of the ones the copy produced.
                        destination.LL = LL;
                        destination.QL = QL;
                        destination.WL = WL;
                        destination.NL(); //required for some stuff to be updated correctly
                    }
                }
                else
                {
                    // object.Equals calls this item's Equals, which GCX does not override.
                    if (!object.Equals(this, destination))
                    {
                        // The destination stream is opened before the source and closed after it,
                        // because the inner using block ends first.
                        using (Stream destStream = SDN.DL(destination))
                        {
                            using (Stream sourceStream = HL(FileOptions.SequentialScan))
                            {
                                QDN.I(sourceStream, destStream);
                            }
                        }
                        destination.LL = LL;
                        destination.QL = QL;
                        destination.WL = WL;
                        destination.NL(); //required for some stuff to be updated correctly
                    }
                }
            }
        }
    }

    /// <summary>
    /// Abstract directory item over one DirectoryInfo. Child lookups combine the full path with a
    /// name after replacing AltDirectorySeparatorChar with DirectorySeparatorChar. UL and DW return
    /// new wrappers without touching the disk, while WW checks that the path exists.
    /// </summary>
    public abstract class YCX : WCX, NUX, KCX, UUX, XUX, YUX, KUX
    {
        protected DirectoryInfo I;

        public YCX(DirectoryInfo di)
        {
            this.I = di;
        }

        public YCX(string path)
        {
            this.I = new DirectoryInfo(path);            
        }

        public override string ToString()
        {
            return I.ToString();
        }

        /// <summary>
        /// Root directory of file system
        /// </summary>
        public ECX LW
        {
            get
            {
                // Root.Name is the root of the path, such as C:\ on Windows, and ZCX turns it into
                // a DriveInfo.
                return new ZCX(I.Root.Name);
            }
        }

        #region IHasPath
        /// <summary>
        /// For a directory, DL is whatever follows the last dot of the name, which is usually
        /// empty.
        /// </summary>
        public string XL
        {
            get
            {
                return I.Name;
            }
        }

        public string Z
        {
            get
            {
                return I.FullName;
            }
        }

        public string DL
        {
            get
            {
                return I.Extension;
            }
        }
        #endregion //IHasPath

        #region UIDInfo
        /// <summary>
        /// As with files, these setters write the time to the directory on disk at once.
        /// </summary>
        public DateTime LL
        {
            get
            {
                return I.CreationTime;
            }

            set
            {
                I.CreationTime = value;
            }
        }

        public DateTime WL
        {
            get
            {
                return I.LastWriteTime;
            }

            set
            {
                I.LastWriteTime = value;
            }
        }

        public DateTime QL
        {
            get
            {
                return I.LastAccessTime;
            }

            set
            {
                I.LastAccessTime = value;
            }
        }

        public FileAttributes BL
        {
            get
            {
                return I.Attributes;
            }

            set
            {
                I.Attributes = value;
            }
        }
        #endregion //UIDInfo

        /// <summary>
        /// Exists is cached until NL calls Refresh.
        /// </summary>
        public bool SL
        {
            get
            {
                return I.Exists;
            }
        }

        public bool VL
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Type of File System Item
        /// </summary>
        public CUX OL
        {
            get
            {
                return CUX.Z;
            }
        }

        /// <summary>
        /// Parent directory
        /// </summary>
        public NUX TL
        {
            get
            {
                // I.Parent is null at a root, and that null is passed on to BCX.
                return new BCX(I.Parent);
            }
        }

        public DDN PL
        {
            get
            {
                return OCX.g;
            }
        }

        /// <summary>
        /// Refreshes all the information from the file system item
        /// </summary>
        public void NL()
        {
            I.Refresh();
        }

        /// <summary>
        /// Resolves relativePath under this directory, trying it first as a file and then as a
        /// directory, and returns whichever exists. It returns null when neither exists or when the
        /// path is null or empty. For example, on Windows with Z = C:\data, the path a/b becomes
        /// C:\data\a\b. An absolute relativePath replaces Z entirely, because Path.Combine returns
        /// it unchanged.
        /// </summary>
        public UUX WW(string relativePath)
        {
            UUX ret = null;
            if (!string.IsNullOrEmpty(relativePath))
            {
                var s = Path.Combine(Z, relativePath.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar));
                VCX f = new VCX(s);
                if (f.SL)
                {
                    return f;
                }
                BCX d = new BCX(s);
                if (d.SL)
                {
                    return d;
                }
            }
            return ret;
        }
       
        //Provides an Enumerator over FileSystemItems contained in this directory,
        //provides Directory and optionally File Filter capability
        public System.Collections.Generic.ICollection<UUX> QW(IUX filter)
        {
            FileSystemInfo[] fileSystemInfoChildren = I.GetFileSystemInfos();
            // The directory is read once, and the list's capacity is set to the number of children
            // found.
            List<UUX> ret = new List<UUX>((int)fileSystemInfoChildren.LongLength);

            foreach (FileSystemInfo fileSystemInfoChild in fileSystemInfoChildren)
            {
                DirectoryInfo di = fileSystemInfoChild as DirectoryInfo;
                if (di != null)
                {
                    // A directory is added only when filter contains every bit of IUX.I. Because
                    // of the continue, it is never tested as a file afterwards.
                    if ((filter & IUX.I) == IUX.I)
                    {
                        ret.Add(new BCX(di));
                    }
                    continue;
                }


                // A file needs just one bit in common with IUX.WL, which is a looser test than the
                // one used for directories.
                if ((filter & IUX.WL) != 0)
                {
                    FileInfo fi = fileSystemInfoChild as FileInfo;
                    if (fi != null)
                    {
                        ret.Add(new VCX(fi));
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Delete(false) throws IOException when the directory is not empty.
        /// </summary>
        public void IL()
        {
            I.Delete(false);            
        }

        /// <summary>
        /// When recursive is true, the directory's subdirectories and files are removed as well.
        /// </summary>
        public void IL(bool recursive)
        {
            I.Delete(recursive);
        }

        /// <summary>
        /// DirectoryInfo.Create also creates any missing parents, and it does nothing when the
        /// directory already exists.
        /// </summary>
        public void ZL()
        {
            I.Create();
        }

        /// <summary>
        /// Returns a BCX for the child path without creating it. A null or empty name throws
        /// ArgumentNullException naming directoryName.
        /// </summary>
        public NUX UL(string directoryName)
        {
            if (string.IsNullOrEmpty(directoryName))
            {
                throw new ArgumentNullException("directoryName");
            }
            return new BCX(Path.Combine(Z, directoryName.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar)));
        }

        /// <summary>
        /// Works like UL for files and returns a VCX. The exception names the parameter path rather
        /// than fileName.
        /// </summary>
        public TUX DW(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("path");
            }

            return new VCX(Path.Combine(Z, fileName.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar)));
        }
    }

    
    /// <summary>
    /// MemoryMappedFile class - a wrapper of CreateFileMapping and MapViewOfFile.
    /// Creates a Stream object for accessing memory mapped files
    /// </summary>
    public partial class VUX : Stream
    {
        #region Internal Classes
        private enum WUX : uint
        {
            I = 0x00000000,

            Z = 0x00170000,

            DL = 0x00140000,

            LL = 0x00120000,

            WL = 0x00100000,

            QL = 0x00060000,

            BL = 0x00040000,

            VL = 0x00020000,

            OL = 0x00010000,

            PL = 0x00004000,

            SL = 0x00002000,

            XL = 0x00001000,

            NL = 0x00000700,

            IL = 0x00000400,

            JL = 0x00000200,

            AL = 0x00000100,

            TL = 0x00000070,

            HL = 0x00000040,

            ZL = 0x00000020,

            GL = 0x00000010,

            YL = 0x00000007,

            EL = 0x00000004,

            KL = 0x00000002,

            FL = 0x00000001,
        }

        /// <summary>
        /// Protection bits that CreateMapping and MapFileView build from SUX for the native mapping
        /// call used off the JEN.LL path. Z and DL are combined with a bitwise OR.
        /// </summary>
        [Flags]
        private enum CCX
        {
            I = 0,
            Z = 1,
            DL = 2,
            LL = 3,
            WL = 4,
        }

        private enum DUX
        {
            I = 0x001,
            Z = 0x002,
            DL = 0x010,
        }

        /// <summary>
        /// Flag values for the same native call. LL repeats DL's value 2 and is marked Obsolete, so
        /// casting 2 to UCX cannot tell the two apart.
        /// </summary>
        [Flags]
        private enum UCX
        {
            I = 0,
            Z = 1,
            DL = 2,
            [Obsolete]
            LL = 2,
            WL = 16,
            QL = 32,
            BL = 64,
            VL = 128,
            OL = 256,
            PL = 512,
            SL = 1024,
            XL = 2048,
            NL = 4096,
        }

        private enum FCX
        {
            I = 0,
            Z = 1,
            DL = 2,
            LL = 3,
            WL = 4,
            QL = 5,
            BL = 6,
            VL = 7,
            OL = 8,
            PL = 9,
        }

        /// <summary>
        /// Public protection codes. ProtectView uses Z for reads and LL for writes.
        /// </summary>
        public enum QUX
        {
            I = 0,
            Z = 1,
            DL = 2,
            LL = 3,
            WL = 4,
            QL = 5,
            BL = 6,
            VL = 7,
            OL = 8,
            PL = 9,
        }

        private enum LUX
        {
            I = 0,
            Z = 1,
            DL = 2,
            LL = 3,
            WL = 4,
            QL = 8,
            BL = 16,
            VL = 32,
            OL = 64,
            PL = 128,
            SL = 256,
            XL = 512,
            NL = 1024,
            IL = 2048,
        }

        /// <summary>
        /// Sequential layout keeps the fields in declared order for native code, and the
        /// constructor stores the marshalled size of the class in Length.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private class MemoryStatusEx
        {
            #region Variables
            internal UInt32 Length = 0;
            internal UInt32 MemoryLoad = 0;
            internal UInt64 TotalPhys = 0;
            internal UInt64 AvailPhys = 0;
            internal UInt64 TotalPageFile = 0;
            internal UInt64 AvailPageFile = 0;
            internal UInt64 TotalVirtual = 0;
            internal UInt64 AvailVirtual = 0;
            internal UInt64 AvailExtendedVirtual = 0;
            #endregion
            #region Constructor
            public MemoryStatusEx()
            {
                Length = (uint)Marshal.SizeOf(typeof(MemoryStatusEx));
            }
            #endregion
        }

        #endregion //Internal Classes
        #region Statics / Constants
        /// <summary>
        /// The static constructor overwrites this 64 KiB initial value with PageSize, because field
        /// initializers run before the static constructor body. BlockSize then copies the result,
        /// so views and the temporary file buffer are all sized by the page size.
        /// </summary>
        internal static readonly int Granularity = 64 * 1024;
        internal static readonly int BlockSize;
        internal const int Megabyte = 1 * 1024 * 1024;

        /// <summary>
        /// Both values are -1. InvalidHandle marks both "no caller file" and "mapping closed", and
        /// CheckDisposed treats an mMapHandle equal to it as disposed. MapFailed is compared
        /// against view addresses.
        /// </summary>
        private static readonly IntPtr InvalidHandle = new IntPtr(-1);
        private static readonly IntPtr MapFailed = new IntPtr(-1);
       
        private const int ErrorOutOfMemory = 12;
        private const int SysconfPageSize = 29;        
        private const int ErrorCommitmentLimit = 1455;

        static VUX()
        {
            Granularity = PageSize;
            BlockSize = Granularity;
        }
        #endregion

        #region Variables
        /// <summary>
        /// When this equals InvalidHandle, Create may fall back on a temporary backing file.
        /// </summary>
        private IntPtr mFileHandle; // the file handle
        private String mName; // the unique name on the system
        private Int32 mDesiredAccess; // desired access permissions
        private OUX mAccess; // desired access
        private PUX mPageAccess;//PageAccess Code
        private SUX mProtection;//Protection Code
        private IntPtr mMapHandle = InvalidHandle; // handle of the mapping
        /// <summary>
        /// After a Seek, mPosition may be larger than mLength. Reads then return -1, and Write does
        /// nothing.
        /// </summary>
        private long mPosition = 0; // current conceptual view position
        /// <summary>
        /// Temporary file opened with DeleteOnClose and owned by this stream. CreateTempBacking
        /// replaces it, and Dispose releases it.
        /// </summary>
        private System.IO.FileStream mBackingStream = null;
        private long mLength = 0; // size of the mapping (bytes)
        /// <summary>
        /// mViewOffset is always a multiple of Granularity. mViewAddress is IntPtr.Zero when no
        /// view is mapped.
        /// </summary>
        private long mViewOffset = 0; // address of first overlapping byte with mapped view
        private long mViewSize = 0; // size of the current view (bytes)
        private IntPtr mViewAddress; // address of the current view
        #endregion //Variables

        #region from Kernel32.dll
        /// <summary>
        /// These native entry points are chosen per platform by JEN.LL in UnmapFileView and
        /// CopyMemory.
        /// </summary>
        [DllImport("libc", EntryPoint = "munmap", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern int munmap(IntPtr address, IntPtr length);

        [DllImport("kernel32", EntryPoint = "UnmapViewOfFile", CharSet = CharSet.Auto)]
        private static extern bool UnmapViewOfFile(IntPtr baseAddress);

        [DllImport("Kernel32.dll", EntryPoint = "RtlMoveMemory", ExactSpelling = true)]
        private static extern void RtlMoveMemory(IntPtr destination, IntPtr source, Int32 length);
        #endregion

        #region Construction
        /// <summary>
        /// Builds a stream of capacity bytes with no caller file and default access codes. A
        /// capacity of 0 leaves it unmapped until SetLength is called.
        /// </summary>
        public VUX(long capacity)
            : this(VUX.InvalidHandle, null, 0, OUX.Z, PUX.I,
                  SUX.WL, capacity)
        { }

        public VUX(OUX access, PUX pageAccess, SUX protection, long capacity)
            : this(VUX.InvalidHandle, null, 0, access, pageAccess,
                  protection, capacity)
        { }

        /// <summary>
        /// Stores all settings, then maps at once only if a file handle was given or capacity is
        /// positive. Otherwise mMapHandle stays InvalidHandle, and Read and Write throw
        /// ObjectDisposedException through CheckDisposed until SetLength builds the mapping.
        /// </summary>
        public VUX(IntPtr fileHandle, string name,
            Int32 desiredAccess, OUX access, PUX pageAccess, SUX protection, long capacity)
        {
            mFileHandle = fileHandle;
            mName = name;
            mDesiredAccess = desiredAccess;
            mPageAccess = pageAccess;
            mAccess = access;
            mProtection = protection;
            mLength = capacity;

            if (fileHandle != VUX.InvalidHandle || capacity > 0)
            {
                Create();
            }
        }
        #endregion //Construction

        #region QueryMemory
        public static int PageSize
        {
            get
            {
                if (JEN.LL)
                {
                    GEN nativeSystemInfo = default(GEN);
                    ELN.I(ref nativeSystemInfo);
                    JEN.I(ref nativeSystemInfo);
                    return nativeSystemInfo.LL;
                }
                else if (JEN.OL)
                {
                    return I(SysconfPageSize);
                }
                else
                {
                    return 4096;
                }
            }

        }

        #endregion //QueryMemory  

        /// <summary>
        /// Rounds mLength up to a multiple of Granularity. For example, 10000 bytes with 4096-byte
        /// pages gives (10000 + 4095) / 4096 * 4096 = 12288.
        /// </summary>
        private void Create()
        {
            // rounds current view size up to next take pagefile view alignment factor

            long capacity = (mLength + VUX.Granularity - 1) / VUX.Granularity * VUX.Granularity;

            // map pagefile file
            mMapHandle = CreateMapping(mFileHandle, capacity);

            // Applies only when no caller file was given and CreateMapping produced neither a
            // mapping handle nor a view.
            if (mFileHandle == InvalidHandle && (mMapHandle == IntPtr.Zero || mMapHandle == InvalidHandle) && mViewAddress == IntPtr.Zero)
            {
                // fallback to temp when failed to open pagefile file
                CreateTempBacking(capacity);
            }


            // Throws only when both the handle and the view are missing, because the non-JEN.LL
            // path reports success through mViewAddress while leaving the handle at IntPtr.Zero.
            if (((mMapHandle == System.IntPtr.Zero) || (mMapHandle == InvalidHandle)))
            {
                if ((mViewAddress == System.IntPtr.Zero))
                {
                    // get the error code from last win32 error
                    int m_lasterror = Marshal.GetLastWin32Error();
                    throw new Win32Exception(m_lasterror);
                }
            }

        }

        /// <summary>
        /// Any earlier backing stream is disposed first, and DeleteOnClose removes its file at that
        /// point. The new file uses Granularity as its buffer size and is marked hidden, temporary
        /// and sparse before its handle is mapped. The mapping therefore depends on mBackingStream
        /// staying open.
        /// </summary>
        private void CreateTempBacking(long capacity)
        {
            string tempFile = GetTempFilePath(capacity);


            // create the local backing file stream
            // can dispose temp files since file will be on disk in the page file
            if (this.mBackingStream != null)
            {
                this.mBackingStream.Dispose();
            }
            this.mBackingStream = File.Create(tempFile, VUX.Granularity, FileOptions.DeleteOnClose);            
            File.SetAttributes(tempFile, FileAttributes.Hidden | FileAttributes.Temporary | FileAttributes.SparseFile);
            this.mMapHandle = CreateMapping(this.mBackingStream.SafeFileHandle.DangerousGetHandle(), capacity);


            // for Linux we must extend the backing file because it doesn't support the dwMaximumSizeHigh/Low parameters
            if(!JEN.LL)
            {
                mBackingStream.SetLength(capacity);
            }                     
        }

        /// <summary>
        /// Only the JEN.LL path looks beyond the default temp folder. For example, with 500 bytes
        /// needed, 300 free on the temp drive, and fixed drives with 800 and 1200 free, the 1200
        /// drive is chosen. With no drive that fits, or after any exception is passed to JKN.I,
        /// Path.GetTempFileName is used instead.
        /// </summary>
        private string GetTempFilePath(long recommendedLength)
        {
            if (JEN.LL)
            {
                try
                {
                    // failover to drive with the most amount of free space
                    DriveInfo rootDrive = new DriveInfo(Path.GetPathRoot(Path.GetTempPath()));

                    if (rootDrive.AvailableFreeSpace > recommendedLength)
                    {
                        // GetTempFileName already creates an empty file at this path, and
                        // File.Create in CreateTempBacking then truncates and reuses it.
                        return Path.GetTempFileName();
                    }
                    else
                    {
                        // Starting the comparison at recommendedLength means drives that could not
                        // hold the data never win, so the code falls through to the default.
                        long amountAvailable = recommendedLength;
                        string drivePath = string.Empty;
                        foreach (DriveInfo d in DriveInfo.GetDrives())
                        {
                            if (d.IsReady)
                            {
                                if (d.DriveType == DriveType.Fixed)
                                {
                                    if (d.AvailableFreeSpace > amountAvailable)
                                    {
                                        // this one is the best we've found so far 
                                        amountAvailable = d.AvailableFreeSpace;
                                        drivePath = d.RootDirectory.FullName;
                                    }
                                }
                            }
                        }

                        if (!string.IsNullOrEmpty(drivePath))
                        {
                            // return a path on this fixed drive that has max capacity
                            string filePathName;
                            do
                            {
                                // A new Random, seeded from a fresh Guid's hash, picks a number
                                // from 1024 to Int32.MaxValue - 1. The loop retries until no file
                                // of that name exists.
                                filePathName = Path.Combine(drivePath, string.Format("tmp{0}.tmp", new Random(Guid.NewGuid().GetHashCode()).Next(1024, Int32.MaxValue)));
                            } while (File.Exists(filePathName));
                            return filePathName;
                        }
                    }
                }
                catch (Exception e)
                {
                    JKN.I(e);
                }
            }

            // default TEMP path 
            return Path.GetTempFileName();
           
        }

        /// <summary>
        /// Creates the mapping for the given file handle
        /// </summary>
        /// <param name="mmfhandle"></param>
        /// <param name="capacity"></param>
        /// <returns></returns>
        private IntPtr CreateMapping(IntPtr mmfhandle, long capacity)
        {
            // On the JEN.LL path this returns the mapping handle. On the other path it returns
            // IntPtr.Zero after mapping the whole capacity into mViewAddress, mViewOffset and
            // mViewSize. It returns InvalidHandle when no mapping was attempted, and Create treats
            // that as a request for temporary backing.
            IntPtr offsetIntoNewMap = VUX.InvalidHandle;

            UInt64 cmp = (ulong)VUX.PageSize;
            if (JEN.LL)
            {
                // With no caller file, only a capacity under one page is mapped here, and larger
                // requests return InvalidHandle. The 64-bit capacity is split into high and low
                // halves; for example, 0x100002000 gives 1 and 0x2000.
                if(mmfhandle != InvalidHandle || (ulong)capacity < cmp)
                {
                    offsetIntoNewMap = VUX.I(
                            mmfhandle, mDesiredAccess, (Int32)mAccess | (Int32)mPageAccess, (UInt32)(capacity >> 32), (UInt32)(capacity & 0xffffffffL), mName);
                }                
            }
            else // linux
            {
                CCX fileProtect = CCX.I;

                if ((mProtection & SUX.DL) == SUX.DL)
                    fileProtect |= CCX.DL;

                if ((mProtection & SUX.Z) == SUX.Z)
                    fileProtect |= CCX.Z;

                int fd;
                UCX fileMapFlags = (UCX) UCX.Z;
                if (mmfhandle == InvalidHandle)
                {
                    // cmp is unsigned, so for a page size under 1 GiB the subtraction wraps to
                    // nearly 2^64, and the 104857600-byte (100 MiB) limit decides. A 50 MiB
                    // request gets the NL flag with fd -1, while 200 MiB returns InvalidHandle.
                    if (capacity < 104857600  && (ulong)capacity < cmp - (1024u * 1024u * 1024u))
                    {
                        fileMapFlags |= UCX.NL;
                        fd = -1;
                    }
                    else
                    {
                        return offsetIntoNewMap;
                    }
                }
                else
                {
                    // The handle's own value is used as the descriptor.
                    fd = mmfhandle.ToInt32();
                }

                // On this path the view always starts at offset 0 and spans the full capacity.
                this.mViewOffset = 0;

                this.mViewAddress = VUX.I(System.IntPtr.Zero, new IntPtr(capacity), fileProtect, fileMapFlags, fd, mViewOffset);
                this.mViewSize = capacity;
                offsetIntoNewMap = System.IntPtr.Zero;
            }
            
            return offsetIntoNewMap;
        }

        /// <summary>
        /// Close runs whatever disposing is, but the managed backing stream is handled only when
        /// disposing is true. The file name is read before the stream is disposed, so that off the
        /// JEN.LL path FYN.I can be given it afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Close();
            if (disposing)
            {              
                FileStream backingStream = mBackingStream;
                if (backingStream != null)
                {
                    string path = backingStream.Name;
                    backingStream.Dispose();
                    mBackingStream = null;
                    if(!JEN.LL)
                    {
                        FYN.I(path); // clean up because we are creating an actual file
                    }
                    
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The view is unmapped before its mapping handle is closed. Resetting mMapHandle to
        /// InvalidHandle is what CheckDisposed later detects, and a handle of IntPtr.Zero is left
        /// unchanged.
        /// </summary>
        private void Close()
        {
            UnmapView();


            if (mMapHandle != InvalidHandle && mMapHandle != IntPtr.Zero)
            {                
                CloseMappingHandle(mMapHandle);
                mMapHandle = VUX.InvalidHandle;
            }
        }

        /// <summary>
        /// Only mMapHandle is tested, so a stream built with no file and zero capacity also counts
        /// as disposed until SetLength runs.
        /// </summary>
        internal void CheckDisposed()
        {
            if (mMapHandle == VUX.InvalidHandle)
                throw new ObjectDisposedException(null, "This VirtualMemoryStream has been disposed");
        }

        /// <summary>
        /// Flushes only the view that is currently mapped.
        /// </summary>
        public override void Flush()
        {
            FlushView();
        }

        /// <summary>
        /// Accepts any position from 0 upward, even past mLength. For example, with mLength 100,
        /// Seek(-10, End) gives 90, and Seek(5, Current) from there gives 95. An origin outside the
        /// three cases keeps the current position.
        /// </summary>
        public override long Seek(long offset, SeekOrigin origin)
        {

            // decide what to base the offset on

            long relativeto = this.mPosition;

            switch (origin)
            {
                case SeekOrigin.Begin:
                    relativeto = offset;
                    break;

                case SeekOrigin.Current:
                    relativeto += offset;
                    break;

                case SeekOrigin.End:
                    relativeto = mLength + offset;
                    break;
            }

            // make sure we're not going to be left outside the stream

            if (relativeto < 0L)
            {
                throw new IOException("Invalid seek to before stream start not permitted");
            }

            // all good

            this.mPosition = relativeto;

            return (relativeto);
        }

        /// <summary>
        /// Returns -1 when the position lies outside 0..mLength or no view can be mapped, 0 at the
        /// end, and otherwise the clamped count. For example, with mLength 100, position 90 and
        /// count 50, it reads 10 bytes. A new view is at least BlockSize * 16 bytes (65536 with
        /// 4096-byte pages), so nearby reads can reuse it.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {

            CheckDisposed();

            // work out if there is anything to see

            if (mPosition < 0 || mPosition > mLength)
            {
                return -1;
            }
            else if (mPosition == mLength)
            {
                return 0;
            }

            // work out how much to copy

            int length = count;

            if ((mPosition + length) > mLength)
            {
                length = (int)(mLength - mPosition);
            }

            // do we need to remap the view?  do it and make sure there's stuff there

            if (length > 0)
            {
                // For example, a view at offset 0 of 65536 bytes cannot serve position 65000 with
                // length 1000, which needs up to 66000. A new view is therefore mapped from the
                // aligned offset below 65000.
                if ((mViewAddress == IntPtr.Zero) || (mViewAddress == MapFailed) || (mViewOffset > mPosition) || ((mViewOffset + mViewSize) < (mPosition + length)))
                {
                    // map out 32 buffer increments or more so that we have a larger buffer to work with
                    MapView(mPosition, Math.Max(length, BlockSize * 16));
                }

                if ((mViewAddress == IntPtr.Zero) || (mViewAddress == MapFailed))
                {
                    return -1;
                }

                // ProtectView changes page protection only off the JEN.LL path. Passing true marks
                // the range for reading.
                ProtectView(mPosition, length, true);

                // get the requested bytes into the array

                if (offset >= 0)
                {
                    // Runs only when offset is 0 or more. With a negative offset nothing is
                    // copied, but mPosition still advances by length.
                    IntPtr source = new IntPtr((mViewAddress.ToInt64() + (mPosition - mViewOffset)));
                    Marshal.Copy(source, buffer, offset, length);
                }

                // move the pointer

                mPosition += length;
            }

            // return the number of bytes read

            return length;

        }

        /// <summary>
        /// Never grows the stream. A write starting at or past mLength is dropped silently, and a
        /// longer write is cut off at mLength, so SetLength must size the stream first. Unlike
        /// Read, it throws OutOfMemoryException when no view is available.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            
            CheckDisposed();

            // work out if there is anything to write to

            if (mPosition < 0 || mPosition >= mLength)
            {
                return;
            }

            // work out how much to copy

            int length = count;

            if ((mPosition + length) > mLength)
            {
                length = (int)(mLength - mPosition);
            }

            // do we need to remap the view?  do it and make sure there's stuff there

            if (length > 0)
            {
                if ((mViewAddress == IntPtr.Zero) || (mViewAddress == MapFailed) || (mViewOffset > mPosition) || ((mViewOffset + mViewSize) < (mPosition + length)))
                {
                    // map out 32 buffer increments or more so that we have a larger buffer to work with
                    MapView(mPosition, Math.Max(length, BlockSize * 16));
                }

                if ((mViewAddress == IntPtr.Zero) || (mViewAddress == MapFailed))
                {
                    throw new OutOfMemoryException();
                }

                // The range is made writable before any bytes are copied into it.
                ProtectView(mPosition, length, false);

                // copy the requested bytes into the view

                IntPtr dest = new IntPtr((mViewAddress.ToInt64() + (mPosition - mViewOffset)));
                Marshal.Copy(buffer, offset, dest, length);

                // move the pointer

                mPosition += length;
            }

        }

        /// <summary>
        /// Reads into unmanaged memory with the same range rules and remapping as Read. The range
        /// check runs before CheckDisposed, and a missing view throws OutOfMemoryException instead
        /// of returning -1. The buffer must have room for length bytes, and the return value is the
        /// number of bytes actually copied.
        /// </summary>
        public int I(IntPtr buffer, int length)
        {
            // work out if there is anything to look at

            if (mPosition < 0 || mPosition > mLength)
            {
                return -1;
            }
            else if (mPosition == mLength)
            {
                return 0;
            }

            // do accessor thing

            CheckDisposed();

            // work out how much to copy

            int size = length;

            if ((mPosition + size) > mLength)
            {
                size = (int)(mLength - mPosition);
            }

            // do we need to remap the view?  do it and make sure there's stuff there

            if (size > 0)
            {
                if ((mViewAddress == IntPtr.Zero) || (mViewAddress == MapFailed) || (mViewOffset > mPosition) || ((mViewOffset + mViewSize) < (mPosition + size)))
                {
                    // map out 32 buffer increments or more so that we have a larger buffer to work with
                    MapView(mPosition, Math.Max(size, BlockSize * 16));
                 
                }

                if ((mViewAddress == IntPtr.Zero))
                {
                    throw new OutOfMemoryException();
                }

                ProtectView(mPosition, size, true);

                // get the requested bytes into the array

                IntPtr source = new IntPtr((mViewAddress.ToInt64() + (mPosition - mViewOffset)));
                CopyMemory(buffer, source, size);

                // move the pointer

                mPosition += size;
            }

            // return the number of bytes read

            return size;
        }

        /// <summary>
        /// Writes from unmanaged memory. Unlike Write, it returns -1 for a position outside
        /// 0..mLength and 0 at the end, and otherwise returns the number of bytes written.
        /// </summary>
        public int Z(IntPtr source, int length)
        {
            // work out if there is anything to look at

            if (mPosition < 0 || mPosition > mLength)
            {
                return -1;
            }
            else if (mPosition == mLength)
            {
                return 0;
            }

            // do accessor thing

            CheckDisposed();

            // work out how much to copy

            int size = length;

            if ((mPosition + length) > mLength)
            {
                size = (int)(mLength - mPosition);
            }

            // do we need to remap the view?  do it and make sure there's stuff there

            if (size > 0)
            {
                if ((mViewAddress == IntPtr.Zero) || (mViewAddress == MapFailed) || (mViewOffset > mPosition) || ((mViewOffset + mViewSize) < (mPosition + size)))
                {
                    // map out 32 buffer increments or more so that we have a larger buffer to work with
                    MapView(mPosition, Math.Max(size, BlockSize * 16));
                 
                }

                if ((mViewAddress == IntPtr.Zero))
                {
                    throw new OutOfMemoryException();
                }

                ProtectView(mPosition, size, false);

                // copy the requested bytes into the view

                IntPtr dest = new IntPtr((mViewAddress.ToInt64() + (mPosition - mViewOffset)));                
                CopyMemory(dest, source, size);

                // move the pointer

                mPosition += size;
            }

            // return the number of bytes written

            return size;
        }

        /// <summary>
        /// Both this and BufferBlockSize report the page-size values set by the static constructor,
        /// not the 64 KiB initializer.
        /// </summary>
        public static int AllocationGranularity
        {
            get
            {
                return VUX.Granularity;
            }
        }
        public static int BufferBlockSize
        {
            get
            {
                return VUX.BlockSize;
            }
        }


        /// <summary>
        /// Resizes by tearing down the mapping and building a new one of value bytes, rounded up to
        /// Granularity. No step here copies the old view's bytes into the new mapping. A position
        /// beyond the new end is pulled back to it; for example, position 900 with SetLength(500)
        /// leaves 500.
        /// </summary>
        public override void SetLength(long value)
        {
           
            // A stream built with no handle and no capacity starts unmapped and is sized here.
            if (mLength > 0 || mFileHandle != VUX.InvalidHandle)
            {
                CheckDisposed();
            }

            mLength = value;

            if (mPosition > mLength)
            {
                mPosition = mLength;
            }

            // created closed

            this.Close();

            // created open and backed by the size

            Create();
        }

        #region Properties
        /// <summary>
        /// The setter goes through Seek, so a negative value throws IOException.
        /// </summary>
        public override long Position
        {
            get
            {
                return mPosition;
            }
            set
            {
                this.Seek(value, SeekOrigin.Begin);
            }
        }

        /// <summary>
        /// This is the requested size, not the Granularity-rounded size of the mapping.
        /// </summary>
        public override long Length
        {
            get
            {
                return mLength;
            }
        }

        /// <summary>
        /// CanRead, CanWrite and CanSeek are fixed at true, even after disposal.
        /// </summary>
        public override bool CanRead
        {
            get
            {
                return true;
            }
        }

        public override bool CanWrite
        {
            get
            {
                return true;
            }
        }

        public override bool CanSeek
        {
            get
            {
                return true;
            }
        }
        #endregion

        /// <summary>
        /// Replaces the current view with one whose start is aligned down to Granularity and whose
        /// end is rounded up, but never past mLength. For example, with 4096-byte pages, offset
        /// 10000, size 65536 and mLength 50000 give an end of 50000 and mViewOffset 8192. The
        /// rounded size of 45056 is then clamped to 41808. A failed map throws Win32Exception
        /// carrying the last native error.
        /// </summary>
        private void MapView(long offset, Int32 size)
        {

            this.UnmapView();            
            long endMap = offset + size;

            if (endMap > mLength)
            {
                endMap = mLength;
            }

            mViewOffset = offset / VUX.Granularity * VUX.Granularity;
            mViewSize = ((endMap - mViewOffset) + VUX.Granularity - 1) / VUX.Granularity * VUX.Granularity;

            if ((mViewOffset + mViewSize) > mLength)
            {
                mViewSize = (uint)(mLength - mViewOffset);
            }

            mViewAddress = VUX.MapFileView(mMapHandle, mProtection, mViewOffset, mViewSize);

            if ((mViewAddress == System.IntPtr.Zero) || (mViewAddress == MapFailed))
            {
                throw new Win32Exception();
            }

        }

        /// <summary>
        /// Off the JEN.LL path, this changes the protection of the pages holding offset to offset +
        /// size, measured from the start of the view. For example, with mViewOffset 8192, offset
        /// 10000 and size 100, the base within the view is 0 and the length is 4096, so only the
        /// view's first page changes.
        /// </summary>
        private void ProtectView(long offset, Int32 size, bool readOnly)
        {
            if (JEN.LL == false)
            {
                //we have to do this in Linux because there is no MapViewOfFileEx
                long endMap = offset + size;

                if (endMap > mLength)
                {
                    endMap = mLength;
                }

                long viewBase = (offset - mViewOffset) / VUX.Granularity * VUX.Granularity;
                long viewLen = (uint)(((endMap - mViewOffset) + VUX.Granularity - 1) / VUX.Granularity * VUX.Granularity);

                if ((viewBase + viewLen) > mLength)
                {
                    viewLen = (uint)(mLength - viewBase);
                }

                VUX.QUX msProt = (readOnly) ? VUX.QUX.Z : VUX.QUX.LL;
                VUX.I(new IntPtr(mViewAddress.ToInt64() + viewBase), new IntPtr(viewLen), msProt);
            }
        }

        /// <summary>
        /// Does nothing when no view is mapped. The native result is ignored, and the fields are
        /// reset even if unmapping failed.
        /// </summary>
        private void UnmapView()
        {
            if (mViewAddress != System.IntPtr.Zero)
            {
                bool ret = UnmapFileView(mViewAddress, mViewSize);


                mViewAddress = System.IntPtr.Zero;
                mViewOffset = 0;
                mViewSize = 0;
            }
        }

        /// <summary>
        /// The native flush result is ignored.
        /// </summary>
        private void FlushView()
        {
            if (mViewAddress != System.IntPtr.Zero)
            {
                bool ret = FlushFileView(mViewAddress, mViewSize);
            }
        }

        /// <summary>
        /// Both branches copy length bytes from source to destination, and the non-JEN.LL call's
        /// return value is discarded.
        /// </summary>
        private static void CopyMemory(IntPtr destination, IntPtr source, Int32 length)
        {
            if (JEN.LL)
            {
                RtlMoveMemory(destination, source, length);
            }
            else
            {
                IntPtr ret = VUX.I(destination, source, length);
            }
            
        }

        /// <summary>
        /// On the JEN.LL path, the offset is split into high and low 32 bits and the size is cast
        /// to uint. On the other path, hFile's value is used as the descriptor, with protection
        /// bits built from lpAttributes the same way as in CreateMapping.
        /// </summary>
        private static IntPtr MapFileView(IntPtr hFile, SUX lpAttributes, long offsetIntoNewMap, long capacity)
        {
            IntPtr ret;
            if (JEN.LL)
            {
                ret = VUX.I(hFile, lpAttributes, (UInt32)(offsetIntoNewMap >> 32),
                    (UInt32)(offsetIntoNewMap & 0xFFFFFFFFL), (uint)capacity);
            }
            else
            {
                CCX fileProtect = CCX.I;
                if ((lpAttributes & SUX.DL) == SUX.DL)
                    fileProtect |= CCX.DL;

                if ((lpAttributes & SUX.Z) == SUX.Z)
                    fileProtect |= CCX.Z;

                UCX fileMapFlags = (UCX) UCX.Z;

                ret = VUX.I(System.IntPtr.Zero, new IntPtr(capacity), fileProtect, fileMapFlags, hFile.ToInt32(), offsetIntoNewMap);
            }

            return ret;
        }


        /// <summary>
        /// munmap returns 0 on success, so its result is turned into a bool to match
        /// UnmapViewOfFile.
        /// </summary>
        private static bool UnmapFileView(IntPtr hFileMapView, long nBytesToFlush)
        {
            if (JEN.LL)
            {
                return UnmapViewOfFile(hFileMapView);
            }
            else
            {
                return munmap(hFileMapView, new IntPtr(nBytesToFlush)) == 0;
            }            
        }

        /// <summary>
        /// On the non-JEN.LL path, the flush passes DUX.DL, and a 0 result counts as success.
        /// </summary>
        private static bool FlushFileView(IntPtr hFileMapView, long nBytesToFlush)
        {
            if (JEN.LL)
            {
                return VUX.I(hFileMapView, (uint)nBytesToFlush);
            }
            else
            {
                return VUX.I(hFileMapView, new IntPtr(nBytesToFlush), VUX.DUX.DL) == 0;
            }
        }

        /// <summary>
        /// Closes the handle through Z on the JEN.LL path, and through Z with the handle's int
        /// value otherwise, where the result is discarded.
        /// </summary>
        private static void CloseMappingHandle(IntPtr hObject)
        {
            if (JEN.LL)
            {
                Z(hObject);
            }
            else
            {
                int ret = Z(hObject.ToInt32());
            }
        }
    }
}
