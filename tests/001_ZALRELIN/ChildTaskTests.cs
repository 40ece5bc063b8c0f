using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using A;
using Xunit;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.IOS.Protocols;

namespace Tests
{
    /// <summary>
    /// Job 4 of 001: a task on the device's one backup scheduler runs a child that queues itself
    /// on that scheduler (BackupTask -> EraseTask -> BackupPasswordTask, RestoreTask ->
    /// GetDbFilesTask -> GetUserDatabasesTask -> UserDatabasesBackupTask). Those tasks need a
    /// device (AMDevice asks DeviceManager, which stops at the system facts here), so the run is
    /// made through 026's NB as they use it, on a PAN as AMDevice.AddTask gives one. The
    /// restore's read of a file from the backup service runs on a loopback socket.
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

        [Fact]
        public void ARestoredFileWhoseWriteFailedIsNotReportedAsRestored()
        {
            // The restore's read of one file from the backup service, on a loopback socket: a data
            // packet that the output stream cannot take, then the end packet. The device is made
            // as FileRelayTaskTests makes it, its backup scheduler held so the task stays queued.
            AMDevice device = (AMDevice)FormatterServices.GetUninitializedObject(typeof(AMDevice));
            BindingFlags field = BindingFlags.Instance | BindingFlags.NonPublic;
            typeof(AMDevice).GetField("Alpha_locker", field).SetValue(device, new object());
            device.GetScheduler(AMDeviceSchedulerKey.Backup, 1).Z();
            RestoreTask task = new RestoreTask(device, null, null, null, default(AppleRestoreOptions), null, null);
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            AppleSocket socket = new AppleSocket(listener.LocalEndpoint);
            try
            {
                var accepted = listener.AcceptTcpClientAsync();
                Assert.True(socket.Connect());
                using (TcpClient phone = accepted.Result)
                {
                    // Each packet: its length (4 bytes, big-endian), then the type byte (0x0C data,
                    // 0x00 end) and the data.
                    byte[] packets = { 0, 0, 0, 4, 0x0C, 1, 2, 3, 0, 0, 0, 1, 0x00 };
                    phone.GetStream().Write(packets, 0, packets.Length);
                    BackupService service = (BackupService)FormatterServices.GetUninitializedObject(typeof(BackupService));
                    typeof(Service).GetField("socket", field).SetValue(service, socket);
                    MethodInfo receive = typeof(RestoreTask).GetMethod("OnReceiveStreamData", field, null,
                        new[] { typeof(BackupService), typeof(Stream), typeof(string) }, null);
                    Stream readOnly = new MemoryStream(new byte[8], false);
                    Assert.False((bool)receive.Invoke(task, new object[] { service, readOnly, "a" }));
                }
            }
            finally
            {
                socket.Close();
                listener.Stop();
            }
        }
    }
}
