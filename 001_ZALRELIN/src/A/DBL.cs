namespace A
{
    /// <summary>
    /// Result of a usbmuxd exchange (MuxConnection, DeviceManager; LockdownClient calls it
    /// UsbMuxResult). The named codes are the ones usbmuxd answers in its Result message; Z and DL
    /// are MuxConnection's and DeviceManager's own failures (no answer came, or the socket did
    /// not open; a message came without its data). The obfuscated copy names success LL or WL and
    /// a version mismatch OL; LockdownClient names a refused connection ConnectFailed, an unknown
    /// device DeviceNotConnected, a bad request BadHeader and no answer Timeout.
    /// </summary>
    public enum DBL
    {
        Success = 0,
        BadCommand = 1,
        BadDevice = 2,
        ConnectionRefused = 3,
        BadVersion = 6,
        Z = -1,
        DL = -2,
        LL = Success,
        WL = Success,
        OL = BadVersion,
        BadHeader = BadCommand,
        DeviceNotConnected = BadDevice,
        ConnectFailed = ConnectionRefused,
        Timeout = Z
    }
}
