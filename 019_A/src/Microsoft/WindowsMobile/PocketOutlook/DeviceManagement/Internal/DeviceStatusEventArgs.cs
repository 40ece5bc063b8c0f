/*
 * Carries a device's id, name and status to event handlers and turns the raw int status into
 * DeviceStatus once, at construction.
 */
using System;

namespace Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal
{
    public class DeviceStatusEventArgs : EventArgs
    {
        private string _deviceId;
        private string _name;
        private DeviceStatus _status;

        public DeviceStatusEventArgs(string deviceId, string name, int status)
        {
            _deviceId = deviceId;
            _name = name;
            // The cast does no range check, so an int that matches no named DeviceStatus member is
            // kept as that numeric value.
            _status = (DeviceStatus)status;
        }

        public string DeviceId
        {
            get { return _deviceId; }
        }

        public string Name
        {
            get { return _name; }
        }

        public DeviceStatus Status
        {
            get { return _status; }
        }
    }
}
