namespace A
{
    /// <summary>
    /// One backup file on disk. Its version string decides how it is read (ReadKind), and its owner
    /// ids are kept with it.
    /// </summary>
    public class WFL : YPW, WXP
    {
        System.IO.FileInfo file;
        GFL contents;
        private string fileVersion;
        bool persistent = false;
        System.Threading.Timer deleteTimer = null;
        string tag = null;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        QFL readKind;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        string blackBerryId;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        string devicePin;

        /// <summary>
        /// Constructor.
        /// </summary>
        public WFL(string filePath, string blackBerryId, string devicePin, string fileVersion)
        {
            file = new System.IO.FileInfo(filePath);
            this.BlackBerryId = blackBerryId;
            this.DevicePin = devicePin;
            this.fileVersion = fileVersion;
            // System.Version throws on a malformed or null version string, so construction fails
            // for such files. Only Minor and Build are checked, never Major. For example, "1.2.1"
            // gives QFL.Z, "1.3.0" gives QFL.DL and "1.3.5" gives QFL.LL.
            System.Version ver = new System.Version(fileVersion);
            if (ver.Minor < 2 || (ver.Minor == 2 && ver.Build == 0))
                ReadKind = QFL.I;
            else if (ver.Minor == 2 && ver.Build == 1)
                ReadKind = QFL.Z;
            else if (ver.Minor == 3 && ver.Build == 0)
                ReadKind = QFL.DL;
            else
                ReadKind = QFL.LL;
        }

        public QFL ReadKind
        {
            get { return readKind; }
            private set { readKind = value; }
        }

        public string JL
        {
            get { return tag; }
            internal set { tag = value; }
        }

        public string I
        {
            get { return file.Name; }
        }

        public string Z
        {
            get { return file.FullName; }
        }

        public System.DateTime DL
        {
            get { return file.CreationTime; }
        }

        /// <summary>
        /// If the file is locked, the delete is retried by a timer that starts after 2 seconds and
        /// then fires every second.
        /// </summary>
        public void LL()
        {
            try
            {
                System.IO.File.Delete(file.FullName);
            }
            catch
            {
                deleteTimer = new System.Threading.Timer(RetryDelete, null, 2000, 1000);
            }
        }

        public YMP WL
        {
            get
            {
                if (contents == null)
                    contents = new GFL(this);
                return contents;
            }
        }

        public bool QL
        {
            get { return false; }
        }

        public bool BL
        {
            get { return true; }
        }

        public string BlackBerryId
        {
            get { return blackBerryId; }
            internal set { blackBerryId = value; }
        }

        public string DevicePin
        {
            get { return devicePin; }
            private set { devicePin = value; }
        }

        public string NL
        {
            get
            {
                return fileVersion;
            }
        }

        public bool VL
        {
            get
            {
                return this.persistent;
            }
            internal set
            {
                this.persistent = value;
            }
        }

        public long OL { get { return file.Length; } }

        /// <summary>
        /// Keeps trying to delete on each tick until the file is gone, then disposes the timer.
        /// Errors are swallowed so the timer keeps running. Ticks are serialized by locking on the
        /// timer object itself.
        /// </summary>
        private void RetryDelete(object state)
        {
            object temp = deleteTimer;
            System.Threading.Monitor.Enter(temp);
            try
            {
                if (System.IO.File.Exists(file.FullName))
                    System.IO.File.Delete(file.FullName);
                else
                    deleteTimer.Dispose();
            }
            catch { }
            finally { System.Threading.Monitor.Exit(temp); }
        }
    }

    /// <summary>
    /// Process-wide list of known backups. The lazy singleton has no lock, so first access should
    /// come from a single thread.
    /// </summary>
    public class BFL
    {
        private static BFL instance = null;

        internal System.Collections.Generic.List<YPW> backupList = null;

        private EIN state;

        private BFL()
            : base()
        {
        }

        public static BFL Instance
        {
            get
            {
                if (instance == null)
                    instance = new BFL();
                return instance;
            }
        }

