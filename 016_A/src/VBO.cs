using System;

namespace A
{
    internal class VBO : JTP
    {
        #region private fields

        private long blocks;
        private long reservedBlocks;
        private long freeBlocks;
        private string driveName;
        private QNP status;
        private ATP availability;
        #endregion

        #region constructors
        public VBO(long blocks, long reservedBlocks, long freeBlocks, string driveName, QNP status, ATP availability)
        {
            this.blocks = blocks;
            this.reservedBlocks = reservedBlocks;
            this.freeBlocks = freeBlocks;
            this.driveName = driveName;
            this.status = status;
            this.availability = availability;

        }
        #endregion

        #region public properties
        public long I
        {
            get
            {
                return this.blocks;
            }
        }
        public long Z
        {
            get
            {
                return this.reservedBlocks;
            }
        }
        public long DL
        {
            get
            {
                return this.freeBlocks;
            }
        }
        public QNP LL
        {
            get
            {
                return this.status;
            }
        }
        public string WL
        {
            get
            {
                return this.driveName;
            }
        }

        public ATP QL
        {
            get
            {
                return this.availability;
            }
        }

        /// <summary>The iPod's volumes are written by the library.</summary>
        public bool BL
        {
            get
            {
                return true;
            }
        }
        #endregion
    }
}
