namespace A
{
    /// <summary>
    /// Kind of a connection (002's readable name: ConnectionKind): over USB (FEN, USB2; an adb
    /// forward over USB is 1), wireless (2), network, a file-backed one (MD), and the data kinds
    /// that a backup connection covers (CalllogsDI, DataDI, MediaDI, combined).
    /// </summary>
    public enum GUQ
    {
        None = 0,
        FEN = 1,
        Usb = FEN,
        USB2 = FEN,
        Wireless = 2,
        Network = 3,
        MD = 4,
        CalllogsDI = 0x10,
        DataDI = 0x20,
        MediaDI = 0x40,
    }
}
