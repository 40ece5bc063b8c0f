/*
 * Holds one playlist-style record with ids, name, description, dates, flags, smart data and a raw
 * kind number, exposed through properties. The constructor fills only some fields; the parent and
 * container ids, modified date, folder and selected flags and smart data keep their defaults (0,
 * default DateTime, false, null) until set. The kind is read back as a VDO category, and some
 * members are read-only.
 */
using System;
using System.IO.Ports;
using System.Data.SQLite;
using System.Runtime.CompilerServices;

namespace A
{
    internal class FDO : ODO
    {
        private long id;
        private string name;
        private string description;
        private DateTime dateCreated;
        private DateTime dateModified;
        private bool isHidden;
        private bool isEditable;
        private bool isSmart;
        private long parentId;
        private bool isFolder;
        private bool isSelected;
        private byte[] smartData;
        private int kind;
        private long containerId;

        /// <summary>
        /// The raw kind number is kept as given and is only interpreted when read through SL.
        /// </summary>
        public FDO(long id, string name, string description, DateTime dateCreated, bool isHidden, bool isSmart, int kind, bool isEditable, bool isMaster)
        {
            this.id = id;
            this.name = name;
            this.description = description;
            this.dateCreated = dateCreated;
            this.isHidden = isHidden;
            this.kind = kind;
            this.isEditable = isEditable;
            this.isSmart = isSmart;
        }

        public long I
        {
            get { return this.id; }
            set { this.id = value; }
        }

        public long NL
        {
            get { return this.parentId; }
            set { this.parentId = value; }
        }
        public long XL
        {
            get { return this.containerId; }
            set { this.containerId = value; }
        }

        public string Z
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public string DL
        {
            get { return this.description; }
            set { this.description = value; }
        }

        public DateTime LL
        {
            get { return this.dateCreated; }
            set { this.dateCreated = value; }
        }

        public DateTime WL
        {
            get { return this.dateModified; }
            set { this.dateModified = value; }
        }

        public bool VL
        {
            get { return this.isHidden; }
            set { this.isHidden = value; }
        }

        public bool OL
        {
            get { return this.isEditable; }
            set { this.isEditable = value; }
        }

        public bool IsFolder
        {
            get { return this.isFolder; }
            set { this.isFolder = value; }
        }

        public int NameOrder { get; set; }

        /// <summary>
        /// Reads the raw kind as a category: 34 gives VDO.PL, 11 gives VDO.VL, and any other
        /// number, whether from the constructor or the setter, gives VDO.I. The setter stores the
        /// category's underlying number unchecked.
        /// </summary>
        public VDO SL
        {
            get
            {
                VDO dataCategory = VDO.I;
                switch (this.kind)
                {
                    case 34:
                        dataCategory = VDO.PL;
                        break;
                    case 11:
                        dataCategory = VDO.VL;
                        break;
                }
                return dataCategory;
            }
            set
            {
                this.kind = (int)value;
            }
        }

        public byte[] QL
        {
            get { return smartData; }
            set { smartData = value; }
        }
        /// <summary>
        /// Always returns null and has no backing field.
        /// </summary>
        public byte[] BL
        {
            get { return null; }
        }

        public int MediaKind { get; set; }

        /// <summary>
        /// Whether the playlist is an HTTP live stream (WWO's playlist readers set it from the
        /// playlist row, false for a playlist file), written from those callers.
        /// </summary>
        public bool IsHls { get; set; }

        public bool IL
        {
            get { return this.isSelected; }
            set { this.isSelected = value; }
        }
        /// <summary>
        /// Reports the smart flag given to the constructor; with no setter, it cannot change
        /// afterwards.
        /// </summary>
        public bool PL
        {
            get { return this.isSmart; }
        }

        public int PlayOrder { get; set; }

        public bool Shuffled { get; set; }

        public bool ShuffleItems { get; set; }
    }
}
