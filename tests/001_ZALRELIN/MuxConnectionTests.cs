using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using A;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Job 1 of 001, the part that runs here: the usbmuxd link that DeviceManager reads (binary
    /// protocol, version 0) against a loopback socket standing for usbmuxd: the listen request, a
    /// device-attached message read into its device record, and a connect request answered.
    /// </summary>
    public class MuxConnectionTests
    {
        private static readonly Type Mux = typeof(DBL).Assembly.GetType("A.MuxConnection", true);

        [Fact]
        public void ListensReadsAnAttachedDeviceAndConnectsToItsPort()
        {
            PropertyInfo version = Mux.GetProperty("ProtocolVersion", BindingFlags.Static | BindingFlags.NonPublic);
            object previous = version.GetValue(null);
            version.SetValue(null, 0);
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                object mux = Activator.CreateInstance(Mux, new object[] { listener.LocalEndpoint, 5000 });
                Task<TcpClient> accepted = listener.AcceptTcpClientAsync();
                Assert.True((bool)Mux.GetMethod("Open").Invoke(mux, null));
                using (NetworkStream usbmuxd = accepted.Result.GetStream())
                {
                    Assert.True((bool)Mux.GetMethod("Listen").Invoke(mux, null));
                    byte[] request = Read(usbmuxd, 16);
                    Assert.Equal(16, BitConverter.ToInt32(request, 0));
                    Assert.Equal(0, BitConverter.ToInt32(request, 4));
                    Assert.Equal((int)LBL.DL, BitConverter.ToInt32(request, 8));

                    OBL device = new OBL { I = 7, mo = 0x12a8, mp = "SERIAL-7", mq = 0x01100000 };
                    byte[] record = SEN.I(device);
                    Assert.Equal(268, record.Length);
                    Write(usbmuxd, Header(16 + record.Length, LBL.LL, 0), record);

                    object[] args = new object[4];
                    Assert.Equal(DBL.Success, Mux.GetMethod("I", new[] { typeof(WBL).MakeByRefType(), typeof(byte[]).MakeByRefType(), typeof(ZALRELIN.Serialization.NSPropertyList).MakeByRefType(), typeof(int).MakeByRefType() }).Invoke(mux, args));
                    Assert.Equal(LBL.LL, ((WBL)args[0]).ml);
                    OBL read = (OBL)SEN.I((byte[])args[1], 0, typeof(OBL));
                    Assert.Equal(7, read.I);
                    Assert.Equal(0x12a8, read.mo);
                    Assert.Equal("SERIAL-7", read.mp);
                    Assert.Equal(0x01100000, read.mq);
                }

                // Connect opens a new socket, asks for port 62078 of device 7 in network byte
                // order, and reads usbmuxd's result.
                accepted = listener.AcceptTcpClientAsync();
                Task<DBL> connect = Task.Run(() => (DBL)Mux.GetMethod("Connect").Invoke(mux, new object[] { 7, 62078 }));
                using (NetworkStream usbmuxd = accepted.Result.GetStream())
                {
                    byte[] request = Read(usbmuxd, 24);
                    Assert.Equal(24, BitConverter.ToInt32(request, 0));
                    Assert.Equal((int)LBL.Z, BitConverter.ToInt32(request, 8));
                    Assert.Equal(7, BitConverter.ToInt32(request, 16));
                    Assert.Equal(new byte[] { 0xF2, 0x7E }, new[] { request[20], request[21] });
                    Write(usbmuxd, Header(20, LBL.I, BitConverter.ToInt32(request, 12)), BitConverter.GetBytes((int)DBL.ConnectionRefused));
                    Assert.Equal(DBL.ConnectionRefused, connect.Result);
                }
                ((IDisposable)mux).Dispose();
            }
            finally
            {
                listener.Stop();
                version.SetValue(null, previous);
            }
        }

        private static byte[] Header(int length, LBL type, int tag)
        {
            return SEN.I(new WBL { I = length, Z = 0, ml = type, DL = tag });
        }

        private static void Write(Stream stream, byte[] header, byte[] payload)
        {
            stream.Write(header, 0, header.Length);
            stream.Write(payload, 0, payload.Length);
        }

        private static byte[] Read(Stream stream, int count)
        {
            byte[] data = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(data, read, count - read);
                Assert.True(n > 0, "usbmuxd socket closed");
                read += n;
            }
            return data;
        }
    }
}
