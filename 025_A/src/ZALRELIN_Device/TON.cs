/*
 * Holds the details of one device entry behind ZMP. Each constructor maps attribute bits 0x100,
 * 0x200 and 0x400 to GMP.HIDDEN, RDONLY and SYSTEM and builds the creation time from a 64-bit file
 * time. The NativeFileInfo form describes a file with its length; the other two describe folders
 * with size 0.
 */
using System;
using A;

namespace ZALRELIN_Device
{
    class TON : ZMP
    {

        // converts a domain file to a device file

        private string m_name;
        private string m_path;
        private GMP flags;
        private long m_size;
        private DateTime m_creationTime;
        private bool isDir;
        private bool m_copyToMemoryCard;

        public TON(NativeFileInfo fileInfo, string path)
        {
            if ((fileInfo.Value & 0x100) == 0x00000100)
            {
                flags |= GMP.HIDDEN;
            }
            if ((fileInfo.Value & 0x200) == 0x00000200)
            {
                flags |= GMP.RDONLY;
            }

            if ((fileInfo.Value & 0x400) == 0x00000400)
            {
                flags |= GMP.SYSTEM;
            }
            m_path = path;
            m_name = fileInfo.Name;
            m_size = fileInfo.Length;
            // The high word is shifted into the top 32 bits and the masked low word is ORed in.
            // Example: high 1 and low 0 give 4294967296, which DateTime.FromFileTime reads as
            // 100-nanosecond ticks since 1601 UTC and converts to local time.
            Int64 intTime = ((Int64)fileInfo.Time.dwHighDateTime) << 32;
            intTime |= fileInfo.Time.dwLowDateTime & 0xffffffff;
            m_creationTime = DateTime.FromFileTime(intTime);
            return;
        }


        /// <summary>
        /// Folder form: isDir is set and the copyToMemoryCard flag is kept; GON.GL derives that
        /// flag from a DBN query.
        /// </summary>
        public TON(NativeFileEntry fileInfo, string path, bool copyToMemoryCard)
        {
            if ((fileInfo.Value & 0x100) == 0x00000100)
            {
                flags |= GMP.HIDDEN;
            }
            if ((fileInfo.Value & 0x200) == 0x00000200)
            {
                flags |= GMP.RDONLY;
            }

            if ((fileInfo.Value & 0x400) == 0x00000400)
            {
                flags |= GMP.SYSTEM;
            }
            m_path = path;
            m_name = fileInfo.Name;
            m_size = 0;
            isDir = true;
            Int64 intTime = ((Int64)fileInfo.Time.dwHighDateTime) << 32;
            intTime |= fileInfo.Time.dwLowDateTime & 0xffffffff;
            m_creationTime = DateTime.FromFileTime(intTime);
            m_copyToMemoryCard = copyToMemoryCard;
            return;
        }

        public TON(UQN fileInfo, string path)
        {
            if ((fileInfo.dl & 0x100) == 0x00000100)
            {
                flags |= GMP.HIDDEN;
            }
            if ((fileInfo.dl & 0x200) == 0x00000200)
            {
                flags |= GMP.RDONLY;
            }

            if ((fileInfo.dl & 0x400) == 0x00000400)
            {
                flags |= GMP.SYSTEM;
            }
            m_path = path;
            m_name = fileInfo.dk;
            m_size = 0;
            isDir = true;
            Int64 intTime = ((Int64)fileInfo.dm.dwHighDateTime) << 32;
            intTime |= fileInfo.dm.dwLowDateTime & 0xffffffff;
            m_creationTime = DateTime.FromFileTime(intTime);
            // Any positive ds makes OL true.
            m_copyToMemoryCard = fileInfo.ds > 0;
            return;
        }

        public GMP LL
        {
            get { return flags; }
        }

        /// <summary> 
        /// The path of the file on the remote device
        /// </summary> 
        public string Z 
        {
            get { return m_path; }
        }

        /// <summary> 
        /// The name of the file
        /// </summary> 
        public string I
        {
            get { return m_name; }
        }

        public long DL
        {
            get { return m_size; }
        }

        public System.DateTime QL
        {
            get { return m_creationTime; }
        }

        /// <summary>
        /// Always MinValue; only the creation time is kept.
        /// </summary>
        public System.DateTime WL
        {
            get { return System.DateTime.MinValue;  }
        }


        /// <summary>
        /// Returns the same path as Z.
        /// </summary>
        public string VL
        {
            get
            {
                return m_path; 
            }
        }


        public bool BL
        {
            get { return isDir; }
        }

        public bool OL
        {
            get { return m_copyToMemoryCard; }
        }
    }
}
