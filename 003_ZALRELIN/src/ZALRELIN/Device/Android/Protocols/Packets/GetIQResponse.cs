namespace ZALRELIN.Device.Android.Protocols.Packets
{
    /// <summary>
    /// The reply read without a type of its own: only the IQ packet's type and error are wanted.
    /// </summary>
    public class GetIQResponse : IQResponse
    {
    }
}
