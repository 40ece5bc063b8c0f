namespace A
{
    /// <summary>
    /// Where a device is rebooted to (002's readable name: RebootMode): a plain reboot (I), the
    /// Android targets, the iOS extra action and a forced reboot.
    /// </summary>
    public enum LDB
    {
        I = 0,
        Bootloader = 1,
        Recovery = 2,
        Download = 3,
        Extra = 4,
        ForceReboot = 5,
    }
}
