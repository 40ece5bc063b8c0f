using ZALRELIN.Device.WinPhone.Serialization;

namespace A
{
    /// <summary>
    /// A record of the backup's second call database (GNW reads it after the call log, with the
    /// same fields, and passes over a record it cannot read).
    /// </summary>
    internal class PNW<T> : ONW<T> where T : CalllogRecord, new()
    {
        public PNW(string tableName)
            : base(tableName)
        {
        }
    }
}
