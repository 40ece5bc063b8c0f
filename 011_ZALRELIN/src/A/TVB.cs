using System;
using ZALRELIN.Device;

namespace A
{
    /// <summary>A combined delegate as the USB change handler it is.</summary>
    internal static class TVB
    {
        internal static UsbChangedHandler I(Delegate handler)
        {
            return (UsbChangedHandler)handler;
        }
    }
}
