/*
 * Declares two native callback signatures whose context, service and iterator arguments are raw
 * pointers.
 */
using System;
using ZALRELIN.Device;

namespace ZALRELIN.Device.Internal
{
    internal delegate void ServiceInterestCallback(IntPtr refcon, IntPtr service, uint messageType, IntPtr messageArgument);

    internal delegate void ServiceMatchingCallback(IntPtr refcon, IntPtr iterator);
}
