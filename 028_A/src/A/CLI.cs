/*
 * Reports basic device information for one WmRapiConnection. The constructor fills a fixed
 * four-entry YSP and seeds DisplayName and IMEI from the connection's database record. The task
 * built by JU, and started by I, runs GetBasicInfo, which reloads manufacturer, model, alias and
 * display name and then raises SH with a successful result. Both events keep their delegates
 * through lock-free compare-and-swap accessors, and most remaining members return fixed values or
 * do nothing.
 */
using System;
using System.Collections.Generic;

using ZALRELIN.Device.WinPhone;

namespace A
{
    /// <summary>
    /// Only base device property is supported
    /// </summary>
    internal class CLI: DeviceInfoField, OXP, HIN
    {
        /// <summary>
        /// Source of every value read here: the VW.DB record is read in the constructor and again
        /// on each sync.
        /// </summary>
        private WmRapiConnection device;

        protected YSP baseItem;

        public CLI(WmRapiConnection device)
        {
            // These values are set once here and LoadBasicInfo never updates them; two of the four
            // entries start empty.
            var baseItemCache = new YSP();
            baseItemCache.Add(ZQI.I(1982), ZQI.I(2005));
            baseItemCache.Add(ZQI.I(2030), string.Empty);
            baseItemCache.Add(ZQI.I(2051), string.Empty);
            baseItemCache.Add(ZQI.I(2062), ZQI.I(2087));
            baseItem = baseItemCache;

            this.device = device;
            Model = string.Empty;
            Manufacturer = string.Empty;
            // get persisitence object from database
            DisplayName = device.VW.DB.VQ;
            IMEI = device.VW.DB.PY;
        }

        /// <summary>
        /// Ignores its argument.
        /// </summary>
        public void QH(TOB info)
        {
        }

        /// <summary>
        /// Its private setter is never called in this class, so the value stays at its default.
        /// </summary>
        public MXP BatteryStatus { get; private set; }

        public XXP BH { get { return baseItem; } }

        public XJN I(ZALRELIN.Device.SyncCompletedHandler handler, object state)
        {
            var xmn = JU(handler, state);
            xmn.PL();
            return xmn;
        }

        public YMN JU(ZALRELIN.Device.SyncCompletedHandler handler, object state)
        {
            return new YMN(new OMN(GetBasicInfo), null, handler, state);
        }

        /// <summary>
        /// Task body: loads the values, then raises SH with the result that task.YV(true) builds,
        /// and reports true whatever was loaded.
        /// </summary>
        private bool GetBasicInfo(YMN task, object state)
        {
            LoadBasicInfo();

            OnSyncCompleted(((KMN)task).YV(true));
            return true;
        }

        private void LoadBasicInfo()
        {
            Manufacturer = device.VW.DB.RY;
            Model = device.VW.DB.MY;
            Alias = device.VW.DB.NY;

            // When JEN.LL is set, the database VQ value is used directly; otherwise the OVI node's
            // FY.XL is preferred.
            if (JEN.LL)
            {
                DisplayName = device.VW.DB.VQ;
            }
            else
            {
                var nodeProperty = OVI.I(device.VW.DB);
                if (null != nodeProperty)
                {
                    DisplayName = nodeProperty.FY.XL;
                }
                // Also covers a null node: DisplayName then keeps its earlier value, and it falls
                // back to VQ only if that value is null or empty.
                if (string.IsNullOrEmpty(DisplayName))
                {
                    DisplayName = device.VW.DB.VQ;
                }
            }
        }

        private void OnSyncCompleted(ZALRELIN.Device.SyncCompletedEventArgs e)
        {
            // Copied to a local first, so a handler removed on another thread between the null
            // check and the call cannot leave a null to invoke.
            ZALRELIN.Device.SyncCompletedHandler syncCompleted = this.syncCompletedHandler;
            if (syncCompleted != null)
                syncCompleted.Invoke(this, e);
        }

