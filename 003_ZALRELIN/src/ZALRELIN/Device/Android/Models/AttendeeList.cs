/*
 * Holds an event's attendees as CalendarAttendeeModel items and turns their pending edits into
 * CalendarAttendeeNode arrays for the IQ packet. Items built from server nodes are added with
 * ListAdd and accepted at once. Add goes through the list's normal Add with a new model. Lookups
 * by ModelID scan the list from the start, and the explicit interface members forward to the
 * public members or the base indexer and RemoveAt.
 */
using A;
using System.Collections.Generic;
using System.Collections;
using ZALRELIN.Device.Android.Protocols.Packets;
using ZALRELIN.Device.Calendar;

namespace ZALRELIN.Device.Android.Models
{
    class AttendeeList : DataItemList<CalendarAttendeeModel, CalendarAttendee>, CalendarAttendeeList, ICollection<CalendarAttendee>, IEnumerable<CalendarAttendee>, IEnumerable
    {
        public AttendeeList(CalendarAttendeeNode[] attendees)
        {
            // A null node array leaves the list empty.
            if (attendees != null)
            {
                foreach (CalendarAttendeeNode i in attendees)
                {
                    CalendarAttendeeModel Attendee = new CalendarAttendeeModel(i);
                    base.ListAdd(Attendee);
                    Attendee.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// 根据同步模式，获取参会者列表。
        /// </summary>
        /// <param name="state">同步模式。</param>
        /// <returns>参会者列表。</returns>
        public CalendarAttendeeNode[] GetNode(ModelState state)
        {
            List<CalendarAttendeeNode> list = new List<CalendarAttendeeNode>();
            // Only the models that GetSubChanges returns for the given state are converted. When
            // none match, the result is an empty array, not null.
            foreach (CalendarAttendeeModel i in this.GetSubChanges(state))
            {
                list.Add(i.GetPacketItem());
            }
            return list.ToArray();
        }

        /// <summary>
        /// The new model gets a random ModelID from its constructor. That ID serves as the
        /// temporary id until a server response replaces it.
        /// </summary>
        public CalendarAttendee Add(string Name, string EMail)
        {
            CalendarAttendeeModel mdl = new CalendarAttendeeModel(Name, EMail);
            this.Add(mdl);
            return mdl;
        }

        CalendarAttendee CalendarAttendeeList.UpdateModelID(int ModelID)
        {
            return this.UpdateModelID(ModelID);
        }

        /// <summary>
        /// Returns the first attendee whose ModelID matches, or null when none does.
        /// CalendarEventEditorModel uses it to find an attendee by its old temporary id.
        /// </summary>
        public CalendarAttendeeModel UpdateModelID(int ModelID)
        {
            foreach (CalendarAttendee i in this)
            {
                CalendarAttendeeModel search = (CalendarAttendeeModel)i;
                if (search.ModelID == ModelID)
                {
                    return search;
                }
            }
            return null;
        }

        void CalendarAttendeeList.RemoveAt(int index)
        {
            this.RemoveAt(index);
        }

        CalendarAttendee CalendarAttendeeList.this[int index]
        {
            get
            {
                return this[index];
            }
        }
    }
}
