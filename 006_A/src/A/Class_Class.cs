namespace A
{
    internal class PQW
    {
        internal static readonly byte[] ab;

        static PQW()
        {
            if (PQW.ab == null)
            {
                string _extbase64_str = "QmxhY2tCZXJyeUJhY2t1cDEwRGV2aWNlJA==";
                byte[] _extbase64_ba = System.Convert.FromBase64String(_extbase64_str);
                _extbase64_str = System.Text.Encoding.UTF8.GetString(_extbase64_ba, 0, _extbase64_ba.Length);
                System.IO.Stream _extbase64s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(_extbase64_str);
                PQW.ab = OQW.I(97L, _extbase64s);
            }
        }

        /// <summary>
        /// Each entry begins with a length prefix. If the top bit is clear, the length is one byte.
        /// A 10 prefix gives a 14-bit length in two bytes, and 11 gives a 30-bit length in four
        /// bytes. The length counts bytes of UTF-16 text, and results are interned.
        /// </summary>
        internal static string I(int offset)
        {
            int t = 0;
            if ((PQW.ab[offset] & 0x80) == 0)
            {
                t = PQW.ab[offset];
                offset++;
            }
            else if ((PQW.ab[offset] & 0x40) == 0)
            {
                t = (PQW.ab[offset] & ~0x80) << 8;
                t |= PQW.ab[offset + 1];
                offset += 2;
            }
            else
            {
                t = (PQW.ab[offset] & ~0xc0) << 24;
                t |= PQW.ab[offset + 1] << 16;
                t |= PQW.ab[offset + 2] << 8;
                t |= PQW.ab[offset + 3];
                offset += 4;
            }
            if (t < 1)
            {
                return string.Empty;
            }
            string seq = System.Text.Encoding.Unicode.GetString(PQW.ab, offset, t);
            return string.Intern(seq);
        }
    }

    public class SFL
    {
        public static string ac = PQW.I(1189);

        public static string I(string folder, string fileName)
        {
            System.IO.DirectoryInfo folderInfo = new System.IO.DirectoryInfo(folder);
            System.IO.FileInfo[] files = folderInfo.GetFiles(PQW.I(958), System.IO.SearchOption.AllDirectories);
            string found = SFL.I(files, folder, fileName);
            if (string.IsNullOrEmpty(found))
            {
                string parentSearchPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(folder), PQW.I(961));
                System.Collections.Generic.List<System.IO.FileInfo> candidates = new System.Collections.Generic.List<System.IO.FileInfo>();
                System.IO.DirectoryInfo parentInfo = new System.IO.DirectoryInfo(parentSearchPath);
                candidates.AddRange(parentInfo.GetFiles(PQW.I(958), System.IO.SearchOption.AllDirectories));
                found = SFL.I(candidates.ToArray(), string.Empty, fileName);
            }
            return found;
        }

        /// <summary>
        /// Compares names after re-decoding them. A file whose name changes under re-decoding is
        /// copied under the corrected name, overwriting any existing file, and the copy's path is
        /// returned.
        /// </summary>
        private static string I(System.IO.FileInfo[] files, string targetFolder, string fileName)
        {
            System.IO.FileInfo file;
            System.IO.FileInfo[] candidates = files;
            for (int index = 0; index < candidates.Length; index++)
            {
                file = candidates[index];
                string convertedName = SFL.I(file.Name);
                if (convertedName == fileName)
                {
                    if (convertedName != file.Name)
                    {
                        if (string.IsNullOrEmpty(targetFolder))
                        {
                            targetFolder = System.IO.Path.GetDirectoryName(file.FullName);
                        }
                        string copyPath = System.IO.Path.Combine(targetFolder, convertedName);
                        System.IO.File.Copy(file.FullName, copyPath, true);
                        return copyPath;
                    }
                    return file.FullName;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Re-reads the Latin-1 bytes of the name as UTF-8, which undoes a name stored as UTF-8 but
        /// read as Latin-1.
        /// </summary>
        public static string I(string name)
        {
            byte[] bytes = System.Text.Encoding.GetEncoding(28591).GetBytes(name);
            string converted = System.Text.Encoding.UTF8.GetString(bytes);
            return converted;
        }

        /// <summary>
        /// Builds a per-call folder named from the current time under the root, and creates it if
        /// needed.
        /// </summary>
        public static string I(string name, bool hide)
        {
            string root = SFL.Z();
            string path = System.IO.Path.Combine(root, ac);
            if (hide == true)
                pl(path);
            path = System.IO.Path.Combine(path, System.DateTime.Now.ToString(PQW.I(980)) + PQW.I(997));
            if (JEN.LL == false)
            {
                path = path.Replace(PQW.I(1002), PQW.I(1005));
            }
            else
            {
                path = path.Replace(PQW.I(1005), PQW.I(1002));
            }
            if (System.IO.Directory.Exists(path) == false)
            {
                System.IO.Directory.CreateDirectory(path);
            }
            return path;
        }

        public static void pl(string path)
        {
            if (System.IO.Directory.Exists(path) == false)
                return;
            try
            {
                System.IO.DirectoryInfo directory = new System.IO.DirectoryInfo(path);
                if ((directory.Attributes & System.IO.FileAttributes.Hidden) == 0)
                    directory.Attributes |= System.IO.FileAttributes.Hidden;
            }
            catch
            {
            }
        }

        public static string Z()
        {
            string root = string.Empty;
            if (JEN.LL == false)
            {
                root = ConfigurationFile.AppDirectory;
            }
            else
            {
                root = new System.IO.DirectoryInfo(System.Environment.SystemDirectory).Root.Name;
            }
            return root;
        }

        private static string ReadSettingsFolder()
        {
            string folder = string.Empty;
            try
            {
                string defaultFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                folder = Microsoft.Win32.Registry.GetValue(PQW.I(1008), PQW.I(1174), defaultFolder).ToString();
            }
            catch
            {
            }
            return folder;
        }

        /// <summary>
        /// Keeps a 50 MB reserve: returns true only if free space minus 52,428,800 bytes is
        /// strictly greater than requiredBytes.
        /// </summary>
        public static bool I(string path, long requiredBytes)
        {
            string driveRoot = System.IO.Path.GetPathRoot(path);
            System.IO.DriveInfo drive = new System.IO.DriveInfo(driveRoot);
            if (drive.AvailableFreeSpace - 52428800L > requiredBytes)
            {
                return true;
            }
            return false;
        }
    }
}
