/*
 * Defines the XML shape of a calendar event and of its attendee, reminder and alert children.
 * Plain fields become child elements unless marked as attributes, and the three arrays each sit in
 * a wrapper element of item children.
 */
using System;
using System.Xml.Serialization;

namespace ZALRELIN.Device.Android.Protocols.Packets
{
    #region calendar event

    [XmlRootAttribute("event")]
    public class CalendarEventNode
    {
        [XmlAttribute]
        public int id;

        public string syncid;

        [XmlAttribute]
        public int oldid;

        public string name;

        public long starttime;

        public long endtime;

        public string place;

        public string desc;

        public string timezone;

        /// <summary>
        /// repeat, interval, repeatcount and repeatuntiltime carry XmlIgnore, so they exist only in
        /// memory and are never written or read with the event.
        /// </summary>
        [XmlIgnore()]
        public EventRepeatType repeat;
        [XmlIgnore()]
        public int interval;
        [XmlIgnore()]
        public int repeatcount;
        [XmlIgnore()]
        public DateTime repeatuntiltime;

        public string accountname;

        public string accounttype;

        public int calendarid;

        public string calendarname;

        public int allday;

        public int hasalarm;

        public EventStatus status;

        public int visibility;

        public string duration;

        public int transparency;

        /// <summary>
        /// The array and item names nest; for example, two attendees become
        /// &lt;attendees&gt;&lt;item name=".." email=".."/&gt;&lt;item .../&gt;&lt;/attendees&gt;,
        /// and each item also has the id, oldid and state attributes from DataSubNode.
        /// </summary>
        [XmlArray("attendees"), XmlArrayItem("item")]
        public CalendarAttendeeNode[] attendees;

        [XmlArray("reminder"), XmlArrayItem("item")]
        public CalendarReminderNode[] reminders;

        [XmlArray("alert"), XmlArrayItem("item")]
        public CalendarAlertTimeNode[] alerts;

        public string rrule;

        public string originalid;
    }

    public class CalendarAttendeeNode : DataSubNode
    {
        [XmlAttribute]
        public string name;

        [XmlAttribute]
        public string email;
    }

    public class CalendarReminderNode : DataSubNode
    {
        /// <summary>
        /// XmlText makes the minute count the item's text, e.g. &lt;item id="3"&gt;15&lt;/item&gt;,
        /// rather than a child element or an attribute.
        /// </summary>
        [XmlText]
        public long minutes;
    }

    public class CalendarAlertTimeNode : DataSubNode
    {
        [XmlAttribute]
        public long alarmtime;
    }

    #endregion
}
