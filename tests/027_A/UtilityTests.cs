using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using A;
using Atlas.Utility;
using Xunit;

namespace Tests
{
    public class UtilityTests
    {
        [Fact]
        public void PhoneNumbersCompareLooselyAndStrictly()
        {
            Assert.True(PhoneNumberUtils.compare("+1 (650) 555-1234", "650-555-1234"));
            Assert.True(PhoneNumberUtils.compare("123", "1-2-3"));
            Assert.False(PhoneNumberUtils.compare("6505551234", "6505551235"));
            Assert.False(PhoneNumberUtils.compare("", ""));
            Assert.True(PhoneNumberUtils.compare("5551234;99", "5551234", false));
        }

        [Fact]
        public void BigEndianWriterAndReaderRoundTrip()
        {
            var stream = new MemoryStream();
            var writer = new BigEndianWriter(stream);
            writer.Write(0x11223344);
            writer.Write((ushort)0xA1B2);
            writer.Write(-2L);
            writer.Write(1.5f);
            writer.Flush();
            byte[] bytes = stream.ToArray();
            Assert.Equal(new byte[] { 0x11, 0x22, 0x33, 0x44, 0xA1, 0xB2 }, new ArraySegment<byte>(bytes, 0, 6));
            stream.Position = 0;
            var reader = new BigEndianReader(stream);
            Assert.Equal(0x11223344, reader.ReadInt32());
            Assert.Equal((ushort)0xA1B2, reader.ReadUInt16());
            Assert.Equal(-2L, reader.ReadInt64());
            Assert.Equal(1.5f, reader.ReadSingle());
        }

        [Fact]
        public void EndianConvertersKeepTheirByteOrder()
        {
            Assert.Equal(new byte[] { 0x11, 0x22, 0x33, 0x44 }, BigEndianBitConverter.GetBytes(0x11223344u));
            Assert.Equal(0x11223344u, BigEndianBitConverter.ToUInt32(new byte[] { 0x11, 0x22, 0x33, 0x44 }, 0));
            Assert.Equal(new byte[] { 0x44, 0x33, 0x22, 0x11 }, EndianBitConverter.getBytes(0x11223344u));
            Assert.Equal(new byte[] { 0x78, 0x56, 0x34 }, EndianBitConverter.getBytes(0x12345678u, 3));
            Assert.Equal((short)0x1234, EndianBitConverter.toInt16(new byte[] { 0x34, 0x12 }, 0));
        }

        [Fact]
        public void ByteSocketSendsAndReadsWholeBuffers()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                using (var client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    client.Connect((IPEndPoint)listener.LocalEndpoint);
                    using (Socket server = listener.AcceptSocket())
                    {
                        Assert.True(ByteSocket.WriteUInt32(client, 0x01020304u));
                        Assert.Equal(3, ByteSocket.Write(client, new byte[] { 9, 8, 7 }, 0, 3));
                        byte[] buffer = new byte[7];
                        Assert.Equal(7, ByteSocket.Read(server, buffer, 0, 7));
                        Assert.Equal(new byte[] { 1, 2, 3, 4, 9, 8, 7 }, buffer);
                    }
                }
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void PathsDifferingInCaseAndOneTrailingSeparatorAreTheSame()
        {
            Assert.True(PathUtility.IsSamePath("/tmp/Dir/", "/tmp/dir"));
        }

        [Fact]
        public void ZeroBitsAreCountedAsZeros()
        {
            Assert.Equal(31, Spirit.EndianBitConverter.CountZerosInt32(1));
            Assert.Equal(32u, Spirit.EndianBitConverter.CountZerosInt32(0u));
        }

        [Fact]
        public void AnEmptyArgumentIsSkippedWhenASwitchIsLookedUp()
        {
            string value;
            Assert.True(Braromex.Control.Utility.CommandLine.HasSwitch(new[] { "", "-v", "x" }, 0, "v", out value));
            Assert.Equal("x", value);
        }

        [Fact]
        public void PathHelpers()
        {
            Assert.True(PathUtility.IsSamePath("/tmp/a/", "/tmp/a"));
            Assert.False(PathUtility.IsSamePath("/tmp/a", "/tmp/b"));
            Assert.Equal("a_b", PathUtility.ReplaceInvalidFileNameChars("a/b", '_'));
            Assert.Equal(".gz", FilePath.GetExtension("x.tar.gz"));
            Assert.Equal(string.Empty, FilePath.GetExtension("a.b/c"));
            Assert.Equal("DCIM/100APPLE/IMG_1.JPG", FilePath.Combine("DCIM/100APPLE", "IMG_1.JPG"));
            Assert.Equal("IMG_1", FilePath.GetFileNameWithoutExtension("DCIM/IMG_1.JPG"));
        }

        [Fact]
        public void HashesOfTextAndFiles()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Hashing.GetMd5Hash("abc", Encoding.UTF8, false));
            Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", Hashing.GetSha1Hash("abc", Encoding.UTF8, true));
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "abc");
            try
            {
                Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Hashing.GetFileMd5Hash(file, true));
                Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", Hashing.GetFileSha1Hash(file, false));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void DatesConvertBetweenEpochs()
        {
            DateTime utc = new DateTime(2001, 1, 1, 0, 0, 10, DateTimeKind.Utc);
            Assert.Equal(10.0, DateTimeHelper.DateTimeToCFTimeStamp(utc), 3);
            Assert.Equal(978307210.0, DateTimeHelper.DateTimeToUnixDouble(utc), 3);
            Assert.Equal(utc, DateTimeHelper.UnixDoubleToDateTime(978307210.0).ToUniversalTime());
            Assert.Equal(978307210L, DateTimeHelper.DateTimeToW3CLong(utc));
        }

        [Fact]
        public void SingleInstanceSeesTheHeldName()
        {
            string name = "ZALRELIN-test-" + Guid.NewGuid().ToString("N");
            Assert.False(SingleInstance.IsAlreadyRunning(name));
            Assert.True(SingleInstance.IsAlreadyRunning(name));
            SingleInstance.Release();
            Assert.True(SingleInstance.IsReleased);
        }

        [Fact]
        public void TraceLoggerWritesOnlyEnabledLevels()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var logger = new TraceLogger(MKN.Error, Path.Combine(dir, "app.log"));
            logger.Log(MKN.Error, "disk full");
            logger.Log(MKN.Debug, "noise");
            try
            {
                string text = File.ReadAllText(logger.FileName);
                Assert.Contains("disk full", text);
                Assert.DoesNotContain("noise", text);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
