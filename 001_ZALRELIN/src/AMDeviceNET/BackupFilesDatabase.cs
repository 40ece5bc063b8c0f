using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using A;
using ZALRELIN.Device.IOS.Protocols;

namespace AMDeviceNET
{
    internal class BackupFilesDatabase : MWJ, IDisposable
    {
        /// <summary>
        /// A second insert with a fileID already in the table breaks the primary key, so SQLite
        /// rejects it and the execute call throws rather than returning false.
        /// </summary>
        private const string SqlInsert = "insert into Files(fileID, domain, relativePath, flags, file) values(@fileID, @domain, @path, @flag, @properties)";
        private const string SqlUpdate = "update Files set file = @properties where fileID = @fileID";
        private const string SqlDelete = "delete from Files where fileID = @fileID";

        /// <summary>
        /// ApplyPragmas runs these on an open connection; on a file that already has tables, SQLite
        /// does not change its page size this way.
        /// </summary>
        private static readonly string[] PragmaStatements = new string[]
        {
            "pragma page_size = 4096",
            "pragma auto_vacuum = 0"
        };

        private static readonly string[] SchemaStatements = new string[]
        {
            "create table Files (fileID TEXT PRIMARY KEY, domain TEXT, relativePath TEXT, flags INTEGER, file BLOB)",
            "create index idx_fileID ON Files (fileID)",
            "create index idx_domain on Files (domain)",
            "create index idx_relativePath on Files (relativePath)",
            "create index idx_flags on Files (flags)"
        };

        private FileInfo dbFileInfo;
        private SQLiteHelper dbConnection;
        private SQLiteCommand insertStatement;
        private SQLiteParameter insertFileId;
        private SQLiteParameter insertDomain;
        private SQLiteParameter insertPath;
        private SQLiteParameter insertFlags;
        private SQLiteParameter insertProperties;
        private SQLiteCommand updateStatement;
        private SQLiteParameter updateFileId;
        private SQLiteParameter updateProperties;

        /// Constructor
        public BackupFilesDatabase(string fileName)
        {
            dbFileInfo = new FileInfo(fileName);

            Open();
        }

        /// Applies the page size and auto vacuum settings
        public void ApplyPragmas()
        {
            dbConnection.ExecuteBatch(PragmaStatements, new SQLiteParameter[0]);
        }

        private void Open()
        {
            // A zero-length file counts as new, so an empty temporary file gets the full schema
            // instead of being opened without a Files table.
            if (!dbFileInfo.Exists || dbFileInfo.Length == 0L)
            {
                SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
                builder.DataSource = dbFileInfo.FullName;
                builder.Pooling = false;
                builder.FailIfMissing = false;
                builder.JournalMode = SQLiteJournalModeEnum.Delete;
                builder.PageSize = 4096;

                SQLiteConnection connection = new SQLiteConnection(builder.ToString());
                dbConnection = new SQLiteHelper(connection);

                dbConnection.ExecuteNonQuery("pragma page_size = 4096");
                dbConnection.ExecuteNonQuery("pragma auto_vacuum = 0");

                dbConnection.ExecuteBatch(SchemaStatements, new SQLiteParameter[0]);
            }
            else
            {
                dbConnection = new SQLiteHelper(dbFileInfo.FullName, SQLiteDateFormats.ISO8601, DateTimeKind.Unspecified, SQLiteJournalModeEnum.Delete);
            }

            // The connection is opened before the prepared commands are built on it, and
            // InsertIntoTable and UpdateByFileId check it again before each write.
            if (dbConnection.Connection.State != ConnectionState.Open)
                dbConnection.Connection.Open();

            InitInsertStatement();
            InitUpdateStatement();
        }

        /// Create a Sqlite3 statement object so as to be able to set up and execute
        /// a group of INSERT statements with different parameter values
        private void InitInsertStatement()
        {
            insertStatement = new SQLiteCommand();
            insertStatement.Connection = dbConnection.Connection;

            insertStatement.CommandText = SqlInsert;
            insertStatement.CommandTimeout = 30;

            SQLiteParameterCollection paramCollection = insertStatement.Parameters;

            paramCollection.Clear();

            insertFileId = new SQLiteParameter("@fileID", DbType.String);
            insertDomain = new SQLiteParameter("@domain", DbType.String);
            insertPath = new SQLiteParameter("@path", DbType.String);
            insertFlags = new SQLiteParameter("@flag", DbType.Int32);
            insertProperties = new SQLiteParameter("@properties", DbType.Object);

            var index1 = paramCollection.Add(insertFileId);
            var index2 = paramCollection.Add(insertDomain);
            paramCollection.Add(insertPath);
            paramCollection.Add(insertFlags);
            paramCollection.Add(insertProperties);

            insertStatement.Prepare();
        }

