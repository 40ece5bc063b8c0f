using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.IOS.Protocols;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Job 5 of 001: the file relay task reads the device's archive (odc cpio entries) from the
    /// relay stream and writes the files under the asked-for folder into the destination. The
    /// stream is handed to the task's receive loop; the device is one that never attached.
    /// </summary>
    public class FileRelayTaskTests : IDisposable
    {
        private readonly string dest = Path.Combine(Path.GetTempPath(), "relay-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(dest)) Directory.Delete(dest, true);
        }

        [Fact]
        public void AnArchiveOfTwoFilesIsWrittenFromTheStream()
        {
            // AMDevice's constructor joins the device watch, which stops here at the system facts
            // (SystemInfo through libc.dylib): the device is made without it, with only its lock.
            AMDevice device = (AMDevice)FormatterServices.GetUninitializedObject(typeof(AMDevice));
            typeof(AMDevice).GetField("Alpha_locker", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(device, new object());
            // The relay scheduler is held, so the task stays queued and only the test reads.
            device.GetScheduler(AMDeviceSchedulerKey.FileRelay, 1).Z();
            FileRelayTask task = new FileRelayTask(device, "SMS", "SMS", 0, dest, null, null);
            MemoryStream archive = new MemoryStream();
            Entry(archive, "./private/var/mobile/Library/SMS/sms.db", 0x81a4, "the rows");
            Entry(archive, "./private/var/mobile/Library/SMS/Drafts/draft.plist", 0x81a4, "a draft");
            Entry(archive, "TRAILER!!!", 0, "");
            archive.Position = 0;
            MethodInfo receive = typeof(FileRelayTask).GetMethod("ReceiveFilesFromDevice", BindingFlags.Instance | BindingFlags.NonPublic);
            Assert.True((bool)receive.Invoke(task, new object[] { archive }));
            Assert.Equal("the rows", File.ReadAllText(Path.Combine(dest, "SMS", "sms.db")));
            Assert.Equal("a draft", File.ReadAllText(Path.Combine(dest, "SMS", "Drafts", "draft.plist")));
        }

        [Fact]
        public void AResourceLockWaitedForOnAnotherThreadIsReleasedByItsHolder()
        {
            // GetUserDatabasesTask holds the relay's resource (BeginLockRes .. EndLockRes) while
            // another task may ask for the same one.
            AMDevice device = (AMDevice)FormatterServices.GetUninitializedObject(typeof(AMDevice));
            typeof(AMDevice).GetField("Alpha_locker", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(device, new object());
            ManualResetEventSlim held = new ManualResetEventSlim(), release = new ManualResetEventSlim();
            ManualResetEventSlim released = new ManualResetEventSlim(), second = new ManualResetEventSlim();
            Thread holder = new Thread(() => { device.BeginLockRes(AMDeviceResKey.SMS); held.Set(); release.Wait(); device.EndLockRes(AMDeviceResKey.SMS); released.Set(); }) { IsBackground = true };
            Thread waiter = new Thread(() => { device.BeginLockRes(AMDeviceResKey.SMS); device.EndLockRes(AMDeviceResKey.SMS); second.Set(); }) { IsBackground = true };
            holder.Start();
            Assert.True(held.Wait(5000));
            waiter.Start();
            Thread.Sleep(200);
            release.Set();
            Assert.True(released.Wait(5000));
            Assert.True(second.Wait(5000));
        }

        // An odc cpio entry: magic, dev, ino, mode, uid, gid, nlink, rdev, mtime, name size, data
        // size (octal text, 76 bytes), then the name with its terminator and the data.
        private static void Entry(Stream archive, string name, int mode, string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            string header = "070707" + "000001" + "000002" + Octal(mode, 6) + "000000000000000001000000"
                + Octal(1500000000L, 11) + Octal(name.Length + 1, 6) + Octal(data.Length, 11);
            byte[] bytes = Encoding.ASCII.GetBytes(header + name + "\0");
            archive.Write(bytes, 0, bytes.Length);
            archive.Write(data, 0, data.Length);
        }

        private static string Octal(long value, int width)
        {
            return Convert.ToString(value, 8).PadLeft(width, '0');
        }
    }
}
