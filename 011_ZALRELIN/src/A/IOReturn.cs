namespace A
{
    /// <summary>
    /// An IOKit/Mach call's result (IOReturn, kern_return_t), the name 011's files call ABB: I is
    /// success (kIOReturnSuccess), LL a timeout (kIOReturnTimeout, the value BaseDefine's
    /// UsbEventType.Timeout carries), which the device helper maps to a wait timeout.
    /// </summary>
    public enum IOReturn : uint
    {
        I = 0,
        LL = 0xE00002D6
    }
}
