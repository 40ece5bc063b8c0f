namespace A
{
    /// <summary>
    /// The side of a connection that its own tasks drive (002's readable name:
    /// IDeviceConnection): they set the status, read the notice last shown, ask whether a reboot
    /// target can be reached now (GW), pass a device event on (PL), and hold back status changes
    /// while the device is expected to drop (XW) until NW releases them.
    /// </summary>
    public interface LUQ
    {
        YUQ SQ { get; set; }
        EUQ XQ { get; }
        bool GW(LDB mode);
        bool PL(GJN task, UOB option);
        void XW(JUQ hold);
        bool NW(bool raise);
    }
}
