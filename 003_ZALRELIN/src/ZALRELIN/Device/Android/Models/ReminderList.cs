/*
 * Holds an event's reminders as CalendarReminderModel items and turns their pending edits into
 * CalendarReminderNode arrays for the event packet. Reminders built from server nodes are added
 * with ListAdd and accepted at once. Add goes through the list's normal Add with a new model that
 * has a random id. FindReminder scans the list from the start by ModelID, and the explicit
 * interface members forward to the public members or the base indexer and RemoveAt.
 */
using A;
using System.Collections.Generic;
using System.Collections;
using ZALRELIN.Device.Android.Protocols.Packets;
using ZALRELIN.Device.Calendar;

namespace ZALRELIN.Device.Android.Models
{
    class ReminderList : DataItemList<CalendarReminderModel, CalendarReminder>, CalendarReminderList, ICollection<CalendarReminder>, IEnumerable<CalendarReminder>, IEnumerable
    {
        public ReminderList(CalendarReminderNode[] reminders)
        {
            // A null node array leaves the list empty.
            if (reminders != null)
            {
                foreach (CalendarReminderNode i in reminders)
                {
                    CalendarReminderModel model = new CalendarReminderModel(i);
                    base.ListAdd(model);
                    model.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// 根据同步模式，获取提醒项列表。
        /// </summary>
        /// <param name="state">同步模式。</param>
        /// <returns>提醒项列表。</returns>
        public CalendarReminderNode[] GetNode(ModelState state)
        {
            List<CalendarReminderNode> list = new List<CalendarReminderNode>();
            // Only the models that GetSubChanges returns for the given state are converted. If
            // none match, the result is an empty array, which produces no alerts in the event
            // editor.
            foreach (CalendarReminderModel i in this.GetSubChanges(state))
            {
                list.Add(i.GetPacketItem());
            }
            return list.ToArray();
        }

        /// <summary>
        /// The offset is stored exactly as given. Clamping negative offsets happens only in
        /// CalendarEventEditorModel.CopyFrom.
        /// </summary>
        public CalendarReminder Add(long Minutes)
        {
            CalendarReminderModel mdl = new CalendarReminderModel(Minutes);
            this.Add(mdl);
            return mdl;
        }

        CalendarReminder CalendarReminderList.FindReminder(int ReminderID)
        {
            return this.FindReminder(ReminderID);
        }

        /// <summary>
        /// Returns the first reminder whose ModelID equals ReminderID, or null when none does.
        /// </summary>
        public CalendarReminderModel FindReminder(int ReminderID)
        {
            foreach (CalendarReminder i in this)
            {
                CalendarReminderModel fd = i as CalendarReminderModel;
                if (fd.ModelID == ReminderID)
                {
                    return fd;
                }
            }
            return null;
        }

        void CalendarReminderList.RemoveAt(int index)
        {
            this.RemoveAt(index);
        }

        CalendarReminder CalendarReminderList.this[int index]
        {
            get
            {
                return this[index];
            }
        }
    }
}
