using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

namespace A
{
    internal partial class CameraRollManifestWriter : YMN
    {
        /// <summary>
        /// Each record's item id comes from this counter. It is pre-incremented, so the first
        /// record written gets id 1 and later ids follow in write order.
        /// </summary>
        JVL device;
        GUX output;
        BinaryWriter writer;
        uint lastItemId = 0;
        const string CameraRollDomain = "CameraRollDomain";

        public CameraRollManifestWriter(JVL ctx, GUX s)
        {
            this.device = ctx;
            this.output = s;
        }

        public static YMN Create(JVL ctx, GUX s)
        {
            // Outputs whose name matches this constant get the HWL writer, and all others get this
            // binary writer.
            if (string.Equals(((KUX)s).XL, KOL.I(13424), StringComparison.OrdinalIgnoreCase)) {
                return new HWL(ctx, s);
            }
            return new CameraRollManifestWriter(ctx, s);
        }

        protected override bool I(object ctx)
        {
            bool done = false;

            JKN.I(KOL.I(22209), MKN.Info);
            try {
                // The stream is opened for sequential writing, and the record methods write
                // through this writer only while the stream is open.
                using (Stream stream = ((GDN)output).ZL(FileOptions.SequentialScan)) {
                    writer = new BinaryWriter(stream);
                    YV();
                }
                JKN.I(KOL.I(22242), MKN.Info);
                done = true;
            }
            catch (Exception ex) {
                JKN.I(KOL.I(22283), ex);
                ((FUX)output).IL();
                throw;
            }
            return done;
        }

        void WriteEntries()
        {
            // Directory modes use POSIX bits. 0x41C9 is a directory with 0711 permissions, 0x41E8
            // is 0750, and 0x41ED is 0755. The base directories are written before any file so
            // they exist ahead of their entries.
            WriteDirectory(KOL.I(15417), string.Empty, VQL.Unspecified, 0x41C9);
            WriteDirectory(KOL.I(15417), KOL.I(22320), VQL.Unspecified, 0x41E8);
            WriteDirectory(KOL.I(15417), KOL.I(22331), VQL.Unspecified, 0x41E8);

            // base.ZL is checked between every step and item so that cancellation stops writing
            // promptly. The output then holds only the records written so far.
            if (base.ZL) {
                return;
            }

            IList<RVL.IVL> files = ListMediaFiles();

            foreach (RVL.IVL file in files) {
                if (base.ZL) {
                    return;
                }
                // Entries with no path are skipped, because their path would collapse onto the
                // root directory record.
                if (!string.IsNullOrEmpty(file.qr)) {
                    WriteFileEntry(KOL.I(15417), KOL.I(22320), file, 0);
                }
            }
            if (base.ZL) {
                return;
            }

            IList<string> dirs = ListSubDirectories();

            foreach (string name in dirs) {
                if (base.ZL) {
                    return;
                }

                WriteDirectory(KOL.I(15417), KEN.DL(KOL.I(22320), name), VQL.Unspecified, 0x41ED);
            }

            // Failures while reading the photo database are logged and not rethrown. The manifest
            // still completes with the file and directory records already written.
            try {
                string dbId = string.Empty;
                IList<SWL.VWL> dbFiles = VNL.I;
                // The device version is compared against 8.3 to decide which times WritePhotoEntry
                // uses.
                bool isIos83 = device.I.I.CompareTo(new Version(8, 3)) >= 0;
                lock (device.I(ZALRELIN.Device.IOS.Protocols.AMDeviceResKey.Photo)) {
                    lock (device.I(ZALRELIN.Device.IOS.Protocols.AMDeviceResKey.Photo)) {
                        XWL ctx = new XWL(device, true, null, MSL.I);
                        if (NB(ctx)) {
                            using (SWL plst = ctx.YV) {
                                // dbId and dbFiles are filled only when the database opened.
                                // Otherwise no photo entries are written.
                                if (plst.I) {
                                    dbId = plst.I();
                                    dbFiles = plst.ads();
                                }
                            }
                        }
                    }
                }
                if (dbFiles != null) {
                    foreach (SWL.VWL dbFile in dbFiles) {
                        if (base.ZL) {
                            return;
                        }
                        WritePhotoEntry(KOL.I(15417), KOL.I(22320), dbFile, dbId, isIos83);
                    }
                }
            }
            catch (Exception ex) {
                JKN.Z(KOL.I(22352), ex);
            }
        }

