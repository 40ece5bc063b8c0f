using System;

namespace A
{
    /// <summary>
    /// A playlist that SLO creates (KL: a new playlist of a name, its id and dates given, no
    /// description, neither hidden, editable nor smart, no smart data, kind VDO.I) before it hands
    /// it to the engine through VUV. Written from that caller: the eleven values it passes are
    /// ODO's members in ODO's order (I, Z, DL, LL, WL, then the flags VL, OL, PL, then the byte
    /// arrays QL, BL, then the kind SL); the members it does not pass (PlayOrder, Shuffled,
    /// ShuffleItems, the container XL) stay at their defaults.
    /// </summary>
    internal class SDO : ODO
    {
        private long id;
        private string name;
        private string description;
        private DateTime dateCreated;
        private DateTime dateModified;
        private bool isHidden;
        private bool isEditable;
        private bool isSmart;
        private byte[] smartData;
        private byte[] otherData;
        private VDO kind;

        public SDO(long id, string name, string description, DateTime dateCreated, DateTime dateModified, bool isHidden, bool isEditable, bool isSmart, byte[] smartData, byte[] otherData, VDO kind)
        {
            this.id = id;
            this.name = name;
            this.description = description;
            this.dateCreated = dateCreated;
            this.dateModified = dateModified;
            this.isHidden = isHidden;
            this.isEditable = isEditable;
            this.isSmart = isSmart;
            this.smartData = smartData;
            this.otherData = otherData;
            this.kind = kind;
        }

        public long I
        {
            get { return this.id; }
        }

        public string Z
        {
            get { return this.name; }
        }

        public string DL
        {
            get { return this.description; }
        }

        public DateTime LL
        {
            get { return this.dateCreated; }
        }

        public DateTime WL
        {
            get { return this.dateModified; }
        }

        public byte[] QL
        {
            get { return this.smartData; }
        }

        public byte[] BL
        {
            get { return this.otherData; }
        }

        public bool VL
        {
            get { return this.isHidden; }
        }

        public bool OL
        {
            get { return this.isEditable; }
        }

        public bool PL
        {
            get { return this.isSmart; }
        }

        public int PlayOrder
        {
            get { return 0; }
        }

        public bool Shuffled
        {
            get { return false; }
        }

        public bool ShuffleItems
        {
            get { return false; }
        }

        public VDO SL
        {
            get { return this.kind; }
        }

        public long XL
        {
            get { return 0L; }
        }
    }
}
