/*
 * Plain data records with public fields for applications (with permissions and per-app data),
 * music tracks, calendars, calendar events with their reminders and attendees, and a call log. STL
 * and XTL are the records the music store ZAL reads and writes.
 */
using System;
using DEVICE = ZALRELIN.Device;

namespace A
{
    internal class BTL
    {
        public VTL[] Applications;
    }
    internal class VTL : RHL
    {
        public int Id;
        public string PackageName;
        public string DisplayName;
        public byte[] IconData;
        public string Version;
        public int VersionCode;
        public long CacheSize;
        public long DataSize;
        public long Memory;
        public bool IsSystem;
        /// <summary>
        /// Each permission is kept as a Key and Value string pair.
        /// </summary>
        public OTL[] Permissions;
        public PTL[] Appdatas;
    }
    internal class OTL
    {
        public string Key;
        public string Value;
    }
    internal class PTL : NKQ
    {
        public QNP StoreMedium;
        public string Directory;
    }
    internal class STL
    {
        /// <summary>
        /// ZAL.SA walks Musics without a null check, so a stored list must have it set; ZAL.PA
        /// fills it from GAL's records.
        /// </summary>
        public XTL[] Musics;
    }
    /// <summary>
    /// Adds no fields of its own; it names the music record type that YAL wraps.
    /// </summary>
    internal class XTL : MHL { }
    internal class NTL
    {
        public RTL[] Calendars;
    }
    internal class ITL
    {
        public ATL[] Events;
    }
    internal class RTL : NKQ
    {
        public int Id;
        public string AccountName;
        public string AccountType;
        public string Name;
    }
    internal class ATL : NKQ
    {
        public int Id;
        public string Title;
        public string Description;
        public string Place;
        public DateTime StartTime;
        public DateTime EndTime;
        public DateTime RepeatUntilTime;
        public DEVICE.CalendarEventRepeatType Repeat;
        public int Interval;
        public string AccountName;
        public string AccountType;
        public string SyncId;
        public string Notes;
        public int CalendarId;
        public string CalendarName;
        public DEVICE.CalendarEventStatus Status;
        public bool HasAlarm;
        public DEVICE.CalendarEventVisibility Visibility;
        public double Duration;
        public string TimeZone;
        public bool AllDay;
        public DEVICE.CalendarEventTransparency IsTransparency;
        public MTL[] Reminders;
        public JTL[] Attendees;
        public int OriginID;
        public DateTime OriginDate;
        public int RepeatCount;

        /// <summary>
        /// Nested under ATL, so each reminder and each attendee belongs to one event.
        /// </summary>
        internal class MTL : NKQ
        {
            public int Id;
            public long Minutes;
        }
        internal class JTL : NKQ
        {
            public int Id;
            public string Name;
            public string Email;
        }
    }
    internal class TTL
    {
        public HTL[] Calllog;
    }
}
