using System;
using System.Collections.Generic;
using System.Drawing;

namespace A
{
    /// <summary>
    /// A record of the device's media library (a track, a video, a photo): its id, its path,
    /// its media kind and flags, its numbers and dates, and its text tags in WF, read through
    /// JU (the title IB, album WI, artist LI, genre QI, description BT and the comment among
    /// them). The track record (DeviceTrack) adds its library ids, sort orders and video details.
    /// Where the obfuscated files gave one short name to members of different types, the member
    /// takes a readable name: the file size (FileSize), the comment tag (Comment), and the sort
    /// tags of the track (ArtistSort, AlbumArtistSort, ComposerSort).
    /// </summary>
    internal class BDO
    {
        private readonly UPV tags = new UPV();

        /// <summary>The text tags by key.</summary>
        public UPV WF
        {
            get { return this.tags; }
        }

        /// <summary>The text tag of the key, or null when the record has none.</summary>
        public string JU(DSV key)
        {
            string value;
            return this.tags.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>The comment tag.</summary>
        public string Comment
        {
            get { return this.JU(DSV.Comment); }
            set { this.tags[DSV.Comment] = value; }
        }

        /// <summary>The record's id in the library.</summary>
        public long NL { get; set; }
        /// <summary>The file's size in bytes.</summary>
        public long FileSize { get; set; }
        /// <summary>The file's path.</summary>
        public string TL { get; set; }
        /// <summary>The media kind the record was added as.</summary>
        public LDO DI { get; set; }
        /// <summary>The media flags (audio, video).</summary>
        public WDO LW { get; set; }
        /// <summary>The artwork id.</summary>
        public int HU { get; set; }
        /// <summary>The title.</summary>
        public string IB
        {
            get { return this.JU(DSV.Title); }
            set { this.tags[DSV.Title] = value; }
        }
        public string WI
        {
            get { return this.JU(DSV.Album); }
            set { this.tags[DSV.Album] = value; }
        }
        public string TU { get; set; }
        public string LI
        {
            get { return this.JU(DSV.Artist); }
            set { this.tags[DSV.Artist] = value; }
        }
        public string RK { get; set; }
        public string QI
        {
            get { return this.JU(DSV.Genre); }
            set { this.tags[DSV.Genre] = value; }
        }
        public string MK { get; set; }
        public string BT
        {
            get { return this.JU(DSV.Description); }
            set { this.tags[DSV.Description] = value; }
        }
        /// <summary>The feed address of a podcast.</summary>
        public string AU { get; set; }
        public string ArtistSort { get; set; }
        public string AlbumArtistSort { get; set; }
        public string ComposerSort { get; set; }
        /// <summary>The duration in milliseconds.</summary>
        public double FN { get; set; }
        public int SK { get; set; }
        public int VK { get; set; }
        public short PK { get; set; }
        public int YK { get; set; }
        public int DK { get; set; }
        public int BI { get; set; }
        public int CE { get; set; }
        public int BK { get; set; }
        public int NK { get; set; }
        public int XK { get; set; }
        public int AK { get; set; }
        public int TK { get; set; }
        public int WK { get; set; }
        public int HK { get; set; }
        public int ZK { get; set; }
        public int LK { get; set; }
        public int CK { get; set; }
        public int UK { get; set; }
        public int FK { get; set; }
        public int GK { get; set; }
        public bool JK { get; set; }
        public bool LF { get; set; }
        public KPV DF { get; set; }
        public DateTime EK { get; set; }
        public DateTime KK { get; set; }
        public DateTime QW { get; set; }
        public DateTime BW { get; set; }
        public DateTime UE { get; set; }
        public DateTime IK { get; set; }
        public Size UN { get; set; }
        /// <summary>The record's index in the loaded library.</summary>
        public int cf { get; set; }
        public int cg { get; set; }
    }
}
