using ZALRELIN.Device;

namespace A
{
    /// <summary>
    /// Sends the message service's queued messages one after the other on its connection, as a
    /// step of the task that takes them from the send queue; it stops at the first that fails.
    /// </summary>
    internal class BN : YMN
    {
        private readonly SmsManager manager;
        private readonly JN[] messages;

        public BN(SmsManager manager, JN[] messages, SyncCompletedHandler completed, object state)
            : base(completed, state)
        {
            this.manager = manager;
            this.messages = messages;
        }

        protected override bool I(object state)
        {
            foreach (JN message in messages)
            {
                if (!NB(message.PL(manager.Connection)))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
