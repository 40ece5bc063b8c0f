using ZALRELIN.Device.WinPhone.Serialization;

namespace A
{
    /// <summary>
    /// A text-message record of a BlackBerry backup: its state (type 1, first byte 1 when it was
    /// received, else sent), number (2), text (4) and time (6). A conversation is the messages of
    /// one number, so SessionId is that number's digits.
    /// </summary>
    internal class INW<T> : VNW<T> where T : RNW, new()
    {
        public INW(string tableName)
            : base(tableName)
        {
        }

        protected override void ReadField(T record, byte type, byte[] value)
        {
            switch (type)
            {
                case 1:
                    record.I.SendState = value.Length > 0 && value[0] == 1 ? VTP.InBox : VTP.Sent;
                    break;
                case 2:
                    record.I.Number = Text(value);
                    break;
                case 4:
                    record.I.Content = Text(value);
                    break;
                case 6:
                    record.I.Time = Time(value);
                    break;
            }
        }

        protected override void Completed(T record)
        {
            record.I.Id = this.UniqueId;
            record.I.SmsType = LTP.SMS;
            long session = 0;
            foreach (char digit in record.I.Number ?? string.Empty)
            {
                if (char.IsDigit(digit))
                {
                    session = unchecked(session * 10 + (digit - '0'));
                }
            }
            record.SessionId = session;
        }
    }
}
