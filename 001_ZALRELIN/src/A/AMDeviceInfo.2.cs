/*
 * Gathers descriptive details for one AMDevice, filled lazily from its pair record. ReadConfig
 * reads a set of values through an FRX plus a few single keys, and Load guards it so it runs once
 * unless forced or still incomplete. Most property getters call Load first, so the first read does
 * the work and later reads return cached fields; the two color getters never load. Some flags are
 * read from the pair record on every access, while SystemVersion and WiFiPairingPreference cache
 * their own results. GetImagePaths turns the image name, colors and a fallback path into an
 * ordered list of candidate image files.
 */
#pragma warning disable 414

using System;
using System.Collections.Generic;
using System.Drawing;

namespace A
{
    public class AMDeviceInfo
    {
        private AMDevice device;
        private bool loaded;
        private bool wifiPairing;
        private bool wifiPairingRead;
        private Version productVersion;
        private string productType;
        private string productName;
        private string deviceName;
        private string deviceClass;
        private string marketingName;
        private string deviceColor;
        private string modelName;
        private string imageName;
        private string hardwareModel;
        private string colorText;
        private Version systemVersion;
        private Color productColor;
        private Color housingColor;
        private object syncRoot;

        public AMDeviceInfo(AMDevice device)
        {
            // Version() is 0.0, the value that ProductVersion treats as not yet loaded.
            this.productVersion = new Version();
            this.syncRoot = new object();

            this.device = device;
            // productType starts as the UDID and is replaced only when a non-empty ProductType is
            // read.
            this.productType = device.Udid;
        }

        public bool Load()
        {
            return this.Load(false);
        }
        /// <summary>
        /// Passing judge as true forces a reread even after a successful load. The check repeated
        /// inside the lock stops a second thread from reading again once the first has finished,
        /// and an unrecognized device reads nothing and returns the current loaded value.
        /// </summary>
        public bool Load(bool judge)
        {
            if (!this.loaded || judge)
            {
                if (this.device.IsRecognized)
                {
                    lock (this.syncRoot)
                    {
                        if (this.loaded && !judge)
                        {
                            return this.loaded;
                        }

                        this.ReadConfig();
                    }
                }
            }

            return this.loaded;
        }

        private void ReadConfig()
        {
            // Declared outside the try, so anything read before an exception is still used below;
            // exceptions from the pair record are logged and swallowed.
            FRX file = null;
            object color = null;

            try
            {
                using (POL pair = this.device.ReadOnlyPairRecord)
                {
                    file = pair.agi(string.Empty);
                    color = pair.agk(string.Empty, "ColorAABBGGRR");
                    // housingColor comes from this pair value, while productColor below comes from
                    // the file's text for the same key, so the two can differ.
                    this.housingColor = this.ParseColor(color);

                    object value = pair.agk("com.apple.xcode.developerdomain", "WiFiPairingPreference");
                    // Only a bool marks the preference as read; any other value leaves
                    // WiFiPairingPreference to query it again.
                    if (value is bool)
                    {
                        this.wifiPairing = (bool)value;
                        this.wifiPairingRead = true;
                    }
                }
            }
            catch (Exception e)
            {
                JKN.I("读取关键配置文件异常。", e);
            }

            // With no file, every field keeps its previous value and loaded is unchanged, so the
            // next property read calls ReadConfig again.
            if (file != null)
            {
                string text = null;

                text = file.OL("ProductType", string.Empty);
                if (!string.IsNullOrEmpty(text))
                {
                    this.productType = text;
                }

                text = file.OL("ProductVersion", string.Empty);
                if (!string.IsNullOrEmpty(text))
                {
                    try
                    {
                        // A string that Version cannot parse, such as the single component "8", is
                        // logged and the previous version kept; with the initial 0.0, loaded then
                        // stays false.
                        this.productVersion = new Version(text);
                    }
                    catch (Exception e)
                    {
                        JKN.I(string.Format("设备iOS版本：{0}。", e.ToString()), MKN.Error);
                    }
                }

                // Missing keys become empty strings through the default argument, overwriting
                // earlier values.
                this.productName = file.OL("ProductName", string.Empty);
                this.deviceName = file.OL("DeviceName", string.Empty);
                this.deviceClass = file.OL("DeviceClass", string.Empty);
                this.marketingName = file.OL("MarketingName", string.Empty);
                this.deviceColor = file.OL("DeviceColor", string.Empty);

                this.colorText = file.OL("ColorAABBGGRR", string.Empty);
                this.productColor = this.ParseColor(this.colorText);
                this.hardwareModel = file.OL("HardwareModel", string.Empty);

                // IQL.I supplies the model name and, through its out parameter, the imageName that
                // GetImagePaths uses.
                this.modelName = IQL.I((GJN)null, this.productName, out this.imageName);

                // Counts as loaded only when the name and model are non-empty and the major
                // version is non-zero; a partial read leaves loaded false, so later property reads
                // retry.
                this.loaded = !string.IsNullOrEmpty(this.productName)
                       && !string.IsNullOrEmpty(this.modelName)
                       && this.productVersion != null
                       && this.productVersion.Major != 0;

                if (this.device.Context != null)
                {
                    // Set from the major version even when loaded is false: 6.1.3 gives false and
                    // 7.0 gives true.
                    this.device.Context.LL = this.productVersion.Major >= 7;
                }
            }
        }

