using System;
using System.Collections.Generic;
using System.Data.SQLite;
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
    /// a list of records: the rows already there are kept and the result is written back over the
    /// manifest. The records it adds are written under the keys of the hidden table KOL (OCB.I()),
    /// so none is given here.
    /// </summary>
    public class ManifestOptimizerTests : IDisposable
    {
        private readonly string path = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(path);
        }

        [Fact]
        public void TheRowsTheManifestHoldsAreKept()
        {
            new BackupFilesDatabase(path).Dispose();
            using (SQLiteHelper rows = new SQLiteHelper(path))
            {
                rows.ExecuteNonQuery("insert into Files(fileID, domain, relativePath) values(@id, @domain, @path)",
                    new SQLiteParameter("@id", BackupService.GetBackupFileName("HomeDomain", "Library/SMS/sms.db")),
                    new SQLiteParameter("@domain", "HomeDomain"), new SQLiteParameter("@path", "Library/SMS/sms.db"));
            }
            ManifestOptimizer task = new ManifestOptimizer(new VCX(path), new List<OCB>(), false);
            Assert.True(task.OB());
            Assert.True(task.Succeeded);
            using (SQLiteHelper check = new SQLiteHelper(path))
            {
                Assert.Equal("Library/SMS/sms.db", check.ExecuteString("select relativePath from Files"));
            }
        }

        // A manifest not there before is made and reported written.
        [Fact]
        public void ANewManifestIsReportedWritten()
        {
            File.Delete(path);
            ManifestOptimizer task = new ManifestOptimizer(new VCX(path), new List<OCB>(), false);
            Assert.True(task.OB());
            using (SQLiteHelper check = new SQLiteHelper(path))
            {
                Assert.Equal(0, check.ExecuteInt("select count(*) from Files"));
            }
        }
    }
}
