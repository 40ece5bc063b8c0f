/*
 * Represents a directory inside an ARL archive, as entry names that end in '/'. The path
 * constructor describes the package root with an empty entry name and level 0, and the other two
 * take a ZipEntry or a name. Listings read every entry from the package. They keep those whose
 * depth, counted in '/' characters, matches this directory's level and whose name starts with this
 * entry name. Child files and folders are made by joining names onto the entry name.
 */
using System;
using System.IO;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using A;

namespace A
{
    /// <summary>
    /// 内存虚拟应用备份包子目录。
    /// </summary>
    public class TRL : JRL
    {
        /// <summary>
        /// For the path constructor this is assigned by ARL, which points it at itself.
        /// </summary>
        protected ARL package; // 应用备份包归属。
        protected string entryName; // 压缩包内的目录名。
        /// <summary>
        /// The number of '/' in the entry name: "" gives 0 and "Apps/" gives 1.
        /// </summary>
        private int level; // 目录在压缩包内的层级。

        /// <summary>
        /// 初始化该实例。该目录不存在于备份文件包。
        /// </summary>
        /// <param name="path">备份文件包的路径。</param>
        internal TRL(string path)
            : base()
        {
            // For the root, FullName is the package path on disk, not an entry name.
            FullName = path;
            Name = NKN.I(path);
            Extension = NKN.QL(path);
            // Read from the package file on disk.
            CreationTime = File.GetCreationTime(path);
            level = 0;
            // An empty prefix lets listings match every entry, and hf and hg build names from the
            // top of the archive.
            entryName = string.Empty;
        }
        
        /// <summary>
        /// 初始化该实例。
        /// </summary>
        /// <param name="package">该目录所属的备份文件包。</param>
        /// <param name="entry">压缩包内的目录项。</param>
        internal TRL(ARL package, ZipEntry entry)
        {
            this.package = package;
            // A null entry leaves the names and level at their defaults.
            if (null != entry)
            {
                // The trailing '/' is removed from FullName but kept in entryName, which is used
                // for prefix matching and for joining child names.
                FullName = entry.Name.TrimEnd('/');
                Name = NKN.I(FullName);
                Extension = NKN.QL(FullName);
                CreationTime = entry.DateTime;
                entryName = entry.Name;
                // For example "Apps/Docs/" gives level 2.
                level = CountSeparators(entry.Name);
            }
        }

        /// <summary>
        /// 初始化该实例。
        /// </summary>
        /// <param name="package">该目录所属的备份文件包。</param>
        /// <param name="name">压缩包内的目录名。</param>
        internal TRL(ARL package, string name)
        {
            this.package = package;
            // A null name leaves the names and level at their defaults.
            if (null != name)
            {
                FullName = name.TrimEnd('/');
                Name = NKN.I(FullName);
                Extension = NKN.QL(FullName);
                entryName = name;
                level = CountSeparators(name);
            }
        }

        /// <summary>
        /// Counts every '/', so trailing slashes count too.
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
        /// 获取备份文件应用目录下符合给定搜索模式和搜索子目录选项的目录名的数组。
        /// </summary>
        public TRL[] QL(SearchOption option)
        {
            List<TRL> directories = new List<TRL>();

            foreach (ZipEntry entry in package.hb())
            {
                if (!entry.IsFile)
                {
                    // One is subtracted because directory entries end in '/'. For example,
                    // "Apps/Docs/" has 2 slashes and so entryLevel 1, the same as the level of
                    // "Apps/".
                    int entryLevel = CountSeparators(entry.Name) - 1;
                    // TopDirectoryOnly keeps only the next level down. The entry for this
                    // directory itself sits one level higher and is never matched.
                    if (SearchOption.TopDirectoryOnly == option)
                    {
                        if (entryLevel == level)
                        {
                            // The prefix test uses the current culture and ignores case, like the
                            // existence checks.
                            if (entry.Name.StartsWith(entryName, StringComparison.CurrentCultureIgnoreCase))
                            {
                                directories.Add(new TRL(package, entry));
                            }
                        }
                    }
                    else
                    {
                        // All levels at or below the child level are kept when they share the
                        // prefix.
                        if (entryLevel >= level)
                        {
                            if (entry.Name.StartsWith(entryName, StringComparison.CurrentCultureIgnoreCase))
                            {
                                directories.Add(new TRL(package, entry));
                            }
                        }
                    }
                }
            }

            return directories.ToArray();
        }