        /// Create a Sqlite3 statement object so as to be able to set up and execute
        /// a group of UPDATE statements with different parameter values
        private void InitUpdateStatement()
        {
            updateStatement = new SQLiteCommand();
            updateStatement.Connection = dbConnection.Connection;

            updateStatement.CommandText = SqlUpdate;
            updateStatement.CommandTimeout = 30;

            SQLiteParameterCollection paramCollection = updateStatement.Parameters;

            paramCollection.Clear();

            updateFileId = new SQLiteParameter("@fileID", DbType.String);
            updateProperties = new SQLiteParameter("@properties", DbType.Object);

            var index1 = paramCollection.Add(updateProperties);
            var index2 = paramCollection.Add(updateFileId);

            updateStatement.Prepare();
        }

        /// <summary>
        /// Disposes both prepared commands before the connection they were built on, then lets the
        /// base class finish.
        /// </summary>
        protected override void TB(bool isDisposing)
        {
            insertStatement.Dispose();
            updateStatement.Dispose();
            dbConnection.Dispose();

            base.TB(isDisposing);
        }

        /// <summary>
        /// SQLite has one transaction per connection, so the prepared commands join it until Commit
        /// or Rollback.
        /// </summary>
        public IDbTransaction BeginTransaction()
        {
            return dbConnection.Connection.BeginTransaction();
        }

        /// <summary>
        /// Builds a record from file and domain with OCB.I, sets kw and km, then stores it as
        /// InsertRecord does; fileFlags is cast to ushort, so only values 0 to 65535 pass
        /// unchanged.
        /// </summary>
        public bool InsertDomain(string file, string domain, MbdbProtectionClass properties, int fileFlags)
        {
            OCB oCB = OCB.I(file, domain);
            oCB.kw = properties;
            oCB.km = (ushort)fileFlags;
            return InsertRecord(oCB);
        }

        /// <summary>
        /// The fileID comes from BackupService.GetBackupFileName over kl and AB, which are also
        /// stored as domain and relativePath; record.I() supplies the blob and kn the flags.
        /// Returns true when a row was added.
        /// </summary>
        public bool InsertRecord(OCB record)
        {
            string fileName = BackupService.GetBackupFileName(record.kl, record.AB);
            byte[] array = record.I();
            return InsertIntoTable(fileName, record.kl, record.AB, record.kn, array);
        }

        /// <summary>
        /// Loads the five shared parameters and runs the prepared insert; the values stay set until
        /// the next call overwrites them.
        /// </summary>
        private bool InsertIntoTable(string fileId, string domain, string path, MbdbFileType flags, byte[] propertiesData)
        {
            if (dbConnection.Connection.State != ConnectionState.Open)
                dbConnection.Connection.Open();

            insertFileId.Value = fileId;
            insertDomain.Value = domain;
            insertPath.Value = path;
            insertFlags.Value = (int)flags;
            insertProperties.Value = propertiesData;

            return insertStatement.ExecuteNonQuery() > 0;
        }

        /// <summary>
        /// The fileID is computed the same way as in InsertRecord, so the update hits the inserted
        /// row only while kl and AB are unchanged; false means no row had that fileID.
        /// </summary>
        public bool UpdateRecord(OCB record)
        {
            string fileName = BackupService.GetBackupFileName(record.kl, record.AB);
            byte[] array = record.I();
            return UpdateByFileId(fileName, array);
        }

        private bool UpdateByFileId(string fileId, byte[] propertiesData)
        {
            if (dbConnection.Connection.State != ConnectionState.Open)
                dbConnection.Connection.Open();

            updateFileId.Value = fileId;
            updateProperties.Value = propertiesData;

            return updateStatement.ExecuteNonQuery() > 0;
        }

        /// <summary>
        /// Uses a one-off command through the helper rather than a prepared one; returns true when
        /// a row was removed and false when none matched.
        /// </summary>
        public bool DeleteFile(string fileId)
        {
            SQLiteParameter[] args = new SQLiteParameter[] { new SQLiteParameter("@fileID", fileId) };
            return dbConnection.ExecuteNonQuery(SqlDelete, args) > 0;
        }
    }
}
