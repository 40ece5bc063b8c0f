using System.Text;
using System.Xml;
using System.Xml.Serialization;
using A;

namespace ZALRELIN.Device.Android.Protocols.Packets
{
    /// <summary>
    /// The one-argument constructor fixes the namespace; the two-argument one lets the caller
    /// choose it.
    /// </summary>
    public class DeviceInfoQuery : IQQuery
    {
        public MediaAction action;

        public DeviceInfoQuery(MediaAction action)
            : base(IJ.I(4051))
        {
            this.action = action;
        }

        public DeviceInfoQuery(MediaAction action, string ns): base(ns)
        {
            this.action = action;
        }
    }

    public class DeviceinfoResponse : IQResponse
    {
        public DeviceinfoResponse.DeviceInfoNode deviceinfo;

        public class DeviceInfoNode
        {
            public string manufacturer;
            public string brand;
            public string model;
            public string number;
            public string imei;
            public string bootloader;

            /// <summary>
            /// The field name differs from the XML name, so a rename has to keep the element name
            /// radio.
            /// </summary>
            [XmlElement("radio")]
            public string baseband;

            /// <summary>
            /// Read from the operator element; renaming the field keeps the element name.
            /// </summary>
            [XmlElement("operator")]
            public string carrier;

            public string osversion;
            public int heightpixels;
            public int widthpixels;
            public string locale;
            /// <summary>
            /// A string, not a number, so any format the phone sends is kept as it is.
            /// </summary>
            public string batterylevel;
            /// <summary>
            /// phoneroot and myroot are plain ints; a missing element reads as 0.
            /// </summary>
            public int phoneroot;
            public int myroot;
            public string deviceid;
            public string googleaccount;
            public string processor;
            public string memtotal;
            public string memfree;
            public int sdk;
            /// <summary>
            /// bool fields need XML boolean text (true, false, 1, 0); anything else makes
            /// deserialization fail.
            /// </summary>
            public bool haspermanent;
        }
    }

    public class DaemonPacket : IQResponse
    {
        public DaemonPacket.Daemon daemon;
        public class Daemon
        {
            public string versionname;
            public int versioncode;
        }
    }

    public class AccountPacket : IQQuery
    {
        public Account account;

        public class Account
        {
            public string name;
            public string type;
            public string sync;
            public string label;
        }
    }

    public class WallpaperPacket : IQQuery
    {
        public string update;
    }

    public class StorageInfoResponse : IQResponse
    {
        /// <summary>
        /// Null when the response holds no storageinfo element.
        /// </summary>
        public StorageInfoResponse.StorageInfoNode storageinfo;
        public class StorageInfoNode
        {
            /// <summary>
            /// Values are read as long, so sizes over 2 GB still fit.
            /// </summary>
            public long memtotal;
            public long memavailable;

            public long sdtotal;
            public long sdavailable;
            public StorageType state;
            public string path;
            public bool pathcanwrite;

            /// <summary>
            /// The sdext fields read 0, null or false when the phone sends no external card
            /// details.
            /// </summary>
            public long sdexttotal;
            public long sdextavail;
            public string sdextpath;
            public bool sdextpathcanwrite;
        }
    }

    public class StorageInfoMsgBody : MsgBody
    {
        public StorageInfoMsgBody.Media media;

        /// <summary>
        /// A struct, so media and its state are always written, with the enum's zero value when
        /// unset.
        /// </summary>
        public struct Media
        {
            public MediaMountState state;
        }
    }

    public class SoundSettingResponse : IQResponse
    {
        [XmlElement("soundsetting")]
        public SoundSettingNode soundsetting;
    }

    public class SoundSettingQuery : IQQuery
    {
        public MediaAction action;
        public SoundSettingNode soundsetting;

        public SoundSettingQuery(MediaAction action, SoundSettingNode node): base(IJ.I(5412))
        {
            this.soundsetting = node;
            this.action = action;
        }
    }

    public class SoundSettingNode
    {
        public string smsringtone;
        public string alarmringtone;
        public string callringtone;

        /// <summary>
        /// These four are never serialized, so volume and vibrate settings do not travel in this
        /// packet; only the three ringtone strings do.
        /// </summary>
        [XmlIgnore]
        public bool slient;
        [XmlIgnore]
        public int ringervol;
        [XmlIgnore]
        public int mediavol;
        [XmlIgnore]
        public bool callvibrate;
    }

    public class DatetimeSettingResponse : IQResponse
    {
        public DatetimeSettingResponse.DatetimeSettingNode datetimesetting;

        public class DatetimeSettingNode
        {
            public DateTimeSettingFormat dateformat;
            /// <summary>
            /// date and time arrive as raw longs; their unit is not set here.
            /// </summary>
            public long date;
            public long time;
            public bool networktime;
        }
    }

    public class DisplaySettingResponse : IQResponse
    {
        public DisplaySettingResponse.DisplaySettingNode displaysetting;

        public class DisplaySettingNode
        {
            public int brightness;
            public long screentimeout;
        }
    }

    public class FTPQuery : IQQuery
    {
        public FileAction action;

