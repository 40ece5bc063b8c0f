/*
 * Reads and writes items of connection id 1 through the adapter base. GetItems points _items at a
 * fresh list and runs Load, whose ReadFolder calls SpecificCallback for each native entry; it then
 * detaches the list, so the override has a list to fill only during GetItems. Writes convert the
 * item to native data, pass it to the base Write and free that data afterwards.
 */
namespace WindowsMobile.Device.Symbian
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Reflection;
    using System.Runtime.InteropServices;

    internal class ItemStore : AliasNetworkAdapter
    {
        private FilesHolder _holder;
        private CompleteSymbianDevice _device;
        private List<StoreItem> _items;

        /// <summary>
        /// The base constructor runs Init with id 1, so the session, folder tree and standing
        /// transaction exist before the fields here are set.
        /// </summary>
        public ItemStore(FilesHolder holder)
            : base(holder.Device.ConnectionClass.Database.DeviceId, 1)
        {
            _holder = holder;
            _device = holder.Device;
        }

        public List<StoreItem> GetItems(int start, int range)
        {
            List<StoreItem> items = new List<StoreItem>();
            // An exception from Load is traced, and the items read up to that point are still
            // returned.
            try
            {
                _items = items;
                Trace.WriteLine(RSN.I(3205));
                Load(start, range);
                Trace.WriteLine(RSN.I(3298));
            }
            catch (Exception ex)
            {
                Trace.WriteLine(RSN.I(3387) + ex.Message + RSN.I(3442));
            }
            _items = null;
            return items;
        }

        public bool Save(StoreItem item)
        {
            bool result = WriteItem(item);
            return result;
        }

        public bool Add(StoreItem item)
        {
            // Clears Id, then takes the same write path as Save.
            item.Id = 0;
            return WriteItem(item);
        }

        private bool WriteItem(StoreItem item)
        {
            NativeItemData data = item.ToNativeData();
            try
            {
                return base.Write(item, data);
            }
            finally
            {
                // The native data is freed even when Write throws.
                NativeHelper.FreeItemData(ref data);
            }
        }

        protected override void SpecificCallback(NativeEntry entry, IntPtr session)
        {
            int result;
            NativeItemData data = new NativeItemData();
            data.Size = Marshal.SizeOf(data);
            result = NativeMethods.ReadItem(session, ref entry, 0, 1, ref data);
            // FreeItem runs whether or not the read succeeded, and failures of either call are
            // traced. Outside GetItems, _items is null and the Add here throws; ReadFolder catches
            // and traces that.
            if (result >= 0)
            {
                StoreItem item = new StoreItem(_holder, data, entry);
                _items.Add(item);
            }
            else
            {
                Trace.TraceError(RSN.I(3519), MethodBase.GetCurrentMethod(), result);
            }
            result = NativeMethods.FreeItem(_iNetwork, 1, ref data);
            if (result < 0)
            {
                Trace.TraceError(RSN.I(3519), MethodBase.GetCurrentMethod(), result);
            }
        }
    }
}