        /// <summary>
        /// 颜色解析方法（内置颜色类型）
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private Color ParseColor(object value)
        {
            Color color = Color.Empty;

            // Convert.ToString turns null into an empty string, so a missing value, like the
            // literal key name, ends as Color.Empty.
            string format = Convert.ToString(value);
            if (!string.IsNullOrEmpty(format))
            {
                if (!string.Equals(format, "ColorAABBGGRR"))
                {
                    try
                    {
                        // Black and White return directly, and the renamed cases go to FromHtml
                        // under their new text, so "Gray" gets the result for "Gold". Other text
                        // is passed as given, for example "#112233" gives that RGB color; anything
                        // rejected is logged and leaves Color.Empty.
                        switch (format)
                        {
                            case "Black":
                                return Color.Black;
                            case "White":
                                return Color.White;
                            case "Gray":
                                format = "Gold";
                                break;
                            case "Rose":
                                format = "Rosy";
                                break;
                            case "RoseGold":
                                format = "Rose Gold";
                                break;
                        }

                        color = ColorTranslator.FromHtml(format);
                    }
                    catch (Exception e)
                    {
                        JKN.Z(string.Format("设备颜色解析异常。", format), e);
                    }
                }
            }

            return color;
        }

        #region FUNC

        /// <summary>
        /// 根据设备图片、产品类型、产品颜色匹配
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public string[] GetImagePaths(string path)
        {
            // Candidates are returned best first; the list is empty when neither imageName nor
            // path is set.
            List<string> paths = new List<string>();

            if (!string.IsNullOrEmpty(this.imageName))
            {
                // 虚拟化加载路径
                Uri uri_0 = new Uri(OZW.Z.Z.EL);

                // When imageName is known, the argument path is replaced by the host of the
                // configured URI followed by imageName with every '#' removed, and that plain path
                // becomes the first entry.
                path = string.Format("{0}{1}", uri_0.Host, this.imageName.Replace("#", string.Empty));

                paths.Add(path);
            }

            if (!string.IsNullOrEmpty(path))
            {
                // dir is path with the trailing part returned by NKN.I cut off, so that part must
                // be a suffix of path.
                string ext = NKN.I(path);
                string dir = path.Substring(0, path.Length - ext.Length);

                // 合成文件
                if (!string.IsNullOrEmpty(this.imageName))
                {
                    // When imageName is set, its '#'-free form replaces ext for the rest of the
                    // method.
                    ext = this.imageName.Replace("#", string.Empty);
                }

                if (ext.Contains("@"))
                {
                    // Removes the first '#' only when the name contains '@'; IndexOf returns -1 if
                    // there is none, and ext is then left as is.
                    int index = ext.IndexOf('#');
                    if (index >= 0)
                    {
                        ext = ext.Remove(index, 1);
                    }

                    // Only a name containing '@' rebuilds path from dir and ext.
                    path = NKN.Z(dir, ext);
                }

                string ext2 = NKN.QL(path);
                // ToHtml gives "" for Color.Empty, a name for named colors and #RRGGBB otherwise;
                // for example, an unnamed housing color with RGB 0x112233 gives clr "112233".
                string img = ColorTranslator.ToHtml(this.housingColor);
                string clr = img.TrimStart('#').ToLower();

                if (string.Equals(clr, "ColorAABBGGRR", StringComparison.InvariantCultureIgnoreCase))
                {
                    clr = string.Empty;
                }

                if (string.IsNullOrEmpty(clr))
                {
                    // When the housing color is empty, this falls back to the raw file text, with
                    // '#' stripped but case kept.
                    if (!string.IsNullOrEmpty(this.colorText))
                    {
                        if (!string.Equals(this.colorText, "ColorAABBGGRR", StringComparison.InvariantCultureIgnoreCase))
                        {
                            clr = this.colorText.TrimStart('#');
                        }
                    }
                }

                if (!string.IsNullOrEmpty(clr))
                {
                    // The colored candidate dir/NKN.Z(ext)[clr]-ext2 goes ahead of the plain path;
                    // it is skipped only when path already ends with clr plus ext2 and no
                    // imageName is set.
                    if (!path.EndsWith(string.Format("{0}{1}", clr, ext2)) || !string.IsNullOrEmpty(this.imageName)) // 纠正与后缀重复的问题
                    {
                        paths.Insert(0, string.Format("{0}/{1}[{2}]-{3}",
                            dir, NKN.Z(ext),
                            clr,
                            ext2));
                    }
                }
            }

            return paths.ToArray();
        }

