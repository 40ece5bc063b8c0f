/*
 * Loads the APK configuration list once per process and answers lookups against it by package name
 * and version. Load first makes sure the local XML file is present and current. It downloads the
 * online copy when the local file is missing, or when
 * ConfigFileSynchronize.IsOnlineConfigFileNotZero accepts the server's version against the local
 * one. It then deserializes the local file into the shared textVersion field. Both FindApkConfig
 * overloads and ConfigVersion read that field, so they see the empty list created with the
 * instance until a file has been deserialized into it. Callers reach the single instance through
 * Instance().
 */
using A;
using System;
using System.Xml.Serialization;
using System.IO;
using ZALRELIN.Device.Android;
using System.Diagnostics;
using Utility;
using System.Collections.Generic;
using AndroidDevice;

namespace AndroidDevice
{
    /// <summary>
    /// Apk数据的载入配置
    /// </summary>
    public class ApkDataLoadConfigFile
    {
        /// <summary>
        /// XML shape of the configuration file: a Version element and an ApkList array whose items
        /// are Apk elements. The root element name is not set by an attribute here; it is given to
        /// XmlSerializer at run time.
        /// </summary>
        public class TextVersion
        {
            string xmlVersion;
            List<ApkConfig> apkList;

            public TextVersion()
            {
                apkList = new List<ApkConfig>();
            }
            /// <summary>
            /// Replaces the list made by the parameterless constructor with the caller's list, so a
            /// null argument leaves ApkList null.
            /// </summary>
            public TextVersion(List<ApkConfig> apkList)
                : this()
            {
                this.apkList = apkList;
            }

            [XmlElement("Version")]
            public string Version
            {
                get
                {
                    return xmlVersion;
                }
                set
                {
                    xmlVersion = value;
                }
            }
            /// <summary>
            /// XmlArray with no name keeps the property name, so the file holds an ApkList element
            /// wrapping one Apk element per entry.
            /// </summary>
            [XmlArrayItem("Apk")]
            [XmlArray]
            public List<ApkConfig> ApkList
            {
                get
                {
                    return apkList;
                }
                set
                {
                    apkList = value;
                }
            }
        }

        /// <summary>
        /// Created on the first Instance() call and returned by every later one.
        /// </summary>
        static ApkDataLoadConfigFile instance;
        /// <summary>
        /// Starts as an empty TextVersion so lookups made before Load find nothing instead of
        /// hitting a null list.
        /// </summary>
        ApkDataLoadConfigFile.TextVersion textVersion = new TextVersion();
        /// <summary>
        /// Set only after a successful deserialize in Load. While it is false, each Load call
        /// repeats the update check, the possible download and the read.
        /// </summary>
        private bool IsAssembled = false;
        private ApkDataLoadConfigFile() { }
        public static ApkDataLoadConfigFile Instance()
        {
            if(instance == null)
            {
                instance = new ApkDataLoadConfigFile();
            }
            return instance;
        }


        /// <summary>
        /// 装载Apk载入配置文件
        /// </summary>
        public bool Load()
        {
            // Once loaded, later calls return true without touching the disk or the network.
            if (!IsAssembled)
            {
                if (AssembleFilesInFolder())
                {
                    // The root element name comes from a resource string and must match the one
                    // used in AssembleFilesInFolder, or Deserialize rejects the file.
                    XmlSerializer ser = new XmlSerializer(typeof(TextVersion), new XmlRootAttribute(PhoneMultimediaManager.Properties.Resources.XmlApkConfigFileRootPath));

                    try
                    {
                        string filename = AndroidClientHelperConfigFile.Instance().ApkConfigFile;
                        // The true argument lets StreamReader detect the encoding from a byte
                        // order mark.
                        using (StreamReader reader = new StreamReader(filename, true))
                        {
                            // Replaces whatever AssembleFilesInFolder read, so the list reflects
                            // the file after any download.
                            textVersion = ser.Deserialize(reader) as TextVersion;
                        }
                        IsAssembled = true;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                        IsAssembled = false;
                    }
                }
            }
            return IsAssembled;
        }