        void WritePhotoEntry(string domain, string root, SWL.VWL photo, string dbId, bool useDeviceTimes)
        {
            string path = KEN.DL(photo.directory, photo.filename);
            DateTime creationtime = DateTime.MinValue;
            DateTime modificationtime = photo.Z;
            DateTime accesstime = photo.I;
            // From 8.3 on, the times are taken from the file on the device when it can be found.
            // Otherwise the photo database times are kept, and the creation time stays MinValue.
            if (useDeviceTimes)
            {
                RVL.IVL file = device.I.afl(path);
                if (file != null)
                {
                    creationtime = file.qu;
                    modificationtime = file.qt;
                    accesstime = file.qs;
                }
            }

            // The count written here must equal the number of properties that follow the record.
            // Seven are always written, and one more is added for each of the trashed and location
            // properties, so the count is 7, 8 or 9.
            int metaatr = 7;
            if (photo.trashed > 0)
            {
                metaatr += 1;
            }
            if (photo.locationdata != null)
            {
                metaatr += 1;
            }

            // 0x81A4 is a regular file with 0644 permissions in POSIX mode bits.
            WriteRecord(domain, KEN.DL(root, path), creationtime, modificationtime, accesstime, (ulong)photo.filesize, 0x81A4, VQL.UntilFirstUserAuthentication, metaatr);
            WriteProperty(KOL.I(24581), (ushort)photo.assetype);
            WriteProperty(KOL.I(24636), (ushort)0);
            WriteProperty(KOL.I(24701), CYN.Z(SWL.I(photo.uid)));
            WriteProperty(KOL.I(24746), (object)dbId);
            WriteProperty(KOL.I(24809), (object)photo.originfilename);
            WriteProperty(KOL.I(24878), QVL.Z(new CRX((object)photo.DL)));
            WriteProperty(KOL.I(24933), QVL.Z(new CRX((object)photo.I)));
            if (photo.trashed > 0)
            {
                WriteProperty(KOL.I(25006), (ushort)photo.trashed);
            }
            if (photo.locationdata != null)
            {
                WriteProperty(KOL.I(25057), photo.locationdata);
            }
        }

        void AddPaths(IList<string> paths, RVL.IVL[] files)
        {
            foreach (RVL.IVL file in files)
            {
                paths.Add(file.qr);
            }
        }

        IList<string> ListSubDirectories()
        {
            List<string> names = new List<string>();
            RVL.IVL[] dirs = device.I.QL((GJN)this, KOL.I(22417), MVL.DL, false);
            AddPaths(names, dirs);
            return names;
        }

        IList<RVL.IVL> ListMediaFiles()
        {
            List<RVL.IVL> result = new List<RVL.IVL>();

            // Each root folder entry is added before its contents, so the folder record precedes
            // the files listed under it.
            RVL.IVL root = device.I.afl(KOL.I(22426));
            if (root != null)
            {
                result.Add(root);
            }
            if (base.ZL) {
                return result;
            }

            RVL.IVL[] files = device.I.QL((GJN)this, KOL.I(22426), MVL.Z | MVL.DL, KOL.I(22445), true);
            result.AddRange(files);
            if (base.ZL) {
                return result;
            }

            root = device.I.afl(KOL.I(22454));
            if (root != null)
            {
                result.Add(root);
            }
            if (base.ZL) {
                return result;
            }

            files = device.I.QL((GJN)this, KOL.I(22454), MVL.Z | MVL.DL, true);
            result.AddRange(files);
            if (base.ZL) {
                return result;
            }

            files = device.I.QL((GJN)this, KOL.I(22487), MVL.Z | MVL.DL, true);
            result.AddRange(files);
            if (base.ZL) {
                return result;
            }

            files = device.I.QL((GJN)this, KOL.I(22508), MVL.Z | MVL.DL, true);
            result.AddRange(files);

            return result;
        }

        void WriteDirectory(string domain, string path, VQL protection, int mode)
        {
            DateTime now = DateTime.Now;
            WriteRecord(domain, path, now, now, now, 0, mode, protection, 0);
        }

