/*
 * Represents a packaged backup file on disk as a zip archive that other types browse and edit by
 * entry name. The longest constructor points the inherited directory's package field at the
 * instance itself, so the base directory queries and the HRL files it creates all run against this
 * same archive. Every entry operation first calls Open, which creates the EWM wrapper lazily over
 * a GRL stream. Reads call Open(false) and edits call Open(true) to start an update. QL() commits
 * any pending update and closes the archive, and Dispose and DL() both go through it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;

namespace A
{
    /// <summary>
    /// 标示iOS应用备份包文件的类。
    /// </summary>
    public class ARL : TRL, IDisposable
	{
        /// <summary>
        /// Used by the shorter constructors; the overloads only fill in defaults and all end in the
        /// five-argument constructor.
        /// </summary>
        private const int DefaultTryCount = 5;
        private const long DefaultMaxLength = -1;

        private FileAccess access; // 该备份包的文件操作访问权限。
        private string password; // 备份包内的密匙。
        private int tryCount; // 备份包接受密码的尝试次数。
        /// <summary>
        /// Guards QL(); it is exposed through SyncRoot, so outside code can hold the same lock.
        /// </summary>
        private object syncRoot = new object();
        /// <summary>
        /// Null until the first Open and set back to null by QL(), so the next Open builds a fresh
        /// wrapper over a new stream.
        /// </summary>
        private EWM zipFile; // 流压缩文件操作接口。
        private long maxLength; // 滚动日志文件的最大长度。

        /// <summary>
        /// 初始化该实例。
        /// </summary>
        /// <param name="path">已存在的文件路径。</param>
        /// <param name="access">文件操作的访问权限。</param>
        public ARL(string path, FileAccess access)
            : this(path, access, string.Empty, ARL.DefaultTryCount, ARL.DefaultMaxLength)
        {
        }

        /// <summary>
        /// 初始化该实例。
        /// </summary>
        /// <param name="path">已存在的文件路径。</param>
        /// <param name="access">文件操作的访问权限。</param>
        /// <param name="password">备份包内的密匙。</param>
        public ARL(string path, FileAccess access, string password)
            : this(path, access, password, ARL.DefaultTryCount, ARL.DefaultMaxLength)
        {
        }

        /// <summary>
        /// 初始化该实例。
        /// </summary>
        /// <param name="path">已存在的文件路径。</param>
        /// <param name="access">文件操作的访问权限。</param>
        /// <param name="password">备份包内的密匙。</param>
        /// <param name="tryCount">备份包接受密码的尝试次数。</param>
        public ARL(string path, FileAccess access, string password, int tryCount)
            : this(path, access, password, tryCount, ARL.DefaultMaxLength)
        {
        }

        /// <summary>
        /// 初始化该实例。
        /// </summary>
        /// <param name="path">已存在的文件路径。</param>
        /// <param name="access">文件操作的访问权限。</param>
        /// <param name="password">备份包内的密匙。</param>
        /// <param name="tryCount">备份包接受密码的尝试次数。</param>
        /// <param name="maxLength">滚动日志文件的最大长度。</param>
        public ARL(string path, FileAccess access, string password, int tryCount, long maxLength)
            : base(path)
        {
            package = this;
            // Only stores the settings; no stream is opened until an entry operation calls Open.
            this.access = access;
            this.password = password;
            this.tryCount = tryCount;
            this.maxLength = maxLength;
        }

        #region IDisposable 成员

        /// <summary>
        /// 析构函数。
        /// </summary>
        ~ARL()
        {
            // The finalizer passes false, so LL closes nothing; an archive with uncommitted
            // updates is committed only through Dispose or QL().
            LL(false);
        }

        /// <summary>
        /// 释放当前实例。
        /// </summary>
        /// <remarks>外部调用者应该调用该方法去释放当前实例。</remarks>
        public void Dispose()
        {
            // Commits and closes the archive; SuppressFinalize then stops the finalizer, whose
            // LL(false) call would do nothing anyway.
            LL(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 释放该实例。
        /// </summary>
        /// <param name="disposing">表示该方法是否显式被调用者所调用。</param>
        /// <remarks>当释放由终结器自动调用时，<paramref name="disposing"/>值为false；
        /// 如果外部调用者调用该方法在显式释放资源时，传入参数固定为true。</remarks>
        protected virtual void LL(bool disposing)
        {
            // Only an explicit Dispose reaches QL(), which may commit pending zip updates.
            if (disposing)
            {
                QL();
            }
        }

        #endregion

        /// <summary>
        /// 删除当前文件。
        /// </summary>
        public override void WL()
        {
            // Opens the archive with an update started on it.
            this.Open(true);
        }

        /// <summary>
        /// 删除当前文件及子目录的所有文件。
        /// </summary>
        public override void DL()
        {
            // The archive is closed before the files are deleted, so its own stream no longer
            // holds the package file open.
            QL();

            // Deletes every file in the array GRL.Z builds from the package's FileInfo.
            FileInfo[] files = GRL.Z(new FileInfo(FullName));

            foreach (FileInfo file in files)
            {
                file.Delete();
            }
        }

        /// <summary>
        /// 关闭压缩包。
        /// </summary>
        public void QL()
        {
            // 线程同步。
            EWM zip = zipFile;
            // The field was copied to a local first, so the null test and the close below both
            // work on the same wrapper object.
            if (null != zip)
            {
                // TryEnter does not wait: if another thread holds SyncRoot, the call returns and
                // leaves the archive open.
                if (System.Threading.Monitor.TryEnter(this.SyncRoot))
                {
                    try
                    {
                        // The field is cleared before the commit, so the archive counts as closed
                        // even if CommitUpdate or Close throws; such an exception is only passed
                        // to JKN.Z.
                        zipFile = null;

                        // Pending adds and deletes reach the file only through CommitUpdate, so
                        // closing without it would drop them.
                        if (zip.IsUpdating)
                        {
                            zip.CommitUpdate();
                        }

                        zip.Close();
                    }
                    catch (Exception ex)
                    {
                        JKN.Z("Close", ex);
                    }
                    finally
                    {
                        System.Threading.Monitor.Exit(this.SyncRoot);
                    }
                }
            }
        }

        /// <summary>
        /// 打开Zip压缩文件。
        /// </summary>
        /// <param name="forWrite">指示是否用写入权限打开压缩包。</param>
        private void Open(bool forWrite)
        {
            // Reuses an open wrapper, so the access, share and mode chosen at the first open stay
            // in force until QL() closes it.
            if (null == zipFile)
            {
                // With write access the file may be created and other handles may only read.
                // Without it the file must already exist (FileMode.Open) and others may still
                // write.
                FileShare share = FileShare.Read;
                FileMode mode = FileMode.OpenOrCreate;
                if ((access & FileAccess.Write) != FileAccess.Write)
                {
                    share = FileShare.ReadWrite;
                    mode = FileMode.Open;
                }

                // maxLength and the access flags pass to GRL unchanged.
                Stream stream = new GRL(this.FullName, mode, access, share, maxLength);
                zipFile = new EWM(stream);
                zipFile.Password = password;
            }

            // The password attempt count (tryCount) has no counterpart in the zip library that
            // stands in here (SharpZipLib), so it is kept but not handed on.

            if (forWrite)
            {
                // BeginUpdate runs only once per open wrapper, so several edits gather into one
                // update that QL() commits.
                if (!zipFile.IsUpdating)
                {
                    zipFile.BeginUpdate();
                }
            }
        }

        internal ZipEntry[] hb()
        {
            // Every listing opens the archive if needed, and HRL.I and the TRL listings call this
            // each time, so each check enumerates the whole archive.
            this.Open(false);

            List<ZipEntry> entries = new List<ZipEntry>();

            foreach (object item in zipFile)
            {
                ZipEntry entry = (ZipEntry)item;
                entries.Add(entry);
            }

            return entries.ToArray();
        }

        /// <summary>
        /// Returns null when no entry has the given name.
        /// </summary>
        internal ZipEntry QL(string name)
        {
            this.Open(false);

            return zipFile.GetEntry(name);
        }

        /// <summary>
        /// 删除压缩包内的目录或文件。
        /// </summary>
        /// <param name="name">压缩包内的目录或文件名。</param>
        public void DL(string name)
        {
            this.Open(true);

            bool deleted = zipFile.Delete(name);
        }

        /// <summary>
        /// 读取压缩包内的文件流。
        /// </summary>
        /// <param name="name">压缩包内的文件名。</param>
        /// <returns>内存结构的流。</returns>
        public Stream hc(string name)
        {
            // Checks the package file on disk before opening, so a missing package raises XOB
            // instead of being created.
            if (!this.I)
            {
                throw new XOB(FullName);
            }

            this.Open(false);

            // The true argument makes the lookup ignore case, the same way the TRL and HRL
            // existence checks compare names.
            int index = zipFile.FindEntry(name, true);
            if (index >= 0)
            {
                return zipFile.DL(index);
            }

            // An absent entry also raises XOB; the message comes from KEN.DL with the package path
            // and the entry name.
            throw new XOB(KEN.DL(FullName, name));
        }

        /// <summary>
        /// 将数据流写入压缩包内。该数据流会经过压缩操作。
        /// </summary>
        /// <param name="name">压缩包内的文件名。</param>
        /// <returns>内存结构的流。</returns>
        public Stream WL(string name)
        {
            // Starts an update; the new entry becomes part of the file only after QL() commits.
            this.Open(true);

            return zipFile.DL(name, CompressionMethod.Deflated);
        }

        /// <summary>
        /// 将数据流写入压缩包内。该数据流会经过压缩操作。
        /// </summary>
        /// <param name="input">输入流。</param>
        /// <param name="name">压缩包内的文件名。</param>
        public void WL(Stream input, string name)
        {
            this.Open(true);

            // Adds the input stream as a Deflate-compressed entry inside the current update.
            zipFile.DL(input, name, CompressionMethod.Deflated);
        }

        /// <summary>
        /// 将数据流写入压缩包内。该数据流不会经过压缩操作。
        /// </summary>
        /// <param name="name">压缩包内的目录或文件名。</param>
        internal void hd(string name)
        {
            this.Open(true);

            // Adds a directory entry within the current update.
            zipFile.AddDirectory(name);
        }

        /// <summary>
        /// 获取目录下的所有文件。
        /// </summary>
        /// <returns>目录下的所有文件列表。</returns>
        public TRL[] QL(string name, SearchOption option)
        {
            // Builds the directory with the inherited hg; for this root the entry name is empty,
            // so a name such as "Apps" gives the entry "Apps/".
            TRL directory = hg(name);

            if (directory.I)
            {
                return directory.QL(option);
            }

            // A directory that does not exist gives an empty array, not an exception.
            return new TRL[0];
        }

        /// <summary>
        /// 获取目录下的所有文件。
        /// </summary>
        /// <returns>目录下的所有文件列表。</returns>
        public HRL[] he(string name, SearchOption option)
        {
            TRL directory = hg(name);

            if (directory.I)
            {
                return directory.hh(option);
            }

            return new HRL[0];
        }

        /// <summary>
        /// 备份包内的密匙。
        /// </summary>
        public string Password
        {
            get { return password; }
        }

        /// <summary>
        /// 文件是否存在。
        /// </summary>
        public override bool I
        {
            // Checks the package file on disk, not an entry inside it.
            get { return !string.IsNullOrEmpty(FullName) && File.Exists(FullName); }
        }

        /// <summary>
        /// 表示压缩包是否已打开。
        /// </summary>
        public bool IsOpened
        {
            // A read-only open leaves IsUpdating false, so this reports true only while an update
            // has started and not yet been committed.
            get { return (null != zipFile && zipFile.IsUpdating); }
        }

        /// <summary>
        /// 锁对象。
        /// </summary>
        public object SyncRoot
        {
            get { return syncRoot; }
        }

        /// <summary>
        /// 文件的修改时间。
        /// </summary>
        public DateTime LastWriteTime
        {
            get { return File.GetLastWriteTime(FullName); }
        }
    }
}
