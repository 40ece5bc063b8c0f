using System;
using System.IO;
using System.Linq;
using System.Text;
using A;
using Xunit;

namespace Tests
{
    public class StreamFileSystemTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "vfs-" + Guid.NewGuid().ToString("N"));

        public StreamFileSystemTests() { Directory.CreateDirectory(root); }

        public void Dispose() { Directory.Delete(root, true); }

        private static byte[] Data(int length)
        {
            return Enumerable.Range(0, length).Select(i => (byte)(i * 7 + 3)).ToArray();
        }

        [Fact]
        public void DirectoryCopyGoesDownTheTreeAndOverwritesOnlyWhenAsked()
        {
            string source = Path.Combine(root, "src"), target = Path.Combine(root, "dst");
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            File.WriteAllText(Path.Combine(source, "a.txt"), "new");
            File.WriteAllBytes(Path.Combine(source, "sub", "b.bin"), Data(5000));
            Directory.CreateDirectory(target);
            File.WriteAllText(Path.Combine(target, "a.txt"), "old");

            SCX.I(source, target, false);
            Assert.Equal(Data(5000), File.ReadAllBytes(Path.Combine(target, "sub", "b.bin")));
            Assert.Equal("old", File.ReadAllText(Path.Combine(target, "a.txt")));

            SCX.I(source, target, true);
            Assert.Equal("new", File.ReadAllText(Path.Combine(target, "a.txt")));
        }

        [Fact]
        public void ListingSeparatesDirectoriesFromFiles()
        {
            Directory.CreateDirectory(Path.Combine(root, "d"));
            File.WriteAllText(Path.Combine(root, "f.txt"), "x");
            NUX directory = new BCX(root);

            Assert.Equal(new[] { "d" }, SCX.I(directory).Select(d => d.XL).ToArray());
            Assert.Equal(new[] { "f.txt" }, SCX.ck(directory).Select(f => f.XL).ToArray());
        }

        [Fact]
        public void StreamCopyMovesEveryByteThroughASmallBuffer()
        {
            var source = new MemoryStream(Data(100003));
            var target = new MemoryStream();
            QDN.I(source, target, 4096);
            Assert.Equal(Data(100003), target.ToArray());
        }

        [Fact]
        public void Utf8DetectionNeedsValidNonAsciiSequences()
        {
            Assert.True(QDN.I(new MemoryStream(Encoding.UTF8.GetBytes("caf\u00e9 \u4e2d"))));
            Assert.False(QDN.I(new MemoryStream(Encoding.ASCII.GetBytes("plain"))));
            Assert.False(QDN.I(new MemoryStream(new byte[] { 0x61, 0xC3 })));
        }

        [Fact]
        public void CopyJobsCopyWhenRun()
        {
            string from = Path.Combine(root, "from.bin"), to = Path.Combine(root, "out", "to.bin");
            File.WriteAllBytes(from, Data(70000));
            YMN fileJob = IDN.I(new VCX(from), new HDN(to), null, null);
            Assert.False(File.Exists(to));
            Assert.True(fileJob.PL(true));
            Assert.Equal(Data(70000), File.ReadAllBytes(to));

            var target = new MemoryStream();
            YMN streamJob = QDN.cu(new MemoryStream(Data(30000)), target, 4096);
            Assert.True(streamJob.PL(true));
            Assert.Equal(Data(30000), target.ToArray());
        }

        [Fact]
        public void DirectoryMoveTakesTheWholeTree()
        {
            string source = Path.Combine(root, "a"), target = Path.Combine(root, "b");
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            File.WriteAllText(Path.Combine(source, "sub", "f.txt"), "x");

            TCX.I(new BCX(source), new BCX(target));
            Assert.False(Directory.Exists(source));
            Assert.Equal("x", File.ReadAllText(Path.Combine(target, "sub", "f.txt")));
        }

        [Fact]
        public void StreamHashesAreHexOfTheDigest()
        {
            byte[] abc = Encoding.ASCII.GetBytes("abc");
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", QDN.Z(new MemoryStream(abc), false));
            Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", QDN.I(new MemoryStream(abc), true));
        }

        // The copy task of a COM stream reports its end to the handler given, with the state given.
        [Fact]
        public void ComStreamCopyTaskReportsItsEndWithItsState()
        {
            object state = null;
            MemoryStream copied = new MemoryStream();
            YMN task = UFX.I(new STW(new MemoryStream(Data(5000))), copied, 4096, (s, e) => state = e.UserState, "mine");
            Assert.True(task.OB());
            Assert.Equal(Data(5000), copied.ToArray());
            Assert.Equal("mine", state);
        }
    }
}
