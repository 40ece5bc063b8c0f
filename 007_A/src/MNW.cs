namespace A
{
    /// <summary>
    /// A file record of a BlackBerry backup: its path on the phone (type 1) and its local path
    /// (type 2), as text.
    /// </summary>
    internal class MNW<T> : VNW<T> where T : JNW, new()
    {
        public MNW(string tableName)
            : base(tableName)
        {
        }

        protected override void ReadField(T record, byte type, byte[] value)
        {
            if (type == 1)
            {
                record.Path = Text(value);
            }
            else if (type == 2)
            {
                record.LocalPath = Text(value);
            }
        }
    }
}