        private void OnBasicInfoUpdated(EventArgs e)
        {
            EventHandler basicInfoUpdated = this.basicInfoUpdatedHandler;
            if (basicInfoUpdated != null)
                basicInfoUpdated.Invoke(this, e);
        }

        public bool LE()
        {
            return false;
        }

        public event ZALRELIN.Device.SyncCompletedHandler SH
        {
            // Lock-free add: combine the new handler with a snapshot, and publish the result only
            // if the field still equals that snapshot. If another thread changed the field
            // meanwhile, retry with the value CompareExchange returns. Remove and both XH
            // accessors follow the same loop.
            add
            {
                ZALRELIN.Device.SyncCompletedHandler syncCompleted = this.syncCompletedHandler;
                ZALRELIN.Device.SyncCompletedHandler wasSyncCompleted;
                do
                {
                    wasSyncCompleted = syncCompleted;
                    syncCompleted = System.Threading.Interlocked.CompareExchange<ZALRELIN.Device.SyncCompletedHandler>(ref this.syncCompletedHandler, (ZALRELIN.Device.SyncCompletedHandler)Delegate.Combine(wasSyncCompleted, value), syncCompleted);
                }
                while (syncCompleted != wasSyncCompleted);
            }
            remove
            {
                ZALRELIN.Device.SyncCompletedHandler syncCompleted = this.syncCompletedHandler;
                ZALRELIN.Device.SyncCompletedHandler wasSyncCompleted;
                do
                {
                    wasSyncCompleted = syncCompleted;
                    syncCompleted = System.Threading.Interlocked.CompareExchange<ZALRELIN.Device.SyncCompletedHandler>(ref this.syncCompletedHandler, (ZALRELIN.Device.SyncCompletedHandler)Delegate.Remove(wasSyncCompleted, value), syncCompleted);
                }
                while (syncCompleted != wasSyncCompleted);
            }
        }

        public event EventHandler XH
        {
            add
            {
                EventHandler basicInfoUpdated = this.basicInfoUpdatedHandler;
                EventHandler wasBasicInfoUpdated;
                do
                {
                    wasBasicInfoUpdated = basicInfoUpdated;
                    basicInfoUpdated = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.basicInfoUpdatedHandler, (EventHandler)Delegate.Combine(wasBasicInfoUpdated, value), basicInfoUpdated);
                }
                while (basicInfoUpdated != wasBasicInfoUpdated);
            }
            remove
            {
                EventHandler basicInfoUpdated = this.basicInfoUpdatedHandler;
                EventHandler wasBasicInfoUpdated;
                do
                {
                    wasBasicInfoUpdated = basicInfoUpdated;
                    basicInfoUpdated = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.basicInfoUpdatedHandler, (EventHandler)Delegate.Remove(wasBasicInfoUpdated, value), basicInfoUpdated);
                }
                while (basicInfoUpdated != wasBasicInfoUpdated);
            }
        }

        /// <summary>
        /// SyncState and SyncVersion are never set in this class, so they stay at their defaults.
        /// </summary>
        public EIN SyncState { get; private set; }

        public int SyncVersion { get; private set; }

        public HOB PH
        {
            get { return HOB.Windows; }
            set { }
        }

        public KIN DL
        {
            get { return KIN.Task; }
        }

        /// <summary>
        /// Subscriptions are accepted and dropped, so NH never calls a handler.
        /// </summary>
        public event NXP NH
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Each get returns a new Version parsed from a fixed string; set ignores the value and
        /// writes that same string to OSVersionCode.
        /// </summary>
        public Version VH 
        {
            get { return new Version("7.10.8107.103"); }
            set { this.OSVersionCode = "7.10.8107.103"; }
        }
    
        private ZALRELIN.Device.SyncCompletedHandler syncCompletedHandler;

        private EventHandler basicInfoUpdatedHandler;
    }
}
