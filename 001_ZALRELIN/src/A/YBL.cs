namespace A
{
    /// <summary>
    /// Which usbmuxd answers (DeviceManager.ServiceStatus): DL when it reports the device class
    /// MacIOS, Z for any other; 0 until a session has been opened. 014's connection names the
    /// driver it runs on AMDS (the Windows device service's usbmuxd, Z) and AMRP (DL).
    /// </summary>
    public enum YBL
    {
        Z = 1,
        DL = 2,
        AMDS = Z,
        AMRP = DL
    }
}
