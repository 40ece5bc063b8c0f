/*
 * Enums and two event-handler delegates give names to the values carried in device protocol
 * packets. Where an XmlEnum attribute is present, XmlSerializer reads and writes that text instead
 * of the member name, so wire text can differ from both the name and the number. Members without
 * the attribute are serialized under their own names. Several enums give one value two names, so
 * either spelling parses to the same value.
 */
using System;
using System.Xml.Serialization;

namespace ZALRELIN.Device.Android.Protocols.Packets
{
    /// <summary>
    /// Only update has an explicit value, so the later members continue from it: length is 5, sync
    /// 6, read 7, and so on up to batch at 27; no member has the value 3.
    /// </summary>
    public enum MediaAction
    {
        [XmlEnum("")]
        none,
        add,
        remove,
        update = 4,
        length,
        sync,
        read,
        prop,
        exist,
        app2sd,
        root,
        hangup,
        thumbnail,
        smsapp,
        clearappdata,
        bootapp,
        browserhistory,
        cacheapp,
        process,
        killprocess,
        browser,
        revert,
        wipedata,
        stopwipedata,
        screen,
        runningapp,
        batch,
    }

    public enum CallInAction
    {
        [XmlEnum("added")]
        added = 0,
        [XmlEnum("remove")]
        remove = 1,
        [XmlEnum("answering")]
        answering = 2
    }

    /// <summary>
    /// Each member's XML text is its own numeric value as a string, e.g. OutgoingCall is written as
    /// "2".
    /// </summary>
    public enum CallLogType
    {
        [XmlEnum("0")]
        Unknown = 0,
        [XmlEnum("1")]
        IncomingCall = 1,
        [XmlEnum("2")]
        OutgoingCall = 2,
        [XmlEnum("3")]
        IncomingMissed = 3,
        [XmlEnum("4")]
        VoiceMail = 4,
        [XmlEnum("5")]
        Unsaved = 5
    }

    public enum BatteryNotifyCode
    {
        low = 0,
        normal = 1,
        ok = 2
    }

    /// <summary>
    /// Numbering starts at 1, so default(BatteryStatusCode), which is 0, matches no named member.
    /// </summary>
    public enum BatteryStatusCode
    {
        Unknown = 1,
        Charging = 2,
        DisCharging = 3,
        NotCharging = 4,
        Full = 5
    }

    public enum ConfirmOnPhoneType
    {
        /// <summary>
        /// The only member has the underlying value 0 but is written to XML as "1".
        /// </summary>
        [XmlEnum("1")]
        ElevationRoot = 0
    }

    public enum DataUpdateState
    {
        [XmlEnum(null)]
        None = 0,
        [XmlEnum("+")]
        Add = 1,
        [XmlEnum("-")]
        Remove = 2
    }

    public enum DateTimeSettingFormat
    {
        [XmlEnum("1")]
        normal = 1,
        [XmlEnum("2")]
        monthdayyear = 2,
        [XmlEnum("3")]
        daymonthyear = 3,
        [XmlEnum("4")]
        yearmonthday = 4
    }    

    /// <summary>
    /// Each day is a separate bit, so one day's value is a power of two, e.g. monday is 2 and
    /// friday is 32; the XML text is that number as a string.
    /// </summary>
    public enum AlarmRepeatType
    {
        [XmlEnum("1")]
        sunday = 1,
        [XmlEnum("2")]
        monday = 2,
        [XmlEnum("4")]
        tuesday = 4,
        [XmlEnum("8")]
        wednesday = 8,
        [XmlEnum("16")]
        thursday = 16,
        [XmlEnum("32")]
        friday = 32,
        [XmlEnum("64")]
        saturday = 64,
        [XmlEnum("128")]
        never = 128
    }

    public enum AppInstallLocation
    {
        auto = 0,
        inter = 1,
        sd = 2,
    }

    public enum AppInstallType
    {
        [XmlEnum("false")]
        None = 0,
        [XmlEnum("true")]
        System = 1
    }

    /// <summary>
    /// Values are explicit and not contiguous, so a member's number cannot be derived from its
    /// position; code must use the named members or their exact values.
    /// </summary>
    public enum FileAction
    {
        none = 0,
        add = 1,
        remove = 2,
        update = 4,
        dir = 8,
        read = 16,
        write = 17,
        path = 18,
        rename = 20,
        create = 24,
        terminate = 32,
        del = 33,
        prop = 34,
        length = 35,
        thumbnail = 36,
        bind = 37,
        unbind = 38,
        md5 = 40,
        seek = 41,
        copy = 48,
        move = 49,
        search = 50,
        updateid = 51,
        mmspart = 52,
        bindmms = 53,
        initmms = 54,
        receivefile = 55,
    }