        void WriteFileEntry(string domain, string root, RVL.IVL file, int metaatr)
        {
            string path = KEN.DL(root, file.qr);
            if (file.I == MVL.DL)
            {
                WriteRecord(domain, path, file.qu, file.qt, file.qs, 0, 0x41ED, VQL.Unspecified, metaatr);
            }
            else if (file.I == MVL.Z)
            {
                WriteRecord(domain, path, file.qu, file.qt, file.qs, (ulong)file.qq, 0x81A4, VQL.NoProtection, metaatr);
            }
        }

        void WriteRecord(string key, string path, DateTime creationtime, DateTime modificationtime, DateTime accesstime, ulong size, int flags, VQL protection, int metaatr, byte[] hash = null)
        {
            Write(key);
            Write(path);
            Write(LNL.I);
            WriteData(hash);
            uint itemid = ++lastItemId;
            Write(LNL.I);
            Write(RYN.I((ushort)flags));
            Write(RYN.Z(0u));
            Write(RYN.Z(itemid));
            // The owner and group ids are both written as 501.
            Write(RYN.Z(501u));
            Write(RYN.Z(501u));
            // A missing creation time (MinValue) is replaced by the modification time, so the
            // manifest never holds the MinValue conversion.
            if (creationtime == DateTime.MinValue)
            {
                creationtime = modificationtime;
            }
            // The times are written in modification, creation, access order, and this order must
            // match the reader, which decodes offsets 18, 22 and 26.
            Write(RYN.Z((uint)GYN.VL(modificationtime)));
            Write(RYN.Z((uint)GYN.VL(creationtime)));
            Write(RYN.Z((uint)GYN.VL(accesstime)));
            Write(RYN.Z(size));
            Write((byte)protection);
            Write((byte)metaatr);
        }

        void WriteProperties(BQL.QQL[] properties)
        {
            if (properties != null)
            {
                foreach (BQL.QQL property in properties)
                {
                    if (base.ZL) {
                        return;
                    }
                    WriteProperty(property.I, property.kw);
                }
            }
        }

        void WriteProperty(string name, object value)
        {
            byte[] data;
            // The value is tested type by type. When no branch matches, null is passed on and
            // written as the null marker.
            if (value as byte? != null)
            {
                data = new byte[] {
                    (byte)value
                };
            }
            if (value as short? != null)
            {
                data = WKN.I((short)value);
            }
            else if (value as int? != null)
            {
                data = WKN.I((int)value);
            }
            if (value as ushort? != null)
            {
                data = WKN.I((ushort)value);
            }
            else if (value as uint? != null)
            {
                data = WKN.Z((uint)value);
            }
            else if (value as string != null)
            {
                data = Encoding.UTF8.GetBytes((string)value);
            }
            else if (value as Guid? != null)
            {
                data = CYN.Z((Guid)value);
            }
            else
            {
                data = null;
            }
            WriteProperty(name, data);
        }

        void WriteProperty(string name, byte[] value)
        {
            // A property with a null name is skipped entirely, value included.
            if (name != null)
            {
                Write(name);
                WriteData(value);
            }
        }

        void Write(byte[] data) {
            writer.Write(data);
        }

        void Write(byte value) {
            writer.Write(value);
        }

        void WriteData(byte[] data)
        {
            if (data != null)
            {
                // Lengths are stored in a 16-bit prefix, and 65535 is kept as the null marker, so
                // at most 65534 bytes are written. Anything beyond that is dropped. For example,
                // 70000 bytes are written as 65534 and the last 4466 are lost.
                int length = Math.Min(65534, data.Length);
                writer.Write(RYN.I((ushort)length));
                writer.Write(data, 0, length);
            }
            else
            {
                // A length of 65535 with no bytes after it means null. The ReadString, ReadBytes
                // and ReadHexString methods treat 0xFFFF the same way.
                writer.Write(RYN.I((ushort)65535));
            }
        }