        [XmlElement("ftp")]
        public FTPQuery.FTPNode item;

        /// <summary>
        /// Always sends the add action with both ports and the charset of this machine's default
        /// ANSI code page, for example windows-1252, so both sides agree on how file names are
        /// encoded.
        /// </summary>
        public FTPQuery(int cmdport, int dataport) : base(IJ.I(7268))
        {
            action = FileAction.add;
            item = new FTPQuery.FTPNode();
            item.cmdport = cmdport;
            item.dataport = dataport;
            item.charset = Encoding.Default.WebName;
        }

        public class FTPNode
        {
            public int cmdport;
            public int dataport;
            public string charset;
        }
    }

    public class FTPResponse : IQResponse
    {
        public FTPResponse.FTPNode ftp;

        /// <summary>
        /// A struct; a missing ftp element leaves enabled at 0.
        /// </summary>
        public struct FTPNode
        {
            public int enabled;
        }
    }

    public class StatisticsResponse : IQResponse
    {
        public StatisticsResponse.DeviceInfoNode deviceinfo;

        public class DeviceInfoNode
        {
            public StatisticsResponse.StatNode contact;
            public StatisticsResponse.StatNode sms;
            public StatisticsResponse.StatNode mms;
            public StatisticsResponse.StatNode installedappinfo;
            public StatisticsResponse.StatNode image;
            public StatisticsResponse.StatNode audio;
            public StatisticsResponse.StatNode video;
            public StatisticsResponse.StatNode allinstalledappinfo;

            /// <summary>
            /// Named events because event is a C# keyword; the XML element stays event.
            /// </summary>
            [XmlElement("event")]
            public StatisticsResponse.StatNode events;

            public StatisticsResponse.StatNode calllog;
        }

        /// <summary>
        /// Each counter reads 0 when its element is missing, so an absent category cannot be told
        /// from an empty one.
        /// </summary>
        public struct StatNode
        {
            public int length;
            public long size;

            public long sdPathSize;

            public long sdextPathSize;
        }
    }

    public class DaemonRootPowerResponse : IQResponse
    {
        /// <summary>
        /// Reads the same deviceinfo element as other responses but binds only myroot.
        /// </summary>
        [XmlElement("deviceinfo")]
        public DaemonRootPowerResponse.DaemonRootNode deviceinfo;

        public class DaemonRootNode
        {
            public int myroot;
        }
    }

    public class DeviceScreenRotation : IQResponse
    {
        /// <summary>
        /// The rotation comes from a deviceinfo element, not from one of its own.
        /// </summary>
        [XmlElement("deviceinfo")]
        public DeviceScreenRotation.ScreenRotation screenRotation;
        public class ScreenRotation
        {
            public int rotation;
        }
    }

    public class BatteryNotifyMsgBody : MsgBody
    {
        [XmlElement("batteryinfo")]
        public BatteryNotifyMsgBody.BatteryInfoNode item;

        public class BatteryInfoNode
        {
            /// <summary>
            /// Text like batterylevel in DeviceInfoNode; state and status are raw ints.
            /// </summary>
            public string batterylevel;
            public int batterystate;
            public int batterystatus;
        }
    }

    public class StatisticsNotifyMsgBody : MsgBody
    {
        public int recommend;
    }

    public class ScreenStatusNotifyMsgBody : MsgBody
    {
        [XmlElement("screeninfo")]
        public ScreenStatusNotifyMsgBody.Screeninfo item;

        public class Screeninfo
        {
            public int screenstate;
        }
    }

    public class NotifyQuery : IQQuery
    {
        public string action;
        /// <summary>
        /// Sends the enum member's name, so renaming a NotifyAction member changes what goes on the
        /// wire.
        /// </summary>
        public NotifyQuery(NotifyAction action) : base(IJ.I(7323))
        {
            this.action = action.ToString();
        }
    }

    public class NotifyResponse : IQResponse
    {
        /// <summary>
        /// isrunning is read both from the notify element and from a top-level element of the same
        /// name; each reads false when missing.
        /// </summary>
        [XmlElement("notify")]
        public NotifyResponse.notify item;
        public bool isrunning;

        public class notify
        {
            public bool isrunning;
        }
    }

    public class MGNotifySeviceBody : MsgBody
    {
        [XmlElement("deviceinfo")]
        public MGNotifySeviceBody.NotifySevice item;

        public class NotifySevice
        {
            public bool isrunning;
        }
    }

    /// <summary>
    /// Base shape for both ringtone kinds; only the root element name tells them apart.
    /// </summary>
    public class RingtonePack
    {
        public int id;
        public RingTonetype type;
        public string path;
        public string name;
    }

    /// <summary>
    /// 手机自带的铃声
    /// </summary>
    [XmlRoot("sysringtone")]
    public class SystemRingtonePack : RingtonePack
    {
      
    }

    /// <summary>
    /// 用户自己设置或下载的铃声
    /// </summary>
    [XmlRoot("userringtone")]
    public class UserRingtonePack : RingtonePack
    {
        
    }
}
