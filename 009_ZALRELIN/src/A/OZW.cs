/*
 * Reads and writes application settings grouped into named sections of one settings file, and
 * works out the folders and files the application uses from the program folder, a data folder and
 * a per-user folder. ConfigurationFile builds one wrapper for each section in its constructor.
 * Each wrapper passes its typed reads and writes, tagged with its own section name, to members of
 * the owning ConfigurationFile. Most key names, folder names and defaults come from Templist,
 * which loads a byte resource once and cuts length-prefixed strings out of it by offset. The
 * static folders are fixed before any instance exists, the first instance built becomes Default,
 * and several path getters create folders or move files as a side effect of being read.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using ZALRELIN;
using ZALRELIN.Configuration;
using ZALRELIN.Device;
using Size = System.Drawing.Size;

namespace A {
    /// <summary>
    /// Configuration file options
    /// </summary>
    public class ConfigurationFile : KHW {
        /// <summary>
        /// Set only by the first constructor call, so later ConfigurationFile objects never replace
        /// it; Default returns it and is null until then.
        /// </summary>
        private static ConfigurationFile instance;
        /// <summary>
        /// Folder part of the path OYN.I gives. Static field initializers run before the static
        /// constructor body, so the static constructor can already read this value.
        /// </summary>
        public static string AppDirectory = Path.GetDirectoryName(OYN.I);
        /// <summary>
        /// Starts equal to AppDirectory and may be replaced by the static constructor. Both fields
        /// are public and writable, so PathSection fields computed at construction keep the old
        /// value, while getters such as TempInstallDirectory and CacheDirectory read the current
        /// one on each call.
        /// </summary>
        public static string DataDirectory = AppDirectory;
        /// <summary>
        /// Per-user folder built by the static constructor and created there when missing;
        /// PathSection, BackupSection and ConversionSection build several of their paths under it.
        /// </summary>
        protected static string userDataDirectory;
        /// <summary>
        /// One wrapper per section; the main constructor fills all seven, and the public properties
        /// below return these same objects on every call.
        /// </summary>
        protected ConfigurationFile.DeviceSection device;
        protected ConfigurationFile.PathSection paths;
        protected ConfigurationFile.UnknownDeviceSection unknownDevices;
        protected ConfigurationFile.DiagnosticsSection diagnostics;
        protected ConfigurationFile.ConversionSection conversion;
        protected ConfigurationFile.BackupSection backup;
        protected ConfigurationFile.MediaPathSection mediaPaths;

        /// <summary>
        /// Runs once, before the type is first used. When JEN.LL is false the data folder leaves
        /// the program folder: it becomes a child, named by string table entry 60, of the program
        /// folder's parent. For example, with AppDirectory C:\X\bin the data folder becomes C:\X
        /// joined with entry 60. An exception from CreateDirectory here escapes the static
        /// constructor, and later uses of the type then fail with TypeInitializationException.
        /// </summary>
        static ConfigurationFile() {
            if (!JEN.LL)
                DataDirectory = Path.Combine(Path.GetDirectoryName(AppDirectory), Templist.Get(60));
            userDataDirectory = KEN.I(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), OYN.DL, OYN.LL
                );
            if (!Directory.Exists(userDataDirectory))
                Directory.CreateDirectory(userDataDirectory);
        }

        /// <summary>
        /// The base constructor receives the file path first; only then are the section wrappers
        /// built, in a fixed order, and some of them read settings at once through this object, so
        /// they see whatever the base constructor has already set up.
        /// </summary>
        public ConfigurationFile(string file, int productId, string productName, string productInfo)
            : base(file) {
            if (null == instance)
                instance = this;
            // Device is built first; BackupSection's DefaultPhoneDataDirectory later reaches it
            // through Owner.Device.ProductName.
            device = new ConfigurationFile.DeviceSection(this, productId, productName, productInfo);
            paths = new ConfigurationFile.PathSection(this);
            unknownDevices = new ConfigurationFile.UnknownDeviceSection(this);
            // DiagnosticsSection's constructor copies the stored log level into JKN.Level, so
            // merely constructing a ConfigurationFile changes the logging level process-wide.
            diagnostics = new ConfigurationFile.DiagnosticsSection(this);
            // PathSection's constructor reads ConstructFlag from the store and also creates a
            // cache folder under the user data folder, so a creation failure there aborts this
            // constructor.
            conversion = new ConfigurationFile.ConversionSection(this);
            backup = new ConfigurationFile.BackupSection(this);
            mediaPaths = new ConfigurationFile.MediaPathSection(this);
        }

        /// <summary>
        /// Uses product id 818 and an empty product name and info, so DeviceSection's ProductName
        /// is empty and ProductId falls back to 818 whenever the store holds no id.
        /// </summary>
        public ConfigurationFile(string file)
            : this(file, 818, string.Empty, string.Empty) {
        }

        public string FileDirectory {
            // Path.GetDirectoryName of the inherited a_ value; MediaPathSection places all its
            // folders under the result.
            get { return Path.GetDirectoryName(this.a_); }
        }

        /// <summary>
        /// Returns a new wrapper on every call, with no caching; two wrappers made with the same
        /// name work on the same stored section, so a value set through one is read back through
        /// the other.
        /// </summary>
        public ConfigurationFile.Section GetSection(string name) {
            return (new ConfigurationFile.Section(this, name));
        }

        public ConfigurationFile.DeviceSection Device {
            get {
                return device;
            }
        }

        /// <summary>
        /// The protected setter lets a subclass swap the diagnostics wrapper; Diagnostics then
        /// returns the replacement, since both properties use the same field.
        /// </summary>
        [Obsolete] protected ConfigurationFile.DiagnosticsSection LegacyDiagnostics {
            get { return diagnostics; }
            set { diagnostics = value; }
        }

        public ConfigurationFile.DiagnosticsSection Diagnostics {
            get { return diagnostics; }
        }

        public ConfigurationFile.PathSection Paths {
            get { return paths; }
        }

        public ConfigurationFile.UnknownDeviceSection UnknownDevices {
            get { return unknownDevices; }
        }

        public ConfigurationFile.ConversionSection Conversion {
            get { return conversion; }
        }

        /// <summary>
        /// Like LegacyDiagnostics, the setter replaces the object that Backup returns, because both
        /// use the backup field.
        /// </summary>
        [Obsolete] protected ConfigurationFile.BackupSection LegacyBackup {
            get { return backup; }
            set { backup = value; }
        }

        public ConfigurationFile.BackupSection Backup {
            get { return backup; }
        }

        public ConfigurationFile.MediaPathSection MediaPaths {
            get { return mediaPaths; }
        }

        #region 配置类

        /// <summary>
        /// 某一分节下的各项控制
        /// </summary>
        public class Section {
            /// <summary>
            /// Shared by every wrapper built for this file; each read and write below is forwarded
            /// to it together with the section name.
            /// </summary>
            protected ConfigurationFile owner;
            /// <summary>
            /// Passed as the first argument of every owner call, so it decides which stored section
            /// a wrapper reads and writes.
            /// </summary>
            private string name;

            public Section(ConfigurationFile file, string name) {
                owner = file;
                this.name = name;
            }

            /// <summary>
            /// Get a string type value
            /// </summary>
            /// <param name="key">Item name</param>
            /// <param name="defaultValue">Default value</param>
            /// <returns> string value</returns>
            public string GetString(string key, string defaultValue) {
                // The typed getters differ only in the owner member they call: Z for strings, DL
                // for bool, LL for int, BL for DateTime and QL for float, each receiving section
                // name, key and default.
                return owner.Z(name, key, defaultValue);
            }

            public bool GetBool(string key, bool defaultValue) {
                return owner.DL(name, key, defaultValue);
            }

            public int GetInt(string key, int defaultValue) {
                return owner.LL(name, key, defaultValue);
            }

            public DateTime GetDateTime(string key, DateTime defaultValue) {
                return (owner.BL(name, key, defaultValue));
            }

            public float GetFloat(string key, float defaultValue) {
                return owner.QL(name, key, defaultValue);
            }

            /// <summary>
            /// Set a boolean value
            /// </summary>
            /// <param name="key">Item name</param>
            /// <param name="value">Value</param>
            public void Set(string key, bool value) {
                // The setters depend on overload resolution: bool, DateTime, float and int values
                // go to the owner's Z overloads, so changing a parameter type can change which
                // owner member receives the call.
                owner.Z(name, key, value);
            }

            /// <summary>
            /// Set a datetime value
            /// </summary>
            /// <param name="key">Item name</param>
            /// <param name="value">Value</param>
            public void Set(string key, DateTime value) {
                owner.Z(name, key, value);
            }

            /// <summary>
            /// Set a float value
            /// </summary>
            /// <param name="key">Item name</param>
            /// <param name="value">Value</param>
            public void Set(string key, float value) {
                owner.Z(name, key, value);
            }

            /// <summary>
            /// Set a integer value
            /// </summary>
            /// <param name="key">Item name</param>
            /// <param name="value">Value</param>
            public void Set(string key, int value) {
                owner.Z(name, key, value);
            }

            /// <summary>
            /// Set a string value
            /// </summary>
            /// <param name="key">Item name</param>
            /// <param name="value">Value</param>
            public void Set(string key, string value) {
                // Strings go to the owner's DL rather than Z; a bare null argument binds to this
                // overload, since among these parameter types only string accepts null.
                owner.DL(name, key, value);
            }

            /// <summary>
            /// 删除此小节所有设置
            /// </summary>
            public void Clear() {
                // One-argument WL with the section name acts on the whole section, unlike Remove,
                // which also passes a key.
                owner.WL(name);
            }

            /// <summary>
            /// 删除此小节设置中指定的项
            /// </summary>
            public void Remove(string key) {
                // Two-argument WL with section name and key, touching only that key.
                owner.WL(name, key);
            }

            public string SectionName {
                get {
                    return name;
                }
            }

            public ConfigurationFile Owner {
                get { return owner; }
            }
        }

        /// <summary>
        /// 设备连接设置
        /// </summary>
        public class DeviceSection : ConfigurationFile.Section {
            const string ProductIdKey = "ProductId";
            const string AppExeNameKey = "AppExeName";
            const string DefaultSkinKey = "DefaultSkin";
            const string DefaultLanguageKey = "DefaultLanguage";
            const string CounterfeitingShowAgainKey = "CounterfeitingShowAgain";
            const string RegKeyNKey = "RegKeyN";
            const string RegKeyDKey = "RegKeyD";
            const string RegGuidKey = "RegGuid";
            // The Android helper app's package that 003's ConnectorProfile reads (OZW.Z.Z.PW); the
            // string table holds no key for it.
            const string HelperAppPackageKey = "AndroidHelperPackage";
            /// <summary>
            /// Fallback for StoredProductId when the store holds nothing under the key at table
            /// entry 79.
            /// </summary>
            int defaultProductId;
            string productName;
            string productInfo;
            /// <summary>
            /// Built once in the constructor from productName and productId; writing a new
            /// ProductId later does not change it.
            /// </summary>
            string productKey;
            /// <summary>
            /// Field initializer, so it reads table entry 174 before the constructor body runs,
            /// once per DeviceSection.
            /// </summary>
            string appKey = Templist.Get(174);

            /// <summary>
            /// Section name is table entry 197.
            /// </summary>
            public DeviceSection(ConfigurationFile file, int productId, string productName, string productInfo)
                : base(file, Templist.Get(197)) {
                defaultProductId = productId;
                this.productName = productName;
                this.productInfo = productInfo;
                productKey = ZALRELIN.Configuration.Internal.TextJoiner.Concat(productName, productId);
            }

            public int ProductId {
                get {
                    // Reads key 79 with StoredProductId as default, and StoredProductId reads the
                    // same key with the constructor id as default, so both return the stored id
                    // or, when none is stored, the constructor value, e.g. 818 with the
                    // one-argument ConfigurationFile constructor.
                    return GetInt(Templist.Get(79), StoredProductId);
                }
                set {
                    // Writes the same key as StoredProductId's setter, so setting either property
                    // changes both.
                    Set(Templist.Get(79), value);
                }
            }

            public string ProductName {
                get {
                    return productName;
                }
            }

            public string ProductInfo {
                get {
                    return productInfo;
                }
            }

            public string ProductKey {
                get { return productKey; }
            }

            public string AppKey {
                get {
                    return appKey;
                }
            }

            /// <summary>
            /// The package of the helper app to talk to on Android devices; empty means the main
            /// app.
            /// </summary>
            public string HelperAppPackage {
                get {
                    // Not cached: every read goes back to the store through the literal key, so an
                    // empty string comes back while nothing is stored.
                    return GetString(HelperAppPackageKey, string.Empty);
                }
            }

            public int StoredProductId {
                get {
                    return GetInt(Templist.Get(79), defaultProductId);
                }
                set {
                    Set(Templist.Get(79), value);
                }
            }

            public string AppExeName {
                get {
                    // Default file name is table entry 129; getter and setter share key 98.
                    return GetString(Templist.Get(98), Templist.Get(129));
                }
                set {
                    Set(Templist.Get(98), value);
                }
            }

            public string DefaultSkin {
                get {
                    // Default skin name is table entry 159; getter and setter share key 136.
                    return GetString(Templist.Get(136), Templist.Get(159));
                }
                set {
                    Set(Templist.Get(136), value);
                }
            }
        }


        /// <summary>
        /// 应用程序运行和调试参数
        /// </summary>
        public class DiagnosticsSection : ConfigurationFile.Section {

            /// <summary>
            /// Captured once in the constructor from key 267, default false. The TraceView setter
            /// stores a new value but leaves this field alone, so the getter keeps returning the
            /// constructor-time value for this wrapper.
            /// </summary>
            bool traceView;

            /// <summary>
            /// Captured once from key 288, default true; as with traceView, the DebugView setter
            /// updates only the store, not this field.
            /// </summary>
            bool debugView;

            const string TraceViewKey = "TraceView";
            const string DebugViewKey = "DebugView";
            const string SessionLogKey = "SessionLog";
            const string AdbLogKey = "AdbLog";

            /// <summary>
            /// Section name is table entry 312. Besides caching the two view flags, the constructor
            /// pushes the stored log level into JKN.Level, so the level applies as soon as
            /// ConfigurationFile is built.
            /// </summary>
            public DiagnosticsSection(ConfigurationFile file)
                : base(file, Templist.Get(312)) {
                traceView = GetBool(Templist.Get(267), false);
                debugView = GetBool(Templist.Get(288), true);
                JKN.Level = this.LogLevel;
            }

            /// <summary>
            /// 显示诊断信息
            /// </summary>
            public bool DiagInfoEnabled {
                get {
                    // The getter only reads the flag; Debug.AutoFlush and Trace.AutoFlush change
                    // only when the setter runs, not when a stored true is read.
                    return GetBool(Templist.Get(210), false);
                }
                set {
                    // With AutoFlush on, Debug and Trace flush their listeners after every write;
                    // both are process-wide static settings, not tied to this section.
                    Debug.AutoFlush = value;
                    Trace.AutoFlush = value;
                    Set(Templist.Get(210), value);
                }
            }

            public bool AdbLogEnabled {
                get {
                    return GetBool(Templist.Get(229), false);
                }
                set {
                    Set(Templist.Get(229), value);
                }
            }

            public bool SessionLogEnabled {
                get {
                    // Defaults to true when unset, unlike AdbLogEnabled and DiagInfoEnabled.
                    return GetBool(Templist.Get(248), true);
                }
                set {
                    Set(Templist.Get(248), value);
                }
            }

            public bool TraceView {
                get {
                    return traceView;
                }
                set {
                    Set(Templist.Get(267), value);
                }
            }

            public bool DebugView {
                get {
                    return debugView;
                }
                set {
                    Set(Templist.Get(288), value);
                }
            }

            /// <summary>
            /// 调试信息输出等级
            /// </summary>
            public MKN LogLevel {
                get {
                    // Stored as an int under key 301, with 17 as the default when unset; the int
                    // is cast to MKN without a range check, so any stored integer comes back as an
                    // MKN value.
                    return (MKN)GetInt(Templist.Get(301), 17);
                }
                set {
                    // Applies the level to JKN before storing it as an int, so logging changes
                    // even if the store write fails afterwards.
                    JKN.Level = value;
                    Set(Templist.Get(301), (int)value);
                }
            }
        }


        /// <summary>
        /// Computes most of its paths once in the constructor and keeps them in fields, while some
        /// getters recompute from static folders or JEN.LL on each call. The section name, table
        /// entry 325, also serves as a folder name under the data, work and user folders.
        /// </summary>
        public class PathSection : ConfigurationFile.Section {
            #region 变量
            private const string DownloadPathKey = "DownloadPath";
            private const string MobilePlatformFilterKey = "MobilePlatformFilter";
            private const string ShowUnknownDeviceKey = "ShowUnknownDevice";
            private const string HistoryTableAlteredKey = "HistoryTableAltered";
            private const string AutoUpdateDriverDbKey = "AutoUpdateDriverDb";
            private const string UseSelfDriverDbKey = "UseSelfDriverDb";
            private const string DaemonDownloadOKKey = "DaemonDownloadOK";

            /// <summary>
            /// Each local* path lies under rootDirectory; its counterpart without the prefix lies
            /// under UserDirectory and uses the same table file name (1899, 1936 or 1971).
            /// </summary>
            private string localPackageFile;
            private string packageFile;

            private string appleDriverFile;
            private string localAppleDriverFile;

            private string zipLibraryFile;
            private string zipLicenseFile;

            private string installDirectory;
            private string workDirectory;

            private string ignoreDbFile;
            private string deviceDbDirectory;
            private string localAndroidDriverFile;
            private string rootDirectory;

            private string recoveryToolsDirectory;
            private string androidDriverFile;
            private const string AndroidDriverFileName = "driver_androidusb.zip";
            private const string AppleDriverFileName = "driver_appleusb.zip";
            private const string IgnoreDbFileName = "SEIgnore.db";
            private string userCacheDirectory;
            private string manifestTimestampFile;
            #endregion
            public PathSection(ConfigurationFile file)
                : base(file, Templist.Get(325)) {
                string appDirectory = ConfigurationFile.AppDirectory;
                rootDirectory = ConfigurationFile.DataDirectory;
                // The section folder is appended only when AreDifferent reports rootDirectory and
                // AppDirectory as different and rootDirectory does not already end with that name,
                // so it is never appended twice. EndsWith(string) is a case-sensitive,
                // culture-sensitive test. Example: data folder D:\Data becomes D:\Data joined with
                // entry 325.
                if (ZALRELIN.Configuration.Internal.TextInequality.AreDifferent(rootDirectory, ConfigurationFile.AppDirectory) && !rootDirectory.EndsWith(Templist.Get(325)))
                    rootDirectory = Path.Combine(ConfigurationFile.DataDirectory, Templist.Get(325));
                // Unlike rootDirectory, the work folder always appends the section name, even when
                // DataDirectory already ends with it or equals AppDirectory.
                workDirectory = Path.Combine(ConfigurationFile.DataDirectory, Templist.Get(325));
                localPackageFile = Path.Combine(rootDirectory, Templist.Get(1899));
                localAndroidDriverFile = Path.Combine(rootDirectory, Templist.Get(1936));
                localAppleDriverFile = Path.Combine(rootDirectory, Templist.Get(1971));
                // JEN.LL picks between two table entries for each of the two tool folders, both
                // placed under the program folder.
                if (JEN.LL) {
                    recoveryToolsDirectory = Path.Combine(appDirectory, Templist.Get(2010));
                    deviceDbDirectory = Path.Combine(appDirectory, Templist.Get(2025));
                } else {
                    recoveryToolsDirectory = Path.Combine(appDirectory, Templist.Get(2050));
                    deviceDbDirectory = Path.Combine(appDirectory, Templist.Get(2057));
                }
                // Read once and reused for every user path below; this folder is not created here,
                // unlike the cache folder further down.
                string userDirectory = this.UserDirectory;
                installDirectory = userDirectory;
                zipLibraryFile = Path.Combine(userDirectory, Templist.Get(2074));
                zipLicenseFile = Path.Combine(userDirectory, Templist.Get(2105));
                androidDriverFile = Path.Combine(userDirectory, Templist.Get(1936));
                packageFile = Path.Combine(userDirectory, Templist.Get(1899));
                ignoreDbFile = Path.Combine(userDirectory, Templist.Get(2142));
                appleDriverFile = Path.Combine(userDirectory, Templist.Get(1971));
                // ConstructFlag is read from the store during construction; when true, PackageFile
                // points at the copy under rootDirectory instead of the user copy. A later change
                // to the flag does not affect an instance already built.
                if (ConstructFlag)
                    packageFile = localPackageFile;
                // Same folder name (entry 1710) as CacheDirectory, but placed under the user
                // folder rather than the data folder.
                userCacheDirectory = Path.Combine(userDirectory, Templist.Get(1710));
                // This cache folder sits directly under the static user data folder and is created
                // here, so ManifestTimestampFile's folder exists once the section is built; a
                // creation failure throws out of the ConfigurationFile constructor.
                string cacheDirectory = Path.Combine(ConfigurationFile.userDataDirectory, Templist.Get(2167));
                if (!Directory.Exists(cacheDirectory))
                    Directory.CreateDirectory(cacheDirectory);
                manifestTimestampFile = Path.Combine(cacheDirectory, Templist.Get(2190));
            }

            public string UserDirectory {
                get {
                    // Recomputed on every call from the static user folder and entry 325.
                    return Path.Combine(ConfigurationFile.UserDataDirectory, Templist.Get(325));
                }
            }

            public string WorkDirectory {
                get {
                    return workDirectory;
                }
                // The setter changes only this field; nothing is written to the settings store, so
                // the value is lost with this object.
                set { workDirectory = value; }
            }

            public string RefurbDateTimeName {
                get {
                    return Templist.Get(340);
                }
            }

            public string IgnoreDeviceName {
                get {
                    return Templist.Get(383);
                }
            }

            public bool HistoryTableAltered {
                get {
                    // Read-only here, defaulting to true when the store holds no value under key
                    // 422.
                    return GetBool(Templist.Get(422), true);
                }
            }

            public bool DownloadProducts {
                get {
                    return GetBool(Templist.Get(457), true);
                }
                set {
                    Set(Templist.Get(457), value);
                }
            }

            public string AndroidDriverFile {
                get {
                    return androidDriverFile;
                }
            }

            public string LocalAndroidDriverFile {
                get {
                    return localAndroidDriverFile;
                }
            }

            public string RootDirectory {
                get {
                    return rootDirectory;
                }
            }

            public string InstallDirectory {
                get {
                    return installDirectory;
                }
            }

            public bool ConstructFlag {
                // Read from the store on each call, but the constructor consults it only once, to
                // choose PackageFile.
                get { return GetBool(Templist.Get(494), false); }
            }

            public string IgnoreDbFile {
                get {
                    return ignoreDbFile;
                }
            }

            public string PairType {
                get {
                    // When unset this returns the user folder path, since UserDirectory is passed
                    // as the default.
                    return GetString(Templist.Get(525), UserDirectory);
                }
                set {
                    Set(Templist.Get(525), value);
                }
            }

            public bool PopulatorBuilt {
                get { return GetBool(Templist.Get(550), false); }
                set {
                    Set(Templist.Get(550), value);
                }
            }

            public string DeviceListFileName {
                get {
                    return Templist.Get(589);
                }
            }

            #region 目录设置
            public string RecoveryToolsDirectory {
                get {
                    return recoveryToolsDirectory;
                }
            }

            public string DeviceDbDirectory {
                get {
                    return deviceDbDirectory;
                }
            }

            public string LocalPackageFile {
                get {
                    return localPackageFile;
                }
            }

            public string PackageFile {
                get {
                    return packageFile;
                }
            }

            public string ZipLibraryFile {
                get {
                    return zipLibraryFile;
                }
            }

            public string ZipLicenseFile {
                get {
                    return zipLicenseFile;
                }
            }

            public string InstallStatusName {
                get {
                    return Templist.Get(600);
                }
            }

            public string SkipName {
                get {
                    return Templist.Get(732);
                }
            }

            public string VistaName {
                get {
                    return Templist.Get(859);
                }
            }

            public string VersionName {
                get {
                    return Templist.Get(974);
                }
            }

            public string VendorIdName {
                get {
                    return Templist.Get(1093);
                }
            }

            public string LocalAppleDriverFile {
                get {
                    return localAppleDriverFile;
                }
            }

            public string AppleDriverFile {
                get {
                    return appleDriverFile;
                }
            }

            public string RegistryPathName {
                get {
                    return Templist.Get(1243);
                }
            }

            public string AdbName {
                get {
                    return Templist.Get(1395);
                }
            }

            public string ToolsDirectory {
                get {
                    string subDirectory;
                    // Chosen on every call from JEN.LL and the current AppDirectory, unlike the
                    // folders fixed in the constructor.
                    if (JEN.LL)
                        subDirectory = Templist.Get(1508);
                    else
                        subDirectory = Templist.Get(1543);
                    return Path.Combine(ConfigurationFile.AppDirectory, subDirectory);
                }
            }

            public string RedistDirectory {
                get {
                    string subDirectory;
                    if (JEN.LL)
                        subDirectory = Templist.Get(1570);
                    else
                        subDirectory = Templist.Get(1615);
                    // Built through KEN.I from the program folder, table entry 1652 and the
                    // subfolder chosen by JEN.LL.
                    return KEN.I(ConfigurationFile.AppDirectory, Templist.Get(1652), subDirectory);
                }
            }

            public string ManifestTimestampFile {
                get { return manifestTimestampFile; }
            }
            #endregion

            #region 配置项

            public string TempInstallDirectory {
                get {
                    // Recomputed from DataDirectory on each call and not created here.
                    return Path.Combine(ConfigurationFile.DataDirectory, Templist.Get(1677));
                }
            }

            public string CacheDirectory {
                get {
                    return Path.Combine(ConfigurationFile.DataDirectory, Templist.Get(1710));
                }
            }

            public string UserCacheDirectory {
                get { return userCacheDirectory; }
            }

            /// <summary>
            /// Whether the helper (daemon) app was downloaded (003's DeviceConnectionManager then
            /// takes the connector app's port when it does not forward through adb, OZW.Z.Z.PL).
            /// </summary>
            public bool DaemonDownloadOK {
                get {
                    // Uses the literal key rather than a table entry, so the string table does not
                    // affect it.
                    return GetBool(DaemonDownloadOKKey, false);
                }
                set {
                    Set(DaemonDownloadOKKey, value);
                }
            }

            /// <summary>
            /// Where downloaded files go (003's ConnectorProfile keeps the downloaded helper app
            /// there, OZW.Z.Z.VL); the per-user cache folder unless set.
            /// </summary>
            public string DownloadDirectory {
                get {
                    // When no download path is stored, the per-user cache folder fixed in the
                    // constructor is returned; that folder is not created here.
                    return GetString(DownloadPathKey, userCacheDirectory);
                }
            }

            public bool RestartFlag {
                get {
                    return GetBool(Templist.Get(1743), true);
                }
                set {
                    Set(Templist.Get(1743), value);
                }
            }

            public bool FilesAltered {
                get {
                    return GetBool(Templist.Get(1770), false);
                }
                set {
                    Set(Templist.Get(1770), value);
                }
            }


            public bool EmailSent {
                get {
                    return GetBool(Templist.Get(1795), false);
                }
                set {
                    Set(Templist.Get(1795), value);
                }
            }

            public bool IsInstalled {
                get {
                    return GetBool(Templist.Get(1814), true);
                }
                set {
                    Set(Templist.Get(1814), value);
                }
            }

            /// <summary>
            /// The stored string, or its default, is lower-cased before it is returned.
            /// </summary>
            public string DatabaseRoot {
                get {
                    return Utility.StringHelper.ToLowerSafe(GetString(Templist.Get(1837), Templist.Get(1864)));
                }
            }

            public bool ConfigUpdated {
                get {
                    return GetBool(Templist.Get(1871), true);
                }
            }

            public bool RunUpFlag {
                get {
                    return GetBool(Templist.Get(1878), true);
                }
            }
            #endregion
        }

        /// <summary>
        /// 记录不能识别的设备信息
        /// </summary>
        public class UnknownDeviceSection : ConfigurationFile.Section {
            const string SectionKey = "UnknownDevices";


            /// <summary>
            /// Section name is table entry 2213; the keys inside are device serial numbers, one
            /// entry per serial.
            /// </summary>
            public UnknownDeviceSection(ConfigurationFile file)
                : base(file, Templist.Get(2213)) {
            }

            /// <param name="serial">Serial Number</param>
            public string GetDevice(string serial) {
                // A serial with no stored entry gives the empty string.
                return base.GetString(serial, string.Empty);
            }

            /// <param name="serial">Serial Number</param>
            /// <param name="info">Info</param>
            public void SetDevice(string serial, string info) {
                // Stores info with the serial as key, replacing any earlier value for that serial.
                Set(serial, info);
            }
        }


        /// <summary>
        /// 转换器配置
        /// </summary>
        public class ConversionSection : ConfigurationFile.Section {
            const string DefaultVideoFormatKey = "DefaultVideoFormat";
            const string DefaultAudioFormatKey = "DefaultAudioFormat";
            const string ResolutionKey = "Resolution";
            const string OutputDirKey = "OutputDir";
            const string WriteLogKey = "WriteLog";
            const string VideoQualityKey = "VideoQuality";
            const string AutoConvertKey = "AutoConvert";
            const string MaxSimultaneousConvertsKey = "MaxSimultaneousConverts";

            /// <summary>
            /// Section name is table entry 2525.
            /// </summary>
            public ConversionSection(ConfigurationFile file)
                : base(file, Templist.Get(2525)) {
            }

            public bool SkipExisting {
                get {
                    return GetBool(Templist.Get(2236), true);
                }
                set {
                    Set(Templist.Get(2236), value);
                }
            }

            /// <summary>
            /// 视频转换输出文件格式
            /// </summary>
            public string VideoFormat {
                get {
                    return GetString(Templist.Get(2259), Templist.Get(2296));
                }
                set {
                    Set(Templist.Get(2259), value);
                }
            }

            /// <summary>
            /// 音频转换输出格式
            /// </summary>
            public string AudioFormat {
                get {
                    return GetString(Templist.Get(2303), Templist.Get(2340));
                }
                set {
                    Set(Templist.Get(2303), value);
                }
            }

            public VideoQuality Quality {
                get {
                    string text = GetString(Templist.Get(2347), Templist.Get(2372));
                    try {
                        // Enum.Parse here is case-sensitive and also accepts numeric text. An
                        // unknown name or empty text throws, and the catch returns Normal; for
                        // example stored text with the wrong letter case also ends up as Normal.
                        VideoQuality quality = ((VideoQuality)Enum.Parse(typeof(VideoQuality), text));
                        return quality;
                    } catch {
                        return ZALRELIN.Configuration.VideoQuality.Normal;
                    }
                }
                set {
                    // Stored as the member name, which the getter parses back.
                    Set(Templist.Get(2347), value.ToString());
                }
            }

            public VideoResolution Resolution {
                get {
                    string text = GetString(Templist.Get(2385), Templist.Get(2406));
                    try {
                        // Same rule as Quality: a failed parse gives Auto; for example stored text
                        // "hvga", wrong in case, gives Auto.
                        VideoResolution resolution = ((VideoResolution)Enum.Parse(typeof(VideoResolution), text));
                        return resolution;
                    } catch {
                        return ZALRELIN.Configuration.VideoResolution.Auto;
                    }
                }
                set {
                    Set(Templist.Get(2385), value.ToString());
                }
            }

            public Size ResolutionSize {
                get {
                    // Sizes are width by height. Stored "WVGA" gives 800x480 and "HVGA" 480x320.
                    // Auto or Keep, including any text that failed to parse, gives Size.Empty; any
                    // other member, or an undefined numeric value, falls through to 320x240.
                    switch (Resolution) {
                        case VideoResolution.Auto:
                        case VideoResolution.Keep: {
                                return Size.Empty;
                            }
                        case VideoResolution.HVGA:
                            return new Size(480, 320);
                        case VideoResolution.WVGA:
                            return new Size(800, 480);
                        default: {
                                return new Size(320, 240);
                            }
                    }
                }
            }

            public bool UsesDefaultOutputDirectory {
                get {
                    // True when the stored output folder under key 2415 is unset or empty, the
                    // same test OutputDirectory uses to fall back.
                    return string.IsNullOrEmpty(GetString(Templist.Get(2415), string.Empty));
                }
            }

            public string DefaultOutputDirectory {
                get {
                    // Under the static user data folder and not created here, so callers must
                    // create it before writing.
                    return Path.Combine(ConfigurationFile.userDataDirectory, Templist.Get(2434));
                }
            }

            /// <summary>
            /// 视频转换输出路径
            /// </summary>
            public string OutputDirectory {
                get {
                    // An empty stored value means the default, so setting an empty string switches
                    // OutputDirectory back to DefaultOutputDirectory.
                    string directory = GetString(Templist.Get(2415), string.Empty);
                    if (!string.IsNullOrEmpty(directory)) {
                        return directory;
                    }
                    return DefaultOutputDirectory;
                }
                set {
                    Set(Templist.Get(2415), value);
                }
            }

            /// <summary>
            /// 采用视频转换优化开关
            /// </summary>
            public bool Optimize {
                get {
                    return GetBool(Templist.Get(2461), false);
                }
                set {
                    Set(Templist.Get(2461), value);
                }
            }

            /// <summary>
            /// 允许同时进行视频转换的个数
            /// </summary>
            public int MaxJobs {
                get {
                    IZW mode = MultiJob;
                    // Only IZW.Z allows one job per logical processor, e.g. 8 on an 8-thread
                    // machine; every other mode gives a single job.
                    if (IZW.Z == mode) {
                        return Environment.ProcessorCount;
                    }
                    return 1;
                }
            }

            public IZW MultiJob {
                get {
                    // Stored as an int under key 2478, default 1, and cast to IZW without a range
                    // check.
                    return (IZW)GetInt(Templist.Get(2478), 1);
                }
                set {
                    Set(Templist.Get(2478), ((int)(value)));
                }
            }
        }

        /// <summary>
        /// Most key names are table entries held in per-instance fields. Several path getters here
        /// create folders, and DefaultBackupDirectory can also move files out of an older backup
        /// folder.
        /// </summary>
        public class BackupSection : ConfigurationFile.Section {
            const string BackupPathKey = "MobileGoBackupPath";
            // The keys of the backup file password that 005's backups read (OZW.Z.DL.DL as a
            // switch, OZW.Z.Z.DL); the string table holds none for them.
            const string PasswordEnabledKey = "BackupPasswordEnabled";
            const string PasswordKey = "BackupPassword";
            /// <summary>
            /// Set once legacy files are found and their move begins, so each instance runs that
            /// migration at most once; while none are found, the scan repeats on every read.
            /// </summary>
            private bool legacyFilesMoved;
            /// <summary>
            /// Field initializers like these run before the constructor, once per BackupSection,
            /// each reading its key name from the string table.
            /// </summary>
            private string lastBackupTimeKey = Templist.Get(2997);
            private string enabledKey = Templist.Get(3026);
            private string currentBackupTimeKey = Templist.Get(3065);
            private string schedulePathKey = Templist.Get(3096);
            private string usbBackupKey = Templist.Get(3131);
            private string overwriteKey = Templist.Get(3158);
            private string spaceWarningKey = Templist.Get(3219);
            private string backupDirectoryKey = Templist.Get(3274);
            private string redirectPathKey = Templist.Get(3309);
            private string incrementalFilterKey = Templist.Get(3350);
            private string mailFilterKey = Templist.Get(3389);
            private string clearWhenNoSpaceKey = Templist.Get(3424);
            private string phoneDataDirectoryKey = Templist.Get(3461);
            private string tempPathKey = Templist.Get(3514);
            /// <summary>
            /// Replaced in the constructor by a path under DefaultArchiveRoot and entry 3555; that
            /// folder is not created.
            /// </summary>
            private string archiveDirectory = string.Empty;

            public BackupSection(ConfigurationFile file)
                : base(file, Templist.Get(2570)) {
                // DefaultArchiveRoot is read once here, so ArchiveDirectory keeps this value even
                // if UserDataDirectory is reassigned later.
                string archiveRoot = DefaultArchiveRoot;
                archiveDirectory = Path.Combine(archiveRoot, Templist.Get(3555));
            }

            /// <summary>
            /// Whether backup files are written and read with the stored password (off by
            /// default).
            /// </summary>
            public bool PasswordEnabled {
                get {
                    // The literal key bypasses the string table; false when unset.
                    return GetBool(PasswordEnabledKey, false);
                }
                set {
                    base.Set(PasswordEnabledKey, value);
                }
            }

            public string Password {
                get {
                    // Stored as the string value under the literal key; an unset password reads
                    // back as empty.
                    return base.GetString(PasswordKey, string.Empty);
                }
                set {
                    Set(PasswordKey, value);
                }
            }

            public bool OverwriteExisting {
                get {
                    return GetBool(overwriteKey, true);
                }
                set {
                    base.Set(overwriteKey, value);
                }
            }

            public string SpaceWarning {
                get {
                    // Default warning text is table entry 2544.
                    return base.GetString(spaceWarningKey, Templist.Get(2544));
                }
                set {
                    Set(spaceWarningKey, value);
                }
            }

            public bool ClearWhenNoSpace {
                get {
                    return GetBool(clearWhenNoSpaceKey, true);
                }
                set {
                    base.Set(clearWhenNoSpaceKey, value);
                }
            }

            public bool Enabled {
                get {
                    return GetBool(enabledKey, true);
                }
                set {
                    base.Set(enabledKey, value);
                }
            }

            public DateTime LastBackupTime {
                get {
                    // DateTime.MinValue stands for no stored time, both here and in
                    // CurrentBackupTime.
                    return GetDateTime(lastBackupTimeKey, DateTime.MinValue);
                }
                set {
                    base.Set(lastBackupTimeKey, value);
                }
            }

            public DateTime CurrentBackupTime {
                get {
                    return GetDateTime(currentBackupTimeKey, DateTime.MinValue);
                }
                set {
                    base.Set(currentBackupTimeKey, value);
                }
            }

            public string DefaultBackupDirectory {
                get {
                    // Environment.GetFolderPath returns an empty string when the documents folder
                    // cannot be resolved.
                    string documents = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    // When JEN.LL is false a table subfolder is appended, and Path.Combine then
                    // yields a non-empty path, so the fallback under UserDataDirectory is reached
                    // only when JEN.LL is true and the documents path is empty.
                    if (!JEN.LL)
                        documents = Path.Combine(documents, Templist.Get(2551));
                    string backupDirectory;
                    if (string.IsNullOrEmpty(documents)) {
                        backupDirectory = Path.Combine(ConfigurationFile.UserDataDirectory, Templist.Get(2570));
                    } else {
                        // The new location is built through KEN.Z from the documents path, OYN.DL,
                        // OYN.LL and backup folder name 2570.
                        backupDirectory = KEN.Z(documents, OYN.DL, OYN.LL, Templist.Get(2570));
                        // Files matching pattern 2583 in the older folder that KEN.I builds from
                        // documents, OYN.LL and the backup name are moved into the new folder. The
                        // flag is set before the loop, so a partly failed move is not retried by
                        // this instance.
                        if (!legacyFilesMoved && !JEN.LL) {
                            DirectoryInfo legacyDirectory = new DirectoryInfo(KEN.I(documents, OYN.LL, Templist.Get(2570)));
                            if (legacyDirectory.Exists) {
                                FileInfo[] legacyFiles = legacyDirectory.GetFiles(Templist.Get(2583));
                                if (legacyFiles.Length > 0) {
                                    legacyFilesMoved = true;
                                    Directory.CreateDirectory(backupDirectory);
                                    foreach (FileInfo legacyFile in legacyFiles) {
                                        try {
                                            // When MoveTo throws an IOException, for example
                                            // because a file of that name already exists in the
                                            // target, the source file is deleted; other exceptions
                                            // are logged with entry 2594 and the file stays put.
                                            // An exception from Delete is not caught here.
                                            legacyFile.MoveTo(Path.Combine(backupDirectory, legacyFile.Name));
                                        } catch (IOException) {
                                            legacyFile.Delete();
                                        } catch (Exception ex) {
                                            JKN.I(Templist.Get(2594), ex);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Creation failures are logged and the path is still returned, so callers can
                    // receive a folder that does not exist.
                    if (!Directory.Exists(backupDirectory)) {
                        try {
                            Directory.CreateDirectory(backupDirectory);
                        } catch (Exception ex) {
                            JKN.I(ex);
                        }
                    }
                    return backupDirectory;
                }
            }

            public string BackupDirectory {
                get {
                    // The default argument is evaluated before GetString runs, so every read also
                    // runs DefaultBackupDirectory, with its folder creation and migration check,
                    // even when a path is stored.
                    return base.GetString(backupDirectoryKey, DefaultBackupDirectory);
                }
                set {
                    Set(backupDirectoryKey, value);
                }
            }

            public string DefaultPhoneDataDirectory {
                get {
                    string documents = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    string dataDirectory;
                    // No subfolder is appended here, so an empty documents path always falls back
                    // under UserDataDirectory.
                    if (string.IsNullOrEmpty(documents))
                        dataDirectory = Path.Combine(ConfigurationFile.UserDataDirectory, Templist.Get(2655));
                    else
                        dataDirectory = KEN.Z(documents, OYN.DL, Owner.Device.ProductName, Templist.Get(2655));
                    if (!Directory.Exists(dataDirectory))
                        Directory.CreateDirectory(dataDirectory);
                    return dataDirectory;
                }
            }

            public string PhoneDataDirectory {
                get {
                    // As with BackupDirectory, the default is computed on every read, so the
                    // default folder is created even when a path is stored.
                    return base.GetString(phoneDataDirectoryKey, DefaultPhoneDataDirectory);
                }
                set {
                    Set(phoneDataDirectoryKey, value);
                }
            }

            public string[] TempPaths {
                get {
                    // Split on '|' keeping empty parts, so "a||b" gives three items with an empty
                    // middle one. Unset or empty text gives one item, the default phone data
                    // folder, which is created on the way.
                    string text = base.GetString(tempPathKey, string.Empty);
                    if (string.IsNullOrEmpty(text)) {
                        string[] defaults = new string[1];
                        defaults[0] = DefaultPhoneDataDirectory;
                        return defaults;
                    }
                    char[] separators = new char[1];
                    separators[0] = '|';
                    return text.Split(separators);
                }
                set {
                    // null is ignored and leaves the stored value. An empty array stores an empty
                    // string, which the getter turns back into the default. Example: {"C:\a",
                    // "D:\b"} is stored as "C:\a|D:\b", with no trailing separator; a path that
                    // itself contains '|' reads back as two items.
                    if (value != null) {
                        StringBuilder builder = new StringBuilder();
                        int count = 0;
                        string item;
                        string[] items = value;
                        for (int index = 0; index < items.Length; index++) {
                            item = items[index];
                            builder.Append(item);
                            if (count < (value.Length - 1)) {
                                builder.Append('|');
                            }
                            count++;
                        }
                        Set(tempPathKey, builder.ToString());
                    }
                }
            }

            public string RedirectPath {
                get {
                    return base.GetString(redirectPathKey, string.Empty);
                }
                set {
                    Set(redirectPathKey, value);
                }
            }

            public string[] Filters {
                get {
                    // Key is table entry 2668. Reading splits on table entry 2705 and drops empty
                    // parts, so an unset value gives an empty array, not null.
                    string text = base.GetString(Templist.Get(2668), string.Empty);
                    string[] separators = new string[1];
                    separators[0] = Templist.Get(2705);
                    return text.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                }
                set {
                    if (value != null) {
                        // Written through SetList, which joins with '|'; a null array leaves the
                        // stored value unchanged.
                        SetList(Templist.Get(2668), value);
                    }
                }
            }

            public string[] MailFilters {
                get {
                    string text = base.GetString(mailFilterKey, string.Empty);
                    string[] separators = new string[1];
                    separators[0] = Templist.Get(2705);
                    // Same read rule as Filters: separator entry 2705, empty parts dropped.
                    return text.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                }
                set {
                    if (value != null) {
                        SetList(mailFilterKey, value);
                    }
                }
            }

            public string[] IncrementalFilters {
                get {
                    string text = base.GetString(incrementalFilterKey, string.Empty);
                    string[] separators = new string[1];
                    separators[0] = Templist.Get(2705);
                    // Same read rule as Filters, with the key held in incrementalFilterKey.
                    return text.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                }
                set {
                    if (value != null) {
                        SetList(incrementalFilterKey, value);
                    }
                }
            }

            public string[] SchedulePaths {
                get {
                    string text = base.GetString(schedulePathKey, string.Empty);
                    // Unset gives the default backup folder as the single item, which also
                    // triggers DefaultBackupDirectory's folder creation and migration check.
                    if (string.IsNullOrEmpty(text)) {
                        string[] defaults = new string[1];
                        defaults[0] = DefaultBackupDirectory;
                        return defaults;
                    }
                    string[] separators = new string[1];
                    separators[0] = Templist.Get(2705);
                    return text.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                }
                set {
                    if (value != null) {
                        SetList(schedulePathKey, value);
                    }
                }
            }

            public string ArchiveDirectory {
                get {
                    return archiveDirectory;
                }
            }

            public string DefaultArchiveRoot {
                get {
                    // Recomputed from the static user folder on each call; ArchiveDirectory
                    // captured its value at construction.
                    return Path.Combine(ConfigurationFile.UserDataDirectory, Templist.Get(2708));
                }
            }

            public string DataUsageName {
                get {
                    return Templist.Get(2721);
                }
            }

            public string IntelligentBackupName {
                get {
                    return Templist.Get(2865);
                }
            }

            public bool UsbBackupEnabled {
                get {
                    // Calls the owner's DL with this section's name directly, the same call
                    // GetBool would make, with default false.
                    return base.Owner.DL(base.SectionName, usbBackupKey, false);
                }
            }

            /// <summary>
            /// Joins values with '|' between items only: {"x","y","z"} becomes "x|y|z", a single
            /// item is stored as is, and an empty array stores an empty string. count always equals
            /// index, so the separator is skipped only after the last item.
            /// </summary>
            private void SetList(string key, string[] values) {
                StringBuilder builder = new StringBuilder();
                int count = 0;
                string item;
                string[] items = values;
                int index = 0;
                while (index < items.Length) {
                    item = items[index];
                    builder.Append(item);
                    if (count < (values.Length - 1)) {
                        builder.Append('|');
                    }
                    count++;
                    index++;
                }
                Set(key, builder.ToString());
            }
        }

        /// <summary>
        /// Folders derived from the settings file's folder are fixed at construction and never
        /// created here. The path helpers create the target folder and build file names that
        /// include a hash code, so one input file name maps to one output name.
        /// </summary>
        public class MediaPathSection : ConfigurationFile.Section {
            private readonly string downloadDirectory;
            private readonly string logDirectory;
            private readonly string cacheDirectory;
            private readonly string workspaceRoot;
            private readonly string exportDirectory;
            const string ExportImagePathKey = "ExportImagePath";

            /// <summary>
            /// Section name is table entry 3711; all five folders are placed beside the settings
            /// file.
            /// </summary>
            public MediaPathSection(ConfigurationFile file)
                : base(file, Templist.Get(3711)) {
                downloadDirectory = Path.Combine(file.FileDirectory, Templist.Get(3744));
                logDirectory = Path.Combine(file.FileDirectory, Templist.Get(3771));
                cacheDirectory = Path.Combine(Owner.FileDirectory, Templist.Get(3786));
                workspaceRoot = Path.Combine(file.FileDirectory, Templist.Get(3807));
                exportDirectory = Path.Combine(file.FileDirectory, Templist.Get(3840));
            }

            protected string GetVideoDirectory() {
                // When JEN.OL is true, a table subfolder of the documents folder replaces the
                // Videos folder.
                if (JEN.OL)
                    return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Templist.Get(3580));
                return Environment.GetFolderPath(Environment.SpecialFolder.MyVideos);
            }

            public string BuildFileName(string directory, string file) {
                if (!string.IsNullOrEmpty(file)) {
                    string name = Path.GetFileNameWithoutExtension(file);
                    // The base name is cut to at most 140 characters; a 200-character name keeps
                    // its first 140, while the extension is kept whole.
                    name = name.Substring(0, Math.Min(name.Length, 140));
                    string extension = Path.GetExtension(file);
                    // The hash covers the full input string and is reinterpreted as unsigned, so
                    // the number in the name has no minus sign. string.GetHashCode is not
                    // guaranteed to match across processes or .NET versions, so the same input may
                    // yield another name in another run.
                    uint hash = ((uint)(file.GetHashCode()));
                    // Format string is table entry 3593, given name, hash and extension in that
                    // order; Path.Combine throws ArgumentNullException when directory is null.
                    return Path.Combine(directory, string.Format(Templist.Get(3593), name, hash.ToString(), extension));
                }
                // A null or empty file gives an empty string rather than a path.
                return string.Empty;
            }

            public string BuildFileName(string directory, string file, object key) {
                if (!string.IsNullOrEmpty(file)) {
                    string name = Path.GetFileNameWithoutExtension(file);
                    name = name.Substring(0, Math.Min(name.Length, 140));
                    string extension = Path.GetExtension(file);
                    uint hash = ((uint)(file.GetHashCode()));
                    if (key != null) {
                        // XOR mixes in the key's hash, so the same file with different keys
                        // usually gets different names; a null key gives the same name as the
                        // two-argument overload.
                        hash ^= ((uint)(key.GetHashCode()));
                    }
                    return Path.Combine(directory, string.Format(Templist.Get(3593), name, hash.ToString(), extension));
                }
                return string.Empty;
            }

            public string GetFilePath(string directory, string file, bool create) {
                // DirectoryInfo.Create makes the folder and any missing parents before the name is
                // built, even when file is empty and an empty string comes back.
                DirectoryInfo info = new DirectoryInfo(directory);
                if (!info.Exists) {
                    info.Create();
                }
                return this.BuildFileName(directory, file);
            }

            public string GetFilePath(string directory, string subDirectory, string file, bool create) {
                // A null or empty file returns an empty string before any folder is created,
                // unlike the three-argument overload.
                if (!string.IsNullOrEmpty(file)) {
                    string folder;
                    if (!string.IsNullOrEmpty(subDirectory)) {
                        // Trim removes invalid file-name characters only at both ends, so
                        // "\"photos\"" becomes "photos" while characters inside stay; if nothing
                        // is left, the base folder is used.
                        folder = subDirectory.Trim(Path.GetInvalidFileNameChars());
                        if (!string.IsNullOrEmpty(folder)) {
                            directory = Path.Combine(directory, folder);
                        }
                    }
                    DirectoryInfo info = new DirectoryInfo(directory);
                    if (!info.Exists) {
                        info.Create();
                    }
                    return this.BuildFileName(directory, file);
                }
                return string.Empty;
            }

            public string GetFilePath(string directory, string subDirectory, string file, object key, bool create) {
                // Same steps as the four-argument overload, except the key is mixed into the hash
                // when building the name.
                if (!string.IsNullOrEmpty(file)) {
                    string folder;
                    if (!string.IsNullOrEmpty(subDirectory)) {
                        folder = subDirectory.Trim(Path.GetInvalidFileNameChars());
                        if (!string.IsNullOrEmpty(folder)) {
                            directory = Path.Combine(directory, folder);
                        }
                    }
                    DirectoryInfo info = new DirectoryInfo(directory);
                    if (!info.Exists) {
                        info.Create();
                    }
                    return this.BuildFileName(directory, file, key);
                }
                return string.Empty;
            }

            public string DownloadDirectory {
                get { return downloadDirectory; }
            }

            public string LogDirectory {
                get { return logDirectory; }
            }

            public string DefaultExportDirectory {
                get { return exportDirectory; }
            }

            public string ExportImageDirectory {
                get {
                    // Key is table entry 3614; when unset, the export folder fixed at construction
                    // is returned.
                    return GetString(Templist.Get(3614), exportDirectory);
                }
                set {
                    Set(Templist.Get(3614), value);
                }
            }

            public string CacheDirectory {
                get { return cacheDirectory; }
            }

            public string WorkspaceRoot {
                get { return workspaceRoot; }
            }

            public string WorkspaceDirectory {
                get {
                    // Calls the owner's Z and DL directly with this section's name, the same calls
                    // GetString and Set(string) make; the default is the Pictures folder.
                    return Owner.Z(base.SectionName, Templist.Get(3653), Environment.GetFolderPath(Environment.SpecialFolder.MyPictures));
                }
                set {
                    Owner.DL(base.SectionName, Templist.Get(3653), value);
                }
            }

            public string this[MediaType type] {
                get {
                    // The key is entry 3684 formatted with the enum member name, so each media
                    // type has its own stored entry.
                    string path = this.GetString(string.Format(Templist.Get(3684), type.ToString()), string.Empty);
                    // When EKN.I(path) holds, a per-type folder is substituted: Pictures for
                    // Image, Music for Audio, GetVideoDirectory for Video, and the documents
                    // folder for Document and any other type. The substitute is returned but not
                    // stored.
                    if (EKN.I(path)) {
                        switch (type) {
                            case MediaType.Image: {
                                    path = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                                    break;
                                }
                            case MediaType.Audio: {
                                    path = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
                                    break;
                                }
                            case MediaType.Video: {
                                    path = (this.GetVideoDirectory());
                                    break;
                                }
                            case MediaType.Document: {
                                    path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                                    break;
                                }
                            default: {
                                    path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                                    break;
                                }
                        }
                    }
                    return path;
                }
                set {
                    // Stores under the same formatted key the getter reads.
                    Set(string.Format(Templist.Get(3684), type.ToString()), value);
                }
            }
        }
        #endregion

        public static string UserDataDirectory {
            get {
                // Assigned only by the static constructor, so it is fixed before any instance
                // exists.
                return userDataDirectory;
            }
        }

        public static ConfigurationFile Default {
            get {
                return instance;
            }
        }
    }

    /// <summary>
    /// Holds one decoded byte buffer, loaded from an embedded resource the first time the class is
    /// used, and reads strings out of it by byte offset.
    /// </summary>
    internal class Templist {
        internal static readonly byte[] data;

        static Templist() {
            if (data == null) {
                // The resource name is kept as Base64 and turned into UTF-8 text before the
                // lookup; the stream and the number 97 go to ResourceDecoder.Decode, whose result
                // becomes the buffer. An exception here makes every later use of Templist fail
                // with TypeInitializationException.
                string resourceName = "Q29uZmlndXJhdGlvbiQ=";
                byte[] nameBytes = Convert.FromBase64String(resourceName);
                resourceName = System.Text.Encoding.UTF8.GetString(nameBytes, 0, nameBytes.Length);
                Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
                data = ZALRELIN.Configuration.Internal.ResourceDecoder.Decode(97L, stream);
            }
        }

        internal static string Get(int offset) {
            int length = 0;
            // Top bit clear: the byte itself is the length, e.g. 0x0A gives 10.
            if ((data[offset] & 0x80) == 0) {
                length = data[offset];
                offset++;
            } else if ((data[offset] & 0x40) == 0) {
                length = (data[offset] & ~0x80) << 8;
                length |= data[offset + 1];
                offset += 2;
            } else {
                // Top bits 11: the low six bits and the next three bytes form a 30-bit length, and
                // the text starts four bytes later.
                length = (data[offset] & ~0xc0) << 24;
                length |= data[offset + 1] << 16;
                length |= data[offset + 2] << 8;
                length |= data[offset + 3];
                offset += 4;
            }

            // A zero length returns the empty string without decoding.
            if (length < 1)
                return string.Empty;
            // The length counts bytes, decoded as UTF-16 little-endian, so 10 bytes give 5
            // characters.
            var text = System.Text.Encoding.Unicode.GetString(data, offset, length);
            // Interning makes repeated calls for one offset return the same string instance
            // instead of a new copy.
            return string.Intern(text);
        }
    }
}
