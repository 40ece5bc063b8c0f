using System;
using DEVICE = ZALRELIN.Device;

namespace A
{
    /// <summary>
    /// The attachments of one message of the backup file (RZL items); they are loaded and saved
    /// with the message threads (SZL), so the list's own load and save finish at once.
    /// </summary>
    internal class MZL : AAL<RZL, WTP>, QTP, System.Collections.ICollection, System.Collections.IEnumerable
    {
        private NZL message;
        private long lastId;

        internal MZL(NZL message)
        {
            this.message = message;
        }

        protected override bool SA(YMN operation, object state)
        {
            return true;
        }

        protected override bool PA(YMN operation, object state)
        {
            return true;
        }

        /// <summary>Adds an attachment for the file at the path (name, its title, its media type).</summary>
        public RZL Z(string path, string name, string title, DEVICE.MediaType type)
        {
            RZL attachment = new RZL(message, path);
            foreach (RZL one in this)
                if (one.QT.Id > lastId) lastId = one.QT.Id;
            attachment.QT.Id = ++lastId;
            if (!string.IsNullOrEmpty(name))
                attachment.QT.FileName = name;
            if (!string.IsNullOrEmpty(title))
                attachment.DW = title;
            attachment.QT.MediaType = type;
            base.Add(attachment);
            return attachment;
        }

        WTP QTP.Z(string path, string name, string title, DEVICE.MediaType type)
        {
            return this.Z(path, name, title, type);
        }

        public RZL UQ(object id)
        {
            foreach (RZL attachment in this)
            {
                if (attachment.NL.Equals(id))
                    return attachment;
            }
            return null;
        }

        WTP QTP.UQ(object id)
        {
            return this.UQ(id);
        }

        void QTP.Clear()
        {
            base.Clear();
        }

        bool QTP.UI(WTP item)
        {
            return base.Remove(item);
        }

        void QTP.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        WTP QTP.this[int index]
        {
            get
            {
                return base[index];
            }
        }
    }
}
