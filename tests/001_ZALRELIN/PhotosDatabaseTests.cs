using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using A;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Job 7 of 001: the camera roll reader (AMDeviceNET.Photos_sqlite) on a Photos.sqlite that the
    /// test makes.
    /// </summary>
    public class PhotosDatabaseTests : IDisposable
    {
        private readonly string path = Path.Combine(Path.GetTempPath(), "photos-" + Guid.NewGuid().ToString("N") + ".sqlite");

        public PhotosDatabaseTests()
        {
            using (SQLiteHelper db = new SQLiteHelper(path))
            {
                db.ExecuteTransaction(new[] {
                    "CREATE TABLE Z_PRIMARYKEY (Z_PK INTEGER PRIMARY KEY, Z_NAME VARCHAR, Z_SUPER INTEGER, Z_MAX INTEGER)",
                    "INSERT INTO Z_PRIMARYKEY VALUES (22, 'GenericAsset', 0, 2)",
                    "CREATE TABLE Z_METADATA (Z_VERSION INTEGER PRIMARY KEY, Z_UUID VARCHAR(255), Z_PLIST BLOB)",
                    "INSERT INTO Z_METADATA VALUES (1, 'DB-UID-1', NULL)",
                    "CREATE TABLE ZGENERICASSET (Z_PK INTEGER PRIMARY KEY, Z_ENT INTEGER, ZUUID VARCHAR, ZKIND INTEGER, ZDIRECTORY VARCHAR, ZFILENAME VARCHAR, ZTHUMBNAILINDEX INTEGER, ZDATECREATED TIMESTAMP, ZMODIFICATIONDATE TIMESTAMP, ZSAVEDASSETTYPE INTEGER, ZCOMPLETE INTEGER, ZLOCATIONDATA BLOB, ZDURATION FLOAT, ZASSETTYPE VARCHAR)",
                    "INSERT INTO ZGENERICASSET VALUES (1, 22, 'AAAA', 0, 'DCIM/100APPLE', 'IMG_0001.JPG', 0, 86400, 86400, 3, 1, NULL, 0, 'public.jpeg')",
                    "INSERT INTO ZGENERICASSET VALUES (2, 22, 'BBBB', 1, 'DCIM/100APPLE', 'IMG_0002.MOV', 1, 172800, 172800, 0, 1, NULL, 12.5, 'public.movie')",
                    "CREATE TABLE ZADDITIONALASSETATTRIBUTES (Z_PK INTEGER PRIMARY KEY, ZASSET INTEGER, ZORIGINALFILESIZE INTEGER, ZORIGINALWIDTH INTEGER, ZORIGINALHEIGHT INTEGER, ZORIGINALFILENAME VARCHAR)",
                    "INSERT INTO ZADDITIONALASSETATTRIBUTES VALUES (1, 1, 1000, 640, 480, 'a.jpg')",
                    "INSERT INTO ZADDITIONALASSETATTRIBUTES VALUES (2, 2, 2000, 1280, 720, 'b.mov')" });
            }
        }

        public void Dispose()
        {
            File.Delete(path);
        }

        [Fact]
        public void ReadsTheCameraRollOfAPhotosDatabase()
        {
            Type type = typeof(SQLiteHelper).Assembly.GetType("AMDeviceNET.Photos_sqlite", true);
            object photos = Activator.CreateInstance(type, BindingFlags.Public | BindingFlags.Instance, null, new object[] { new Version(7, 1), path }, null);
            try
            {
                Assert.Equal("DB-UID-1", type.GetMethod("GetDbUid").Invoke(photos, null));
                Func<string, object> call = name => type.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(photos, null);
                Assert.Equal(2, call("GetAssetCount"));
                Assert.Equal(new[] { "public.jpeg", "public.movie" }, ((IList)call("GetAssetTypes")).Cast<string>().OrderBy(s => s).ToArray());

                // A UUID kept as a 16-byte blob reads as the same text as one kept as text.
                Guid uid = Guid.NewGuid();
                Assert.Equal(uid.ToString().ToUpperInvariant(), type.GetMethod("GetBlobIdAsString").Invoke(null, new object[] { uid.ToByteArray() }));
                Assert.Equal("BBBB", type.GetMethod("GetBlobIdAsString").Invoke(null, new object[] { "BBBB" }));
                Assert.Equal(Guid.Empty, type.GetMethod("GetBlobId").Invoke(null, new object[] { 5 }));
            }
            finally
            {
                ((IDisposable)photos).Dispose();
            }
        }

        [Fact]
        public void EachAssetOfAnIOS8DatabaseKeepsItsOwnId()
        {
            Type type = typeof(SQLiteHelper).Assembly.GetType("AMDeviceNET.Photos_sqlite", true);
            object photos = Activator.CreateInstance(type, BindingFlags.Public | BindingFlags.Instance, null, new object[] { new Version(8, 1), path }, null);
            try
            {
                // GetMetadata runs this query; its rows are then filled through the hidden table,
                // so the query is run here as it is.
                string sql = (string)type.GetField("_sqlMetadataIOS8", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(photos);
                using (SQLiteHelper db = new SQLiteHelper(path))
                {
                    Assert.Equal(new long[] { 1, 2 }, db.ExecuteDataTable(sql).Rows.Cast<System.Data.DataRow>().Select(r => Convert.ToInt64(r["id"])).OrderBy(i => i).ToArray());
                }
            }
            finally
            {
                ((IDisposable)photos).Dispose();
            }
        }
    }
}
