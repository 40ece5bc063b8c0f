using System;
using System.IO;
using A;
using Xunit;

namespace Tests
{
    public class ZipUtilityTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "zip-" + Guid.NewGuid().ToString("N"));

        public ZipUtilityTests() { Directory.CreateDirectory(root); }

        public void Dispose() { Directory.Delete(root, true); }

        [Fact]
        public void AFolderZippedAndExtractedComesBackWithItsFiles()
        {
            string folder = Path.Combine(root, "album");
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            File.WriteAllText(Path.Combine(folder, "one.txt"), "first file");
            File.WriteAllBytes(Path.Combine(folder, "sub", "two.bin"), new byte[] { 1, 2, 3, 250 });
            string zip = Path.Combine(root, "out", "album.zip");

            UVM.Z(folder, zip);
            string target = Path.Combine(root, "extracted");
            bool extracted = UVM.I(zip, target, null, null);

            Assert.True(extracted);
            Assert.Equal("first file", File.ReadAllText(Path.Combine(target, "album", "one.txt")));
            Assert.Equal(new byte[] { 1, 2, 3, 250 }, File.ReadAllBytes(Path.Combine(target, "album", "sub", "two.bin")));
            Assert.Equal(new byte[] { 1, 2, 3, 250 }, UVM.l(zip, "two.bin"));

            // The same archive through the extract task.
            string taskTarget = Path.Combine(root, "by-task");
            Assert.True(UVM.I(zip, taskTarget, null).PL(true));
            Assert.Equal("first file", File.ReadAllText(Path.Combine(taskTarget, "album", "one.txt")));
            Assert.Equal(new byte[] { 1, 2, 3, 250 }, File.ReadAllBytes(Path.Combine(taskTarget, "album", "sub", "two.bin")));
        }
    }
}
