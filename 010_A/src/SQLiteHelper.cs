/*
 * Runs SQL against a single SQLite connection and writes DataTables back to tables. Each distinct
 * SQL text gets one prepared command, kept in a QueryCache. Running the same text again reuses
 * that command and swaps in new parameters. Table writes go through a TableCache per table name,
 * which holds a data adapter with generated insert, update and delete commands, a working
 * DataTable and an FKQ mapper. The execute methods lock the helper instance and open the
 * connection when it is not already open. Dispose releases both caches and then closes and
 * disposes the connection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Text;
using System.Threading;

namespace A
{
    /// <summary>
    /// Owns the connection it holds, including one passed in from outside, and closes and disposes
    /// it in Dispose.
    /// </summary>
    public sealed class SQLiteHelper : IDisposable
    {
        /// <summary>
        /// Builds the connection in at most two passes. A password is applied only to a file that
        /// already exists and whose header marks it as encrypted. The connection is built here but
        /// not opened; the execute methods open it on first use.
        /// </summary>
        public SQLiteHelper(string dbPath, string password, bool pooling)
        {
            // Pass 0 and pass 1; the break after a successful build ends the loop early.
            for (int i = 0; i < 2; i++)
            {
                try
                {
                    // Also sets the exists field that the Exists property reports.
                    bool encrypted = SQLiteHelper.IsEncrypted(dbPath, out this.exists);

                    // Example: a path with no file yet gives exists false, so a password such as
                    // "abc" is dropped and the connection string carries none.
                    if (encrypted == false || this.exists == false)
                    {
                        password = string.Empty;
                    }


                    SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
                    builder.DataSource = dbPath;

                    if (!string.IsNullOrEmpty(password))
                    {
                        builder.Password = password;
                    }

                    builder.Pooling = pooling;

                    this.connection = new SQLiteConnection(builder.ToString());
                    if (this.exists == true && encrypted == false)
                    {
                        if (!string.IsNullOrEmpty(password))
                        {
                            this.connection.Close();
                            this.connection = SQLiteHelper.OpenWithPassword(dbPath, password, pooling);
                        }
                    }
                    break;
                }
                catch (SQLiteException ex)
                {
                    // When SQLite reports that the file is not a database and a password is known,
                    // the connection is rebuilt through OpenWithPassword and the loop takes its
                    // next pass. Any other SQLite error is rethrown at once.
                    if (ex.ResultCode == SQLiteErrorCode.NotADb)
                    {
                        if (!string.IsNullOrEmpty(password))
                        {
                            this.connection = SQLiteHelper.OpenWithPassword(dbPath, password, pooling);
                            continue;
                        }
                    }
                    throw;
                }
                catch (Exception)
                {
                    // Other failures are retried once: pass 0 waits and goes round again, and pass
                    // 1 rethrows.
                    if (i >= 1)
                    {
                        throw;
                    }
                    Thread.Sleep(200); //等待200毫秒后再試
                    continue;
                }
            }
        }

        /// <summary>
        /// No password and no pooling.
        /// </summary>
        public SQLiteHelper(string dbPath) : this(dbPath, string.Empty, false)
        {
        }

        public SQLiteHelper(string dbPath, SQLiteDateFormats format, DateTimeKind kind) : this(dbPath, format, kind, SQLiteJournalModeEnum.Default)
        {
        }

        /// <summary>
        /// Keyed by table name. Each entry keeps its adapter and mapper for the life of the helper.
        /// </summary>
        private Dictionary<string, TableCache> tableCaches = new Dictionary<string, TableCache>();

        /// <summary>
        /// Keyed by the exact SQL text, so texts that differ only in spacing or case get separate
        /// prepared commands.
        /// </summary>
        private Dictionary<string, QueryCache> queryCaches = new Dictionary<string, QueryCache>();
        /// <summary>
        /// Sets exists to true without checking the disk. FailIfMissing makes opening fail when the
        /// file is absent, instead of creating the file.
        /// </summary>
        public SQLiteHelper(string dbPath, SQLiteDateFormats format, DateTimeKind kind, SQLiteJournalModeEnum journalMode)
        {
            this.exists = true;
            SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
            builder.DataSource = dbPath;
            builder.Pooling = false;
            builder.FailIfMissing = true;
            builder.DateTimeFormat = format;
            builder.DateTimeKind = kind;
            builder.JournalMode = journalMode;
            this.connection = new SQLiteConnection(builder.ToString());
        }

        /// <summary>
        /// exists stays false here, so Exists reports false for a wrapped connection.
        /// </summary>
        public SQLiteHelper(SQLiteConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// Dispose(false) returns immediately, so the finalizer releases nothing.
        /// </summary>
        ~SQLiteHelper()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Close()
        {
            this.Dispose();
        }

        /// <summary>
        /// Only an explicit Dispose or Close releases anything. The caches go first, because their
        /// commands and adapters use the connection, which is closed last.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing == false)
            {
                return;
            }


            if (this.tableCaches != null)
            {
                foreach (KeyValuePair<string, TableCache> pair in this.tableCaches)
                {
                    pair.Value.Dispose();
                }

                this.tableCaches = null;
            }

            if (this.queryCaches != null)
            {
                // The field is nulled before its entries are disposed, so the helper no longer
                // refers to the commands while they are being released.
                Dictionary<string, QueryCache> queries = this.queryCaches;
                this.queryCaches = null;

                foreach (KeyValuePair<string, QueryCache> pair in queries)
                {
                    pair.Value.Dispose();
                }
            }

            if (this.connection != null)
            {
                try
                {
                    // An error while closing is handed to JKN.I, and the connection is still
                    // disposed and cleared after it.
                    if (this.connection.State == ConnectionState.Open)
                    {
                        this.connection.Close();
                    }
                }
                catch (Exception ex)
                {
                    JKN.I(ex);
                }
                this.connection.Dispose();
                this.connection = null;
            }
        }

        /// <summary>
        /// Creates an empty database file at the path. Any exception is passed to JKN.I and
        /// reported as false instead of being thrown.
        /// </summary>
        public static bool CreateDatabase(string path)
        {
            bool result = true;
            try
            {
                SQLiteConnection.CreateFile(path);
            }
            catch (Exception e)
            {
                result = false;                
                JKN.I(GFQ.I(UKQ.I(446), e), MKN.Q);
            }
            return result;
        }

        /// <summary>
        /// Reports encrypted when the file starts with something other than the header string from
        /// UKQ.I(487). It reads as many UTF-8 characters as that string has and compares them
        /// ordinally. A missing file, a file no longer than the header, or a read error all give
        /// false.
        /// </summary>
        public static bool IsEncrypted(string path, out bool exists)
        {
            exists = File.Exists(path);
            if (exists == true)
            {
                try
                {
                    using (FileStream stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        // A file only as long as the header, or shorter, counts as not encrypted.
                        // An empty file made by CreateDatabase is one example.
                        if (stream.Length > UKQ.I(487).Length)
                        {
                            BinaryReader reader = new BinaryReader(stream, Encoding.UTF8);
                            char[] chArray = reader.ReadChars(UKQ.I(487).Length);
                            string text = new string(chArray);
                            return string.Equals(text, UKQ.I(487)) == false;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// Returns an already open connection. The password goes into the connection string, and
        /// ChangePassword is then called with that same password.
        /// </summary>
        private static SQLiteConnection OpenWithPassword(string path, string password, bool pooling)
        {
            SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
            builder.DataSource = path;
            if (string.IsNullOrEmpty(password) == false)
            {
                builder.Password = password;
            }
            builder.Pooling = pooling;
            SQLiteConnection conn = new SQLiteConnection(builder.ToString());
            conn.Open();
            conn.ChangePassword(password);
            return conn;
        }

        private QueryCache GetQuery(string sql, params SQLiteParameter[] parameters)
        {
            // Opened first: a new cached command is prepared, which needs an open connection.
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }
            QueryCache query;
            // On a cache hit the prepared command is reused. A null parameter array keeps the
            // parameters from the previous call with this SQL text.
            if (this.queryCaches.TryGetValue(sql, out query) == true)
            {
                query.SetParameters(parameters);
            }
            else
            {
                query = new QueryCache(this.connection, sql, parameters);
                queryCaches.Add(sql, query);
            }

            return query;
        }

        /// <summary>
        /// Same cache lookup as GetQuery, but returns the command's adapter, which is created on
        /// first use.
        /// </summary>
        private SQLiteDataAdapter GetDataAdapter(string sql, params SQLiteParameter[] parameters)
        {
            // Opened first: a new cached command is prepared, which needs an open connection.
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }
            QueryCache query;
            if (this.queryCaches.TryGetValue(sql, out query) == true)
            {
                query.SetParameters(parameters);
            }
            else
            {
                query = new QueryCache(this.connection, sql, parameters);
                queryCaches.Add(sql, query);
            }

            return query.Adapter;
        }

        /// <summary>
        /// Shares the cache with GetQuery, so ExecuteScalar and ExecuteDataTable given the same SQL
        /// text run the same command object.
        /// </summary>
        private SQLiteCommand GetCommand(string sql, params SQLiteParameter[] parameters)
        {
            // Opened first: a new cached command is prepared, which needs an open connection.
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }
            QueryCache query;
            if (this.queryCaches.TryGetValue(sql, out query) == true)
            {
                query.SetParameters(parameters);
            }
            else
            {
                query = new QueryCache(this.connection, sql, parameters);
                queryCaches.Add(sql, query);
            }

            return query.Command;
        }

        /// <summary>
        /// Returns a new DataTable on every call. The caller owns it and the cache keeps no
        /// reference to it.
        /// </summary>
        public DataTable ExecuteDataTable(string sql, params SQLiteParameter[] parameters)
        {
            lock(this)
            {
                QueryCache query = this.GetQuery(sql, parameters);
                return query.Fill();
            }
        }

        public DataTable ExecuteDataTable(string sql)
        {
            // Passing null binds to the params array itself. The command therefore keeps whatever
            // parameters this SQL text last had.
            return this.ExecuteDataTable(sql, null);
        }

        /// <summary>
        /// Fills a table, passes it and T to FKQ, and returns what its I&lt;T&gt; produces. The
        /// table is disposed once mapping is done.
        /// </summary>
        public List<T> ExecuteList<T>(string sql, params SQLiteParameter[] parameters)
        {
            using (DataTable dt = this.ExecuteDataTable(sql, parameters))
            {
                if (dt != null)
                {
                    FKQ mapper = new FKQ(typeof(T), dt);
                    return mapper.I<T>();
                }
            }
            return null;
        }

        /// <summary>
        /// Casts the first column of each row straight to T. A NULL cell (DBNull) or a boxed long
        /// read as int throws InvalidCastException.
        /// </summary>
        public List<T> ExecuteColumn<T>(string sql, params SQLiteParameter[] parameters)
        {
            var list = new List<T>();
            using (var dt = this.ExecuteDataTable(sql, parameters))
            {
                if (dt != null)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        list.Add((T)row[0]);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// The named column of every row, cast as ExecuteColumn casts the first one.
        /// </summary>
        public List<T> ExecuteColumn<T>(string sql, string column)
        {
            var list = new List<T>();
            // No parameters are passed, so the cached command keeps any set earlier for this SQL
            // text. A missing column name throws.
            using (var dt = this.ExecuteDataTable(sql, null))
            {
                foreach (DataRow row in dt.Rows)
                {
                    list.Add((T)row[column]);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the first column only, with NULL as null. The reader is disposed when the loop
        /// ends.
        /// </summary>
        public List<object> ExecuteObjectList(string sql, params SQLiteParameter[] parameters)
        {
            List<object> list = new List<object>();
            using (SQLiteDataReader reader = this.ExecuteReader(sql, parameters))
            {
                while (reader.Read())
                {
                    object v = null;
                    if (!reader.IsDBNull(0))
                    {
                        v = reader.GetValue(0);
                    }
                    list.Add(v);
                }
            }
            return list;
        }

        /// <summary>
        /// Converts each non-NULL first-column value with Convert.ToString. NULL stays null, not an
        /// empty string.
        /// </summary>
        public List<string> ExecuteStringList(string sql, params SQLiteParameter[] parameters)
        {
            var list = new List<string>();
            using (SQLiteDataReader reader = this.ExecuteReader(sql, parameters))
            {
                while (reader.Read())
                {
                    string v = null;
                    if (!reader.IsDBNull(0))
                    {
                        v = Convert.ToString(reader.GetValue(0));
                    }
                    list.Add(v);
                }
            }
            return list;
        }

        /// <summary>
        /// A name that does not start with the UKQ.I(518) text, compared case-insensitively, is
        /// placed into the UKQ.I(531) format before it becomes the adapter's select command.
        /// </summary>
        private SQLiteDataAdapter CreateTableAdapter(string tableName)
        {
            string name = tableName;
            if (name.StartsWith(UKQ.I(518), StringComparison.OrdinalIgnoreCase) == false)
            {
                name = string.Format(UKQ.I(531), tableName);
            }

            SQLiteCommand cmd = new SQLiteCommand(name, this.connection);
            SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd);
            SQLiteCommandBuilder builder = new SQLiteCommandBuilder(adapter);

            // OverwriteChanges makes the generated update and delete statements find rows by
            // primary key alone. SetAllValues false makes updates write only the columns that
            // changed.
            builder.ConflictOption = ConflictOption.OverwriteChanges;
            builder.SetAllValues = false;
            adapter.InsertCommand = builder.GetInsertCommand(true);

            // If building the delete or update command throws, the error goes to JKN.I and the
            // adapter keeps only its insert command. Updating changed or deleted rows then fails,
            // and the Update methods report that as -1.
            try
            {
                adapter.DeleteCommand = builder.GetDeleteCommand(true);
                adapter.UpdateCommand = builder.GetUpdateCommand(true);
            }
            catch (Exception e)
            {
                JKN.I(UKQ.I(582), e);
            }

            return adapter;
        }

        private SQLiteDataAdapter GetTableAdapter(string tableName, Type type)
        {
            TableCache cache = this.GetTableCache(tableName, type);
            return cache.Adapter;
        }

        /// <summary>
        /// The first call for a table fills the working table with that table's current rows and
        /// builds the mapper for the given type. Later calls only empty the working table. A type
        /// passed on a later call is ignored.
        /// </summary>
        private TableCache GetTableCache(string tableName, Type type)
        {
            TableCache cache;
            if (this.tableCaches.TryGetValue(tableName, out cache) == true)
            {
                // Removes the rows but keeps the columns loaded on first use.
                cache.Table.Clear();
            }
            else
            {
                cache = new TableCache();
                cache.Adapter = this.CreateTableAdapter(tableName);
                cache.Table = new DataTable();
                cache.Adapter.Fill(cache.Table);
                cache.Mapper = new FKQ(type, cache.Table);
                tableCaches.Add(tableName, cache);
            }

            return cache;
        }

        /// <summary>
        /// Returns the number of rows the adapter wrote. The rows to write come from their RowState
        /// in the given table.
        /// </summary>
        public int Update(string tableName, DataTable table)
        {
            SQLiteDataAdapter adapter = this.GetTableAdapter(tableName, null);
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }

            try
            {
                // Errors are logged and reported as -1, as ExecuteBatch reports them.
                return adapter.Update(table);
            }
            catch (Exception ex)
            {
                JKN.Z(UKQ.I(625), ex);
                return -1;
            }
        }

        /// <summary>
        /// Writes only the given rows, matched by their RowState, through the cached adapter for
        /// the table.
        /// </summary>
        public int Update(string tableName, DataRow[] rows)
        {
            SQLiteDataAdapter adapter = this.GetTableAdapter(tableName, null);
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }

            try
            {
                return adapter.Update(rows);
            }
            catch (Exception ex)
            {
                JKN.Z(UKQ.I(684), ex);
                return -1;
            }
        }

        public int Update(string tableName, DataRow row)
        {
            return this.Update(tableName, new DataRow[] { row });
        }

        /// <summary>
        /// The item is treated as the new value, with no old value.
        /// </summary>
        public int Update(string tableName, RKQ state, object item)
        {
            return this.Update(tableName, state, null, item);
        }

        /// <summary>
        /// The mapper type comes from oldItem, or from newItem when oldItem is null. It is only
        /// used when this table has no cache entry yet.
        /// </summary>
        public int Update(string tableName, RKQ state, object oldItem, object newItem)
        {
            Type type = null;
            if (oldItem != null)
            {
                type = oldItem.GetType();
            }
            else if (newItem != null)
            {
                type = newItem.GetType();
            }
            // Empties the cached working table before the mapper call. What the adapter then
            // writes is the content of cache.Table after that call.
            TableCache cache = this.GetTableCache(tableName, type);
            DataTable dt = cache.Mapper.I(oldItem, newItem, state);
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }

            try
            {
                return cache.Adapter.Update(cache.Table);
            }
            catch (Exception e)
            {
                JKN.Z(UKQ.I(684), e);
                return -1;
            }
        }

        /// <summary>
        /// The mapper turns the items into a DataTable, which goes through Update(tableName,
        /// DataTable). That call fetches the same cache again. The temporary table is disposed
        /// afterwards.
        /// </summary>
        public int Update<T>(string tableName, IList<T> items)
        {
            TableCache cache = this.GetTableCache(tableName, typeof(T));
            using (DataTable dt = cache.Mapper.I<T>(items))
            {
                return this.Update(tableName, dt);
            }
        }

        public int ExecuteNonQuery(string sql, params SQLiteParameter[] parameters)
        {
            lock(this)
            {
                SQLiteCommand cmd = this.GetCommand(sql, parameters);
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Every statement receives the same parameter array, and affected-row counts are summed.
        /// For example, counts of 2, 0 and 5 return 7. Any failure rolls the whole batch back and
        /// returns -1.
        /// </summary>
        public int ExecuteBatch(string[] sqls, params SQLiteParameter[] parameters)
        {
            lock(this)
            {
                int num = 0;
                if (this.connection.State != ConnectionState.Open)
                {
                    this.connection.Open();
                }

                SQLiteTransaction trans = this.connection.BeginTransaction();
                try
                {
                    for (int i = 0; i < sqls.Length; i++)
                    {
                        string sql = sqls[i];
                        SQLiteCommand command = this.GetCommand(sql, parameters);
                        // The transaction is attached only while the cached command runs and is
                        // cleared afterwards, because the same command object is reused by later
                        // calls.
                        command.Transaction = trans;
                        num += command.ExecuteNonQuery();
                        command.Transaction = null;
                    }
                    trans.Commit();
                }
                catch (Exception ex)
                {
                    JKN.I(ex);
                    trans.Rollback();
                    num = -1;
                }
                finally
                {
                    trans.Dispose();
                }

                return num;
            }
        }

        public DataTable GetDataTable(string sql)
        {
            return this.ExecuteDataTable(sql, null);
        }

        /// <summary>
        /// Runs the fixed SQL text from UKQ.I(741) through ExecuteLong.
        /// </summary>
        public long ExecuteDefaultLong()
        {
            return this.ExecuteLong(UKQ.I(741));
        }

        public int ExecuteNonQuery(string sql)
        {
            return this.ExecuteNonQuery(sql, null);
        }

        /// <summary>
        /// The caller owns the returned reader and must dispose it. The lock only covers starting
        /// the reader, not reading from it.
        /// </summary>
        public SQLiteDataReader ExecuteReader(string sql, params SQLiteParameter[] parameters)
        {
            lock(this)
            {
                SQLiteCommand cmd = this.GetCommand(sql, parameters);
                SQLiteDataReader reader = cmd.ExecuteReader(CommandBehavior.Default);
                return reader;
            }
        }

        /// <summary>
        /// NULL comes back as null. An empty result also gives null, which is what
        /// SQLiteCommand.ExecuteScalar returns when there is no row.
        /// </summary>
        public object ExecuteScalar(string sql, params SQLiteParameter[] parameters)
        {
            lock(this)
            {
                SQLiteCommand cmd = this.GetCommand(sql, parameters);
                object val = cmd.ExecuteScalar();
                if (val is DBNull)
                {
                    return null;
                }
                return val;
            }
        }

        public object ExecuteScalar(string sql)
        {
            return this.ExecuteScalar(sql, null);
        }

        /// <summary>
        /// ExecuteScalar has already turned NULL into null, and Convert.ToInt32(null) gives 0, so
        /// NULL or no row gives 0. A value outside the int range throws OverflowException.
        /// </summary>
        public int ExecuteInt(string sql, params SQLiteParameter[] parameters)
        {
            object obj = this.ExecuteScalar(sql, parameters);
            if (obj is DBNull)
            {
                return 0;
            }
            return Convert.ToInt32(obj);
        }

        /// <summary>
        /// Same handling as ExecuteInt, but for 64-bit values: NULL or no row gives 0L.
        /// </summary>
        public long ExecuteLong(string sql)
        {
            object obj = this.ExecuteScalar(sql, null);
            if (obj is DBNull)
            {
                return 0L;
            }
            return Convert.ToInt64(obj);
        }

        public string ExecuteString(string sql)
        {
            return this.ExecuteString(sql, null);
        }

        /// <summary>
        /// NULL or no row comes back from ExecuteScalar as null, and Convert.ToString of a null
        /// object gives an empty string.
        /// </summary>
        public string ExecuteString(string sql, params SQLiteParameter[] parameters)
        {
            object obj = this.ExecuteScalar(sql, parameters);
            if (obj is DBNull)
            {
                return string.Empty;
            }
            return Convert.ToString(obj);
        }

        public bool DataSourceExists
        {
            get
            {
                // Reparses the connection's own string to get the file path. After Dispose the
                // connection is null, and the resulting exception is reported as false.
                try
                {
                    SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder(this.connection.ConnectionString);
                    return File.Exists(builder.DataSource);
                }
                catch
                {
                    return false;
                }
            }
        }


        /// <summary>
        /// Runs the fixed query from UKQ.I(812), with the name bound to the parameter named by
        /// UKQ.I(950). Any count above zero means true.
        /// </summary>
        public bool ObjectExists(string name)
        {
            string sql = UKQ.I(812);
            SQLiteParameter[] parameters = new SQLiteParameter[] { new SQLiteParameter(UKQ.I(950), name) };
            return this.ExecuteInt(sql, parameters) > 0;
        }

        public bool ExecuteTransaction(string[] sqls)
        {
            return this.ExecuteTransaction(sqls, null);
        }

        /// <summary>
        /// When parameters is given, statement i uses parameters[i], so the array needs at least as
        /// many entries as sqls. Any exception, including an index error, rolls back and returns
        /// false.
        /// </summary>
        public bool ExecuteTransaction(string[] sqls, SQLiteParameter[][] parameters)
        {
            // A null list returns false without starting a transaction. An empty array commits an
            // empty transaction and returns true.
            if (sqls == null)
            {
                return false;
            }

            lock(this)
            {
                if (this.connection.State != ConnectionState.Open)
                {
                    this.connection.Open();
                }

                SQLiteTransaction trans = this.connection.BeginTransaction();
                try
                {
                    for (int i = 0; i < sqls.Length; i++)
                    {
                        SQLiteCommand command;
                        if (parameters == null)
                        {
                            command = this.GetCommand(sqls[i], null);
                        }
                        else
                        {
                            command = this.GetCommand(sqls[i], parameters[i]);

                        }
                        command.ExecuteNonQuery();
                    }
                    trans.Commit();
                    return true;
                }
                catch
                {
                    trans.Rollback();
                    return false;
                }
                finally
                {
                    trans.Dispose();
                }
            }
        }

        /// <summary>
        /// Runs the statements inside a new transaction and returns it uncommitted. The caller must
        /// commit or roll back and dispose it. An exception rolls back and disposes the transaction
        /// and is rethrown.
        /// </summary>
        public SQLiteTransaction ExecuteInTransaction(string[] sqls, SQLiteParameter[][] parameters)
        {
            // A null list returns null without starting a transaction. Otherwise the lock is
            // released on return while the transaction stays open on the connection.
            if (sqls == null)
            {
                return null;
            }

            lock(this)
            {
                if (this.connection.State != ConnectionState.Open)
                {
                    this.connection.Open();
                }

                SQLiteTransaction trans = this.connection.BeginTransaction();
                try
                {
                for (int i = 0; i < sqls.Length; i++)
                {
                    SQLiteCommand command;
                    if (parameters == null)
                    {
                        command = this.GetCommand(sqls[i], null);
                    }
                    else
                    {
                        command = this.GetCommand(sqls[i], parameters[i]);
                    }
                    command.ExecuteNonQuery();
                }
                }
                catch
                {
                    trans.Rollback();
                    trans.Dispose();
                    throw;
                }
                return trans;
            }
        }

        /// <summary>
        /// Set by the password constructor from the file check, forced to true by the date-format
        /// constructors, and false for a wrapped connection.
        /// </summary>
        public bool Exists
        {
            get
            {
                return this.exists;
            }
        }

        public SQLiteConnection Connection
        {
            get
            {
                return this.connection;
            }
        }

        private SQLiteConnection connection;
        private bool exists;


        /// <summary>
        /// Working state for one table: the adapter with its generated commands, the table it
        /// fills, and the FKQ mapper built for it. Dispose expects Table and Adapter to be set.
        /// </summary>
        private class TableCache : IDisposable
        {
            public DataTable Table;
            public SQLiteDataAdapter Adapter;
            public FKQ Mapper;
            public TableCache()
            {
            }

            public void Dispose()
            {
                this.Table.Dispose();
                this.Table = null;
                this.Adapter.Dispose();
                this.Adapter = null;
                this.Mapper = null;
            }
        }

        /// <summary>
        /// One prepared command per SQL text, with an adapter created on first use and the column
        /// layout captured by the first Fill.
        /// </summary>
        private class QueryCache : IDisposable
        {
            /// <summary>
            /// Prepare needs an open connection, which is why the Get methods open it before
            /// creating an entry. The timeout is 60 seconds.
            /// </summary>
            public QueryCache(SQLiteConnection connection, string sql, params SQLiteParameter[] parameters)
            {
                this.Command = new SQLiteCommand(sql, connection);
                this.Command.Parameters.Clear();
                this.Command.Connection = connection;
                this.Command.CommandText = sql;
                this.Command.CommandTimeout = 60;
                if (parameters != null)
                {
                    this.Command.Parameters.AddRange(parameters);
                }
                this.Command.Prepare();
            }

            public void Dispose()
            {
                SQLiteDataAdapter adapter = this.CachedAdapter;
                if (adapter != null)
                {
                    this.CachedAdapter = null;
                    adapter.Dispose();
                }

                SQLiteCommand command = this.Command;
                if (command != null)
                {
                    this.Command = null;
                    command.Dispose();
                }

                DataTable table = this.Schema;
                if (table != null)
                {
                    table.Dispose();
                }
            }

            /// <summary>
            /// A null array leaves the current parameters unchanged. An empty array removes all of
            /// them.
            /// </summary>
            public void SetParameters(params SQLiteParameter[] parameters)
            {
                if (parameters != null)
                {
                    this.Command.Parameters.Clear();
                    this.Command.Parameters.AddRange(parameters);
                }
            }

            /// <summary>
            /// The first call fills Schema, returns a copy with the rows, and then empties Schema
            /// so that only its columns remain. Later calls clone those columns into a new table
            /// and fill it. For example, a first call that returns 3 rows leaves Schema with 0
            /// rows.
            /// </summary>
            public DataTable Fill()
            {
                DataTable table;
                if (this.Schema == null)
                {
                    this.Schema = new DataTable();
                    this.Adapter.Fill(this.Schema);
                    table = this.Schema.Copy();
                    this.Schema.Clear();
                    // Clear followed by AcceptChanges leaves a column-only template with no
                    // pending row states, ready for Clone.
                    this.Schema.AcceptChanges();
                }
                else
                {
                    table = this.Schema.Clone();
                    int num = this.Adapter.Fill(table);
                }
                return table;
            }

            public SQLiteCommand Command;

            public SQLiteDataAdapter CachedAdapter;

            public DataTable Schema;

            /// <summary>
            /// Created on first access over the cached command and disposed together with it in
            /// Dispose.
            /// </summary>
            public SQLiteDataAdapter Adapter
            {
                get
                {
                    if (this.CachedAdapter == null)
                    {
                        this.CachedAdapter = new SQLiteDataAdapter(this.Command);
                    }
                    return this.CachedAdapter;
                }
            }
        }
    }
}
