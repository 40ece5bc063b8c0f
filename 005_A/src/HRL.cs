/*
 * Represents a single file entry inside an ARL archive, built from a ZipEntry or from a path name.
 * Reads, writes and deletes forward to the owning package using FullName as the entry name.
 * Existence is checked by scanning the package's entry list.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace A
{
    /// <summary>
    /// 内存虚拟应用备份包文件。
    /// </summary>
    public class HRL : JRL
    {
        // 应用备份包归属。
        private ARL package;
        // 文件在该压缩包内的所属目录层级。
        private int level;

        /// <summary>
        /// 初始化该实例。
        /// </summary>
        /// <param name="package">该文件所属的备份文件包。</param>
        /// <param name="entry">文件在压缩包内的文件项。</param>
        internal HRL(ARL package, ZipEntry entry)
            : base()
        {
            this.package = package;
            // FullName is the raw entry name, including any folder prefix such as "Apps/".
            FullName = entry.Name;
            Name = NKN.I(FullName);
            Extension = NKN.QL(FullName);
            CreationTime = entry.DateTime;
            // Size comes from the zip entry as it stands when the object is built; it is not read
            // again later.
            Length = entry.Size;
            // Depth counts '/' in the entry name: "Apps/x.ipa" gives 1 and "x.ipa" gives 0, the
            // same scale TRL.hh compares against.
            level = CountSeparators(FullName);
        }

        /// <summary>
        /// 初始化该实例。
        /// </summary>
        /// <param name="package">该文件所属的备份文件包。</param>
        /// <param name="name">文件在压缩包内的文件路径。</param>
        internal HRL(ARL package, string name)
            : base()
        {
            this.package = package;
            FullName = name;
            Name = NKN.I(name);
            Extension = NKN.QL(name);
            // A name-built file takes the package's creation time, since no entry data is read for
            // the time.
            CreationTime = package.CreationTime;
            level = CountSeparators(FullName);
            // Opens the package for reading, and a missing package file may be created or rejected
            // depending on the package's access.
            ZipEntry entry = package.QL(name);
            if (null != entry)
            {
                Length = entry.Size;
            }
            else
            {
                // -1 marks a name that has no entry in the archive yet.
                Length = -1;
            }
        }

        /// <summary>
        /// Counts every '/' in the string, including a trailing one.
        /// </summary>
        private int CountSeparators(string path)
        {
            int count = 0;
            foreach (char c in path)
            {
                if ('/' == c)
                {
                    ++count;
                }
            }
            return count;
        }

        #region 实现接口

        /// <summary>
        /// Deletes the entry whose name is FullName in the owning package.
        /// </summary>
        public void DL()
        {
            package.DL(FullName);
        }

        /// <summary>
        /// Throws XOB if the package file or the entry is missing.
        /// </summary>
        public Stream QL()
        {
            return package.hc(FullName);
        }

        /// <summary>
        /// Writing refuses to overwrite: an existing file raises DeviceInfoException before anything is written.
        /// </summary>
        public Stream WL()
        {
            // The existence check enumerates every archive entry before anything is written.
            if (this.I)
            {
                throw new DeviceInfoException(string.Format("文件“{0}”已经存在。", FullName));
            }
            // Returns a stream for a new Deflate-compressed entry named FullName.
            return package.WL(FullName);
        }

        public void WL(Stream input)
        {
            if (this.I)
            {
                throw new DeviceInfoException(string.Format("文件“{0}”已经存在。", this.FullName));
            }

            package.WL(input, this.FullName);
        }

        /// <summary>
        /// 获取此文件的父目录名。
        /// </summary>
        public string DirectoryName
        {
            get
            {
                string directoryName = NKN.DL(this.FullName);

                return directoryName;
            }
        }

        /// <summary>
        /// 获取此文件的父目录。
        /// </summary>
        public TRL Directory
        {
            get
            {
                string directoryName = this.DirectoryName;
                // A file with no folder part has no parent TRL.
                if (null == directoryName)
                {
                    return null;
                }

                // The parent is built from the name as NKN.DL returns it.
                return new TRL(package, directoryName);
            }
        }

        /// <summary>
        /// 指示是否存在该文件。
        /// </summary>
        public virtual bool I
        {
            get
            {
                string fullName = this.FullName;
                // Only file entries count; a directory entry with the same name does not make this
                // true.
                foreach (ZipEntry entry in package.hb())
                {
                    if (entry.IsFile)
                    {
                        // The case-insensitive match follows the current culture.
                        if (string.Equals(entry.Name, fullName, StringComparison.CurrentCultureIgnoreCase))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 该文件的名称。
        /// </summary>
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// 该文件的完整名称。
        /// </summary>
        public string FullName
        {
            get;
            private set;
        }

        /// <summary>
        /// 该文件的文件扩展名称。
        /// </summary>
        public string Extension
        {
            get;
            private set;
        }

        /// <summary>
        /// 该文件的创建时间。
        /// </summary>
        public DateTime CreationTime
        {
            get;
            set;
        }

        /// <summary>
        /// 该文件大小。
        /// </summary>
        public long Length
        {
            get;
            private set;
        }

        #endregion

        /// <summary>
        /// 文件在该压缩包内的所属目录层级。
        /// </summary>
        public int Z
        {
            get { return level; }
        }
    }
}
