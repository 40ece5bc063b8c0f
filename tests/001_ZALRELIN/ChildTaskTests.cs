using A;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Job 4 of 001: a task on the device's one backup scheduler runs a child that queues itself
    /// on that scheduler (BackupTask -> EraseTask -> BackupPasswordTask, RestoreTask ->
    /// GetDbFilesTask -> GetUserDatabasesTask -> UserDatabasesBackupTask). Those tasks need a
    /// device (AMDevice asks DeviceManager, which stops at the system facts here), so the run is
    /// made through 026's NB as they use it, on a PAN as AMDevice.AddTask gives one.
    /// </summary>
    public class ChildTaskTests
    {
        [Fact]
        public void ParentRunsAChildQueuedOnItsOwnScheduler()
        {
            PAN backup = new PAN();
            YMN child = new YMN("password", (t, s) => true, null);
            YMN parent = new YMN("backup", (t, s) => backup.QL(child) && t.NB(child), null);
            Assert.True(backup.QL(parent));
            Assert.True(parent.VB(10000));
            Assert.True(child.EB);
        }
    }
}