        void Write(string text)
        {
            if (text != null)
            {
                byte[] data = Encoding.UTF8.GetBytes(text);
                // The cap applies to the UTF-8 byte count, not the character count, so a long
                // multi-byte string can be cut partway through a character.
                int length = Math.Min(65534, data.Length);
                writer.Write(RYN.I((ushort)length));
                writer.Write(data, 0, length);
            }
            else
            {
                writer.Write(RYN.I((ushort)65535));
            }
        }
    }

    /// <summary>
    /// Manifest.mbdb
    /// </summary>
    public class BackupManifest
    {
        public const string MbdbFileName = "Manifest.mbdb";
        public const string DbFileName = "Manifest.db";
        KDN source;
        Dictionary<string, BQL> files;
        NYN reader;

        public BackupManifest(KDN file)
        {
            this.source = file;
            this.files = new Dictionary<string, BQL>();
            if (string.Equals(((KUX)file).XL, KOL.I(13424), StringComparison.OrdinalIgnoreCase)) {
                LoadDatabase(file);
            }
            else {
                LoadMbdb(file);
            }
        }

        public BackupManifest(string filepath)
        {
            this.files = new Dictionary<string, BQL>();
            // Selection is by substring of the path. A path matching neither constant loads
            // nothing and leaves source null.
            if (filepath.Contains(KOL.I(13424))) {
                LoadDatabase(filepath);
            }
            else if (filepath.Contains(KOL.I(13397))) {
                this.source = new XDN(filepath);
                LoadMbdb(this.source);
            }
        }

        public static GUX OpenManifestStream(JVL ctx, AUX device)
        {
            GUX stm;

            // The database form is tried first. The binary form is used instead when it exists,
            // and below major version 10 it is returned even when it does not exist.
            string name = KOL.I(13424);
            stm = device.DW(name);
            if (!((YUX)stm).SL)
            {
                name = KOL.I(13397);
                GUX stm1 = device.DW(name);
                if (((YUX)stm1).SL)
                {
                    stm = stm1;
                }
                else if (ctx.I.I.Major < 10) {
                    stm = stm1;
                }
            }
            return stm;
        }

        void LoadDatabase(KDN stm)
        {
            // A file that is already local is read in place. Otherwise it is copied to a temp
            // file, read there, and the temp copy is then removed.
            UUX local = HNL.I(stm);
            if (local != null && !local.VL) {
                LoadDatabase(local.Z);
            }
            else {
                VCX temp = new VCX(Path.GetTempFileName());
                IDN.I(stm, (GUX)temp, true);
                LoadDatabase(((GCX)temp).Z);
                WDN.I((GUX)temp);
            }
        }

        void LoadDatabase(string dbPath)
        {
            SQLiteHelper mdb = null;
            if (System.IO.File.Exists(dbPath))
            {
                try
                {
                    mdb = new SQLiteHelper(dbPath);
                    string select = KOL.I(25122);
                    DataTable rows = mdb.ExecuteDataTable(select);
                    if (rows != null)
                    {
                        // Indexes count from 1 in row order, and skipped rows still use up an
                        // index.
                        int index = 1;
                        foreach (DataRow dr in rows.Rows)
                        {
                            BQL item = new BQL();
                            item.kd = index;
                            item.kf = OKQ.GetString(dr, KOL.I(25324), LNL.I);
                            item.kg = OKQ.GetString(dr, KOL.I(25331), LNL.I);
                            item.DL = OKQ.GetString(dr, KOL.I(25344), LNL.I);
                            item.ki = (OQL)OKQ.GetInt(dr, KOL.I(25353));
                            item.kt = OKQ.GetBytes(dr, KOL.I(25370));
                            // kt is null when the row has no metadata blob, and ku records that.
                            item.ku = (item.kt == null);
                            ReadMetadata(item, item.DL, item.ki, item.kt);
                            // Only rows with both an id and a domain are indexed. Dictionary.Add
                            // throws on a duplicate id, and the catch below then ends the load
                            // with the rows added so far.
                            if (!string.IsNullOrEmpty(item.kf) && !string.IsNullOrEmpty(item.kg)) {
                                files.Add(item.kf, item);
                            }
                            index++;
                        }
                    }
                }
                catch (Exception ex)
                {
                    JKN.I(KOL.I(25391) + ex, MKN.Error);
                }
                finally
                {
                    if (mdb != null) {
                        mdb.Close();
                    }
                }
            }
            else
            {
                JKN.I(dbPath + KOL.I(25438), MKN.Error);
            }
        }

