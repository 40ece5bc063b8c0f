/*
 * Keeps the device's contacts as WinPhoneContact items built from the JSON contact records in
 * Device.Infomation. LoadData rebuilds the list and records the highest loaded id in maxId. Add
 * continues numbering from that value. WriteData writes nothing, and ExpectedSwitchPhase drops the
 * Write phase, so contacts are loaded but not written back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALRELIN.Device.WinPhone;
using ZALRELIN.Device.WinPhone.Serialization;
using Newtonsoft.Json;

namespace ZALRELIN.Device.WinPhone.Implements
{
    class ContactsDataGroup : DataGroup<WinPhoneContact, IContact>, IContactDataGroup
    {
         const string CONTACT_LIST_FILE = "Contacts.list";

        WinPhoneDevice Device;

        /// <summary>
        /// LoadData and Add share this counter. It is raised, never lowered, and is not reset when
        /// the list is cleared.
        /// </summary>
        int maxId = 0;

        public ContactsDataGroup(WinPhoneDevice Device)
        {
            this.Device = Device;
        }

        #region implement methods

        protected override bool LoadData(SyncItemCompletedHandler SICompleted, object UserData)
        {
            // Clearing first means a repeated load does not duplicate contacts.
            ListClear();

            try
            {
                // Contacts are read only when a contact file path is set; otherwise the list stays
                // empty.
                if (!String.IsNullOrEmpty(Device.Infomation.ContactFilePath))
                {
                    ContactRecord[] rs = Device.Infomation.JsonData.contacts.ToArray<ContactRecord>();
                    if (rs != null)
                    {
                        foreach (ContactRecord r in rs)
                        {
                            WinPhoneContact contact = new WinPhoneContact(Device, r);
                            ListAdd(contact);
                            if (contact.Id > maxId)
                                maxId = contact.Id;
                            // Each wrapped contact is marked as synced as soon as it is added.
                            contact.SyncItemCompleted();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A failure is only printed. The method still sets the Load phase and returns
                // true, leaving whatever contacts were added before the failure.
                Console.WriteLine("Load appointments failed. \n" + e.ToString());
            }

            swPhase |= Tasks.SwitchPhase.Load;
            return true;
        }

        protected override bool WriteData(SyncItemCompletedHandler SICompleted, object UserData)
        {
            return true;
        }

        #endregion
        #region IContactDataGroup Members

        public WinPhoneContact Add()
        {
            WinPhoneContact contact = new WinPhoneContact(Device);
            // Ids come from a counter starting at 0, so the first added contact gets 1. The
            // counter is raised to the highest id of the loaded records, so a new id follows
            // them.
            contact.Id = maxId += 1;
            Add(contact);
            return contact;
        }

        IContact IContactDataGroup.Add()
        {
            return Add();
        }

        /// <summary>
        /// Building on Add() means the new contact gets the next id before its fields are set.
        /// </summary>
        public IContact Add(string Name, string PhoneName, string Email)
        {
            WinPhoneContact contact = Add();
            contact.Name = Name;
            contact.PhoneName = PhoneName;
            contact.Email = Email;
            return contact;
        }
        /// <summary>
        /// This is a linear scan that returns the first contact with the id, or null.
        /// </summary>
        public IContact GetById(int Id)
        {
            foreach (IContact item in (IEnumerable<IContact>)this)
            {
                if (item.Id == Id)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Every phone number of every contact is compared in list order, and the first contact
        /// with a match is returned, or null. The cast assumes every item is a WinPhoneContact.
        /// </summary>
        public IContact GetByNumber(string Number)
        {
            foreach (IContact contact in (IEnumerable<IContact>)this)
            {
                WinPhoneContact item = (WinPhoneContact)contact;
                foreach (ContactPhoneInfo info in item.PhoneInfos)
                {
                    if (StringHelper.CheckNumberMatch(info.Number, Number, false))
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        #endregion

        /// <summary>
        /// The Write flag is removed from whatever phases the base class expects.
        /// </summary>
        public override SwitchPhase ExpectedSwitchPhase
        {
            get { return base.ExpectedSwitchPhase & ~SwitchPhase.Write; }
        }

        #region IContactDataGroup Members
        void IContactDataGroup.RemoveAt(int Index)
        {
            RemoveAt(Index);
        }

        IContact IContactDataGroup.this[int Index]
        {
            get { return this[Index]; }
        }

        #endregion
    }
}
