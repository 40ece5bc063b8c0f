using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using CRX = ZALRELIN.Serialization.NSPropertyList;
using DMX = ZALRELIN.Serialization.NSPropertyListFormat;
using ERX = ZALRELIN.Serialization.NSArray;
using FRX = ZALRELIN.Serialization.NSDictionary;

namespace A
{
    /// <summary>
    /// Manifest.mbdb
    /// </summary>
    public partial class BackupManifest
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

        void LoadDatabase(KDN stm)
        {
            // A file that is already local is read in place. Otherwise it is copied to a temp
            // file, read there, and the temp copy is then removed.
            UUX local = UDN.I(stm);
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
                            item.kf = OKQ.GetString(dr, KOL.I(25324), null);
                            item.kg = OKQ.GetString(dr, KOL.I(25331), null);
                            item.DL = OKQ.GetString(dr, KOL.I(25344), null);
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
                    FRX root = CRX.FromData(data, 0, data.Length, DMX.Binary).ContentDict;
                    if (root != null)
                    {
                        ERX objects = root.TryGetValue<ERX>(KOL.I(25459), null);
                        if (objects != null)
                        {
                            foreach (object item in objects)
                            {
                                FRX nestDic = DIL.I(item);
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
                                        dt = nestDic.TryGetValue<byte[]>(KOL.I(25491), COL.I(1));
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
                                    dt = item as byte[];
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
                entry.kq = attributes.TryGetValue<long>(KOL.I(25555), 0L);
                entry.kp = GYN.I(attributes.TryGetValue<long>(KOL.I(25564), 0L));
                entry.kn = GYN.I(attributes.TryGetValue<long>(KOL.I(25575), 0L));
                entry.ko = GYN.I(attributes.TryGetValue<long>(KOL.I(25600), 0L));
                entry.km = (uint)attributes.TryGetValue<int>(KOL.I(25476), 0);
                entry.kh = (ushort)attributes.TryGetValue<int>(KOL.I(25633), 0);
                entry.kl = (uint)attributes.TryGetValue<int>(KOL.I(25642), 0);
                entry.kk = (uint)attributes.TryGetValue<int>(KOL.I(25655), 0);
                entry.kr = (VQL)(byte)attributes.TryGetValue<int>(KOL.I(25678), 0);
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
                    item.kh = BigEndianBitConverter.ToUInt16(hdbuff, 0);
                    item.ki = GetFlags(item.kh);
                    item.kj = RYN.I(hdbuff, 2);
                    item.kk = RYN.I(hdbuff, 6);
                    item.kl = RYN.I(hdbuff, 10);
                    item.km = RYN.I(hdbuff, 14);
                    item.kn = GYN.DL(RYN.I(hdbuff, 18));
                    item.ko = GYN.DL(RYN.I(hdbuff, 22));
                    item.kp = GYN.DL(RYN.I(hdbuff, 26));
                    item.kq = BigEndianBitConverter.ToInt64(hdbuff, 30);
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
            return NEN.Z(domain + KOL.I(2226) + path, Encoding.UTF8, false);
        }
    }
}