        public XJN I(ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            // Passes the static instance rather than this. The two are the same object because the
            // constructor is private.
            PFL operation = new PFL(instance, completed, state);
            operation.PL();
            return operation;
        }

        public XJN I(string targetPath, YPW backup, System.EventHandler progress, ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            VFL operation = new VFL(backup, targetPath, progress, completed, state);
            operation.PL();
            return operation;
        }

        public XJN I(YPW backup, string targetPath, ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            OFL operation = new OFL(backup, targetPath, completed, state);
            operation.PL();
            return operation;
        }

        /// <summary>
        /// Opens a single file outside a scan. Unlike a scan, it does not check for duplicates, so
        /// opening the same path twice adds it twice. Returns null for a wrong extension, a missing
        /// file or an unrecognised kind.
        /// </summary>
        public YPW I(string path)
        {
            if (!System.IO.Path.GetExtension(path).ToLower().Contains(PQW.I(16)))
                return null;
            if (!System.IO.File.Exists(path))
                return null;
            YPW backup = NQW.I;
            int kind = YDW.qm(path);
            if (kind == 1)
            {
                backup = YDW.qn(path);
            }
            else if (kind == 2)
            {
                backup = new GPW(path);
            }
            if (backup != null)
            {
                backupList.Add(backup);
            }
            return backup;
        }

        public YPW[] Backups
        {
            get
            {
                return backupList.ToArray();
            }
        }

        public EIN State
        {
            get
            {
                return state;
            }
            internal set
            {
                state = value;
            }
        }
    }

    /// <summary>
    /// Operation that restores a backup into targetPath and reports progress. A non-zero reader
    /// code means failure and is stored in TW.
    /// </summary>
    internal class VFL : YMN
    {
        private WFL backupFile = null;
        private string targetPath;
        private YDW reader = null;
        private System.EventHandler progressHandler;

        public VFL(YPW backup, string targetPath, System.EventHandler progress, ZALRELIN.Device.SyncCompletedHandler completed, object state)
            : base(completed, state)
        {
            backupFile = RQW.I(backup);
            this.targetPath = targetPath;
            progressHandler = progress;
        }

        protected override bool I(object state)
        {
            bool success = false;

            System.Diagnostics.Trace.WriteLine(IQW.I(PQW.I(23), backupFile.Z));

            reader = new YDW();
            string message = string.Empty;
            int code = reader.I(backupFile, targetPath, ref message, progressHandler);
            if (code == 0)
                success = true;
            System.Diagnostics.Trace.WriteLine(PQW.I(116));
            System.Diagnostics.Trace.Flush();

            base.QL = message;
            base.TW = code;
            return (success && base.I(state));
        }

        /// <summary>
        /// Cancelling also stops the reader, if one has been created.
        /// </summary>
        public override void DL()
        {
            if (reader != null)
            {
                reader.I();
            }
            base.DL();
        }
    }

    internal class OFL : YMN
    {
        private WFL backupFile;
        private string targetPath;
        private YDW reader = null;

        public OFL(YPW backup, string targetPath, ZALRELIN.Device.SyncCompletedHandler completed, object state)
            : base(completed, state)
        {
            backupFile = RQW.I(backup);
            this.targetPath = targetPath;
        }

        protected override bool I(object state)
        {
            bool success = false;

            System.Diagnostics.Trace.WriteLine(IQW.I(PQW.I(161), backupFile.Z));

            reader = new YDW();
            int code = reader.I(backupFile, targetPath);
            if (code == 0)
                success = true;
            else base.TW = code;
            System.Diagnostics.Trace.WriteLine(PQW.I(116));
            System.Diagnostics.Trace.Flush();

            return (success && base.I(state));
        }

        public override void DL()
        {
            if (reader != null)
            {
                reader.I();
            }
            base.DL();
        }
    }

    /// <summary>
    /// Rescans for backups. Entries flagged VL (persistent) survive the rescan; all others are
    /// dropped and found again.
    /// </summary>
    internal class PFL : YMN
    {
        BFL manager;
        System.Collections.Generic.List<string> knownPaths;