        #endregion


        #region PROPERTY

        public string DeviceColor
        {
            get
            {
                // Load returns at once after a successful load but rereads on every access while
                // the load is incomplete.
                this.Load();
                return this.deviceColor;
            }
        }

        public string ProductName
        {
            get
            {
                bool result = this.Load();
                return this.productName;
            }
        }

        public string DeviceName
        {
            get
            {
                bool result = this.Load();
                return this.deviceName;
            }
        }

        public string Udid
        {
            get { return this.device.Udid; }
        }

        public string DeviceClass
        {
            get
            {
                // Loads only while the field is empty, so a value from an earlier read is returned
                // without touching the device.
                if (string.IsNullOrEmpty(this.deviceClass))
                {
                    bool result = this.Load();
                }

                return this.deviceClass;
            }
        }

        public string HardwareModel
        {
            get
            {
                bool result = this.Load();
                return this.hardwareModel;
            }
        }

        public string MarketingName
        {
            get
            {
                if (string.IsNullOrEmpty(this.marketingName))
                {
                    bool result = this.Load();
                }

                return this.marketingName;
            }
        }

        public string DisplayName
        {
            get
            {
                bool result = this.Load();

                // Falls back from the marketing name, to "iPhone " followed by the model name, to
                // the product name.
                if (!string.IsNullOrEmpty(this.marketingName))
                {
                    return this.marketingName;
                }

                if (!string.IsNullOrEmpty(this.modelName))
                {
                    return string.Format("iPhone {0}", this.modelName);
                }

                return this.productName;
            }
        }

        /// <summary>
        /// 属性：色彩
        /// </summary>
        public Color ProductColor
        {
            // Does not call Load; it reads Color.Empty until another property or Load has run
            // ReadConfig.
            get { return this.productColor; }
        }

        /// <summary>
        /// 属性：色彩
        /// </summary>
        public Color HousingColor
        {
            get { return this.housingColor; }
        }

        public string ModelName
        {
            get
            {
                bool result = this.Load();
                return this.modelName;
            }
        }

        public Version ProductVersion
        {
            get
            {
                // Loads only while the version is still 0.0, the constructor's default.
                if (this.productVersion.Major == 0 && this.productVersion.Minor == 0)
                {
                    bool result = this.Load();
                }

                return this.productVersion;
            }
        }