        /// <summary>
        /// 按包名查找Apk配置
        /// </summary>
        /// <param name="packageName">Apk包名.</param>
        /// <param name="index">找到的配置在列表中的位置.</param>
        public ApkConfig FindApkConfig(string packageName, out int index)
        {
            // Returns the first entry whose package name equals packageName, ignoring case. When
            // nothing matches it returns null with index 0, so callers must test the result rather
            // than the index.
            ApkConfig result = null;
            index = 0;
            ApkConfig config = null;
            for (int i = 0; i < textVersion.ApkList.Count; i++)
            {
                config = textVersion.ApkList[i];
                if (string.Equals(config.ApkPackName, packageName, StringComparison.InvariantCultureIgnoreCase))
                {
                    result = config;
                    index = i;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 按包名和版本号查找最匹配的Apk配置
        /// </summary>
        /// <param name="packageName">Apk包名.</param>
        /// <param name="version">Apk版本号.</param>
        public ApkConfig FindApkConfig(string packageName, string version)
        {
            ApkConfig result = null;
            foreach (ApkConfig config in textVersion.ApkList)
            {
                if (!string.Equals(config.ApkPackName, packageName, StringComparison.InvariantCultureIgnoreCase))
                {
                    continue;
                }
                if (string.IsNullOrEmpty(config.Version))
                {
                    result = result ?? config;
                    continue;
                }
                System.Version configVersion;
                System.Version apkVersion;
                // Both strings are parsed for each entry. System.Version needs two to four numeric
                // parts, so a one-part string throws ArgumentException and non-numeric text throws
                // FormatException. A null version throws ArgumentNullException, which is caught as
                // an ArgumentException.
                try
                {
                    configVersion = new System.Version(config.Version);
                    apkVersion = new System.Version(version);
                }
                catch (FormatException ex)
                {
                    Trace.WriteLine(string.Format(PhoneMultimediaManager.Properties.Resources.ApkVersionParseErrorFormat, ex, packageName, version));
                    // When parsing fails, the entry is accepted only on an exact, case-sensitive
                    // string match, and that match ends the search.
                    if (string.Equals(config.Version, version))
                    {
                        result = config;
                        break;
                    }
                    continue;
                }
                catch (ArgumentException ex)
                {
                    Trace.WriteLine(string.Format(PhoneMultimediaManager.Properties.Resources.ApkVersionParseErrorFormat, ex, packageName, version));
                    if (string.Equals(config.Version, version))
                    {
                        result = config;
                        break;
                    }
                    continue;
                }
                //版本号完全相同.
                if (configVersion == apkVersion)
                {
                    result = config;
                    break;
                }
                if (IsVersionMatch(configVersion, apkVersion))
                {
                    if (result == null)
                    {
                        result = config;
                        continue;
                    }
                    if (!string.IsNullOrEmpty(result.Version))
                    {
                        if (!IsVersionMatch(configVersion, new System.Version(result.Version)))
                        {
                            result = config;
                        }
                    }
                    else
                    {
                        result = config;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 判断版本号是否符合配置中的版本号（未指定的部分视为任意值）
        /// </summary>
        private bool IsVersionMatch(System.Version pattern, System.Version target)
        {
            if (pattern.Major == target.Major)
            {
                if (pattern.Minor == target.Minor)
                {
                    if (pattern.Build == target.Build)
                    {
                        if (pattern.Revision == target.Revision)
                        {
                            return true;
                        }
                        if (pattern.Revision == -1)
                        {
                            return true;
                        }
                    }
                    else if (pattern.Build == -1 && pattern.Revision == -1)
                    {
                        return true;
                    }
                }
                else if (pattern.Minor == -1)
                {
                    if (pattern.Build == -1 && pattern.Revision == -1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 配置文件的版本号
        /// </summary>
        public string ConfigVersion
        {
            get
            {
                // Null until a file has been deserialized, since the initial TextVersion sets no
                // version.
                return textVersion.Version;
            }
        }

        #region private functions
        /// <summary>
        /// 拼装程序所需要的所有配置文件
        /// </summary>
        private bool AssembleFilesInFolder()
        {
            // The existing local file is read only to learn its version; a download that follows
            // overwrites the file, and Load reads it again afterwards.
            XmlSerializer ser = new XmlSerializer(typeof(TextVersion), new XmlRootAttribute(PhoneMultimediaManager.Properties.Resources.XmlApkConfigFileRootPath));

            if (File.Exists(AndroidClientHelperConfigFile.Instance().ApkConfigFile))
            {
                using (StreamReader reader = new StreamReader(AndroidClientHelperConfigFile.Instance().ApkConfigFile, true))
                {
                    textVersion = ser.Deserialize(reader) as TextVersion;
                }
                string curVserionCode = textVersion.Version;
                // A null or empty reply skips the update and keeps the local file.
                string onlineVersionCode = UYN.DownloadString(AndroidClientHelperConfigFile.Instance().ApkOnlineVersionUrl, 10000);//获取服务器上的版本号.
                if (!string.IsNullOrEmpty(onlineVersionCode))
                {
                    // Both strings must parse as System.Version. No exception is caught in this
                    // method, so a parse failure propagates out of Load, which calls it outside
                    // its try block.
                    System.Version curVersion = new Version(curVserionCode);
                    System.Version onlineVersion = new Version(onlineVersionCode);
                    if (ConfigFileSynchronize.IsOnlineConfigFileNotZero(onlineVersion, curVersion))//如果服务器的版本不是最低版本.
                    {
                        Trace.WriteLine(string.Format(PhoneMultimediaManager.Properties.Resources.OnlineConfigFileVersionFormat, onlineVersionCode));
                        // Returns the download result, so a failed update makes Load return false
                        // even though a local file exists.
                        return UpdateApkConfigFileOnNeeded(AndroidClientHelperConfigFile.Instance().ApkConfigFile);
                    }
                }
                return true;
            }
            // With no local file, the online copy has to be fetched before anything can be loaded.
            return UpdateApkConfigFileOnNeeded(AndroidClientHelperConfigFile.Instance().ApkConfigFile);
        }

        private bool UpdateApkConfigFileOnNeeded(string localfile)
        {
            bool downloadResult = false;
            string onlinefile = AndroidClientHelperConfigFile.Instance().ApkOnlineConfigFile;
            try
            {
                // The download and write are handed to SaveFileOperator with the
                // RecoveryConfigFile type; any exception it throws counts as a failed update.
                SaveFileOperator optor = new SaveFileOperator(localfile, onlinefile, string.Empty, FileType.RecoveryConfigFile, null);
                downloadResult = optor.Save(true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                downloadResult = false;
            }
            return downloadResult;
        }
        #endregion
    }
}
