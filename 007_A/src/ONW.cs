using System;
using ZALRELIN.Device.WinPhone.Serialization;

namespace A
{
    /// <summary>
    /// A call-log record of a BlackBerry backup: its direction (type 2: 0 received, 1 placed,
    /// 2 and 3 missed), duration in seconds (type 3), time (type 4), number (type 12) and the
    /// contact's name (type 31). The record id is its unique id.
    /// </summary>
    internal class ONW<T> : VNW<T> where T : CalllogRecord, new()
    {
        public ONW(string tableName)
            : base(tableName)
        {
        }

        protected override void ReadField(T record, byte type, byte[] value)
        {
            switch (type)
            {
                case 2:
                    record.CallType = value[0] == 0 ? CIP.CalllogIn : value[0] == 1 ? CIP.CalllogOut : CIP.CalllogInMissing;
                    break;
                case 3:
                    record.Duration = BitConverter.ToInt32(value, 0);
                    break;
                case 4:
                    record.Time = Time(value);
                    break;
                case 12:
                    record.Number = Text(value);
                    break;
                case 31:
                    record.ContactName = Text(value);
                    break;
            }
        }

        protected override void Completed(T record)
        {
            record.Id = this.UniqueId;
        }
    }
}
