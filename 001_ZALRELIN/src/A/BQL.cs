using System;

namespace A
{
    /// <summary>
    /// One file record of a backup's manifest (Manifest.mbdb or Manifest.db), as BackupManifest
    /// fills it: its id, domain and path, link target, digest and key, the header's mode, inode,
    /// owner, times, size and protection class, and its properties.
    /// </summary>
    public class BQL
    {
        /// <summary>The highest inode number of every manifest read in this process.</summary>
        public static uint kc;

        /// <summary>Row number in Manifest.db, counted from 1.</summary>
        public int kd;

        /// <summary>The byte count of the last string of the record read from Manifest.mbdb.</summary>
        public int ke;

        /// <summary>The file id: the hash of domain and path, the name the backup stores the file under.</summary>
        public string kf;

        /// <summary>The domain.</summary>
        public string kg;

        /// <summary>The path within the domain.</summary>
        public string DL { get; set; }

        /// <summary>The target of a symbolic link.</summary>
        public string LL { get; set; }

        /// <summary>The data digest, as hex.</summary>
        public string WL { get; set; }

        /// <summary>The encryption key, as text or hex.</summary>
        public string QL { get; set; }

        /// <summary>The POSIX mode.</summary>
        public ushort kh;

        public OQL ki;

        /// <summary>The inode number, high and low half (the low half is the file's id number).</summary>
        public uint kj;
        public uint kk;

        /// <summary>Owner user and group.</summary>
        public uint kl;
        public uint km;

        /// <summary>Modified, accessed and created.</summary>
        public DateTime kn;
        public DateTime ko;
        public DateTime kp;

        public long kq;

        public VQL kr;

        /// <summary>The number of properties.</summary>
        public byte ks;

        /// <summary>The metadata archive of a Manifest.db row; ku is true when the row has none.</summary>
        public byte[] kt;
        public bool ku;

        public QQL[] kv;

        /// <summary>
        /// The name the backup stores the file under, as SXO resolves it in the backup folder.
        /// </summary>
        public string I
        {
            get { return kf; }
        }

        /// <summary>A named property of the record.</summary>
        public struct QQL
        {
            public string I;
            public byte[] kw;
        }
    }
}
