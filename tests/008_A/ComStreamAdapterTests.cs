using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using A;
using Xunit;

namespace Tests
{
    public class ComStreamAdapterTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "com-" + Guid.NewGuid().ToString("N"));

        public ComStreamAdapterTests() { Directory.CreateDirectory(root); }

        public void Dispose() { Directory.Delete(root, true); }

        private static byte[] Data(int length)
        {
            return Enumerable.Range(0, length).Select(i => (byte)(i * 13 + 5)).ToArray();
        }

        private static unsafe byte[] ReadCom(IStream stream, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            stream.Read(buffer, count, (IntPtr)(&read));
            return buffer.Take(read).ToArray();
        }

        [Fact]
        public void SharedStreamHoldersKeepTheirOwnPositionsAndLeaveTheStreamOpen()
        {
            var shared = new MemoryStream(Data(100));
            var source = new ADN(shared, true, "x.bin");
            using (Stream first = source.HL(FileOptions.None))
            using (Stream second = source.HL(FileOptions.None))
            {
                byte[] a = new byte[10], b = new byte[5];
                first.Read(a, 0, 10);
                second.Read(b, 0, 5);
                Assert.Equal(Data(100).Take(5), b);
                first.Read(a, 0, 10);
                Assert.Equal(Data(100).Skip(10).Take(10), a);
            }
            Assert.True(shared.CanRead);
            source.Dispose();
            Assert.False(shared.CanRead);

            var callers = new MemoryStream();
            using (Stream output = new YDN(callers).ZL(FileOptions.None))
                output.Write(Data(30), 0, 30);
            Assert.True(callers.CanWrite);
            Assert.Equal(Data(30), callers.ToArray());
        }

        [Fact]
        public void LocalFileCopiesThroughXdnTdnAndAdn()
        {
            string from = Path.Combine(root, "from.bin");
            File.WriteAllBytes(from, Data(50000));

            FileStream file = File.OpenRead(from);
            KDN source = XDN.BW(file, true);
            Assert.IsType<TDN>(source);
            Assert.Equal(from, source.Z);
            string to = Path.Combine(root, "to.bin");
            Assert.True(IDN.I(source, new HDN(to), null, null).PL(true));
            Assert.Equal(Data(50000), File.ReadAllBytes(to));
            Assert.True(file.CanRead);
            ((IDisposable)source).Dispose();
            Assert.False(file.CanRead);

            var copy = new MemoryStream();
            Assert.IsType<ADN>(XDN.BW(new MemoryStream(Data(20000)), "m.bin"));
            Assert.True(IDN.I(XDN.BW(new MemoryStream(Data(20000)), "m.bin"), copy).PL(true));
            Assert.Equal(Data(20000), copy.ToArray());

            WDN.I(from, Path.Combine(root, "folder"));
            Assert.Equal(Data(50000), File.ReadAllBytes(Path.Combine(root, "folder", "from.bin")));
        }

        [Fact]
        public unsafe void ComStreamOverAManagedStreamWritesSeeksReadsAndCopies()
        {
            var target = new MemoryStream();
            using (var sink = new CFX(root, new YDN(target)))
            {
                IStream writer = sink.QL("any").BL(0);
                int written = 0;
                writer.Write(Data(10000), 10000, (IntPtr)(&written));
                Assert.Equal(10000, written);
                long position = -1;
                writer.Seek(-100, 2, (IntPtr)(&position));
                Assert.Equal(9900, position);
                ((IDisposable)writer).Dispose();
            }
            Assert.Equal(Data(10000), target.ToArray());

            using (var entry = new ODN(Path.Combine(root, "in.bin"), new ADN(new MemoryStream(Data(10000)))))
            {
                IStream reader = entry.LL(0);
                System.Runtime.InteropServices.ComTypes.STATSTG stat;
                reader.Stat(out stat, 1);
                Assert.Equal(10000, stat.cbSize);
                reader.Seek(3000, 0, IntPtr.Zero);
                Assert.Equal(Data(10000).Skip(3000).Take(10), ReadCom(reader, 10));

                var copied = new MemoryStream();
                long read = 0, wrote = 0;
                reader.CopyTo(new STW(copied), 10000, (IntPtr)(&read), (IntPtr)(&wrote));
                Assert.Equal(Data(10000).Skip(3010), copied.ToArray());
                Assert.Equal(6990, read);
                Assert.Equal(6990, wrote);
                Assert.Equal("in.bin", entry.AL);
            }
        }

        [Fact]
        public void ComStreamReadsBackAsAManagedStream()
        {
            var backing = new MemoryStream();
            using (var stream = new XAW(new STW(backing), false))
            {
                stream.Write(Data(600), 100, 500);
                stream.Flush();
                Assert.Equal(500, stream.Length);
                Assert.Equal(500, stream.Position);
                stream.Position = 200;
                byte[] buffer = new byte[1000];
                Assert.Equal(300, stream.Read(buffer, 10, 1000 - 10));
                Assert.Equal(Data(600).Skip(300), buffer.Skip(10).Take(300));
            }
            Assert.Equal(Data(600).Skip(100), backing.ToArray());
        }

        [Fact]
        public unsafe void ViewsOverOneComStreamKeepSeparatePositionsAndTheOwnerReleasesIt()
        {
            var backing = new MemoryStream(Data(1000));
            var entry = new TAW(new STW(backing, true), "shared.bin", true);
            IStream first = entry.LL(0), second = entry.LL(0);
            Assert.Equal(Data(1000).Take(100), ReadCom(first, 100));
            Assert.Equal(Data(1000).Take(40), ReadCom(second, 40));
            Assert.Equal(Data(1000).Skip(100).Take(10), ReadCom(first, 10));
            long end = 0;
            second.Seek(-10, 2, (IntPtr)(&end));
            Assert.Equal(990, end);
            Assert.Equal(Data(1000).Skip(990), ReadCom(second, 100));
            Assert.Equal(1000, entry.VL);

            ((IDisposable)first).Dispose();
            Assert.True(backing.CanRead);
            XJW.I(entry);
            Assert.False(backing.CanRead);
        }

        // A view reads on after the bytes it copied, not from where the copy started.
        [Fact]
        public unsafe void AViewReadsOnAfterWhatItCopied()
        {
            var entry = new TAW(new STW(new MemoryStream(Data(1000)), true), "shared.bin", true);
            IStream view = entry.LL(0);
            var copied = new MemoryStream();
            long read = 0, wrote = 0;
            view.CopyTo(new STW(copied), 100, (IntPtr)(&read), (IntPtr)(&wrote));
            Assert.Equal(Data(1000).Take(100), copied.ToArray());
            Assert.Equal(Data(1000).Skip(100).Take(10), ReadCom(view, 10));
            XJW.I(entry);
        }

        [Fact]
        public void DirectoryEntriesWriteAndReadFilesByName()
        {
            IStream writer = new MAW(root).QL("a.bin").BL(0);
            writer.Write(Data(2000), 2000, IntPtr.Zero);
            XJW.I(writer);

            EAW entry = new IAW(root).WL("a.bin");
            Assert.Equal("a.bin", PAW.Z(entry));
            Assert.Equal(".bin", PAW.DL(entry));
            Assert.Equal(2000, ((GAW)entry).VL);
            IStream reader = entry.LL(0);
            Assert.Equal(Data(2000), ReadCom(reader, 5000));
            XJW.I(reader);
            File.Delete(Path.Combine(root, "a.bin"));
        }

        [Fact]
        public void StringMarshalersRoundTripInThisPlatformsLayout()
        {
            const string text = "h\u00e9llo \u4e2d \U0001F600";
            ICustomMarshaler bstr = BSTRMarshaler.GetInstance("");
            IntPtr native = bstr.MarshalManagedToNative(text);
            Assert.Equal(text, bstr.MarshalNativeToManaged(native));
            bstr.CleanUpNativeData(native);

            ICustomMarshaler wstr = WSTRMarshaler.GetInstance("");
            var builder = new StringBuilder("abc", 64);
            native = wstr.MarshalManagedToNative(builder);
            int width = Environment.OSVersion.Platform == PlatformID.Unix ? 4 : 2;
            Marshal.WriteByte(native, 0, (byte)'x'); // the native side changes the text in place
            Assert.Equal("xbc", wstr.MarshalNativeToManaged(native));
            Assert.Equal("xbc", builder.ToString());
            Assert.Equal(0, Marshal.ReadInt32(native, 3 * width) & (width == 4 ? -1 : 0xFFFF));
            wstr.CleanUpNativeData(native);
            Assert.Equal(IntPtr.Zero, wstr.MarshalManagedToNative(42));
        }

        [Fact]
        public void ServerObjectsHoldALockUntilDisposed()
        {
            int before = YJW.LockCount, released = 0;
            EventHandler onReleased = (s, e) => released++;
            YJW.Released += onReleased;
            try
            {
                var server = new JJW();
                Assert.Equal(before + 1, YJW.LockCount);
                server.Dispose();
                Assert.Equal(before, YJW.LockCount);
                Assert.Equal(before == 0 ? 1 : 0, released);
            }
            finally
            {
                YJW.Released -= onReleased;
            }
        }
    }
}
