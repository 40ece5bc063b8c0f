using System;
using System.IO;
using A;
using AMDeviceNET;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Serialization;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Job 7 of 001: a backup's Manifest.db written through AMDeviceNET.BackupFilesDatabase on a
    /// file the test makes (a new empty file gets the schema), read back with 010's SQLiteHelper.
    /// </summary>
    public class BackupFilesDatabaseTests : IDisposable
    {
        private readonly string path = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(path);
        }

        [Fact]
        public void RecordsAreStoredUnderTheirFileIdUpdatedAndDeleted()
        {
            string id = BackupService.GetBackupFileName("HomeDomain", "Library/Notes/notes.sqlite");
            using (BackupFilesDatabase db = new BackupFilesDatabase(path))
            {
                Assert.True(db.InsertDomain("Library/Notes/notes.sqlite", "HomeDomain", MbdbProtectionClass.Normal, 0x10001));
                OCB record = OCB.I("Library/Notes/notes.sqlite", "HomeDomain");
                record.km = 33188;
                Assert.True(db.UpdateRecord(record));
                Assert.False(db.UpdateRecord(OCB.I("Library/none", "HomeDomain")));
            }
            using (SQLiteHelper check = new SQLiteHelper(path))
            {
                Assert.Equal(40, id.Length);
                Assert.Equal("HomeDomain", check.ExecuteString("select domain from Files where fileID = '" + id + "'"));
                Assert.Equal((int)MbdbFileType.Folder, check.ExecuteInt("select flags from Files"));
                byte[] file = (byte[])check.ExecuteScalar("select file from Files");
                NSDictionary properties = NSPropertyList.FromData(file, 0, file.Length, NSPropertyListFormat.Binary).ContentDict;
                Assert.Equal(33188L, Convert.ToInt64(properties["Mode"]));
            }
            using (BackupFilesDatabase db = new BackupFilesDatabase(path))
            {
                Assert.True(db.DeleteFile(id));
                Assert.False(db.DeleteFile(id));
            }
        }
    }
}
