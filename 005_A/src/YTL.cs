/*
 * Plain data records for XML storage. Media records inherit field by field: NHL's common fields,
 * then file details in IHL, category in RHL, artist, album and genre fields in MHL, and a sized
 * variant in OZL. FHL and YHL branch off along the way. Container classes such as HHL, CHL, EHL,
 * BZL and LZL hold the top-level arrays. HHL holds ZHL threads, which hold GHL messages, which
 * hold YHL attachments, and that is the tree SZL reads from and writes to Messages.list. THL is a
 * separate public class of descriptive properties.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using ZALRELIN.Device;

namespace A
{
    #region Types

    internal class PHL : NKQ
    {
        public string Name;
        public string Type;
        public URP Kind;
        public bool CanAdd;
    }

    internal class SHL : NKQ
    {
        public int Id;
        public string Name;
        public string Note;
        public string AccountName;
        public string AccountType;
    }

    internal class XHL : NKQ
    {
        public int Id;
        public string Name;
        public string LabelName;
        public PRP LabelType;
        public ORP Kind;
    }

    internal class NHL : NKQ
    {
        public string Title;
        public ZALRELIN.Device.MediaType MediaType;
        public long Size;

        /// <summary>
        /// XmlSerializer leaves out a member whose value equals its DefaultValue, so these
        /// attributes decide which fields appear in the stored XML.
        /// </summary>
        [DefaultValue(typeof(DateTime), "")]
        public DateTime AddedTime;
        [DefaultValue(typeof(DateTime), "")]
        public DateTime ModifiedTime;
        public QNP StoreMedium;
        /// <summary>
        /// XmlIgnore keeps this field out of the stored XML, so it exists only in memory.
        /// </summary>
        [XmlIgnore]
        public BNP I;
    }

    internal class IHL : NHL
    {
        public string FileName;
        public string Extension;
        public string Path;
        public string MimeType;
        public byte[] Thumbnail;
        public string ThumbnailPath;
    }

    internal class RHL : IHL
    {
        public ZALRELIN.Device.MediaCategoryType Category;
    }

    internal class MHL : RHL
    {
        public long Id;
        public double Duration;
        public string Artist;
        public string Album;
        public string Genre;

        /// <summary>
        /// With DefaultValue(0), a Year of 0 is not written and reads back as 0.
        /// </summary>
        [DefaultValue(0)]
        public int Year;
    }

    internal class CHL
    {
        public UHL[] Folders;
    }

    internal class JHL : NKQ
    {
        public string Title;
        public HNP Category;
        [XmlIgnore]
        public BNP I;
    }

    internal class EHL
    {
        public KHL[] Folders;
    }

    internal class AHL : JHL
    {
        public long Id;
        public string Path;
    }

    /// <summary>
    /// Unlike the other records, this one is public, is built from auto-properties and does not
    /// derive from NKQ.
    /// </summary>
    public class THL
    {
        public string Id { get; set; }
        public string DisplayName { get; set; }
        public string CustomName { get; set; }
        public string Manufacturer { get; set; }
        public string Brand { get; set; }
        public string Model { get; set; }
        public string Carrier { get; set; }
        public string PhoneNumber { get; set; }
        public string SerialNumber { get; set; }
        public string WiFiAddress { get; set; }
        public string IMEI { get; set; }
        public string IMSI { get; set; }
        public HOB OSPlatform { get; set; }
        public string OSVersion { get; set; }
        public string OSVersionCode { get; set; }
        public string FirmwareVersion { get; set; }
        public System.Drawing.Size ScreenSize { get; set; }
        public string Language { get; set; }
        public string Country { get; set; }
        public string Baseband { get; set; }
        public string Bootloader { get; set; }
        public string BatteryLevel { get; set; }
        public bool HasRoot { get; set; }
        public string TimeZone { get; set; }
    }

    internal class HHL
    {
        public ZHL[] Threads;
    }

    /// <summary>
    /// SZL.PA rewrites MessageCount, AllRead and Items from the in-memory thread before each save.
    /// </summary>
    internal class ZHL : NKQ
    {
        public int Id;
        public int MessageCount;
        public int UnReadCount;
        public bool AllRead;
        public string Snippet;
        public DateTime Time;
        public string[] Numbers;
        public string DisplayName;
        public GHL[] Items;
    }

    /// <summary>
    /// NZL fills ThreadId from the owning thread when it creates a blank message, and Time holds
    /// the ZZL.I form that NZL.WJ reads back.
    /// </summary>
    internal class GHL : NKQ
    {
        public int Id;
        public string Number;
        public string Subject;
        public string Content;
        public LTP SmsType;
        public DateTime Time;
        public VTP SendState;
        public string ContactId;
        public int ThreadId;
        public bool Locked;
        public bool Read;
        /// <summary>
        /// May be null in stored data; SZL checks for that before summing sizes, and NZL checks
        /// before building attachments.
        /// </summary>
        public YHL[] Attachments;
    }

    internal class YHL : IHL
    {
        /// <summary>
        /// The Size that SZL sums into the statistics is inherited from NHL.
        /// </summary>
        public long Id;
    }

    internal class FHL : RHL
    {
        public long Id;
        /// <summary>
        /// Orientation Normal and coordinates of 0.0 are left out of the XML when saved.
        /// </summary>
        [DefaultValue(PhotoOrientation.Normal)]
        public PhotoOrientation Orientation;
        [DefaultValue(0.0d)]
        public double Longitude;
        [DefaultValue(0.0d)]
        public double Latitude;
        [DefaultValue(typeof(System.Drawing.Size), "")]
        public System.Drawing.Size Resolution;
    }

    internal class KHL : AHL
    {
        public FHL[] Items;
    }

    internal class UHL : JHL
    {
        public long Id;
        public long DefaultFolderId;
        public long CoverMediaId;
        public TJP SubClass;
        /// <summary>
        /// DZL entries tie a folder id to a media id.
        /// </summary>
        public DZL[] Items;
    }

    internal class DZL : NKQ
    {
        public long Id;
        public long FolderId;
        public long MediaId;
    }

    internal class LZL
    {
        public WZL[] Playlists;
    }

    internal class WZL : NKQ
    {
        public long Id;
        public string Title;
        public FJP Kind;
        /// <summary>
        /// XmlSerializer uses the member name as the element name, so renaming this lowercase
        /// field, like any field here, changes the stored format.
        /// </summary>
        public HNP category;
        public long ParentId;
        public int PlayOrder;
        public bool IsSmart;
        public bool IsFolder;
        public bool Shuffled;
        public bool Reversed;
        public bool ShuffleItems;
        /// <summary>
        /// XmlSerializer writes byte arrays as base64 text.
        /// </summary>
        public byte[] SmartCriteria;
        public byte[] SmartInfo;
        [DefaultValue(typeof(DateTime), "")]
        public DateTime AddedTime;
        [DefaultValue(typeof(DateTime), "")]
        public DateTime ModifiedTime;
        public QZL[] Items;
    }

    internal class QZL : NKQ
    {
        public long Id;
        public long MediaId;
        public int Order;
    }

    internal class BZL
    {
        public VZL[] Folders;
    }

    internal class VZL : AHL
    {
        public OZL[] Items;
    }

    internal class OZL : MHL
    {
        /// <summary>
        /// Unlike FHL's Resolution, this one has no DefaultValue, so it is written even when it
        /// holds the default size.
        /// </summary>
        public System.Drawing.Size Resolution;
    }
    #endregion
}
