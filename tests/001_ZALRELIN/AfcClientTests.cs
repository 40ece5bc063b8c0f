using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Serialization;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Job 3 of 001, the part that runs here: the AFC client (AFCClient over AppleSocket) against a
    /// loopback socket standing for the device's AFC service: a file's information read from a
    /// data reply, and a status reply turned into the AFC error.
    /// </summary>
    public class AfcClientTests
    {
        [Fact]
        public void ReadsFileInformationAndReportsAStatusError()
        {
            Connected((socket, device) =>
            {
                AFCClient afc = new AFCClient(socket);
                Task<string> served = Task.Run(() =>
                {
                    long id;
                    string path = ReadRequest(device, AFCOperation.GET_FILE_INFO, out id);
                    Reply(device, AFCOperation.DATA, id, new byte[0], Encoding.UTF8.GetBytes("st_size\u00005\u0000st_ifmt\u0000S_IFREG\u0000"));
                    string removed = ReadRequest(device, AFCOperation.REMOVE_PATH, out id);
                    Reply(device, AFCOperation.STATUS, id, BitConverter.GetBytes((long)AFCErrorCode.NotFound), new byte[0]);
                    return path + "|" + removed;
                });

                NSDictionary info;
                Assert.Equal(AFCErrorCode.Success, afc.GetFileInfo("/DCIM/a.jpg", out info));
                Assert.Equal("5", info["st_size"]);
                Assert.Equal("S_IFREG", info["st_ifmt"]);
                Assert.Equal(AFCErrorCode.NotFound, afc.RemovePath("/missing"));
                Assert.Equal("/DCIM/a.jpg|/missing", served.Result);
            });
        }

        [Fact]
        public void AWriteReportsItsBytesAndAnEmptyInfoReplyIsAnError()
        {
            Connected((socket, device) =>
            {
                AFCClient afc = new AFCClient(socket);
                Task served = Task.Run(() =>
                {
                    byte[] header = Read(device, 40);
                    Read(device, (int)(BitConverter.ToInt64(header, 8) - 40));
                    Reply(device, AFCOperation.STATUS, BitConverter.ToInt64(header, 24), BitConverter.GetBytes((long)AFCErrorCode.Success), new byte[0]);
                    long id;
                    ReadRequest(device, AFCOperation.GET_FILE_INFO, out id);
                    Reply(device, AFCOperation.DATA, id, new byte[0], new byte[0]);
                });

                int written;
                Assert.Equal(AFCErrorCode.Success, afc.FileWrite(7, new byte[] { 1, 2, 3 }, 0, 3, out written));
                Assert.Equal(3, written);
                NSDictionary info;
                Assert.NotEqual(AFCErrorCode.Success, afc.GetFileInfo("/DCIM/a.jpg", out info));
                Assert.Null(info);
                served.Wait();
            });
        }

        [Fact]
        public void AFileStreamThrowsWhenTheDeviceFailsARead()
        {
            Connected((socket, device) =>
            {
                AFCFileService service = Started(socket);
                Task served = Task.Run(() =>
                {
                    long id;
                    ReadRequest(device, AFCOperation.FILE_OPEN, out id);
                    Reply(device, AFCOperation.FILE_OPEN_RES, id, BitConverter.GetBytes(7L), new byte[0]);
                    ReadRequest(device, AFCOperation.FILE_READ, out id);
                    Reply(device, AFCOperation.STATUS, id, BitConverter.GetBytes((long)AFCErrorCode.ReadError), new byte[0]);
                });
                IOSFileStream stream = service.Open("/DCIM/a.jpg", AFCFileMode.Truncate);
                Assert.Throws<IOException>(() => stream.Read(new byte[16], 0, 16));
                Assert.True(served.Wait(5000));
            });
        }

        [Fact]
        public void AWindowReadsFromWhereASeekFromItsEndLands()
        {
            Connected((socket, device) =>
            {
                AFCFileService service = Started(socket);
                // The device's side: a 40-byte file holding the bytes 0 to 39.
                byte[] file = new byte[40];
                for (int i = 0; i < file.Length; i++)
                    file[i] = (byte)i;
                Task served = Served(device, file);
                // The window is the file's bytes 10 to 29; 5 before its end is byte 25.
                IOSFileStream stream = service.Open("/f", AFCFileMode.ReadOnly, 10, 20);
                Assert.Equal(15, stream.Seek(-5, SeekOrigin.End));
                byte[] buffer = new byte[8];
                Assert.Equal(5, stream.Read(buffer, 0, 8));
                Assert.Equal(new byte[] { 25, 26, 27, 28, 29, 0, 0, 0 }, buffer);
                stream.Close();
                Assert.True(served.Wait(5000));
            });
        }

        [Fact]
        public void AWindowSeeksFromItsCursorAndAWriteAtItsEndKeepsItsLength()
        {
            Connected((socket, device) =>
            {
                AFCFileService service = Started(socket);
                // The device's side: a 40-byte file of zeros, which the write changes.
                byte[] file = new byte[40];
                Task served = Served(device, file);
                // The window is the file's bytes 10 to 29; 15 on from its start is byte 25.
                IOSFileStream stream = service.Open("/f", AFCFileMode.ReadWrite, 10, 20);
                Assert.Equal(15, stream.Seek(15, SeekOrigin.Current));
                stream.Write(new byte[] { 1, 2, 3 }, 0, 3);
                Assert.Equal(18, stream.Position);
                Assert.Equal(20, stream.Length);
                stream.Close();
                Assert.True(served.Wait(5000));
                Assert.Equal(new byte[] { 0, 1, 2, 3, 0 }, new ArraySegment<byte>(file, 24, 5));
            });
        }

        [Fact]
        public void AReceiveWithATimeoutFailsWhenNothingComes()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            AppleSocket socket = new AppleSocket(listener.LocalEndpoint);
            try
            {
                Task<TcpClient> accepted = listener.AcceptTcpClientAsync();
                Assert.True(socket.Connect());
                using (accepted.Result)
                {
                    byte[] packet;
                    Task<bool> received = Task.Run(() => socket.ReceivePacket(out packet, 200));
                    Assert.True(received.Wait(10000));
                    Assert.False(received.Result);
                }
            }
            finally
            {
                socket.Close();
                listener.Stop();
            }
        }

        // The AFC file service as started on the socket: its socket, its client and its lock.
        private static AFCFileService Started(AppleSocket socket)
        {
            AFCFileService service = (AFCFileService)FormatterServices.GetUninitializedObject(typeof(AFCFileService));
            BindingFlags field = BindingFlags.Instance | BindingFlags.NonPublic;
            typeof(Service).GetField("socket", field).SetValue(service, socket);
            typeof(Service).GetField("started", field).SetValue(service, true);
            typeof(AFCFileService).GetField("mStubLock", field).SetValue(service, new object());
            typeof(AFCFileService).GetField("mClient", field).SetValue(service, new AFCClient(socket));
            return service;
        }

        // The device's side of an open file, until it is closed: the file's bytes, its cursor,
        // and the opens, seeks, tells, reads and writes on them.
        private static Task Served(Stream device, byte[] file)
        {
            return Task.Run(() =>
            {
                long cursor = 0;
                for (AFCOperation op = AFCOperation.INVALID; op != AFCOperation.FILE_CLOSE;)
                {
                    byte[] header = Read(device, 40);
                    long id = BitConverter.ToInt64(header, 24);
                    byte[] payload = Read(device, (int)(BitConverter.ToInt64(header, 8) - 40));
                    op = (AFCOperation)BitConverter.ToUInt64(header, 32);
                    if (op == AFCOperation.FILE_SEEK)
                    {
                        long[] origins = { 0, cursor, file.Length };
                        cursor = origins[BitConverter.ToInt64(payload, 8)] + BitConverter.ToInt64(payload, 16);
                    }
                    if (op == AFCOperation.FILE_WRITE)
                    {
                        Array.Copy(payload, 8, file, cursor, payload.Length - 8);
                        cursor += payload.Length - 8;
                    }
                    if (op == AFCOperation.FILE_READ)
                    {
                        byte[] data = new byte[Math.Min(BitConverter.ToInt64(payload, 8), file.Length - cursor)];
                        Array.Copy(file, cursor, data, 0, data.Length);
                        cursor += data.Length;
                        Reply(device, AFCOperation.DATA, id, new byte[0], data);
                    }
                    else if (op == AFCOperation.FILE_OPEN || op == AFCOperation.FILE_TELL)
                        Reply(device, op + 1, id, BitConverter.GetBytes(op == AFCOperation.FILE_OPEN ? 7L : cursor), new byte[0]);
                    else
                        Reply(device, AFCOperation.STATUS, id, BitConverter.GetBytes((long)AFCErrorCode.Success), new byte[0]);
                }
            });
        }

        // A loopback socket standing for the device's AFC service: the client's AppleSocket,
        // connected, and the device's end of the link.
        private static void Connected(Action<AppleSocket, NetworkStream> run)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                Task<TcpClient> accepted = listener.AcceptTcpClientAsync();
                AppleSocket socket = new AppleSocket(listener.LocalEndpoint);
                Assert.True(socket.Connect());
                using (NetworkStream device = accepted.Result.GetStream())
                {
                    run(socket, device);
                }
            }
            finally
            {
                listener.Stop();
            }
        }

        // An AFC packet: the header (magic "CFA6LPAA", whole length, header-and-payload length,
        // packet number, operation; each 8 bytes little-endian), the payload, then the data.
        private static string ReadRequest(Stream device, AFCOperation expected, out long id)
        {
            byte[] header = Read(device, 40);
            Assert.Equal("CFA6LPAA", Encoding.ASCII.GetString(header, 0, 8));
            long whole = BitConverter.ToInt64(header, 8);
            long headerAndPayload = BitConverter.ToInt64(header, 16);
            id = BitConverter.ToInt64(header, 24);
            Assert.Equal(expected, (AFCOperation)BitConverter.ToUInt64(header, 32));
            byte[] payload = Read(device, (int)(whole - 40));
            Assert.Equal(whole, headerAndPayload);
            return Encoding.UTF8.GetString(payload).TrimEnd('\0');
        }

        private static void Reply(Stream device, AFCOperation operation, long id, byte[] payload, byte[] data)
        {
            MemoryStream packet = new MemoryStream();
            packet.Write(Encoding.ASCII.GetBytes("CFA6LPAA"), 0, 8);
            packet.Write(BitConverter.GetBytes((long)(40 + payload.Length + data.Length)), 0, 8);
            packet.Write(BitConverter.GetBytes((long)(40 + payload.Length)), 0, 8);
            packet.Write(BitConverter.GetBytes(id), 0, 8);
            packet.Write(BitConverter.GetBytes((ulong)operation), 0, 8);
            packet.Write(payload, 0, payload.Length);
            packet.Write(data, 0, data.Length);
            device.Write(packet.ToArray(), 0, (int)packet.Length);
        }

        private static byte[] Read(Stream stream, int count)
        {
            byte[] data = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(data, read, count - read);
                if (n <= 0)
                {
                    throw new EndOfStreamException();
                }
                read += n;
            }
            return data;
        }
    }
}
