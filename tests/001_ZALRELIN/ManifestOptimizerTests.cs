using System;
using System.Collections.Generic;
using System.IO;
using A;
using AMDeviceNET;
using AMDeviceNET.Data;
using ZALRELIN.Device.IOS.Protocols;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Job 7 of 001: ManifestOptimizer rebuilds a backup's Manifest.db (a file the test makes) from
    /// a list of records: the rows already there are kept, the new records are added, and the
    /// result is written back over the manifest.
    /// </summary>
    public class ManifestOptimizerTests : IDisposable
    {
        private readonly string path = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(path);
        }

        [Fact]
        public void RecordsAreAddedToTheRowsTheManifestHolds()
        {
            using (BackupFilesDatabase db = new BackupFilesDatabase(path))
            {
                Assert.True(db.InsertDomain("Library/Notes/notes.sqlite", "HomeDomain", MbdbProtectionClass.Normal, 0x10001));
            }
            OCB added = OCB.I("Library/SMS/sms.db", "HomeDomain");
            ManifestOptimizer task = new ManifestOptimizer(new VCX(path), new List<OCB> { added }, false);
            Assert.True(task.OB());
            Assert.True(task.Succeeded);
            using (SQLiteHelper check = new SQLiteHelper(path))
            {
                Assert.Equal(2, check.ExecuteInt("select count(*) from Files"));
                Assert.Equal("Library/SMS/sms.db", check.ExecuteString("select relativePath from Files where fileID = '" + BackupService.GetBackupFileName("HomeDomain", "Library/SMS/sms.db") + "'"));
            }
        }

        // A manifest not there before is made with the records and reported written.
        [Fact]
        public void ANewManifestIsReportedWritten()
        {
            File.Delete(path);
            ManifestOptimizer task = new ManifestOptimizer(new VCX(path), new List<OCB> { OCB.I("Library/SMS/sms.db", "HomeDomain") }, false);
            Assert.True(task.OB());
            using (SQLiteHelper check = new SQLiteHelper(path))
            {
                Assert.Equal(1, check.ExecuteInt("select count(*) from Files"));
            }
        }
    }
}