        public bool HasOtaBinary
        {
            get
            {
                object value;

                using (POL pair = this.device.PairRecord)
                {
                    // Needs a non-null record with Z set and a non-null value, which goes through
                    // Convert.ToBoolean, so a bool or a "True"/"False" string is accepted.
                    if (pair != null && pair.Z && (value = pair.agk("com.apple.fairplayd.testing", "HasOTABinary")) != null)
                    {
                        return Convert.ToBoolean(value);
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// OS大于等于8
        /// </summary>
        public bool IsIOS8OrLater
        {
            // 8.0 and later give true and 7.1.2 gives false; reading this may trigger Load through
            // ProductVersion.
            get { return this.ProductVersion >= new Version(8, 0); }
        }

        /// <summary>
        /// OS大于等于8.4.1
        /// </summary>
        public bool IsIOS841OrLater
        {
            // "8.4" parses with an undefined build, which compares below 1, so 8.4 gives false and
            // 8.4.1 gives true.
            get { return this.ProductVersion >= new Version(8, 4, 1); }
        }

        public bool AirPlaySchmetterling
        {
            get
            {
                bool result = false;

                using (POL pair = this.device.PairRecord)
                {
                    if (pair != null && pair.Z)
                    {
                        object value = pair.agk("com.apple.airplay", "Schmetterling");

                        // Only a bool counts; any other value leaves the result false.
                        if (value is bool)
                        {
                            result = (bool)value;
                        }
                    }
                }

                return result;
            }
        }

        public bool TapToUnlockEnabled
        {
            get
            {
                bool result = false;

                try
                {
                    using (POL pair = this.device.PairRecord)
                    {
                        // Unlike the other flags, this does not check Z; any exception is logged
                        // and the result is false.
                        if (pair != null)
                        {
                            object value = pair.agk(string.Empty, "TapToUnlockEnabled");

                            if (value is bool)
                            {
                                result = (bool)value;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    JKN.I("锁屏设置TapToUnlockEnabled异常。", e);
                }

                return result;
            }
        }

        /// <summary>
        /// 判断资源列表中是否包含指定项
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        [Obsolete("判断不准确")]
        public bool ContainsAsset(string key)
        {
            using (POL pair = this.device.PairRecord)
            {
                FRX file = pair.agi("asset.plist");
                if (file != null)
                {
                    // Matches any element whose text equals key exactly, with key placed inside
                    // double quotes in the XPath expression.
                    ERX xe = file.WL(string.Format("//*[text()=\"{0}\"]", key), null);
                    return xe != null;
                }

                return false;
            }
        }

        /// <summary>
        /// 属性：系统版本
        /// </summary>
        public Version SystemVersion
        {
            get
            {
                if (this.systemVersion == null)
                {
                    using (POL pair = this.device.PairRecord)
                    {
                        if (pair != null)
                        {
                            // Read from the developer domain record, separate from the
                            // ProductVersion that ReadConfig loads, and cached once parsed.
                            FRX file = pair.agi("com.apple.xcode.developerdomain");
                            if (file != null)
                            {
                                string version = file.OL("ProductVersion", string.Empty);

                                // A malformed version string throws here; the value is cached only
                                // after a successful parse, and a missing file or version entry
                                // leaves it null.
                                if (!string.IsNullOrEmpty(version))
                                {
                                    this.systemVersion = new Version(version);
                                }
                            }
                        }
                    }
                }

                return this.systemVersion;
            }
        }

        public bool WiFiPairingPreference
        {
            get
            {
                if (!this.wifiPairingRead)
                {
                    using (POL pair = this.device.PairRecord)
                    {
                        if (pair != null && pair.Z)
                        {
                            // Reset before the read so that a non-bool value returns false;
                            // wifiPairingRead then stays false, and the record is read again on
                            // the next access.
                            this.wifiPairing = false;

                            object value = pair.agk("com.apple.xcode.developerdomain", "WiFiPairingPreference");
                            if (value is bool)
                            {
                                this.wifiPairing = (bool)value;
                                this.wifiPairingRead = true;
                            }
                        }
                    }
                }

                return this.wifiPairing;
            }
        }

        #endregion
    }
}
