using ZALRELIN.Device.WinPhone.Serialization;

namespace A
{
    /// <summary>
    /// A text message read from a BlackBerry backup (INW gives it): I is the message, SessionId
    /// the conversation it belongs to (GNW makes one thread of each).
    /// </summary>
    internal class RNW
    {
        private readonly MsgItemRecord message = new MsgItemRecord();

        public MsgItemRecord I
        {
            get { return this.message; }
        }

        public long SessionId;
    }
}
