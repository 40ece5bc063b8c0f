/*
 * Keeps contact groups as WinPhoneContactGroup items built from the JSON group records in
 * Device.Infomation. Added groups take ids that continue from the highest id seen. Lookups are
 * linear scans by id or by name. WriteData writes nothing.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device.WinPhone.Serialization;

namespace ZALRELIN.Device.WinPhone.Implements
{
    class ContactsGroupDataGroup : DataGroup<WinPhoneContactGroup, IContactGroup>, IContactGroupDataGroup
    {
        WinPhoneDevice Device;

        /// <summary>
        /// LoadData raises this to the highest loaded id and Add increments it, so ids handed out
        /// here never repeat one seen before.
        /// </summary>
        int maxId = 0;

        public ContactsGroupDataGroup(WinPhoneDevice Device)
        {
            this.Device = Device;
        }

        #region implement methods

        /// <summary>
        /// A null groups array loads nothing. Unlike ContactsDataGroup.LoadData, this method
        /// neither clears the list first nor catches exceptions.
        /// </summary>
        protected override bool LoadData(SyncItemCompletedHandler SICompleted, object UserData)
        {
            ContactGroupRecord[] rs = Device.Infomation.JsonData.groups;
            if (rs != null)
            {
                foreach (ContactGroupRecord r in rs)
                {
                    WinPhoneContactGroup group = new WinPhoneContactGroup(Device, r);
                    if (group.Id > maxId) maxId = group.Id;
                    ListAdd(group);
                    group.SyncItemCompleted();
                }
            }
            return true;
        }

        protected override bool WriteData(SyncItemCompletedHandler SICompleted, object UserData)
        {
            return true;
        }

        #endregion

        #region IContactGroupDataGroup Members

        public IContactGroup Add()
        {
            WinPhoneContactGroup group = new WinPhoneContactGroup(Device);
            // Ids count up from the highest id seen among loaded and added groups.
            group.Id = maxId += 1;
            Add(group);
            return group;
        }

        /// <summary>
        /// The name is set after Add, so the group already has its new id.
        /// </summary>
        public IContactGroup Add(string GroupName)
        {
            IContactGroup icg = Add();
            icg.Name = GroupName;
            return icg;
        }

        /// <summary>
        /// Returns the first group with the id, or null.
        /// </summary>
        public IContactGroup GetById(int Id)
        {
            foreach (IContactGroup group in (IEnumerable<IContactGroup>)this)
            {
                if (group.Id == Id)
                {
                    return group;
                }
            }
            return null;
        }

        /// <summary>
        /// Names are compared with ==, which is an exact, case-sensitive match. The first match is
        /// returned, or null.
        /// </summary>
        public IContactGroup GetByName(string Name)
        {
            foreach (IContactGroup group in (IEnumerable<IContactGroup>)this)
            {
                if (group.Name == Name)
                {
                    return group;
                }
            }
            return null;
        }

        #endregion

        #region IContactGroupDataGroup Members
        void IContactGroupDataGroup.RemoveAt(int Index)
        {
            RemoveAt(Index);
        }

        IContactGroup IContactGroupDataGroup.this[int Index]
        {
            get { return this[Index]; }
        }

        #endregion
    }
}
