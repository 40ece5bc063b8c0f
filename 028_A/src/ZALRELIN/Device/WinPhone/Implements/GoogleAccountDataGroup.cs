/*
 * Holds Google account entries in a read-only data group. LoadData and WriteData do nothing, so
 * the only entries are those created through Add. Lookup by name ignores case.
 */
using System;
using ZALRELIN.Device.WinPhone;

namespace ZALRELIN.Device.WinPhone.Implements
{
    class GoogleAccountDataGroup : ReadOnlyDataGroup<IGoogleAccount>, IGoogleAccountDataGroup
    {
        const string CONTACT_LIST_FILE = "Accounts.list";

        WinPhoneDevice Device;

        internal GoogleAccountDataGroup(WinPhoneDevice Device)
        {
            this.Device = Device;
        }

        /// <summary>
        /// The new account has empty fields and Id 0 until the caller sets them.
        /// </summary>
        public WinPhoneGoogleAccount Add()
        {
            WinPhoneGoogleAccount account = new WinPhoneGoogleAccount();
            Add(account);
            return account;
        }

        IGoogleAccount IGoogleAccountDataGroup.Add()
        {
            return Add();
        }

        public IGoogleAccount Add(string Name)
        {
            WinPhoneGoogleAccount account = Add();
            account.Name = Name;
            return account;
        }

        /// <summary>
        /// String.Compare with ignoreCase true makes "Work" and "work" match. The first match is
        /// returned, or null.
        /// </summary>
        public IGoogleAccount Get(string Name)
        {
            foreach (IGoogleAccount account in this)
            {
                if (String.Compare(account.Name, Name, true) == 0)
                {
                    return account;
                }
            }
            return null;
        }

        void IGoogleAccountDataGroup.RemoveAt(int Index)
        {
            RemoveAt(Index);
        }

        IGoogleAccount IGoogleAccountDataGroup.this[int Index]
        {
            get { return this[Index]; }
        }

        protected override bool LoadData(ZALRELIN.Device.SyncItemCompletedHandler SICompleted, object UserData)
        {
            return true;
        }

        protected override bool WriteData(ZALRELIN.Device.SyncItemCompletedHandler SICompleted, object UserData)
        {
            return true;
        }
    }
}
