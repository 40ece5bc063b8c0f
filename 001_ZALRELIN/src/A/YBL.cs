namespace A
{
    /// <summary>
    /// Which usbmuxd answers (DeviceManager.ServiceStatus): DL when it reports the device class
    /// MacIOS, Z for any other; 0 until a session has been opened.
    /// </summary>
    public enum YBL
    {
        Z = 1,
        DL = 2
    }
}
