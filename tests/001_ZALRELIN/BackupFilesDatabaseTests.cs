using System;
using System.Data.SQLite;
using System.IO;
using A;
using AMDeviceNET;
using ZALRELIN.Device.IOS.Protocols;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Job 7 of 001: a backup's Manifest.db written through AMDeviceNET.BackupFilesDatabase on a
    /// file the test makes (a new empty file gets the schema). A record's "file" column is written
    /// under the keys of the hidden table KOL (OCB.I()), so inserts and updates stop there; the
    /// row deleted here is put in by the test.
    /// </summary>
    public class BackupFilesDatabaseTests : IDisposable
    {
        private readonly string path = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(path);
        }

        [Fact]
        public void ARowIsDeletedUnderItsFileId()
        {
            string id = BackupService.GetBackupFileName("HomeDomain", "Library/Notes/notes.sqlite");
            new BackupFilesDatabase(path).Dispose();
            using (SQLiteHelper rows = new SQLiteHelper(path))
            {
                rows.ExecuteNonQuery("insert into Files(fileID, domain, relativePath) values(@id, @domain, @path)",
                    new SQLiteParameter("@id", id), new SQLiteParameter("@domain", "HomeDomain"), new SQLiteParameter("@path", "Library/Notes/notes.sqlite"));
            }
            using (BackupFilesDatabase db = new BackupFilesDatabase(path))
            {
                Assert.True(db.DeleteFile(id));
                Assert.False(db.DeleteFile(id));
            }
        }
    }
}
