/*
 * Carries the AMDevice whose connection changed; IsConnected reads the device's state when
 * accessed, not when raised.
 */
using System;
using ZALRELIN.Device;

namespace A {
  public class DeviceConnectionEventArgs : EventArgs {
    private AMDevice device;

    public DeviceConnectionEventArgs(AMDevice device) {
      this.device = device;
    }

    public AMDevice Device {
      get {
        return device;
      }
    }

    public bool IsConnected {
      get {
        return device.IsConnected;
      }
    }
  }
}
