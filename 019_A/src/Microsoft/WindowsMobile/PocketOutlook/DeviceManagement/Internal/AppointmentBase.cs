/*
 * Declares a calendar event object and the record that holds its state. CalendarEventBase<T> keeps
 * no fields of its own: each property reads or writes the same-named public field of the inherited
 * Data record with no conversion or validation. A caller changes an event by setting properties,
 * which writes straight into the CalendarEventData instance. T can be any CalendarEventData
 * subclass with a parameterless constructor, so derived event types can add record fields while
 * keeping these accessors.
 */
using System;
using ZALRELIN = Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal;

namespace Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal
{
    public abstract class CalendarEventBase<T> : DeviceItemBase<T>, ICalendarEvent, IDeviceItem, IEditable, IRecurring where T : CalendarEventData, new()
    {
        protected CalendarEventBase()
        {
        }

        public string UniqueId
        {
            get { return Data.uniqueId; }
            set { Data.uniqueId = value; }
        }

        public string Title
        {
            get { return Data.title; }
            set { Data.title = value; }
        }

        public string Location
        {
            get { return Data.location; }
            set { Data.location = value; }
        }

        public string Description
        {
            get { return Data.description; }
            set { Data.description = value; }
        }

        /// <summary>
        /// StartTime, EndTime and Duration are stored in separate fields, and no setter here
        /// updates the others, so a caller that moves StartTime must also set EndTime or Duration
        /// if they need to stay consistent.
        /// </summary>
        public DateTime StartTime
        {
            get { return Data.startTime; }
            set { Data.startTime = value; }
        }

        public DateTime EndTime
        {
            get { return Data.endTime; }
            set { Data.endTime = value; }
        }

        /// <summary>
        /// RepeatType, RepeatInterval and RepeatUntil are independent fields, and none of them is
        /// checked against the others when it is set.
        /// </summary>
        public ZALRELIN.Device.CalendarEventRepeatType RepeatType
        {
            get { return Data.repeatType; }
            set { Data.repeatType = value; }
        }

        public DateTime RepeatUntil
        {
            get { return Data.repeatUntil; }
            set { Data.repeatUntil = value; }
        }

        public string TimeZone
        {
            get { return Data.timeZone; }
            set { Data.timeZone = value; }
        }

        /// <summary>
        /// ReminderMinutes is stored apart from HasAlarm; setting one does not change the other.
        /// </summary>
        public int ReminderMinutes
        {
            get { return Data.reminderMinutes; }
            set { Data.reminderMinutes = value; }
        }

        public string Organizer
        {
            get { return Data.organizer; }
            set { Data.organizer = value; }
        }

        public ZALRELIN.Device.CalendarEventStatus Status
        {
            get { return Data.status; }
            set { Data.status = value; }
        }

        public bool HasAlarm
        {
            get { return Data.hasAlarm; }
            set { Data.hasAlarm = value; }
        }

        public ZALRELIN.Device.CalendarEventVisibility Visibility
        {
            get { return Data.visibility; }
            set { Data.visibility = value; }
        }

        public TimeSpan Duration
        {
            get { return Data.duration; }
            set { Data.duration = value; }
        }

        /// <summary>
        /// IsAllDay maps to the record field allDay, the only property here whose name differs from
        /// its field.
        /// </summary>
        public bool IsAllDay
        {
            get { return Data.allDay; }
            set { Data.allDay = value; }
        }

        public ZALRELIN.Device.CalendarEventTransparency Transparency
        {
            get { return Data.transparency; }
            set { Data.transparency = value; }
        }

        /// <summary>
        /// Id and UniqueId are separate fields, one int and one string, and both are freely
        /// settable.
        /// </summary>
        public int Id
        {
            get { return Data.id; }
            set { Data.id = value; }
        }

        public string AccountName
        {
            get { return Data.accountName; }
            set { Data.accountName = value; }
        }

        public string AccountType
        {
            get { return Data.accountType; }
            set { Data.accountType = value; }
        }

        public int RepeatInterval
        {
            get { return Data.repeatInterval; }
            set { Data.repeatInterval = value; }
        }

        public int CalendarId
        {
            get { return Data.calendarId; }
            set { Data.calendarId = value; }
        }

        /// <summary>
        /// LastModified changes only when it is assigned, because none of the other setters here
        /// touch it.
        /// </summary>
        public DateTime LastModified
        {
            get { return Data.lastModified; }
            set { Data.lastModified = value; }
        }

        public int Color
        {
            get { return Data.color; }
            set { Data.color = value; }
        }
    }

    /// <summary>
    /// Holds an event's state as public mutable fields. Until they are assigned, strings are null,
    /// DateTime fields hold default(DateTime), and ints and bools are 0 and false.
    /// </summary>
    public class CalendarEventData : DeviceItemData
    {
        public string uniqueId;
        public string title;
        public string location;
        public string description;
        public DateTime startTime;
        public DateTime endTime;
        public ZALRELIN.Device.CalendarEventRepeatType repeatType;
        public int repeatInterval;
        public DateTime repeatUntil;
        public string timeZone;
        public int reminderMinutes;
        public string organizer;
        public ZALRELIN.Device.CalendarEventStatus status;
        public bool hasAlarm;
        public ZALRELIN.Device.CalendarEventVisibility visibility;
        public TimeSpan duration;
        public string recurrenceRule;
        public bool allDay;
        public ZALRELIN.Device.CalendarEventTransparency transparency;
        public int id;
        public string accountName;
        public string accountType;
        public bool deleted;
        public int calendarId;
        public DateTime lastModified;
        public int color;
    }
}
