namespace A
{
    /// <summary>
    /// Status of a connection (002's readable name: ConnectionStatus). Names that several parts
    /// give the same status share its value: Connected (uhn, DeviceConnected, 4), Disconnected
    /// (FEN, set when the device is removed), Unauthorized (LHN, pairing refused), the network
    /// status (Network, WL) and the finished sync (DONE, EU).
    /// </summary>
    public enum YUQ
    {
        Idle = 0,
        THN = 1,
        WaitingForDevice = 2,
        DeviceFound = 3,
        Connected = 4,
        uhn = Connected,
        DeviceConnected = Connected,
        Disconnected = 5,
        FEN = Disconnected,
        WrongMode = 6,
        Unauthorized = 7,
        LHN = Unauthorized,
        NoPermissions = 8,
        Error = 9,
        bsy = 10,
        mre = 11,
        KHN = 12,
        PHN = 13,
        NHN = 14,
        Network = 15,
        WL = Network,
        DONE = 16,
        EU = DONE,
        Loading = 17,
        Saving = 18,
        Invalid = 19,
    }
}
