/*
 * Exposes three fixed storage items, phone, internal and external, as the device's storage
 * information and always reports its sync state as done. The items are created empty with fixed
 * names, and their sizes change only through StorageItem.Update or the property setters.
 */
using System;
using ZALRELIN.Device;

namespace A
{
    internal class StorageTranslater : StorageInformation, ISyncStateProvider
    {
        private readonly DeviceBase _mDevice;
        private readonly StorageItem _mPhone;
        private readonly StorageItem _mInternal;
        private readonly StorageItem _mExternal;
        private int _mSyncVersion;

        public event EventHandler StorageChanged;

        public StorageTranslater(DeviceBase device)
        {
            _mDevice = device;
            _mPhone = new StorageItem(DeviceMedium.Phone, "Phone");
            _mInternal = new StorageItem(DeviceMedium.Internal, "Internal");
            _mExternal = new StorageItem(DeviceMedium.External, "External");
        }

        /// <summary>
        /// Copies the delegate to a local first, so a subscriber removed between the null check and
        /// the call cannot cause a null invocation.
        /// </summary>
        private void OnStorageChanged()
        {
            var handler = StorageChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        internal void Refresh()
        {
        }

        public IStorageItem PhoneStorage
        {
            get { return _mPhone; }
        }

        public IStorageItem InternalStorage
        {
            get { return _mInternal; }
        }

        public IStorageItem ExternalStorage
        {
            get { return _mExternal; }
        }

        /// <summary>
        /// Always Done, so sync consumers never wait on this provider.
        /// </summary>
        public SyncState SyncState
        {
            get { return SyncState.Done; }
        }

        public DataCategory Category
        {
            get { return DataCategory.Storage; }
        }

        public int SyncVersion
        {
            get { return _mSyncVersion; }
        }
    }

    internal class StorageItem : IStorageItem
    {
        private long _mTotal;
        private long _mFree;
        private long _mUsed;
        private DeviceMedium _mMedium;
        private string _mName = string.Empty;

        public StorageItem(DeviceMedium medium, string name)
        {
            _mMedium = medium;
            _mName = name;
        }

        /// <summary>
        /// Negative inputs clamp to zero before Used is derived; e.g. total 100 and free 30 give
        /// used 70, while total -5 is stored as 0.
        /// </summary>
        public void Update(DeviceMedium medium, long total, long free, string name)
        {
            _mMedium = medium;
            _mTotal = Math.Max(0L, total);
            _mFree = Math.Max(0L, free);
            _mUsed = _mTotal - _mFree;
            _mName = name;
        }

        /// <summary>
        /// The setters change one value only and do not recompute the others; only Update keeps
        /// Total, Free and Used consistent.
        /// </summary>
        public long Total
        {
            get { return _mTotal; }
            set { _mTotal = value; }
        }

        public long Free
        {
            get { return _mFree; }
            set { _mFree = value; }
        }

        public long Used
        {
            get { return _mUsed; }
            set { _mUsed = value; }
        }

        public DeviceMedium Medium
        {
            get { return _mMedium; }
        }

        public string Name
        {
            get { return _mName; }
            set { _mName = value; }
        }
    }
}
