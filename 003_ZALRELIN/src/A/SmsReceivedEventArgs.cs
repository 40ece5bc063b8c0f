namespace A
{
    /// <summary>
    /// A message's state flags as the message service reports a received message; it reports none
    /// (0), which counts the message as unread.
    /// </summary>
    [System.Flags]
    internal enum StateFlags
    {
        None = 0
    }

    internal delegate void SmsReceivedEventHandler(object sender, SmsReceivedEventArgs e);

    /// <summary>
    /// A message received from the phone (SmsManager.SmsReceived): ZAP's received-message
    /// arguments for its thread and message, incoming, with the flags it was received with.
    /// </summary>
    internal class SmsReceivedEventArgs : YAP
    {
        public SmsReceivedEventArgs(TM thread, JM message, string number, string name, string content, StateFlags flags)
            : base(thread, message, number, name, content, PTP.Input)
        {
            this.Flags = flags;
        }

        public StateFlags Flags { get; private set; }
    }
}
