using System;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Serialization;

namespace A
{
    /// <summary>
    /// One file record of a backup's Manifest.db, as the IGB copy's backup database
    /// (AMDeviceNET.BackupFilesDatabase) stores it: domain kl, path AB, kind kn (the flags
    /// column), POSIX mode km, inode kp, owner kq (user) and kr (group), times ks, kt, ku, size kv,
    /// protection class kw and digest CB (hex); I() gives the bytes of its "file" column.
    /// Written from that caller, with the members the IGB copy's reader MCB fills (the obfuscated
    /// copy's record is BQL, the readable copy's MBFileRecord, each with other member names).
    /// </summary>
    public class OCB
    {
        public string kl;

        public MbdbFileType kn;

        public ushort km;

        public uint kp;

        public uint kq;

        public uint kr;

        public DateTime ks;

        public DateTime kt;

        public DateTime ku;

        public long kv;

        public MbdbProtectionClass kw;

        public string AB { get; set; }

        public string CB { get; set; }

        /// <summary>A record of the given path in the given domain, a folder until told otherwise.</summary>
        public static OCB I(string path, string domain)
        {
            OCB record = new OCB();
            record.AB = path ?? string.Empty;
            record.kl = domain ?? string.Empty;
            record.kn = MbdbFileType.Folder;
            return record;
        }

        /// <summary>
        /// The record as the archived object graph that both readers of the column take apart
        /// (BackupManifest.ReadMetadata/ReadAttributes, MCB.ReadFileProperties/ApplyFileProperties):
        /// the object list holds the attribute dictionary, under the keys BackupManifest reads
        /// (from its hidden table KOL), and the 20-byte digest when there is one.
        /// </summary>
        public byte[] I()
        {
            NSDictionary attributes = new NSDictionary();
            attributes.Add(KOL.I(25555), kv);
            attributes.Add(KOL.I(25564), GYN.Z(ku));
            attributes.Add(KOL.I(25575), GYN.Z(ks));
            attributes.Add(KOL.I(25600), GYN.Z(kt));
            attributes.Add(KOL.I(25476), (int)kr);
            attributes.Add(KOL.I(25633), (int)km);
            attributes.Add(KOL.I(25642), (int)kq);
            attributes.Add(KOL.I(25655), (int)kp);
            attributes.Add(KOL.I(25678), (int)kw);
            NSArray objects = new NSArray();
            objects.Add(attributes);
            if (!string.IsNullOrEmpty(CB))
                objects.Add(SEN.Z(CB));
            NSDictionary root = new NSDictionary();
            root.Add(KOL.I(25459), objects);
            return new NSPropertyList(root).ToBytes(NSPropertyListFormat.Binary);
        }
    }
}
