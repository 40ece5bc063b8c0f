/*
 * Wraps a ContactGroupRecord as an IContactGroup. Name, Note, Id and the account fields read and
 * write straight through to that record. Membership is not stored on the group; AllContacts works
 * it out from the group ids held on the device's contacts.
 */
using System.Collections.Generic;
using System.Linq;
using ZALRELIN.Device.WinPhone.Serialization;

namespace ZALRELIN.Device.WinPhone.Implements
{
    class WinPhoneContactGroup : EnumerableSyncItem<ContactGroupRecord>, IContactGroup, ISaveParameters, ISyncItem
    {
        #region item property

        WinPhoneDevice Device;

        public WinPhoneContactGroup(WinPhoneDevice Device)
        {
            this.Device = Device;
        }

        /// <summary>
        /// This constructor keeps the given record as the group's backing item. The one-argument
        /// constructor does not set item.
        /// </summary>
        public WinPhoneContactGroup(WinPhoneDevice Device, ContactGroupRecord item)
            : this(Device)
        {
            this.item = item;
        }

        public string Name
        {
            get { return item.Name; }
            set { item.Name = value; }
        }

        public string Note
        {
            get { return item.Note; }
            set { item.Note = value; }
        }

        /// <summary>
        /// Unlike the other properties, this one is stored on the wrapper and not in the record.
        /// </summary>
        public int RingPattern { get; set; }

        #region IContactGroup Members

        /// <summary>
        /// Each contact in Device.Contacts is checked for a group entry whose GroupId equals this
        /// group's Id. The break after the first match keeps a contact from being listed twice. The
        /// cast assumes every contact is a WinPhoneContact.
        /// </summary>
        public IContact[] AllContacts
        {
            get
            {
                int id = Id;

                List<IContact> contacts = new List<IContact>();

                foreach (IContact contact in (IEnumerable<IContact>)Device.Contacts)
                {
                    foreach (var grouprecord in ((WinPhoneContact)contact).ContactGroups)
                    {
                        if (grouprecord.GroupId == id)
                        {
                            contacts.Add(contact);
                            break;
                        }
                    }
                }
                return contacts.ToArray();
            }
        }

        public int Id
        {
            get
            {
                return item.Id;
            }
            set
            {
                item.Id = value;
            }
        }

        public string AccountName
        {
            get
            {
                return item.AccountName;
            }
            set
            {
                item.AccountName = value;
            }
        }

        public string AccountType
        {
            get
            {
                return item.AccountType;
            }
            set
            {
                item.AccountType = value;
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// The explicit interface member passes the call on to the Sync that this class inherits.
        /// </summary>
        SyncResult ISyncItem.Sync(SyncItemCompletedHandler SICompleted, object UserData)
        {
            return Sync(SICompleted, UserData);
        }
    }
}
