/*
 * Declares a calendar-event-shaped record: read-write strings, DateTimes and ints, a TimeSpan FN,
 * two bools, and the library's repeat-type, status, visibility and transparency enums. YT, ET and
 * KT are read-only. JIP extends this interface with child collections, and RIP collects those
 * records.
 */
using System;
using ZALRELIN.Device;
namespace A {
    public interface MIP : IKQ, XJP, QRP {
        string JT {
            get; set;
        }
        string DW {
            get; set;
        }
        string BT {
            get; set;
        }
        string VT {
            get; set;
        }
        DateTime OT {
            get; set;
        }
        DateTime PT {
            get; set;
        }
        /// <summary>
        /// XT, AT, HT and GT are the only members typed by the library's calendar enums; the rest
        /// are plain CLR types.
        /// </summary>
        CalendarEventRepeatType XT {
            get; set;
        }
        int NT {
            get; set;
        }
        DateTime IT {
            get; set;
        }
        string RO {
            get; set;
        }
        int RT {
            get; set;
        }
        string MT {
            get; set;
        }
        CalendarEventStatus AT {
            get; set;
        }
        bool TT {
            get; set;
        }
        CalendarEventVisibility HT {
            get; set;
        }
        TimeSpan FN {
            get; set;
        }
        bool ZT {
            get; set;
        }
        CalendarEventTransparency GT {
            get; set;
        }
        /// <summary>
        /// YT, ET and KT have getters only, so callers can read them but cannot set them through
        /// this interface.
        /// </summary>
        int YT {
            get;
        }
        DateTime ET {
            get;
        }
        int KT {
            get;
        }
    }
}
