/*
 * Holds a mutable description of one storage area: its type, name, availability and sizes. Update
 * sets the type, name and all three sizes together. The individual size setters change only their
 * own field.
 */
using System;

using ZALRELIN.Device;
using ZALRELIN.Device.Storage;

namespace ZALRELIN.Device.WinPhone
{
    internal class StorageInfo : IStorageInfo
    {
        private long totalSize;
        private long freeSize;
        private long usedSize;
        private StorageType storageType;
        private bool available;
        private string name = string.Empty;

        public StorageInfo()
        {
        }

        public StorageInfo(StorageType storageType, string name)
        {
            this.storageType = storageType;
            this.name = name;
        }

        public void Update(StorageType storageType, long totalSize, long freeSize, string name)
        {
            this.storageType = storageType;
            // Negative sizes are clamped to zero before used size is derived. For example, total
            // 1000 and free 300 give used 700, and total -5 becomes 0.
            this.totalSize = Math.Max(0L, totalSize);
            this.freeSize = Math.Max(0L, freeSize);
            this.usedSize = this.totalSize - this.freeSize;
            this.name = name;
        }

        public long TotalSize
        {
            get { return totalSize; }
            set { totalSize = value; }
        }

        public long FreeSize
        {
            get { return freeSize; }
            set { freeSize = value; }
        }

        public long UsedSize
        {
            get { return usedSize; }
            set { usedSize = value; }
        }

        /// <summary>
        /// The type of the storage owned by the device
        /// </summary>
        public StorageType StorageType
        {
            get { return storageType; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public IStorageFolder RootFolder
        {
            // Reading this property always throws NotSupportedException.
            get { throw new NotSupportedException(); }
        }

        public bool Available
        {
            get { return available; }
            set { available = value; }
        }
    }
}
