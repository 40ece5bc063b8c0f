/*
 * Loads backup manifest entries into a dictionary of OCB items keyed by file id, reading either a
 * database file or a stream of length-prefixed binary records. The constructors choose the reader
 * from the source's JB value or from text in the folder path. The database reader queries rows and
 * parses each row's plist blob. ParseMbdb reads records until the stream ends. Both readers raise
 * the static OCB.kh to the largest inode seen, which MaxInodeNumber returns. FindManifest chooses
 * which manifest entry to open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ZALRELIN.Device.IOS.Data;
using ZALRELIN.Device.IOS.Serialization.Plist;
using ZALRELIN.Device.IOS.Tasks;
using ZALRELIN.Device.IOS.Utility;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.IOS.Data;
using ZALRELIN.Device.IOS.Serialization.Plist;
using ZALRELIN.Device.IOS.Tasks;
using ZALRELIN.Device.IOS.Utility;

namespace ZALRELIN.Device.IOS.Backup
{
    /// <summary>
    /// Backup manifest, read from Manifest.mbdb or Manifest.db
    /// </summary>
    public class MCB
    {
        public const string MbdbFileName = "Manifest.mbdb";

        public const string DbFileName = "Manifest.db";

        private ZYJ Database;

        private Dictionary<string, OCB> Map;

        private OSK StreamReader;

        public MCB(ZYJ database)
        {
            Database = database;
            Map = new Dictionary<string, OCB>();
            // This is the same JB test as LCB.Create: a match is read as a database, anything else
            // as the binary stream.
            if (string.Equals(database.JB, IGB.I(14631), StringComparison.OrdinalIgnoreCase))
            {
                this.LoadDatabase(database);
            }
            else
            {
                this.ParseMbdb(database);
            }
        }

        /// <summary>
        /// A path containing IGB.I(14631) is read as a database file, and one containing
        /// IGB.I(14604) is parsed as a stream. Any other path leaves Map empty and Database null.
        /// </summary>
        public MCB(string folder)
        {
            Map = new Dictionary<string, OCB>();
            if (folder.Contains(IGB.I(14631)))
            {
                this.ReadDatabaseFile(folder);
            }
            else if (folder.Contains(IGB.I(14604)))
            {
                Database = new LYJ(folder);
                this.ParseMbdb(Database);
            }
        }

        /// <summary>
        /// Tries IGB.I(14631) first. Only if its IB is false does it try IGB.I(14604), which it
        /// takes when that IB is true, or on devices with major version below 10 regardless.
        /// Otherwise the first entry is returned, so the result may still have IB false.
        /// </summary>
        public static WXJ FindManifest(YEB dev, QXJ sp)
        {
            WXJ wxj;
            string name = IGB.I(14631);
            wxj = sp.XB(name);

            if (wxj.IB == false)
            {
                name = IGB.I(14604);
                WXJ wxj2 = sp.XB(name);
                if (wxj2.IB)
                {
                    wxj = wxj2;
                }
                else if (dev.I.I.Major < 10)
                {
                    wxj = wxj2;
                }
            }
            return wxj;
        }

        /// <summary>
        /// When DKB.I gives a decoder whose FB is false, its Z path is read directly. Otherwise the
        /// stream is copied to a temporary file, read from there, and the file is then passed to
        /// YSK.I.
        /// </summary>
        private void LoadDatabase(ZYJ database)
        {
            CYJ decoder = DKB.I(database);
            if (decoder != null && !decoder.FB)
            {
                this.ReadDatabaseFile(decoder.Z);
            }
            else
            {
                string tempFile;
                using (Stream src = database.PB(FileOptions.SequentialScan))
                {
                    tempFile = Path.GetTempFileName();
                    FYJ.I(src, tempFile);
                }
                this.ReadDatabaseFile(tempFile);
                YSK.I(tempFile);
            }
        }

        private void ReadDatabaseFile(string file)
        {
            GWD db = BKB.I;
            // A missing file is only logged, leaving Map unchanged.
            if (File.Exists(file))
            {
                try
                {
                    db = new GWD(file);
                    string sql = IGB.I(26329);
                    System.Data.DataTable dt = db.I(sql);
                    if (dt != null)
                    {
                        // Numbering starts at 1 and advances for every row, including rows that
                        // aren't stored.
                        int index = 1;
                        foreach (System.Data.DataRow rowData in dt.Rows)
                        {
                            OCB item = new OCB();
                            item.ki = index;
                            item.kk = SVD.I(rowData, IGB.I(26531), NJB.I);
                            item.kl = SVD.I(rowData, IGB.I(26538), NJB.I);
                            item.AB = SVD.I(rowData, IGB.I(26551), NJB.I);
                            item.kn = (QCB)SVD.I(rowData, IGB.I(26560));
                            item.ky = SVD.I(rowData, IGB.I(26577));
                            item.kz = item.ky == QGB.I;

                            this.ReadFileProperties(item, item.AB, item.kn, item.ky);

                            // Rows with an empty kk or kl are skipped. A repeated kk makes Add
                            // throw; the catch logs it and the read ends, keeping the rows already
                            // added.
                            if (!string.IsNullOrEmpty(item.kk) && !string.IsNullOrEmpty(item.kl))
                            {
                                Map.Add(item.kk, item);
                            }
                            index++;
                        }
                    }
                }
                catch (Exception ex)
                {
                    OUK.I(IGB.I(26598) + ex, NUK.Error);
                }
                finally
                {
                    if (db != null)
                    {
                        db.I();
                    }
                }
            }
            else
            {
                OUK.I(file + IGB.I(26645), NUK.Error);
            }
        }

        /// <summary>
        /// Looks at each element of the plist's IGB.I(26666) array. Elements holding key
        /// IGB.I(26683) supply numeric metadata. For QCB.I items with a non-empty path, a 20-byte
        /// value from key IGB.I(26698), or else from HJB.I, becomes CB; values of any other length
        /// are ignored. Parse errors are logged, not thrown.
        /// </summary>
        private void ReadFileProperties(OCB item, string path, QCB flag, byte[] file)
        {
            try
            {
                if (file != null && file.Length > 0)
                {
                    ILJ dict = ILJ.Z(file, LLJ.XMLPropertyList);
                    if (dict != null)
                    {
                        GLJ files = dict.CB(IGB.I(26666), AKB.I);
                        if (files != null)
                        {
                            foreach (object file2 in files)
                            {
                                ILJ dict2 = RIB.I(file2);
                                if (dict2 != null && dict2.ContainsKey(IGB.I(26683)))
                                {
                                    this.ApplyFileProperties(item, dict2);
                                }
                                else if (flag == QCB.I)
                                {
                                    if (!string.IsNullOrEmpty(path))
                                    {
                                        if (dict2 != null && dict2.ContainsKey(IGB.I(26698)))
                                        {
                                            var bytes = dict2.KB(IGB.I(26698), new byte[0x01]);
                                            if (bytes != null && bytes.Length == 0x14)
                                            {
                                                item.CB = JTK.I(bytes, true);
                                            }
                                        }
                                        else
                                        {
                                            var bytes = HJB.I(file2);
                                            if (bytes != null && bytes.Length == 0x14)
                                            {
                                                item.CB = JTK.I(bytes, true);
                                            }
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
                OUK.I(IGB.I(26713), ex);
            }
        }

        /// <summary>
        /// A missing key becomes 0, and kw keeps only the low byte of its value.
        /// </summary>
        private void ApplyFileProperties(OCB item, ILJ dict)
        {
            if (dict != null)
            {
                item.kv = dict.HB(IGB.I(26762), 0L);
                item.ku = USK.I(dict.HB(IGB.I(26771), 0L));
                item.ks = USK.I(dict.HB(IGB.I(26782), 0L));
                item.kt = USK.I(dict.HB(IGB.I(26807), 0L));
                item.kr = (uint)dict.EB(IGB.I(26683), 0);
                item.km = (ushort)dict.EB(IGB.I(26840), 0);
                item.kq = (uint)dict.EB(IGB.I(26849), 0);
                item.kp = (uint)dict.EB(IGB.I(26862), 0);
                item.kw = (PCB)(byte)dict.EB(IGB.I(26885), 0);
                // OCB.kh is static, so it holds the maximum over every manifest read in the
                // process, not just this one; this code only ever raises it.
                if (item.kp > OCB.kh)
                {
                    OCB.kh = item.kp;
                }
            }
        }

        /// <summary>
        /// Each record holds three strings, two hash fields, a 40-byte block and then kx name/data
        /// properties. The loop runs until the stream position reaches its length.
        /// </summary>
        private void ParseMbdb(ZYJ database)
        {
            byte[] header = new byte[6];
            byte[] values = new byte[40];
            using (Stream src = database.PB(FileOptions.SequentialScan))
            {
                StreamReader = new OSK(src, new UTF8Encoding(false));

                src.Read(header, 0x00, 0x06);
                // The six header bytes are compared as BitConverter's hyphenated hex text, such as
                // "01-02-03-04-05-06"; when WIB.I returns true the stream is rejected.
                if (WIB.I(BitConverter.ToString(header, 0x00), IGB.I(26916)))
                {
                    throw new Exception(IGB.I(26951));
                }

                while (src.Position < src.Length)
                {
                    OCB item = new OCB();
                    item.kj = 0;
                    int read2 = 0;
                    item.kl = this.ReadString(StreamReader, out read2);
                    item.AB = this.ReadString(StreamReader, out read2);
                    item.BB = this.ReadString(StreamReader, out read2);
                    item.CB = ReadHash(StreamReader, out read2);
                    item.DB = ReadHash(StreamReader, out read2);

                    // Block offsets are: mode 0x00, ko 0x02, inode kp 0x06, kq 0x0a, kr 0x0e,
                    // times 0x12, 0x16 and 0x1a, kv 0x1e, type 0x26 and count 0x27. This is the
                    // field order LCB.WriteEntry writes.
                    src.Read(values, 0x00, 0x28);
                    item.km = QSK.I(values, 0x00);
                    item.kn = MCB.GetFileKind(item.km);
                    item.ko = QSK.I(values, 0x02);
                    item.kp = QSK.I(values, 0x06);
                    item.kq = QSK.I(values, 0x0a);
                    item.kr = QSK.I(values, 0x0e);
                    item.ks = USK.AB((double)QSK.I(values, 0x12));
                    item.kt = USK.AB((double)QSK.I(values, 0x16));
                    item.ku = USK.AB((double)QSK.I(values, 0x1a));
                    item.kv = QSK.I(values, 0x1e);
                    item.kw = (PCB)values[0x26];
                    item.kx = values[0x27];
                    if (item.kp > OCB.kh)
                    {
                        OCB.kh = item.kp;
                    }

                    // The count comes from one byte, so a record has at most 255 properties.
                    item.la = new OCB.NCB[item.kx];
                    for (int j = 0; j < item.kx; j++)
                    {
                        item.la[j].I = this.ReadString(StreamReader, out read2);
                        item.la[j].lb = ReadData(StreamReader, out read2);
                    }
                    // The key is computed from domain and path rather than read from the stream. A
                    // repeated key overwrites the earlier entry, unlike Add in the database
                    // reader.
                    item.kk = GetFileId(item.kl, item.AB);
                    item.kj = read2;

                    Map[item.kk] = item;
                }
            }
        }

        /// <summary>
        /// Maps mode by range: 32768–36863 gives QCB.I (for example 33188), 40960–45055 gives
        /// QCB.AB, and anything else, such as 16877, gives QCB.Z.
        /// </summary>
        private static QCB GetFileKind(ushort mode)
        {
            QCB result = QCB.Z;
            if (mode >= 32768 && mode < 36864)
            {
                result = QCB.I;
            }
            else if (mode >= 40960 && mode < 45056)
            {
                result = QCB.AB;
            }
            return result;
        }

        /// <summary>
        /// Returns the dictionary itself, so a caller's changes affect this manifest.
        /// </summary>
        public Dictionary<string, OCB> Files
        {
            get
            {
                return Map;
            }
        }

        /// <summary>
        /// A two-byte length of 65535 means null. Otherwise the bytes are decoded as UTF-8 and
        /// normalized to form C, or left as decoded if normalization throws. size ends as 2 plus
        /// the byte count.
        /// </summary>
        private string ReadString(OSK br, out int size)
        {
            size = 0;
            int num = br.NB();
            size += 2;
            if (num == 0xFFFF)
            {
                return null;
            }
            else
            {
                byte[] array = new byte[num];
                br.AB(array, 0x00, num);
                size += num;
                string @string = Encoding.UTF8.GetString(array, 0x00, num);
                string result;
                try
                {
                    result = @string.Normalize(NormalizationForm.FormC);
                }
                catch
                {
                    result = @string;
                }
                return result;
            }
        }

        /// <summary>
        /// Uses the same length prefix as ReadString but returns raw bytes; a length of 3 reads
        /// three bytes and sets size to 5.
        /// </summary>
        private static byte[] ReadData(OSK br, out int size)
        {
            size = 0;
            byte[] result;
            int num = br.NB();
            size += 2;
            if (num == 0xFFFF)
            {
                return null;
            }
            else
            {
                size += num;
                result = new byte[num];
                br.AB(result, 0x00, num);
                return result;
            }
        }

        /// <summary>
        /// Returns the bytes as text when every byte is from 32 to 127, and JTK.Z's conversion
        /// otherwise; a byte of 0 or 200 fails the check. A zero length passes and gives an empty
        /// string.
        /// </summary>
        private static string ReadHash(OSK br, out int size)
        {
            size = 0;
            int num = br.NB();
            size += 2;
            if (num == 0xFFFF)
            {
                return null;
            }
            else
            {
                byte[] array = new byte[num];
                br.AB(array, 0x00, num);
                size += num;
                int num3 = 0x00;
                for (; num3 < num; num3++)
                {
                    if (array[num3] < 32 || array[num3] >= 128)
                    {
                        break;
                    }
                }
                if (num3 == num)
                {
                    return Encoding.UTF8.GetString(array, 0x00, num);
                }
                return JTK.Z(array, 0x00, num, true);
            }
        }

        /// <summary>
        /// Gets the highest inode number read from a manifest
        /// </summary>
        public uint MaxInodeNumber
        {
            get
            {
                return OCB.kh;
            }
        }

        /// <summary>
        /// Generate file id (hashed) from domain and path
        /// </summary>
        public static string GetFileId(string domain, string path)
        {
            // ParseMbdb keys records by this value built from kl and AB, so the same domain and
            // path always give the same id.
            string str = domain + IGB.I(2226) + path;
            return LTK.Z(str, Encoding.UTF8, false);
        }
    }
}