    /// <summary>
    /// Values are rotation angles in degrees, and the XML text is the same number, e.g. Left is 90
    /// and Right is 270.
    /// </summary>
    public enum ImageOrientation
    {
        [XmlEnum("0")]
        Up = 0,
        [XmlEnum("90")]
        Left = 90,
        [XmlEnum("270")]
        Right = 270,
        [XmlEnum("180")]
        Down = 180
    }

    public enum IQPacketType
    {
        get,
        set
    }

    /// <summary>
    /// Each outcome is declared twice with different casing and the same value, so parsing "error"
    /// or "Error" gives 0, but converting 0 back to a name can return either spelling.
    /// </summary>
    public enum IQResponseType
    {
        Error = 0,
        error=0,
        Response = 1,
        response=1,
        Cancelled = 2,
        cancelled=2,
        Timeout = 3,
        timeout=3
    }

    /// <summary>
    /// Handler signature for events that deliver an IQResponseEventArgs along with the object that
    /// raised the event.
    /// </summary>
    public delegate void IQResponseEventHandler(object sender, IQResponseEventArgs args);

    public enum MediaMountState
    {
        [XmlEnum("unmounted")]
        unmounted = 0,
        [XmlEnum("mounted")]
        mounted = 1,
        [XmlEnum("shared")]
        shared = 2
    }

    public enum MsgNotifyAction
    {
        unknown = 0,
        add = 1,
        remove = 2,
        update = 3
    }

    public enum MsgPacketType
    {
        notify,
        chat
    }

    public delegate void MsgResponseEventHandler(object sender, MsgResponseEventArgs args);

    /// <summary>
    /// As with IQResponseType, each value has two spellings, and the error pair sits last with
    /// value 0.
    /// </summary>
    public enum MsgResponseType
    {
        Notify = 1,
        notify=1,
        Cancelled = 2,
        cancelled=2,
        Timeout = 3,
        timeout=3,
        error=0,
        Error=0
    }

    public enum SmsAction
    {
        [XmlEnum("")]
        None = 0,
        [XmlEnum("added")]
        Added = 1
    }

    public enum RingTonetype
    {
        [XmlEnum("1")]
        Call = 1,
        [XmlEnum("2")]
        SMS = 2,
        [XmlEnum("4")]
        Alarm = 3
    }

    /// <summary>
    /// Values count quarter turns, so the angle is value times 90; Rotation_270 is 3.
    /// </summary>
    public enum ScreenRotation
    {
        Rotation_0 = 0,
        Rotation_90 = 1,
        Rotation_180 = 2,
        Rotation_270 = 3
    }

    public enum ScreenStatus
    {
        Lock = 0,
        Light = 1,
        Unlock = 2
    }

    public enum EventRepeatType
    {
        once = 0,
        everyDay = 1,
        everyWorkingDay = 2,
        everyWeek = 3,
        every2Week = 4,
        everyMonthWeek = 5,
        everyMonth = 6,
        everyYear = 7
    }

    public enum EventStatus
    {
        [XmlEnum("0")]
        Tentative = 0,
        [XmlEnum("1")]
        Confirmed = 1,
        [XmlEnum("2")]
        Cancelled = 2,
        [XmlEnum("3")]
        Unknown3 = 3,
        [XmlEnum("4")]
        Unknown4 = 4
    }

    /// <summary>
    /// Null and None both equal 0, so reading "null" or "0" yields the same value, and writing 0
    /// produces only one of the two texts.
    /// </summary>
    public enum PacketSmsSendState
    {
        [XmlEnum("null")]
        Null = 0,
        [XmlEnum("0")]
        None = 0,
        [XmlEnum("1")]
        InBox = 1,
        [XmlEnum("2")]
        Sent = 2,
        [XmlEnum("3")]
        Draft = 3,
        [XmlEnum("4")]
        Pending = 4,
        [XmlEnum("5")]
        Fail = 5,
        [XmlEnum("6")]
        Sending = 6
    }

    public enum SmsDirection
    {
        [XmlEnum("0")]
        Inbox = 0,
        [XmlEnum("1")]
        Outbox = 1
    }

    public enum StorageType
    {
        [XmlEnum("0")]
        Memory = 0,
        [XmlEnum("1")]
        SDCard = 1,
        [XmlEnum("2")]
        BuiltinCard = 2,
    }

    public enum FileStreamMode
    {
        read = 1,
        write = 2,
        create = 3,
    }

    /// <summary>
    /// all is 3, the same number as file and dir combined (1 | 2).
    /// </summary>
    public enum FileSearchOption
    {
        none = 0,
        file = 1,
        dir = 2,
        all = 3
    }

    public enum ThumbnailType
    {
        none = 0,
        image = 1,
        audio = 2,
        video = 3
    }

    public enum TransferWay
    {
        read = 0,
        write = 1
    }

    public enum NotifyAction
    {
        isrunning = 0,
        appjump = 1
    }
}
