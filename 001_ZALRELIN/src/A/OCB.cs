using System;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Serialization;

namespace A
{
    /// <summary>
    /// One file record of a backup's Manifest.db, as the IGB copy's backup database
    /// (AMDeviceNET.BackupFilesDatabase) stores it: domain kl, path AB, kind kn (the flags
    /// column), POSIX mode km and protection class kw; I() gives the bytes of its "file" column.
    /// Written from that caller, with only the members it uses (the obfuscated copy's record is
    /// BQL, the readable copy's MBFileRecord, each with other member names).
    /// </summary>
    public class OCB
    {
        public string kl;

        public MbdbFileType kn;

        public ushort km;

        public MbdbProtectionClass kw;

        public string AB { get; set; }

        /// <summary>A record of the given path in the given domain, a folder until told otherwise.</summary>
        public static OCB I(string path, string domain)
        {
            OCB record = new OCB();
            record.AB = path ?? string.Empty;
            record.kl = domain ?? string.Empty;
            record.kn = MbdbFileType.Folder;
            return record;
        }

        /// <summary>The record's properties as a binary property list.</summary>
        public byte[] I()
        {
            NSDictionary properties = new NSDictionary();
            properties.Add("RelativePath", AB ?? string.Empty);
            properties.Add("Flags", (int)kn);
            properties.Add("Mode", (int)km);
            properties.Add("ProtectionClass", (int)kw);
            return new NSPropertyList(properties).ToBytes(NSPropertyListFormat.Binary);
        }
    }
}