        public PFL(BFL manager, ZALRELIN.Device.SyncCompletedHandler completed, object state)
            : base(completed, state)
        {
            this.manager = manager;
            knownPaths = new System.Collections.Generic.List<string>();
        }

        protected override bool I(object state)
        {
            System.Diagnostics.Trace.WriteLine(PQW.I(252));

            manager.State = EIN.JU;
            if (manager.backupList == null)
                manager.backupList = new System.Collections.Generic.List<YPW>();
            else
            {
                int Count = manager.backupList.Count;
                // Walks backwards so removals do not shift the indexes still to be visited.
                // Insert(0) keeps knownPaths in the same order as the surviving list entries.
                for (int i = Count - 1; i >= 0; i--)
                {
                    YPW backup = manager.backupList[i];
                    if (backup.VL == false)
                        manager.backupList.Remove(backup);
                    else
                        knownPaths.Insert(0, ((WXP)backup).Z);
                }
            }
            this.YV();
            ScanDocumentsFolder();

            if (base.ZL)
                manager.State = EIN.PL;
            else
                manager.State = EIN.I;

            System.Diagnostics.Trace.WriteLine(PQW.I(321));
            System.Diagnostics.Trace.Flush();

            return true;
        }

        /// <summary>
        /// A new path is appended. A path already seen is moved to the end of the list. This relies
        /// on knownPaths and backupList sharing indexes, but the move does not reorder knownPaths,
        /// so after one move the later indexes no longer line up.
        /// </summary>
        private void AddBackup(YPW backup)
        {
            if (backup != null)
            {
                int index = knownPaths.IndexOf(((WXP)backup).Z);
                if (index < 0)
                {
                    knownPaths.Add(((WXP)backup).Z);
                    manager.backupList.Add(backup);
                }
                else
                {
                    backup = manager.backupList[index];
                    manager.backupList.RemoveAt(index);
                    manager.backupList.Add(backup);
                }
            }
        }

        public override void DL()
        {
            base.DL();
        }

        /// <summary>
        /// Removes control characters and anything above 0xFF, then trims the ends. For example,
        /// "C:\\Back\tups " becomes "C:\\Backups".
        /// </summary>
        private static string Sanitize(string value)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder(value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                int j = value[i];
                if (j < 0x20 || j > 0xff)
                    //string sanitation
                    ; //skip
                else
                    builder.Append(value[i].ToString());
            }
            return builder.ToString().Trim();
        }

        public void YV()
        {
            if (base.ZL == true)
                return;

            string desktopPath = string.Empty;

            if (JEN.LL == false)
            {
                desktopPath = ConfigurationFile.AppDirectory;
            }
            else
            {
                string SAP_PLUGIN_REGKEY32 = PQW.I(386);
                Microsoft.Win32.RegistryKey SAP_PLUGIN_KEY32;
                SAP_PLUGIN_KEY32 = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(SAP_PLUGIN_REGKEY32);
                if (SAP_PLUGIN_KEY32 != null)
                {
                    desktopPath = SAP_PLUGIN_KEY32.GetValue(PQW.I(491), string.Empty).ToString();
                }
            }

            if (!string.IsNullOrEmpty(desktopPath))
                if (System.IO.Directory.Exists(desktopPath) == true)
                {
                    // Sanitizing happens after the Exists check, so the folder scanned can differ
                    // from the one that was checked.
                    desktopPath = Sanitize(desktopPath);
                    ScanFolder(desktopPath);
                }
            string plugindevicepath = string.Empty;
            if (ConfigurationFile.Default != null) plugindevicepath = ConfigurationFile.Default.Backup.BackupDirectory;
            if (string.IsNullOrEmpty(plugindevicepath) == false)
            {
                if (HQW.I(desktopPath, plugindevicepath))
                {
                    string DEFAULT_DESKTOP_MEDIADIR = plugindevicepath;
                    ScanFolder(DEFAULT_DESKTOP_MEDIADIR);
                }
            }
        }

