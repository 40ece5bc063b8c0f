/*
 * Abstract base for version-specific database accessors. The constructor creates a SQLiteHelper
 * right away with Unix-epoch UTC dates and WAL journaling. Create picks BLV for major version 8
 * and above and QLV otherwise. Update writes through that helper and, for added items, reads the
 * new id back into the item DWV.I returns. The helper is disposed through Dispose or the
 * finalizer.
 */
using System;
using System.Data.SQLite;
using System.IO;

namespace A
{
    public abstract class WLV
    {
        protected string connectionString;
        protected Version version;
        protected SQLiteHelper database;

        public WLV(Version version, string strConnection)
        {
            this.version = version;
            this.connectionString = strConnection;
            // Unlike KDV, the helper is created here, so building any subclass creates it before
            // any query runs.
            this.database = new SQLiteHelper(this.connectionString, SQLiteDateFormats.UnixEpoch, DateTimeKind.Utc, SQLiteJournalModeEnum.Wal);
        }

        ~WLV()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The helper is disposed whether this is called from Dispose or from the finalizer;
        /// disposing is not consulted.
        /// </summary>
        public void Dispose(bool disposing)
        {
            if (this.database != null)
            {
                this.database.Dispose();
            }
        }


        public static DLV Create(Version version, string strConnection)
        {
            return WLV.Create(version, strConnection, false);
        }

        /// <summary>
        /// Example: version 9.0 returns a BLV and 7.1 returns a QLV; flag is passed on unchanged.
        /// </summary>
        public static DLV Create(Version version, string strConnection, bool flag)
        {
            if (version.Major >= 8)
            {
                return new BLV(version, strConnection, flag);
            }
            return new QLV(version, strConnection, flag);
        }

        public bool Exists
        {
            // Treats the connection string as a file path, so this is true only when that string
            // names an existing file.
            get { return File.Exists(this.connectionString); }
        }

        private int GetLastInsertId()
        {
            // Narrowed to int, so an id above int.MaxValue would wrap in the default unchecked
            // context.
            return (int)this.database.ExecuteDefaultLong();
        }

        internal int Update(string sql, IKQ query, object parameter)
        {
            return this.Update(sql, query, null, parameter);
        }

        /// <summary>
        /// When the item was added and a row was affected, the new row id
        /// is written back into NL of the object DWV.I returns.
        /// </summary>
        internal int Update(string sql, IKQ query, object firstParameter, object secondParameter)
        {
            // query.WY goes to the helper and is also tested below.
            int num = this.database.Update(sql, query.WY, firstParameter, secondParameter);
            if (num > 0)
            {
                if (query.WY == RKQ.Added)
                {
                    NJP item = DWV.I(query);
                    if (item != null)
                    {
                        item.NL = this.GetLastInsertId();
                    }
                }
            }
            return num;
        }
    }
}