        void ReadMetadata(BQL entry, string path, OQL flag, byte[] data)
        {
            try
            {
                if (data != null && data.Length > 0)
                {
                    FRX root = FRX.Z(data, DMX.Binary);
                    if (root != null)
                    {
                        ERX objects = root.WL(KOL.I(25459), JNL.I);
                        if (objects != null)
                        {
                            foreach (object item in objects)
                            {
                                FRX nestDic = BXL.I(item);
                                // A dictionary holding this key is the attribute record. Any other
                                // object is considered as a digest, and only when the entry is a
                                // file with a path.
                                if (nestDic != null && nestDic.ContainsKey(KOL.I(25476)))
                                {
                                    ReadAttributes(entry, nestDic);
                                    continue;
                                }
                                if (flag == OQL.I && !string.IsNullOrEmpty(path))
                                {
                                    byte[] dt;
                                    if (nestDic != null && nestDic.ContainsKey(KOL.I(25491)))
                                    {
                                        dt = nestDic.NL(KOL.I(25491), COL.I(1));
                                        if (dt != null)
                                        {
                                            // Only a 20-byte value is accepted as the digest.
                                            // Other lengths leave WL unchanged.
                                            if (dt.Length == 20)
                                            {
                                                entry.WL = SEN.I(dt, true);
                                            }
                                        }
                                        continue;
                                    }
                                    dt = YXL.I(item);
                                    if (dt != null)
                                    {
                                        if (dt.Length == 20)
                                        {
                                            entry.WL = SEN.I(dt, true);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                JKN.I(KOL.I(25506), ex);
            }
        }

        void ReadAttributes(BQL entry, FRX attributes)
        {
            if (attributes != null)
            {
                entry.kq = attributes.PL(KOL.I(25555), 0L);
                entry.kp = GYN.I(attributes.PL(KOL.I(25564), 0L));
                entry.kn = GYN.I(attributes.PL(KOL.I(25575), 0L));
                entry.ko = GYN.I(attributes.PL(KOL.I(25600), 0L));
                entry.km = (uint)attributes.BL(KOL.I(25476), 0);
                entry.kh = (ushort)attributes.BL(KOL.I(25633), 0);
                entry.kl = (uint)attributes.BL(KOL.I(25642), 0);
                entry.kk = (uint)attributes.BL(KOL.I(25655), 0);
                entry.kr = (VQL)(byte)attributes.BL(KOL.I(25678), 0);
                // kc is static, so it tracks the highest id across every manifest loaded in the
                // process, not just this one.
                if (entry.kk > BQL.kc)
                {
                    BQL.kc = entry.kk;
                }
            }
        }

        void LoadMbdb(KDN os)
        {
            byte[] magic = COL.I(6);
            byte[] hdbuff = COL.I(40);

            using (Stream stream = os.HL(FileOptions.SequentialScan))
            {
                reader = new NYN(stream, new UTF8Encoding(false));
                stream.Read(magic, 0, 6);
                // The first 6 bytes are compared as BitConverter's hyphenated hex text, for
                // example "01-02-03-04-05-06". Any other header throws before any entry is read.
                if (BitConverter.ToString(magic, 0) != KOL.I(25709))
                {
                    throw new Exception(KOL.I(25744));
                }

                // Each entry is domain, path, then three length-prefixed strings, a fixed 40-byte
                // header, and then ks name/value property pairs.
                while (stream.Position < stream.Length)
                {
                    BQL item = new BQL();

                    item.ke = 0;

                    int klen = 0;
                    item.kg = ReadString(reader, out klen);
                    item.DL = ReadString(reader, out klen);
                    item.LL = ReadString(reader, out klen);
                    item.WL = ReadHexString(reader, out klen);
                    item.QL = ReadHexString(reader, out klen);

                    stream.Read(hdbuff, 0, 40);
                    // The header fields sit at these offsets: mode at 0, id at 6 and 10 and 14,
                    // times at 18, 22 and 26, size at 30, protection at byte 38, and property
                    // count at byte 39.
                    item.kh = RYN.I(hdbuff, 0);
                    item.ki = GetFlags(item.kh);
                    item.kj = RYN.I(hdbuff, 2);
                    item.kk = RYN.I(hdbuff, 6);
                    item.kl = RYN.I(hdbuff, 10);
                    item.km = RYN.I(hdbuff, 14);
                    item.kn = GYN.DL(RYN.I(hdbuff, 18));
                    item.ko = GYN.DL(RYN.I(hdbuff, 22));
                    item.kp = GYN.DL(RYN.I(hdbuff, 26));
                    item.kq = RYN.I(hdbuff, 30);
                    item.kr = (VQL)hdbuff[38];
                    item.ks = hdbuff[39];

                    if (item.kk > BQL.kc)
                    {
                        BQL.kc = item.kk;
                    }

                    item.kv = new BQL.QQL[item.ks];
                    for (int i = 0; i < item.ks; i++)
                    {
                        item.kv[i].I = ReadString(reader, out klen);
                        item.kv[i].kw = ReadBytes(reader, out klen);
                    }
                    item.kf = MakeFileId(item.kg, item.DL);
                    item.ke = klen;
                    // The indexer is used here, so for duplicate ids the later entry replaces the
                    // earlier one.
                    this.files[item.kf] = item;
                }
            }
        }

        static OQL GetFlags(ushort mode)
        {
            // The POSIX file type lives in the top mode bits. 0x8xxx is a regular file and 0xAxxx
            // is a symbolic link, and everything else falls to OQL.Z.
            if (mode >= 0x8000 && mode < 0x9000)
            {
                return OQL.I;
            }
            if (mode >= 0xA000 && mode < 0xB000)
            {
                return OQL.DL;
            }
            return OQL.Z;
        }

        public Dictionary<string, BQL> Files
        {
            get { return this.files; }
        }

        string ReadString(NYN nrd, out int iLen)
        {
            iLen = 0;
            int length = nrd.AL();
            // iLen counts the 2-byte prefix plus the payload. A null value counts only the prefix.
            iLen += 2;
            if (length == 0xFFFF)
            {
                return null;
            }
            byte[] strBuff = COL.I(length);
            nrd.DL(strBuff, 0, length);
            iLen += length;
            string strReal = System.Text.Encoding.UTF8.GetString(strBuff, 0, length);
            string normalStr = string.Empty;
            try
            {
                // Strings are returned in composed Unicode form, so decomposed paths from the
                // device match keys built elsewhere. If normalization fails, the raw text is
                // returned instead.
                normalStr = strReal.Normalize(NormalizationForm.FormC);
            }
            catch
            {
                normalStr = strReal;
            }
            return normalStr;
        }

        static byte[] ReadBytes(NYN nrd, out int iLen)
        {
            iLen = 0;
            byte[] strBuff = null;
            int length = nrd.AL();
            iLen += 2;
            if (length == 0xFFFF)
            {
                return null;
            }
            iLen += length;
            strBuff = COL.I(length);
            nrd.DL(strBuff, 0, length);
            return strBuff;
        }

        static string ReadHexString(NYN nrd, out int iLen)
        {
            iLen = 0;
            int length = nrd.AL();
            iLen += 2;

            if (length == 0xFFFF)
            {
                return null;
            }
            byte[] strBuff = COL.I(length);
            nrd.DL(strBuff, 0, length);
            iLen += length;

            int i = 0;
            for (; i < length; i++)
            {
                // The value is returned as text only when every byte is printable ASCII (32 to
                // 127). Otherwise the bytes are rendered as hex, and an empty value returns an
                // empty string.
                if (strBuff[i] < 32 || strBuff[i] >= 128)
                {
                    break;
                }
            }
            if (i == length)
            {
                return System.Text.Encoding.UTF8.GetString(strBuff, 0, length);
            }
            return SEN.Z(strBuff, 0, length, true);
        }

        public uint MaxId
        {
            get { return BQL.kc; }
        }

        /// <summary>
        /// The id is derived from the domain and path joined by a separator, so the same pair
        /// always yields the same key in Files.
        /// </summary>
        public static string MakeFileId(string domain, string path)
        {
            return NEN.Z(APL.I(domain, KOL.I(2226), path), Encoding.UTF8, false);
        }
    }
}
