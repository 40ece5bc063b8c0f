/*
 * Packs files, whole folders or a single stream into zip archives, and unpacks zip files or
 * streams into folders, byte arrays or per-entry streams, using SharpZipLib. The compress side
 * builds one ZipOutputStream per archive and feeds each file through a shared Crc32 that is reset
 * per entry. Folder compression walks the tree recursively and names entries relative to the
 * folder's parent. Every extract path that builds output paths from entry names passes through
 * GetEntryPath, which throws if an entry would land outside the target folder. Progress is
 * reported through ProgressChangedEventHandler with a null sender, and ExtractTask wraps
 * extraction for callers that run it as a task.
 */
namespace A
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.IO.Compression;
    using ICSharpCode.SharpZipLib.Checksum;
    using ICSharpCode.SharpZipLib.Zip;

    using A;

    /// <summary>
    /// Class for compression files.
    /// </summary>
    public static class UVM
    {
        #region Type file helper methods.

        public static void I(string I, string Z)
        {
            // Compresses with level 6 and no progress callback.
            UVM.I(I, Z, 6, null);
        }

        /// <summary>
        /// 把一系列文件压缩成一个.
        /// </summary>
        /// <param name="I">要压缩的文件数组.</param>
        /// <param name="Z">压缩文件的路径.</param>
        public static void I(string[] I, string Z)
        {
            // Creates the archive's folder first, because File.Create fails when the parent folder
            // does not exist.
            string path = Path.GetDirectoryName(Z);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // A single Crc32 serves every entry; AddFile resets it before each file, so the
            // entries never mix checksums.
            Crc32 crc = new Crc32();
            using (ZipOutputStream I2 = new ZipOutputStream(File.Create(Z)))
            {
                I2.SetLevel(6);
                foreach (string filePath in I)
                {
                    // Paths that do not exist are skipped silently, so the archive may hold fewer
                    // entries than paths given.
                    if (!File.Exists(filePath))
                    {
                        continue;
                    }

                    UVM.AddFile(filePath, crc, I2);
                }

                // Finish writes the zip central directory; without it the archive cannot be read.
                I2.Finish();
                I2.Close();
            }
        }

        /// <summary>
        /// 压缩单个文件.
        /// </summary>
        /// <param name="I">文件路径.</param>
        /// <param name="Z">压缩文件路径.</param>
        /// <param name="DL">压缩级别.</param>
        /// <param name="LL">压缩进度.</param>
        public static void I(string I, string Z, int DL, ProgressChangedEventHandler LL)
        {
            if (!File.Exists(I))
            {
                throw new FileNotFoundException(I + " Not Exits");
            }

            // Get source file.
            FileStream fsSource = new FileStream(I, FileMode.Open, FileAccess.Read);
            // Used to compress.
            FileStream fsCompress = File.Create(Z);
            // The entry is named with the file name only, so the source folder path is not stored
            // in the archive.
            UVM.I(fsSource, fsCompress, Path.GetFileName(I), DL, LL);
            fsSource.Close();
            fsCompress.Close();
        }

        public static void I(Stream I, Stream Z, string DL, int LL, ProgressChangedEventHandler WL)
        {
            long totalSize = 0;
            try
            {
                // Length throws on streams that cannot seek; the catch leaves totalSize at 0,
                // which switches progress to raw byte counts.
                totalSize = I.Length;
            }
            catch
            {
            }

            ZipOutputStream compress = new ZipOutputStream(Z);
            ZipEntry item = new ZipEntry(DL);
            compress.PutNextEntry(item);
            compress.SetLevel(LL);

            byte[] sourceBytes = new byte[1024];
            long tempLength = 0;
            while (true)
            {
                int count = I.Read(sourceBytes, 0, sourceBytes.Length);
                if (count > 0)
                {
                    compress.Write(sourceBytes, 0, count);
                    tempLength += count;
                    if (WL != null)
                    {
                        // With a known size the value is a percentage, e.g. 512 of 2048 bytes
                        // gives 25; with an unknown size it is the bytes written so far, cast to
                        // int.
                        int current = totalSize <= 0 ? (int)tempLength : (int)(((double)tempLength / totalSize) * 100);
                        ProgressChangedEventArgs e = new ProgressChangedEventArgs(current, null);
                        // Raised once per chunk written, so a large stream raises many events.
                        WL(null, e);
                    }
                }
                else
                {
                    break;
                }
            }

            // Finish completes the entry and writes the central directory before Close.
            compress.Finish();
            compress.Close();
        }

        /// <summary>
        /// 压缩整个文件夹.
        /// </summary>
        /// <param name="I">文件夹路径(绝对).</param>
        /// <param name="Z">生成的压缩包路径(绝对).</param>
        public static void Z(string I, string Z)
        {
            // Compresses the folder I, including the folder itself as the first part of every
            // entry name.
            if (!Directory.Exists(I))
            {
                throw new DirectoryNotFoundException(I + " Not Exits");
            }

            string path = Path.GetDirectoryName(Z);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            Crc32 crc = new Crc32();
            ZipOutputStream s = new ZipOutputStream(File.Create(Z));
            s.SetLevel(6);

            char directorySeparatorChar = Path.DirectorySeparatorChar;
            // Normalizes '/' to the platform separator and trims trailing separators, so
            // LastIndexOf below finds the parent folder and not a trailing slash.
            I = I.Replace('/', directorySeparatorChar).TrimEnd(new char[] { directorySeparatorChar });

            // Find the last index of directory.
            int index = I.LastIndexOf(directorySeparatorChar);
            // For "C:\data\logs\" this gives "C:\data\", so files inside get entry names starting
            // with "logs\".
            string directory = I.Substring(0, index + 1);
            UVM.AddDirectory(directory, I, crc, s);
            s.Finish();
            s.Close();
        }

        /// <summary>
        /// Recurses through directoryPath and adds each file with its name relative to
        /// rootDirectory; empty folders produce no entries.
        /// </summary>
        private static void AddDirectory(string rootDirectory, string directoryPath, Crc32 crc, ZipOutputStream zipStream)
        {
            System.IO.DirectoryInfo directoryInfo = new DirectoryInfo(directoryPath);
            FileSystemInfo[] files = directoryInfo.GetFileSystemInfos();
            foreach (FileSystemInfo file in files)
            {
                string filePath = Path.Combine(directoryPath, file.Name);
                // Sub-folders are told apart from files by checking the combined path on disk.
                if (Directory.Exists(filePath))
                {
                    UVM.AddDirectory(rootDirectory, filePath, crc, zipStream);
                }
                else
                {
                    UVM.AddRelativeFile(rootDirectory, filePath, crc, zipStream);
                }
            }
        }

        /// <summary>
        /// Reads the whole file into memory, sets size and CRC on the entry before PutNextEntry,
        /// then writes the bytes.
        /// </summary>
        private static void AddFile(string filePath, Crc32 crc, ZipOutputStream zipStream)
        {
            try
            {
                // Read source file.
                FileStream fsSource = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                byte[] sourceBytes = new byte[fsSource.Length];
                int length = fsSource.Read(sourceBytes, 0, sourceBytes.Length);

                ZipEntry item = new ZipEntry(Path.GetFileName(filePath));
                // The entry time is the time of compression, not the file's own write time.
                item.DateTime = System.DateTime.Now;
                item.Size = fsSource.Length;
                fsSource.Close();

                crc.Reset();
                // The CRC is computed over the full buffer, which is why the file is read whole
                // before the entry is started.
                crc.Update(sourceBytes);

                item.Crc = crc.Value;
                zipStream.PutNextEntry(item);

                zipStream.Write(sourceBytes, 0, sourceBytes.Length);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same as AddFile but names the entry by stripping rootDirectory from the path and lets
        /// exceptions propagate, which aborts folder compression.
        /// </summary>
        private static void AddRelativeFile(string rootDirectory, string filePath, Crc32 crc, ZipOutputStream zipStream)
        {
            // Read source file.
            FileStream fsSource = File.OpenRead(filePath);
            byte[] sourceBytes = new byte[fsSource.Length];
            int length = fsSource.Read(sourceBytes, 0, sourceBytes.Length);

            // With root "C:\data\" and path "C:\data\logs\a.txt" the entry name is "logs\a.txt".
            ZipEntry item = new ZipEntry(filePath.Replace(rootDirectory, string.Empty));
            item.DateTime = DateTime.Now;
            item.Size = fsSource.Length;
            fsSource.Close();

            crc.Reset();
            crc.Update(sourceBytes);
            item.Crc = crc.Value;
            zipStream.PutNextEntry(item);
            zipStream.Write(sourceBytes, 0, sourceBytes.Length);
        }

        #endregion

        #region Decompress files methods.

        /// <summary>
        /// Extracts into the folder that holds the zip, with no password and no progress.
        /// </summary>
        public static void I(string I)
        {
            bool successed = UVM.I(I, Path.GetDirectoryName(I), null, null);
        }

        public static void I(string I, ProgressChangedEventHandler Z)
        {
            // Same as above, but reports progress through Z.
            UVM.I(I, Path.GetDirectoryName(I), null, Z);
        }

        /// <summary>
        /// 解压某个zip文件中的一个文件.
        /// </summary>
        /// <param name="I">zip包绝对路径.</param>
        /// <param name="Z">需要解压文件名.</param>
        /// <param name="DL">解压后存放的文件夹路径.</param>
        public static void Z(string I, string Z, string DL)
        {
            // Any null or empty argument returns without doing anything.
            if (string.IsNullOrEmpty(I) || string.IsNullOrEmpty(Z) || string.IsNullOrEmpty(DL))
            {
                return;
            }

            using (Stream stream = File.OpenRead(I))
            {
                ZipInputStream inflater = new ZipInputStream(stream);
                ZipEntry entity;
                byte[] buffer = new byte[2048];
                while ((entity = inflater.GetNextEntry()) != null)
                {
                    // Matches the full entry name, folder part included, ignoring case.
                    if (Z.Equals(entity.Name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (entity.IsFile)
                        {
                            string target = UVM.GetEntryPath(DL, entity.Name);
                            // The folder part of the entry name is resolved under DL and created
                            // before the file is written.
                            string dir = UVM.GetEntryPath(DL, NKN.DL(entity.Name));
                            string file = NKN.I(entity.Name);
                            if (!Directory.Exists(dir))
                            {
                                Directory.CreateDirectory(dir);
                            }

                            // When the file part is empty, no file is written.
                            if (!string.IsNullOrEmpty(file))
                            {
                                FileStream fsOutput = File.Create(target);
                                while (true)
                                {
                                    int count = inflater.Read(buffer, 0, buffer.Length);
                                    if (count > 0)
                                    {
                                        fsOutput.Write(buffer, 0, count);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }

                                fsOutput.Close();
                            }

                            // Stops at the first matching file entry; when nothing matches, the
                            // whole archive is read and nothing is written.
                            break;
                        }
                    }
                }

                inflater.Close();
            }
        }

        /// <summary>
        /// 解压某个zip文件中的一个文件.
        /// </summary>
        /// <param name="I">zip包绝对路径.</param>
        /// <param name="Z">需要解压文件名称.</param>
        public static byte[] l(string I, string Z)
        {
            // Returns null for empty arguments, and also when no file entry matches.
            if (string.IsNullOrEmpty(I) || string.IsNullOrEmpty(Z))
            {
                return null;
            }

            byte[] buffer = null;
            using (Stream stream = File.OpenRead(I))
            {
                ZipInputStream inflater = new ZipInputStream(stream);
                ZipEntry entity;
                byte[] buff = new byte[2048];
                while ((entity = inflater.GetNextEntry()) != null)
                {
                    // Unlike Z, only the file-name part of the entry is compared, so
                    // "docs/readme.txt" matches "readme.txt"; the first match wins.
                    if (Z.Equals(Path.GetFileName(entity.Name), StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (entity.IsFile)
                        {
                            // The MemoryStream grows as needed; 10000 is only its starting
                            // capacity.
                            using (MemoryStream ms = new MemoryStream(10000))
                            {
                                while (true)
                                {
                                    int count = inflater.Read(buff, 0, buff.Length);
                                    if (count > 0)
                                    {
                                        ms.Write(buff, 0, count);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }

                                buffer = ms.ToArray();
                                break;
                            }
                        }
                    }
                }

                inflater.Close();
            }

            return buffer;
        }

        public static bool I(string I, string Z, string DL, ProgressChangedEventHandler LL)
        {
            // Opens the zip read-only and returns the stream overload's result; the file is closed
            // when that returns.
            using (Stream source = File.OpenRead(I))
            {
                return UVM.I(source, Z, DL, LL);
            }
        }

        /// <summary>
        /// 解压一个流到相应的目录.
        /// </summary>
        /// <param name="I">压缩流.</param>
        /// <param name="Z">目标目录.</param>
        /// <param name="DL">密码.</param>
        public static bool I(Stream I, string Z, string DL, ProgressChangedEventHandler LL)
        {
            // A null stream or empty target returns false without reading.
            if (I == null || string.IsNullOrEmpty(Z))
            {
                return false;
            }

            bool successed = false;
            using (EWM input = new EWM(I))
            {
                input.Password = DL;

                foreach (ZipEntry entry in input)
                {
                    if (entry.IsDirectory)
                    {
                        // Entry names go through GetEntryPath, so an entry outside Z throws
                        // IOException and aborts the rest of the extraction.
                        var dir = new DirectoryInfo(UVM.GetEntryPath(Z, entry.Name));
                        if (!dir.Exists)
                        {
                            dir.Create();
                        }
                    }
                    else
                    {
                        var file = new FileInfo(UVM.GetEntryPath(Z, entry.Name));
                        // Parent folders are created for file entries, since archives need not
                        // hold separate directory entries.
                        if (!file.Directory.Exists)
                        {
                            file.Directory.Create();
                        }

                        using (var readStream = input.DL(entry))
                        {
                            using (var writeStream = file.Create())
                            {
                                long totalLength = 0;
                                try
                                {
                                    // Length may throw on the entry stream; totalLength then stays
                                    // 0 and progress is not reported for that file.
                                    totalLength = readStream.Length;
                                }
                                catch (Exception)
                                {
                                }

                                var buffer = new byte[8196];
                                int count;
                                int percent = 0;

                                long tempLength = 0;
                                while ((count = readStream.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    tempLength += count;
                                    writeStream.Write(buffer, 0, count);

                                    if (LL != null && totalLength > 0)
                                    {
                                        // Progress is per file and starts again at 0 for each one;
                                        // e.g. 8196 of 10000 bytes gives 81.
                                        int currentPercent = (int)(((double)tempLength / (double)totalLength) * 100);
                                        // Raised only when the whole-number percent rises, so each
                                        // file raises at most 100 events.
                                        if (currentPercent > percent)
                                        {
                                            percent = currentPercent;

                                            ProgressChangedEventArgs e = new ProgressChangedEventArgs(percent, null);
                                            LL(null, e);
                                        }
                                    }
                                }

                                // With a known length a file counts as done only when every byte
                                // was copied; otherwise only when at least one byte was.
                                if (totalLength > 0)
                                {
                                    // successed is overwritten for each file entry, so the return
                                    // value reflects the last file extracted and is false when
                                    // there are none.
                                    successed = tempLength == totalLength;
                                }
                                else
                                {
                                    successed = tempLength > 0;
                                }
                            }
                        }
                    }
                }
            }

            return successed;
        }

        /// <summary>
        /// Extract specify file.
        /// </summary>
        /// <param name="I">Source zip file path.</param>
        /// <param name="Z">file name array in zip file.</param>
        /// <param name="DL">destination directory.</param>
        /// <param name="LL">Password.</param>
        public static void I(string I, string[] Z, string DL, string LL, ProgressChangedEventHandler WL)
        {
            // Extracts only the file entries whose full names appear in Z, writing each straight
            // into DL under its bare file name.
            using (EWM input = new EWM(I))
            {
                input.Password = LL;

                foreach (ZipEntry entry in input)
                {
                    if (!entry.IsFile)
                    {
                        continue;
                    }

                    // The comparison uses the current culture ignoring case.
                    if (UVM.ContainsName(entry.Name, Z))
                    {
                        using (var readStream = input.DL(entry))
                        {
                            var fileName = Path.GetFileName(entry.Name);
                            // Only the file name is kept, so the folder structure inside the
                            // archive is flattened into DL.
                            QDN.I(readStream, Path.Combine(DL, fileName), 81920);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get stream of specific sub-file.
        /// </summary>
        /// <param name="I">Source stream.</param>
        /// <param name="Z">Sub-file name.</param>
        /// <returns>Sub-file's stream.</returns>
        public static Stream I(Stream I, string Z)
        {
            // Looks up entry Z and returns a stream on it.
            var zipInputStream = new EWM(I);
            int index = zipInputStream.FindEntry(Z, true);

            if (index >= 0)
            {
                var stream = zipInputStream.DL((long)index);
                return stream;
            }
            else
            {
                // A missing entry throws FileNotFoundException with an empty message and Z as the
                // file name.
                throw new FileNotFoundException(string.Empty, Z);
            }
        }

        /// <summary>
        /// Resolves entryName under baseDirectory and throws IOException when the result lies
        /// outside it.
        /// </summary>
        private static string GetEntryPath(string baseDirectory, string entryName)
        {
            string separator = Path.DirectorySeparatorChar.ToString();
            string root = Path.GetFullPath(baseDirectory);
            // The trailing separator keeps a sibling such as "C:\out2" from passing as inside
            // "C:\out".
            if (!root.EndsWith(separator, StringComparison.Ordinal))
            {
                root += separator;
            }

            string fullPath = Path.GetFullPath(Path.Combine(root, entryName));
            // Appending the separator lets a name resolving to the root itself, such as ".", pass
            // the prefix test; "..\x" under "C:\out" gives "C:\x\" and throws.
            string comparePath = fullPath.EndsWith(separator, StringComparison.Ordinal) ? fullPath : fullPath + separator;
            // The comparison ignores case, so differences in letter case alone do not count as
            // escaping.
            if (!comparePath.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException(entryName + " is outside " + baseDirectory);
            }

            return fullPath;
        }

        private static bool ContainsName(string name, string[] names)
        {
            return Array.Exists(names, delegate(string d)
            {
                return string.Equals(d, name, StringComparison.CurrentCultureIgnoreCase);
            });
        }

        public static YMN I(string I, string Z, string DL)
        {
            // Wraps the two paths in XDN and BCX and forwards to the overload below.
            YMN task = UVM.I(new XDN(I), new BCX(Z), DL);
            return task;
        }

        public static YMN I(KDN I, AUX Z, string DL)
        {
            // No completion handler or state is given, and the constructor does not keep them
            // anyway.
            YMN task = new ExtractTask(I, Z, DL, null, null);
            return task;
        }

        private class ExtractTask : YMN
        {
            private KDN source;
            private AUX target;
            private string password;

            public ExtractTask(KDN source, AUX target, string password, ZALRELIN.Device.SyncCompletedHandler completed, object state)
            {
                this.source = source;
                this.target = target;
                this.password = password;
            }

            /// <summary>
            /// Extracts the archive into target in two passes: the first sums entry sizes, the
            /// second copies each entry and reports its share of the total.
            /// </summary>
            protected override bool I(object I)
            {
                bool successed = true;
                using (Stream source = this.source.HL(FileOptions.RandomAccess))
                {
                    using (EWM zipInstance = new EWM(source))
                    {
                        zipInstance.Password = this.password;
                        // When SL is false, ZL is called before any entry is written.
                        if (!this.target.SL)
                        {
                            this.target.ZL();
                        }

                        double totalLength = 0;
                        foreach (ZipEntry current in zipInstance)
                        {
                            // Summed over every entry so each file's weight can be worked out;
                            // directory entries add their Size too.
                            totalLength += current.Size;
                        }

                        foreach (ZipEntry current in zipInstance)
                        {
                            using (var readStream = zipInstance.DL(current))
                            {
                                var path = current.Name;

                                if (current.IsDirectory)
                                {
                                    // Directory entries are handed to TCX.I and produce no data
                                    // copy.
                                    TCX.I(this.target, path);
                                    continue;
                                }

                                using (var writeStream = TCX.I(this.target, path, FileOptions.SequentialScan))
                                {
                                    // Only entries with a positive size are copied; e.g. sizes of
                                    // 300 and 700 bytes give weights 0.3 and 0.7.
                                    if (current.Size > 0)
                                    {
                                        successed = this.NB((XJN)QDN.cu(readStream, writeStream, 81920), string.Empty, default(IAN), (double)(current.Size / totalLength));

                                        if (!successed)
                                        {
                                            // The first copy reported as failed stops extraction,
                                            // and false is returned.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                return successed;
            }
        }
        #endregion
    }
}
