using System.Collections;
using System.Collections.Generic;
using ZALRELIN.Device.WinPhone.Serialization;

namespace A
{
    /// <summary>
    /// A contact read from a BlackBerry backup (XNW gives it): I is its record, which also lists
    /// the categories the contact is filed under as group records (GNW turns them into the
    /// device's groups and links the contact to them through Groups).
    /// </summary>
    internal class NNW
    {
        private readonly Contact contact = new Contact();

        public Contact I
        {
            get { return this.contact; }
        }

        /// <summary>The contact record with its categories.</summary>
        internal class Contact : ContactRecord, IEnumerable<ContactGroupRecord>
        {
            private readonly List<ContactGroupRecord> categories = new List<ContactGroupRecord>();

            internal void AddCategory(string name)
            {
                ContactGroupRecord group = new ContactGroupRecord();
                group.Name = name;
                this.categories.Add(group);
            }

            public IEnumerator<ContactGroupRecord> GetEnumerator()
            {
                return this.categories.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return this.GetEnumerator();
            }
        }
    }
}
