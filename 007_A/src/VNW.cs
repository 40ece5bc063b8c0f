using System;
using System.Text;

namespace A
{
    /// <summary>
    /// Reads one record of a BlackBerry backup database (.ipd format) into BL: the database id
    /// (2 bytes), the record's length (4 bytes, counted after these six), then the record: its
    /// database version (1 byte), record handle (2 bytes) and unique id (4 bytes), and its fields,
    /// each a length (2 bytes), a type (1 byte) and that many bytes of data. Numbers are
    /// little-endian. QL returns the offset just past the record; each kind reads the fields it
    /// knows (ReadField) and leaves the others. The table name is the database the record is read
    /// from (GNW gives it).
    /// </summary>
    internal abstract class VNW<T> where T : class, new()
    {
        protected const int HeaderLength = 13;

        protected readonly string tableName;

        private T record;

        private int uniqueId;

        protected VNW(string tableName)
        {
            this.tableName = tableName;
        }

        public T BL
        {
            get { return this.record; }
        }

        /// <summary>The record's unique id in its database.</summary>
        protected int UniqueId
        {
            get { return this.uniqueId; }
        }

        public int QL(byte[] data, int offset)
        {
            int length = BitConverter.ToInt32(data, offset + 2);
            int end = offset + 6 + length;
            this.uniqueId = BitConverter.ToInt32(data, offset + 9);
            this.record = new T();
            int position = offset + HeaderLength;
            while (position + 3 <= end)
            {
                int fieldLength = BitConverter.ToUInt16(data, position);
                byte type = data[position + 2];
                position += 3;
                byte[] value = new byte[fieldLength];
                Buffer.BlockCopy(data, position, value, 0, fieldLength);
                this.ReadField(this.record, type, value);
                position += fieldLength;
            }
            this.Completed(this.record);
            return end;
        }

        protected abstract void ReadField(T record, byte type, byte[] value);

        /// <summary>Runs once all fields of a record are read.</summary>
        protected virtual void Completed(T record)
        {
        }

        /// <summary>A text field: UTF-8, ending at its first NUL.</summary>
        protected static string Text(byte[] value)
        {
            string text = Encoding.UTF8.GetString(value);
            int end = text.IndexOf('\0');
            return end < 0 ? text : text.Substring(0, end);
        }

        /// <summary>A time field: milliseconds since 1970-01-01 UTC (8 bytes).</summary>
        protected static DateTime Time(byte[] value)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(BitConverter.ToInt64(value, 0)).ToLocalTime();
        }
    }
}
