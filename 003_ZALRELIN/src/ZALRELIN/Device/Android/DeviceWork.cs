using UR = ZALRELIN.Device.Android.Connection;
using PM = A.DeviceConnectionManager;
using A;
using ZALRELIN.Device;

namespace ZALRELIN.Device.Android
{
    class DeviceWork : YMN
    {
        protected FV _device;
        protected PM _connection;

        public DeviceWork(FV device, SyncCompletedHandler completedHandle, object userToken)
            : base(completedHandle, userToken)
        {
            _device = device;
            // The connection is captured once at construction, so a later change of the hub's connection is
            // not seen by this work.
            _connection = device.ProtocolManager;
        }

        public void ResetState()
        {
            // Clears the EV flag held by the base class: the task's cancel flag ZL (EV in the
            // version this file was built against, a property beside YMN's EV methods; a guess,
            // no file shows which of YMN's settable flags it is).
            base.ZL = false;
        }

        public FV Device
        {
            get { return _device; }
        }

        public PM Connection
        {
            get { return _connection; }
        }

        public UR Channel
        {
            get { return _connection.Connection; }
        }
    }
}
