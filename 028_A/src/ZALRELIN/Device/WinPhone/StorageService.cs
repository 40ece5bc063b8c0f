/*
 * Reports the phone's internal storage and an optional memory card from the MTP connection's
 * storage list. RequestSync builds a dispatcher around OnSync and returns it without starting it.
 * OnSync fills phoneStorage from the first storage and cardStorage from the second when exactly
 * two exist. It then rebuilds the summary text, sets the state and increments the version.
 * systemStorage is created in the constructor, but OnSync does not update it.
 */
using System;

using ZALRELIN.Device;
using ZALRELIN.Device.Storage;

namespace ZALRELIN.Device.WinPhone
{
    internal class StorageService : StorageServiceBase, IService
    {
        #region fields

        private PhoneDevice owner;
        private StorageInfo systemStorage;
        private StorageInfo phoneStorage;
        private StorageInfo cardStorage;
        private int syncVersion;
        protected SyncState state;
        private string summary = string.Empty;

        #endregion

        #region  constructors

        /// <summary>
        /// Creates an instance of the service and associates it to the specified device
        /// </summary>
        /// <param name="owner">The owner of the service</param>
        public StorageService(PhoneDevice owner)
        {
            this.owner = owner;
            // All three infos start empty, unavailable and zero-sized until a sync fills them.
            systemStorage = new StorageInfo();
            phoneStorage = new StorageInfo();
            cardStorage = new StorageInfo();
        }

        #endregion

        internal void Refresh()
        {
        }

        public IStorageInfo SystemStorage
        {
            get { return systemStorage; }
        }

        public IStorageInfo PhoneStorage
        {
            get { return phoneStorage; }
        }

        public IStorageInfo CardStorage
        {
            get { return cardStorage; }
        }

        public event EventHandler StorageChanged;

        private bool OnSync(SyncCommandDispatcher command, object userState)
        {
            bool result = false;

            if (owner.Connection.Storages != null)
            {
                if (owner.Connection.Storages.Count > 0)
                {
                    MtpStorage storage = owner.Connection.Storages[0];
                    // Free space and capacity are cast to long before being handed to Update.
                    long freeSpace = (long)storage.FreeSpace;
                    long capacity = (long)storage.Capacity;
                    phoneStorage.Available = true;
                    phoneStorage.Update(StorageType.SG_INTERNAL, capacity, freeSpace, storage.FullPath);

                    // A second storage is read as the card only when the list holds exactly two.
                    // With one storage, or with three or more, the card is marked unavailable and
                    // gets zero sizes and an empty name.
                    if (owner.Connection.Storages.Count == 2)
                    {
                        storage = owner.Connection.Storages[1];
                        freeSpace = (long)storage.FreeSpace;
                        capacity = (long)storage.Capacity;
                        cardStorage.Available = true;
                        cardStorage.Update(StorageType.SG_SDCARD, capacity, freeSpace, storage.FullPath);
                    }
                    else
                    {
                        cardStorage.Available = false;
                        cardStorage.Update(StorageType.SG_SDCARD, 0, 0, string.Empty);
                    }

                    result = true;
                }
            }

            // The summary is rebuilt even when the sync fails, from whatever the storage infos
            // currently hold.
            summary = StorageInfoFormatter.Format(this);

            if (result)
                state = SyncState.Synchronized;
            else
                state = SyncState.Failed;

            syncVersion++;
            return result;
        }

        #region Implement IService

        public SyncCommand RequestSync(SyncCompletedHandler handler, object tag)
        {
            // OnSync receives a null user state, and no RequestSync call is made here.
            SyncCommandDispatcher command = new SyncCommandDispatcher(new SyncCommandHandler(OnSync), null, handler, tag);
            return command;
        }

        public SyncState SyncState
        {
            get { return state; }
        }

        /// <summary>
        /// Gets the type of the service
        /// </summary>
        public ServiceType ServiceType
        {
            get { return ServiceType.Storage; }
        }

        /// <summary>
        /// Gets the version of the service
        /// </summary>
        public int SyncVersion
        {
            // The version changes only when a sync attempt runs.
            get { return syncVersion; }
        }

        #endregion

        public string Summary
        {
            // Appends a fixed suffix to the text built during the last sync; it is the suffix
            // alone until a sync has run.
            get { return summary + "<unreadable>"; }
        }
    }
}
