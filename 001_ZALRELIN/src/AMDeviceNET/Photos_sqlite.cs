/*
 * Reads asset metadata from a local copy of the device photo database. The constructor chooses the
 * SQL text by major version and opens the file through SQLiteHelper. Each query method first calls
 * GetUsedEnts, which loads and caches the Z_PRIMARYKEY row for GenericAsset once the file exists.
 * GetMetadata returns one MediaMetadata per distinct asset row, joined with its additional
 * attributes. The static helpers turn a UID held as bytes, text or a Guid into a Guid or a string.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Xml.Serialization;
using A;

namespace AMDeviceNET
{
    ///iOS 5-based photo database manager
    internal class Photos_sqlite : IDisposable
    {
        #region TypeDefinitions

        ///Enumeration of media types
        internal enum MediaType
        {
            ///Pictures
            Image = 0,

            ///Movies
            Movie = 1
        }

        ///Photo type enumeration
        internal enum PhotoType
        {
            ///Regular picture
            Simple = 0,

            Panorama = 2,

            Screenshot = 3,

            Imported = 4,

            HDR = 0x100
        }

        ///Class to hold the metadata of one asset
        internal class MediaMetadata
        {
            public int id;
            /// <summary>
            /// Typed as object because the value may arrive as bytes or as text; GetBlobId and
            /// GetBlobIdAsString accept either.
            /// </summary>
            public object uid;
            public string title;
            public string filename;
            public string directory;
            public long filesize;
            public MediaType kind;
            /// <summary>
            /// The timestamps are stored as doubles, and the DateTime properties below convert them
            /// through DateTimeHelper on every get and set, so the doubles are what XML
            /// serialization writes.
            /// </summary>
            public double addedtime;
            public double createdtime;
            public double modifiedtime;
            public PhotoType assetype;
            public int thumbnailIndex;
            public byte[] locationdata;
            public int width;
            public int height;
            public int complete;
            public double duration;
            public string originfilename;
            public int trashed;
            [XmlIgnore]
            public DateTime time;
            [XmlIgnore]
            public DateTime CreatedTime { get { return Atlas.Utility.DateTimeHelper.CFTimeStampToDateTime(createdtime); } set { createdtime = Atlas.Utility.DateTimeHelper.DateTimeToCFTimeStamp(value); } }
            [XmlIgnore]
            public DateTime ModifiedTime { get { return Atlas.Utility.DateTimeHelper.CFTimeStampToDateTime(modifiedtime); } set { modifiedtime = Atlas.Utility.DateTimeHelper.DateTimeToCFTimeStamp(value); } }
            [XmlIgnore]
            public DateTime AddedTime { get { return Atlas.Utility.DateTimeHelper.CFTimeStampToDateTime(addedtime); } set { addedtime = Atlas.Utility.DateTimeHelper.DateTimeToCFTimeStamp(value); } }
        }

        #endregion

        #region DBSchema

        ///Schema row
        private class SchemaRow
        {
            ///Internal row ID
            public int id;
            ///Schema object name
            public string name;
            /// <summary>
            /// super and max are read from Z_SUPER and Z_MAX through the aliases in _sqlSchema.
            /// </summary>
            public int super;
            public int max;
        }

        #endregion

        #region Initialization

        ///Constructor
        public Photos_sqlite(Version version, String dbPath)
        {
            _sqlSchema = "select Z_PK as id, Z_NAME as name, Z_SUPER as super, Z_MAX as max from Z_PRIMARYKEY where Z_NAME = 'GenericAsset'";
            InitSQLStatements(version);

            _dbVersion = version;
            _dbFileName = dbPath;
            // The asset queries cast the date columns to double, so timestamps arrive as numbers
            // whatever date format this connection uses.
            _dbReader = new SQLiteHelper(dbPath, SQLiteDateFormats.Ticks, DateTimeKind.Unspecified);
        }

        /// Finalizer
        ~Photos_sqlite()
        {
            // The finalizer passes false, which skips disposing _dbReader, since managed objects
            // may already have been finalized by then.
            Dispose(false);
        }

        /// Disposable support
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// Disposable support
        private void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                _dbReader.Dispose();
            }
        }

        #endregion

        ///Returns true if the database exists
        public bool IsValid
        {
            get
            {
                // Only checks that the file is on disk, not that it is a readable photo database.
                return File.Exists(_dbFileName);
            }
        }

        ///Returns the Version UID of the database.
        public string GetDbUid()
        {
            return ReadDbUid();
        }

        private string ReadDbUid()
        {
            return _dbReader.ExecuteString(SqlDbUid);
        }

        ///Converts value that represents a UID to a Guid type
        public static Guid GetBlobId(object value)
        {
            // A byte array is converted by ZSK.I; a string must be in a format Guid accepts or the
            // constructor throws FormatException; null and any other type give Guid.Empty.
            if (value is byte[])
            {
                return ZSK.I((byte[])value);
            }
            else if (value is string)
            {
                return new Guid((string)value);
            }
            else if (value is Guid)
            {
                return (Guid)value;
            }
            else
            {
                return Guid.Empty;
            }
        }

        ///Converts value that represents a UID to a String type
        public static string GetBlobIdAsString(object value)
        {
            // Mirrors GetBlobId but returns text: bytes pass through ZSK.I twice, a Guid once, a
            // string comes back as is, and null or any other type gives an empty string.
            if (value is byte[])
            {
                return ZSK.I(ZSK.I((byte[])value));
            }
            else if (value is string)
            {
                return (string)value;
            }
            else if (value is Guid)
            {
                return ZSK.I((Guid)value);
            }
            else
            {
                return string.Empty;
            }
        }

        ///Version
        private Version _dbVersion;

        ///Database object
        private SQLiteHelper _dbReader;

        ///Database file name
        private string _dbFileName;

        ///Cached schema rows
        private List<SchemaRow> _schema;

        private int _idSuper;
        private int _assetSuper;
        private int _optSuper;

        ///Schema query
        private string _sqlSchema;

        ///Assets table select clause (iOS 5 - iOS 7)
        private const string SqlAssetSelect = "select DISTINCT asset.Z_PK as id" +
                                ", ZUUID as uid" +
                                ", ZKIND as kind, ZDIRECTORY as directory, ZFILENAME as filename" +
                                ", ZTHUMBNAILINDEX as thumbnailindex" +
                                ", cast(ZDATECREATED as double) as createdtime, cast(ZMODIFICATIONDATE as double) as modifiedtime" +
                                ", ZSAVEDASSETTYPE as assetype" +
                                ", ZCOMPLETE as complete" +
                                ", addasset.ZORIGINALFILESIZE as filesize" +
                                ", asset.ZLOCATIONDATA as locationdata" +
                                ", addasset.ZORIGINALWIDTH as width, addasset.ZORIGINALHEIGHT as height" +
                                ", ZDURATION as duration" +
                                ", ZORIGINALFILENAME as originfilename ";

        ///Assets table from clause
        private const string SqlAssetFrom = " from ZGENERICASSET as asset left join ZADDITIONALASSETATTRIBUTES as addasset on asset.Z_PK = addasset.ZASSET";

        ///
        ///SQL statements
        ///
        private string _sqlSelect;
        private string _sqlMetadataIOS5;
        private string _sqlMetadataIOS8;
        private string _sqlAssetCount;

        /// <summary>
        /// Reads the Z_UUID of the Z_METADATA row whose Z_VERSION is 1; GetDbUid returns it through
        /// ExecuteString.
        /// </summary>
        private const string SqlDbUid = "select Z_UUID from Z_METADATA where Z_VERSION = 1";

        /// Initalize the SQL statements used.
        private void InitSQLStatements(Version dbVersion)
        {
            // From major version 8 the select is built here; its columns are the same as
            // SqlAssetSelect.
            if (dbVersion.Major >= 8)
            {
                _sqlSelect = "select DISTINCT asset.Z_PK as id" +
                    ", ZUUID as uid" +
                    ", ZKIND as kind, ZDIRECTORY as directory, ZFILENAME as filename" +
                    ", ZTHUMBNAILINDEX as thumbnailindex" +
                    ", cast(ZDATECREATED as double) as createdtime, cast(ZMODIFICATIONDATE as double) as modifiedtime" +
                    ", ZSAVEDASSETTYPE as assetype" +
                    ", ZCOMPLETE as complete" +
                    ", addasset.ZORIGINALFILESIZE as filesize" +
                    ", asset.ZLOCATIONDATA as locationdata" +
                    ", addasset.ZORIGINALWIDTH as width, addasset.ZORIGINALHEIGHT as height" +
                    ", ZDURATION as duration" +
                    ", ZORIGINALFILENAME as originfilename ";
            }
            else
            {
                _sqlSelect = SqlAssetSelect;
            }

            // Both metadata queries are the same select left-joined to the additional attributes
            // table, which supplies the size and original dimensions; an asset with no matching
            // row still appears, with those columns null.
            _sqlMetadataIOS5 = _sqlSelect + SqlAssetFrom;

            _sqlMetadataIOS8 = _sqlSelect + SqlAssetFrom;

            // Counts each asset primary key once.
            _sqlAssetCount = "select count(DISTINCT asset.Z_PK) from ZGENERICASSET as asset";
        }

        ///Loads the schema rows and picks the entity values used by the queries
        private void GetUsedEnts()
        {
            // Nothing is loaded while the file is missing, and _schema stays null so that a later
            // call tries again; once loaded, the rows are not read again.
            if (IsValid)
            {
                if (_schema == null)
                {
                    _schema = GetSchema();

                    SchemaRow row = _schema.Find(new Predicate<SchemaRow>(IsId));
                    if (row != null)
                    {
                        // A field whose row is not found keeps its previous value, which is 0 on
                        // the first load.
                        _idSuper = row.super;
                    }

                    // _assetSuper prefers the ZUUID row and falls back to the Z_ENT row only when
                    // no ZUUID row exists.
                    row = _schema.Find(new Predicate<SchemaRow>(IsUid));
                    if (row != null)
                    {
                        _assetSuper = row.super;
                    }
                    else
                    {
                        row = _schema.Find(new Predicate<SchemaRow>(IsEnt));
                        if (row != null)
                        {
                            _assetSuper = row.super;
                        }
                    }

                    row = _schema.Find(new Predicate<SchemaRow>(IsOpt));
                    if (row != null)
                    {
                        _optSuper = row.super;
                    }
                }
            }
        }

        /// <summary>
        /// Name matches ignore case under the current culture, so z_pk and Z_PK both match.
        /// </summary>
        private bool IsId(SchemaRow In) { return string.Equals(In.name, "Z_PK", StringComparison.CurrentCultureIgnoreCase); }

        private bool IsUid(SchemaRow In) { return string.Equals(In.name, "ZUUID", StringComparison.CurrentCultureIgnoreCase); }

        private bool IsEnt(SchemaRow In) { return string.Equals(In.name, "Z_ENT", StringComparison.CurrentCultureIgnoreCase); }

        private bool IsOpt(SchemaRow In) { return string.Equals(In.name, "Z_OPT", StringComparison.CurrentCultureIgnoreCase); }

        ///Retrieves the schema rows
        private List<SchemaRow> GetSchema()
        {
            return _dbReader.ExecuteList<SchemaRow>(_sqlSchema);
        }

        // Fetch a list of Metadata for the camera roll
        internal IList<MediaMetadata> GetMetadata()
        {
            GetUsedEnts();
            if (_dbVersion.Major >= 8)
            {
                return _dbReader.ExecuteList<MediaMetadata>(string.Format(_sqlMetadataIOS8, _assetSuper, _optSuper));
            }
            return _dbReader.ExecuteList<MediaMetadata>(string.Format(_sqlMetadataIOS5, _assetSuper, _optSuper));
        }

        internal IList<string> GetAssetTypes()
        {
            GetUsedEnts();
            // Returns each distinct ZASSETTYPE value as a string.
            return _dbReader.ExecuteColumn<string>("select distinct ZASSETTYPE as assetype from ZGENERICASSET", new SQLiteParameter[0]);
        }

        internal int GetAssetCount()
        {
            GetUsedEnts();
            return _dbReader.ExecuteInt(string.Format(_sqlAssetCount, _assetSuper, _optSuper), new SQLiteParameter[0]);
        }
    }
}
