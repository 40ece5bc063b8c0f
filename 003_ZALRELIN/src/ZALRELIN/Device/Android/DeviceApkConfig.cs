/*
 * Defines the XML-serializable records for one APK configuration entry: a package name, an
 * optional version string and a list of device data paths, each path tagged with a storage kind.
 */
using A;
using System;
using System.Xml.Serialization;
using StorageKind = A.QNP;

namespace ZALRELIN.Device.Android
{
    /// <summary>
    /// Apk的相关配置
    /// </summary>
    public class ApkConfig
    {
        string apkPackName;
        string version;
        System.Collections.Generic.List<ApkDataPath> appDataPathList;

        /// <summary>
        /// Apk的相关配置
        /// </summary>
        public ApkConfig()
        {
            // The path list starts empty, so a new entry can be filled without a null check; the
            // serializer can still replace it through the setter.
            appDataPathList = new System.Collections.Generic.List<ApkDataPath>();
        }

        /// <summary>
        /// Apk的相关配置
        /// </summary>
        /// <param name="packageName">Apk包名.</param>
        /// <param name="version">Apk版本号.</param>
        public ApkConfig(string packageName, string version)
            : this()
        {
            apkPackName = packageName;
            this.version = version;
        }

        /// <summary>
        /// Apk包名
        /// </summary>
        [XmlElement("ApkPackName")]
        public string ApkPackName
        {
            get { return apkPackName; }
            set { apkPackName = value; }
        }

        /// <summary>
        /// Apk的版本
        /// </summary>
        [XmlElement("Version")]
        public string Version
        {
            // An empty or missing Version makes the entry a fallback in ApkDataLoadConfigFile's
            // version lookup; otherwise that lookup parses it as a System.Version pattern.
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// Apk数据文件路径.
        /// </summary>
        [XmlArrayItem("Path")]
        [XmlArray("Paths")]
        public System.Collections.Generic.List<ApkDataPath> AppDataPathList
        {
            // Serialized as a Paths element holding one Path element per item, each with
            // DevicePath and Kind children.
            get { return appDataPathList; }
            set { appDataPathList = value; }
        }
    }

    /// <summary>
    /// 应用程序数据路径
    /// </summary>
    public class ApkDataPath
    {
        string path;
        StorageKind storeKind;

        /// <summary>
        /// 应用程序数据路径
        /// </summary>
        public ApkDataPath() { }

        /// <summary>
        /// 应用程序数据路径
        /// </summary>
        public ApkDataPath(string path, StorageKind kind)
        {
            this.path = path;
            this.storeKind = kind;
        }

        /// <summary>
        /// 手机端路径.
        /// </summary>
        [XmlElement("DevicePath")]
        public string Path
        {
            get { return path; }
            set { path = value; }
        }

        /// <summary>
        /// 路径类型
        /// </summary>
        /// <remarks>由于Wp手机存储器存储路径全局不同，所以添加段字段来区分路径类型.</remarks>
        [XmlElement("Kind")]
        public StorageKind Kind
        {
            get { return storeKind; }
            set { storeKind = value; }
        }
    }
}