        /// <summary>
        /// 获取备份文件应用目录下与搜索模式和搜索子目录选项相匹配的文件的名称数组。
        /// </summary>
        /// <returns>目录搜索模式所匹配的文件对象数组。</returns>
        public HRL[] hh(SearchOption option)
        {
            List<HRL> files = new List<HRL>();
            foreach (ZipEntry entry in package.hb())
            {
                if (entry.IsFile)
                {
                    // Files are not reduced by one. For example, "Apps/x.ipa" has 1 slash and so
                    // matches "Apps/" at level 1, and "x.ipa" at 0 matches the root.
                    int entryLevel = CountSeparators(entry.Name);
                    if (SearchOption.TopDirectoryOnly == option)
                    {
                        if (entryLevel == level)
                        {
                            if (entry.Name.StartsWith(entryName, StringComparison.CurrentCultureIgnoreCase))
                            {
                                files.Add(new HRL(package, entry));
                            }
                        }
                    }
                    else
                    {
                        if (entryLevel >= level)
                        {
                            if (entry.Name.StartsWith(entryName, StringComparison.CurrentCultureIgnoreCase))
                            {
                                files.Add(new HRL(package, entry));
                            }
                        }
                    }
                }
            }

            return files.ToArray();
        }

        /// <summary>
        /// 获得指定名称的文件对象。
        /// </summary>
        /// <param name="name">文件名。</param>
        /// <returns>文件对象。</returns>
        public HRL hf(string name)
        {
            // For example, in "Apps/" the name "x.ipa" becomes "Apps/x.ipa"; at the root the name
            // is used unchanged.
            HRL file = new HRL(package, this.entryName + name);
            return file;
        }

        /// <summary>
        /// 获得指定名称的子目录对象。
        /// </summary>
        /// <param name="name">子目录名。</param>
        /// <returns>子目录对象。</returns>
        public TRL hg(string name)
        {
            // The trailing '/' gives the child an entryName in directory form, ready for its own
            // listings and joins.
            TRL directory = new TRL(package, this.entryName + name + "/");
            return directory;
        }
        
        /// <summary>
        /// 删除当前目录及所有子目录。
        /// </summary>
        public virtual void DL()
        {
            package.DL(entryName);
        }

        /// <summary>
        /// 删除该目录。
        /// </summary>
        public virtual void WL()
        {
            // The existence check scans every entry before the directory entry is added.
            if (this.I)
            {
                throw new DeviceInfoException(string.Format("目录“{0}”非空，不能删除。", this.FullName));
            }

            package.hd(FullName);
        }

        /// <summary>
        /// 获取此目录的父目录。
        /// </summary>
        public TRL Parent
        {
            get
            {
                string fullName = this.FullName;
                // The trailing-slash trim only happens for names longer than three characters.
                if (fullName.Length > 3)
                {
                    if (fullName.EndsWith("/"))
                    {
                        fullName = fullName.Substring(0, fullName.Length - 1);
                    }
                }

                // With no parent name the result is null.
                string parentName = NKN.DL(fullName);
                if (null == parentName)
                {
                    return null;
                }

                // Adding '/' gives the parent an entry name in directory form.
                TRL parent = new TRL(package, parentName + "/");

                return parent;
            }
        }

        /// <summary>
        /// 指示是否存在该目录。
        /// </summary>
        public virtual bool I
        {
            get
            {
                // Directory entries are stored with a trailing '/', so FullName, which has none,
                // gets one added for the comparison.
                string directoryName = FullName + "/";

                foreach (ZipEntry entry in package.hb())
                {
                    if (!entry.IsFile)
                    {
                        // Only directory entries are compared, so a file with the same name does
                        // not count.
                        if (string.Equals(entry.Name, directoryName, StringComparison.CurrentCultureIgnoreCase))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// 该目录的名称。
        /// </summary>
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// 该目录的完整名称。
        /// </summary>
        public string FullName
        {
            get;
            private set;
        }

        /// <summary>
        /// 该目录的文件扩展名称。
        /// </summary>
        public string Extension
        {
            get;
            private set;
        }

        /// <summary>
        /// 该目录的创建时间。
        /// </summary>
        public DateTime CreationTime
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// 该目录的层级。
        /// </summary>
        public int Z
        {
            get { return level; }
        }

        /// <summary>
        /// 压缩包内的目录名。
        /// </summary>
        internal string EntryName
        {
            get { return entryName; }
        }
    }
}
