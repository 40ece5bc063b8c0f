/*
 * Reads package details from an Android package archive: package name, version code and name,
 * minimum SDK, app labels per locale and icon images per configuration. GetManifestInfo scans the
 * binary manifest only for the manifest element's attributes. GetApkInfo decodes resources.arsc,
 * turns the manifest into XML text through XmlTreeReader and parses it, then resolves '@type/name'
 * references for the version name, label and icon against the first package. Both methods build an
 * ApkArchive over the same stream. Dispose closes the stream only when this object opened it from
 * a path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;

namespace A
{
    public class ApkInfo : IDisposable
    {
        /// <summary>
        /// Holds the label of the default configuration, or the literal label; getAppName falls
        /// back to it.
        /// </summary>
        private string defaultAppName;

        /// <summary>
        /// Backing field for AppIcon, set only from a default-configuration icon; otherwise the
        /// getter picks an icon from AppIconList.
        /// </summary>
        private byte[] appIcon;

        /// <summary>
        /// GetApkInfo sets this from the stream length; FileLen stays 0 until then.
        /// </summary>
        private long fileLength;

        private Stream apkStream;

        /// <summary>
        /// True only for the path constructor, so Dispose leaves a caller's stream open.
        /// </summary>
        private bool ownsStream;

        // Methods
        public ApkInfo(string apkFile)
        {
            this.ApkFile = apkFile;
            // FileShare.Read lets other readers open the file while this one holds it.
            this.apkStream = new FileStream(apkFile, FileMode.Open, FileAccess.Read, FileShare.Read);
            this.ownsStream = true;
        }

        public ApkInfo(Stream stream)
        {
            this.apkStream = stream;
        }

        ~ApkInfo()
        {
            // Runs the same cleanup as Dispose, so an owned stream is closed here too.
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Cleanup has already run, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool bDisposing)
        {
            if (this.apkStream != null)
            {
                if (this.ownsStream)
                {
                    this.apkStream.Close();
                }
            }
        }

        public bool GetManifestInfo()
        {
            ApkArchive apkArchive = new ApkArchive(this.apkStream);
            // HasEntry also returns false on a read error, so an unreadable archive looks as if it
            // has no manifest.
            bool hasManifest = apkArchive.HasEntry("AndroidManifest.xml");
            if (!hasManifest)
            {
                return false;
            }
            bool found = false;
            using (Stream stream = apkArchive.GetEntryStream("AndroidManifest.xml"))
            {
                XmlTreeReader xmlTreeReader = new XmlTreeReader(stream);
                while (true)
                {
                    int state = xmlTreeReader.eg();
                    if (state == 1)
                    {
                        break;
                    }
                    if (state == 2)
                    {
                        int eventType = xmlTreeReader.I();
                        if (eventType == 1)
                        {
                            string name = xmlTreeReader.DL();
                            // Only the first element named manifest is read. Its attributes are
                            // taken and the loop then stops.
                            if ("manifest".Equals(name, StringComparison.OrdinalIgnoreCase))
                            {
                                found = true;
                                int attributeCount = xmlTreeReader.eh();
                                for (int i = 0; i < attributeCount; i++)
                                {
                                    string attributeNamespace = xmlTreeReader.ek(i);
                                    string attributeName = xmlTreeReader.WL(i);
                                    // The attribute namespace is mapped to its prefix, so
                                    // "android:versionCode" is matched whatever namespace URI the
                                    // file uses; an attribute with no namespace ("package") keeps
                                    // its bare name.
                                    string fullName = string.IsNullOrEmpty(attributeNamespace) ? attributeName : string.Format("{0}:{1}", xmlTreeReader.Z(attributeNamespace), attributeName);
                                    if ("android:versionCode".Equals(fullName, StringComparison.OrdinalIgnoreCase))
                                    {
                                        string attributeValue = xmlTreeReader.QL(i);
                                        int versionCode;
                                        // A missing or non-numeric value leaves versionCode at 0,
                                        // because TryParse sets its out value to 0 when it fails.
                                        int.TryParse(attributeValue, out versionCode);
                                        this.VersionCode = versionCode;
                                    }
                                    else
                                    {
                                        if ("android:versionName".Equals(fullName, StringComparison.OrdinalIgnoreCase))
                                        {
                                            string attributeValue2 = xmlTreeReader.QL(i);
                                            this.VersionName = attributeValue2;
                                        }
                                        else
                                        {
                                            if ("package".Equals(fullName, StringComparison.OrdinalIgnoreCase))
                                            {
                                                string attributeValue3 = xmlTreeReader.QL(i);
                                                this.PackageName = attributeValue3;
                                            }
                                        }
                                    }
                                }
                                break;
                            }
                        }
                    }
                }
            }
            // True when a manifest element was found, even if it had none of the three attributes.
            return found;
        }

        public bool GetApkInfo()
        {
            // Stays false on any exception; the exception is written to Trace and not rethrown.
            bool result = false;
            try
            {
                ApkArchive apkArchive = new ApkArchive(this.apkStream);
                // Length is read before any entry, so FileLen is set even if later steps fail.
                this.fileLength = this.apkStream.Length;
                ResourceFile resourceFile = null;
                bool hasResources = false;
                // A failure while decoding resources.arsc is only logged and does not stop the
                // manifest from being read.
                try
                {
                    using (Stream stream = apkArchive.GetEntryStream("resources.arsc"))
                    {
                        // A missing resources.arsc gives a null stream, which using accepts;
                        // references are then left as they were written.
                        hasResources = !object.ReferenceEquals(stream, null);
                        if (hasResources)
                        {
                            ResourceFileDecoder resourceFileDecoder = new ResourceFileDecoder();
                            resourceFile = resourceFileDecoder.Decode(stream);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message);
                }
                using (Stream stream2 = apkArchive.GetEntryStream("AndroidManifest.xml"))
                {
                    if (stream2 != null)
                    {
                        XmlTreeReader xmlTreeReader = new XmlTreeReader(stream2);
                        if (resourceFile != null)
                        {
                            ResourceTable resourceTable = new ResourceTable();
                            List<PackageDesc> packages = resourceFile.Z();
                            // Only the first package is used, as in the Resolve methods, which
                            // also take index 0.
                            if (packages != null && packages.Count > 0)
                            {
                                resourceTable.Z(packages[0]);
                            }
                            xmlTreeReader.Z(resourceTable);
                        }
                        string xml = xmlTreeReader.ef();
                        string iconPath;
                        string appName;
                        // iconPath and appName come back as raw attribute text, possibly
                        // references such as '@drawable/icon'.
                        result = this.ParseManifestXmlString(xml, out iconPath, out appName);
                        if (result)
                        {
                            // References are resolved only when resources.arsc was present;
                            // otherwise AppNameList and AppIconList stay null.
                            if (hasResources)
                            {
                                this.ResolveVersionName(resourceFile, this.VersionName);
                                this.ResolveAppNames(resourceFile, appName);
                                this.ResolveAppIcons(resourceFile, iconPath, apkArchive);
                            }
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
            }
            catch (Exception ex2)
            {
                Trace.WriteLine(string.Concat(string.Format("GetApkInfo:Exception! ApkFile:{0} ", this.ApkFile), ex2.Message));
                Trace.Write(ex2.StackTrace);
            }
            return result;
        }

        private bool ParseManifestXmlString(string xmlString, out string iconPath, out string appName)
        {
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                // With no resolver, LoadXml does not fetch external resources that the text refers
                // to.
                xmlDocument.XmlResolver = null;
                xmlDocument.LoadXml(xmlString);
                iconPath = string.Empty;
                appName = string.Empty;
                // Matches only a root element named manifest. Attributes are looked up by
                // qualified name, prefix included, as in android:versionCode.
                XmlNode manifestNode = xmlDocument.SelectSingleNode("manifest");
                if (manifestNode != null)
                {
                    int versionCode;
                    // A missing attribute gives an empty string, which TryParse turns into 0.
                    int.TryParse(this.GetAttributeValue(manifestNode, "android:versionCode"), out versionCode);
                    this.VersionCode = versionCode;
                    this.VersionName = this.GetAttributeValue(manifestNode, "android:versionName");
                    this.PackageName = this.GetAttributeValue(manifestNode, "package");
                    XmlNode usesSdkNode = manifestNode.SelectSingleNode("uses-sdk");
                    if (usesSdkNode != null)
                    {
                        this.MinSdkVersion = this.GetAttributeValue(usesSdkNode, "android:minSdkVersion");
                    }
                    XmlNode applicationNode = manifestNode.SelectSingleNode("application");
                    if (applicationNode != null)
                    {
                        iconPath = this.GetAttributeValue(applicationNode, "android:icon");
                        appName = this.GetAttributeValue(applicationNode, "android:label");
                        // True only when an application element exists. A manifest without one
                        // still fills the version and package properties but returns false, so
                        // GetApkInfo skips resource resolution.
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Out parameters must be assigned on every path, so the catch resets them.
                iconPath = string.Empty;
                appName = string.Empty;
                Trace.WriteLine(string.Concat("ParseManifestXmlString", ex.Message));
            }
            return false;
        }

        private void ResolveVersionName(ResourceFile resourceFile, string versionName)
        {
            // Only a value that starts with '@' is looked up; a literal version name is kept. For
            // example '@string/ver' splits into type string and entry ver, and one value from its
            // configurations replaces VersionName.
            if (versionName.Length > 0)
            {
                if (versionName[0] == '@')
                {
                    string typeName;
                    string entryName;
                    this.GetResIdRef(versionName.Substring(1), out typeName, out entryName);
                    PackageDesc packageDesc = resourceFile.Z()[0];
                    TypePoolUnit typePoolUnit = packageDesc.GetTypePool(typeName);
                    TypeStruct typeStruct = typePoolUnit.I(entryName);
                    Dictionary<ResConfigFlags, KeyStruct>.ValueCollection valueCollection = typeStruct.GetKeys();
                    // Takes the first value in the dictionary's enumeration order, whatever its
                    // configuration.
                    foreach (KeyStruct current in valueCollection)
                    {
                        BinTypeArray binTypeArray = (BinTypeArray)current.Value;
                        this.VersionName = binTypeArray.ToString();
                        break;
                    }
                }
            }
        }

        private void ResolveAppNames(ResourceFile resourceFile, string label)
        {
            // An empty label leaves no name list, and defaultAppName keeps any earlier value.
            if (label.Length == 0)
            {
                this.AppNameList = null;
                return;
            }
            // A literal label becomes both the default and the only list entry, keyed by an
            // AppName with empty language and country.
            if (label[0] != '@')
            {
                this.defaultAppName = label;
                this.AppNameList = new Dictionary<ApkInfo.AppName, string>(1);
                this.AppNameList.Add(new ApkInfo.AppName(null), label);
                return;
            }
            string typeName;
            string entryName;
            this.GetResIdRef(label.Substring(1), out typeName, out entryName);
            PackageDesc packageDesc = resourceFile.Z()[0];
            TypePoolUnit typePoolUnit = packageDesc.GetTypePool(typeName);
            TypeStruct typeStruct = typePoolUnit.I(entryName);
            Dictionary<ResConfigFlags, KeyStruct>.ValueCollection valueCollection = typeStruct.GetKeys();
            // Capacity is the number of configurations; entries with a null value are skipped.
            this.AppNameList = new Dictionary<ApkInfo.AppName, string>(valueCollection.Count);
            foreach (KeyStruct current in valueCollection)
            {
                ResConfig config = current.GetConfig();
                BinTypeArray binTypeArray = (BinTypeArray)current.Value;
                if (binTypeArray != null)
                {
                    string name = binTypeArray.ToString();
                    // The default configuration also sets defaultAppName, the fallback that
                    // getAppName returns.
                    if (config.IsDefault())
                    {
                        this.defaultAppName = name;
                    }
                    // AppName does not override Equals, so each configuration adds its own entry,
                    // and lookups have to walk the Keys as getAppName does.
                    this.AppNameList.Add(new ApkInfo.AppName(config.GetFlags()), name);
                }
            }
        }

        private void ResolveAppIcons(ResourceFile resourceFile, string iconPath, ApkArchive apkArchive)
        {
            // An empty or literal path gives no icon list; only '@type/name' references are
            // resolved.
            if (iconPath.Length == 0 || iconPath[0] != '@')
            {
                this.AppIconList = null;
                return;
            }
            string typeName;
            string entryName;
            this.GetResIdRef(iconPath.Substring(1), out typeName, out entryName);
            PackageDesc packageDesc = resourceFile.Z()[0];
            TypePoolUnit typePoolUnit = packageDesc.GetTypePool(typeName);
            TypeStruct typeStruct = typePoolUnit.I(entryName);
            Dictionary<ResConfigFlags, KeyStruct>.ValueCollection valueCollection = typeStruct.GetKeys();
            this.AppIconList = new Dictionary<string, byte[]>(valueCollection.Count);
            foreach (KeyStruct current in valueCollection)
            {
                ResConfig config = current.GetConfig();
                // The cast throws for any other value type, and GetApkInfo's catch then logs the
                // exception. The DL value is passed to GetEntryStream as an archive entry name.
                BinTypeEntryUnit binTypeEntryUnit = (BinTypeEntryUnit)current.Value;
                using (MemoryStream memoryStream = apkArchive.GetEntryStream(binTypeEntryUnit.DL()))
                {
                    // An entry missing from the archive is skipped, so the list can hold fewer
                    // icons than there are configurations.
                    if (memoryStream != null)
                    {
                        // ToArray gives the entry's bytes only (GetBuffer would give the whole
                        // internal buffer, with trailing zero bytes past the icon).
                        byte[] buffer = memoryStream.ToArray();
                        if (config.IsDefault())
                        {
                            this.AppIcon = buffer;
                        }
                        // Keyed by the configuration text, such as -hdpi, or DEFAULT for the
                        // default configuration; the AppIcon getter looks up these keys.
                        this.AppIconList.Add(config.ToString(), buffer);
                    }
                }
            }
        }

        private string GetAttributeValue(XmlNode node, string attName)
        {
            // Looks the attribute up by its qualified name. A missing attribute gives an empty
            // string, never null, which the Resolve methods rely on.
            XmlAttribute xmlAttribute = node.Attributes[attName];
            if (xmlAttribute != null)
            {
                return xmlAttribute.Value;
            }
            return string.Empty;
        }

        private void GetResIdRef(string str, out string typeName, out string entryName)
        {
            // Splits at the first slash, so string/app_name gives type string and entry app_name.
            // No slash, or a slash at index 0, throws NotSupportedException, which GetApkInfo's
            // catch logs.
            int index = str.IndexOf('/');
            if (index > 0)
            {
                typeName = str.Substring(0, index);
                entryName = str.Substring(index + 1);
                return;
            }
            throw new NotSupportedException();
        }

        // Properties
        public long FileLen
        {
            get
            {
                return this.fileLength;
            }
        }

        public string ApkFile { get; private set; }

        public string PackageName { get; private set; }

        public string VersionName { get; private set; }

        public int VersionCode { get; private set; }

        public Dictionary<ApkInfo.AppName, string> AppNameList { get; private set; }

        public Dictionary<string, byte[]> AppIconList { get; private set; }

        public byte[] AppIcon
        {
            get
            {
                // An icon from the default configuration wins when there is one.
                if (this.appIcon != null)
                {
                    return this.appIcon;
                }
                if (this.AppIconList != null)
                {
                    if (this.AppIconList.Count > 0)
                    {
                        // Otherwise density keys are tried in this order, medium first, and then
                        // the first remaining icon in enumeration order. Keys are configuration
                        // text, so only configurations with nothing but a density match here.
                        string[] array = new string[] { "-mdpi", "-ldpi", "-hdpi", "-xhdpi" };
                        for (int i = 0; i < array.Length; i++)
                        {
                            string key = array[i];
                            if (this.AppIconList.ContainsKey(key))
                            {
                                return this.AppIconList[key];
                            }
                        }
                        foreach (byte[] current in this.AppIconList.Values)
                        {
                            return current;
                        }
                    }
                }
                // Null when there is no icon list or the list is empty.
                return null;
            }
            private set
            {
                this.appIcon = value;
            }
        }

        public string MinSdkVersion { get; private set; }

        /// <summary>
        /// Returns the label of the first configuration whose language matches lan, ignoring case,
        /// and whose country also matches when country is given. With no lan, or no match, it
        /// returns defaultAppName, which may be null.
        /// </summary>
        public string getAppName(string lan, string country)
        {
            if (!string.IsNullOrEmpty(lan))
            {
                if (this.AppNameList != null && this.AppNameList.Count > 0)
                {
                    foreach (ApkInfo.AppName current in this.AppNameList.Keys)
                    {
                        if (current.Language.Equals(lan, StringComparison.CurrentCultureIgnoreCase))
                        {
                            if (!string.IsNullOrEmpty(country))
                            {
                                if (!current.Country.Equals(country, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    // A configuration with the right language but another country
                                    // is skipped, so a name for another region of the same
                                    // language is never used as a fallback.
                                    continue;
                                }
                            }
                            return this.AppNameList[current];
                        }
                    }
                }
            }
            return this.defaultAppName;
        }

        // Nested Types
        public class AppName
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string language;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string country;

            internal AppName(ResConfigFlags flags)
            {
                // A null flags, used for a literal label, gives an empty language and country.
                if (flags == null)
                {
                    string empty = string.Empty;
                    this.Country = empty;
                    this.Language = empty;
                    return;
                }
                // new string copies every character as it is, so an unset language of two '\0'
                // characters becomes a two-character string, not an empty one.
                this.Language = new string(flags.language);
                this.Country = new string(flags.country);
            }

            public string Language
            {
                get
                {
                    return this.language;
                }
                private set
                {
                    this.language = value;
                }
            }

            public string Country
            {
                get
                {
                    return this.country;
                }
                private set
                {
                    this.country = value;
                }
            }
        }
    }
}
