using System.IO;
using A;
using Xunit;

namespace Tests
{
    public class PlaylistFileTests
    {
        // The iPhone library (WWO's HLO) writes its file playlists through the device's file
        // system's DL: a playlist file is rewritten in place, shorter than before. Its callers
        // read the hidden table UBO for the file's name and keys before they reach DL, so the
        // file system is driven here as they drive it.
        [Fact]
        public void APlaylistFileIsRewrittenThroughTheDevicesFileSystem()
        {
            string path = Path.Combine(Path.GetTempPath(), "playlist016-" + Path.GetRandomFileName());
            File.WriteAllText(path, "<plist>an older and longer playlist</plist>");
            try
            {
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes("<plist/>");
                UUV device = new GDO(null);
                using (Stream stream = device.DL(path))
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
                Assert.Equal(bytes, File.ReadAllBytes(path));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
