/*
 * Connection state codes; the unnumbered members count up from -4, so NoError is -1 and Reading is
 * 0.
 */
namespace ZALRELIN.Device.IOS.Network.Protocols.MobileSync
{
    internal enum Duplex
    {
        DtInit = -4,
        DtDisc,
        Invalid,
        NoError,
        Reading,
        Writing,
        Seeking,
        Closing,
        ONERROR = 6
    }
}