        private void ScanDocumentsFolder()
        {
            if (base.ZL)
                return;

            string documentsPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), PQW.I(508));
            if (System.IO.Directory.Exists(documentsPath) == true)
            {
                ScanFolder(documentsPath);
                string[] directories = System.IO.Directory.GetDirectories(documentsPath);
                string directory;
                foreach (string directory_loopVariable in directories)
                {
                    directory = directory_loopVariable;
                    ScanFolder(directory);
                }
            }
            // Backup folders already inside the documents path are skipped because that path has
            // just been scanned.
            ScanDesktopSettings(documentsPath);
        }

        private void ScanDesktopSettings(string excludedPath)
        {
            if (base.ZL)
                return;

            try
            {
                string settingsFolder = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), PQW.I(529));
                string settingsFile = System.IO.Path.Combine(settingsFolder, PQW.I(610));
                if (System.IO.File.Exists(settingsFile) == false)
                    settingsFile = System.IO.Path.Combine(settingsFolder, PQW.I(641));
                if (System.IO.File.Exists(settingsFile) == true)
                {
                    System.Xml.XmlDocument document = new System.Xml.XmlDocument();
                    // With the resolver off, the settings file cannot make the loader fetch
                    // external entities.
                    document.XmlResolver = null;
                    document.Load(settingsFile);
                    foreach (System.Xml.XmlNode rootNode in document.ChildNodes)
                    {
                        if (AQW.I(rootNode.Name, PQW.I(686)))
                        {
                            foreach (System.Xml.XmlNode groupNode in rootNode.ChildNodes)
                            {
                                if (AQW.I(groupNode.Name, PQW.I(713)))
                                {
                                    if (AQW.I(groupNode.Attributes[PQW.I(754)].Value, PQW.I(763)))
                                    {
                                        foreach (System.Xml.XmlNode sectionNode in groupNode.ChildNodes)
                                        {
                                            if (AQW.I(sectionNode.Name, PQW.I(713)))
                                            {
                                                if (AQW.I(sectionNode.Attributes[PQW.I(754)].Value, PQW.I(772)))
                                                {
                                                    foreach (System.Xml.XmlNode valueNode in sectionNode.ChildNodes)
                                                    {
                                                        if (AQW.I(valueNode.Name, PQW.I(686)))
                                                        {
                                                            if (AQW.I(valueNode.Attributes[PQW.I(754)].Value, PQW.I(809)))
                                                            {
                                                                string backupFolder = valueNode.Attributes[PQW.I(850)].Value;
                                                                if (System.IO.Directory.Exists(backupFolder) == true)
                                                                {
                                                                    if (backupFolder.Contains(excludedPath) == false)
                                                                    {
                                                                        ScanFolder(backupFolder);
                                                                    }
                                                                }
                                                                // Stops after the first matching value node, whether
                                                                // or not its folder exists. A missing attribute
                                                                // throws, and the catch below logs it.
                                                                return;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                System.Diagnostics.Trace.WriteLine(IQW.I(PQW.I(861), e.Message));
            }
        }

        private void ScanFolder(string folder)
        {
            if (base.ZL)
                return;

            if (System.IO.Directory.Exists(folder))
            {
                string[] files = System.IO.Directory.GetFiles(folder, PQW.I(938));
                if (files.Length > 0)
                {
                    string file;
                    foreach (string file_loopVariable in files)
                    {
                        file = file_loopVariable;
                        // The search pattern alone also matches longer extensions, so the exact
                        // ending is checked again here.
                        if (file.ToLower().EndsWith(PQW.I(949)) == false)
                            continue;
                        int kind = YDW.qm(file);
                        if (kind == 1)
                        {
                            this.AddBackup(YDW.qn(file));
                        }
                        else if (kind == 2)
                        {
                            YPW backup = new GPW(file);
                            this.AddBackup(backup);
                        }
                    }
                }
            }
        }
    }
}
