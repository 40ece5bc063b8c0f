/*
 * Carries the AMDevice to DeviceChanged handlers; IsRecognized reads the device's current state at
 * read time, not when raised.
 */
using System;

namespace A
{
    public class AMDeviceEventArgs : EventArgs
    {
        private AMDevice device;

        public AMDeviceEventArgs(AMDevice device)
        {
            this.device = device;
        }

        public AMDevice Device
        {
            get { return this.device; }
        }

        public bool IsRecognized
        {
            get { return this.device.IsRecognized; }
        }
    }
}
