using System.IO;
using A;
using Syromex.Multimedia.MetaTags;
using Xunit;

namespace Tests
{
    public class TrackTagTests
    {
        private static byte[] Wave()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write("RIFF".ToCharArray()); writer.Write(36 + 800); writer.Write("WAVE".ToCharArray());
            writer.Write("fmt ".ToCharArray()); writer.Write(16); writer.Write((short)1); writer.Write((short)1);
            writer.Write(8000); writer.Write(16000); writer.Write((short)2); writer.Write((short)16);
            writer.Write("data".ToCharArray()); writer.Write(800); writer.Write(new byte[800]);
            return stream.ToArray();
        }

        [Fact]
        public void ATracksTagsAreReadFromItsStreamBeforeItIsAdded()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".wav");
            File.WriteAllBytes(path, Wave());
            try
            {
                using (TagLib.File file = TagLib.File.Create(path))
                {
                    file.Tag.Title = "First";
                    file.Tag.Performers = new[] { "Someone" };
                    file.Tag.Track = 3;
                    file.Save();
                }
                using (Stream stream = File.OpenRead(path))
                {
                    AbstractMetaFile meta = MediaFileHelper.OpenMetaFile("track.wav", stream);
                    Assert.Equal("First", meta.Tag.Title);
                    Assert.Equal(new[] { "Someone" }, meta.Tag.Performers);
                    Assert.Equal(3u, meta.Tag.Track);
                    Assert.Equal(Syromex.Multimedia.MetaTags.MediaTypes.Audio, meta.Properties.MediaTypes & Syromex.Multimedia.MetaTags.MediaTypes.Audio);
                    Assert.Equal(0, meta.Tag.Pictures.Length);
                    Assert.True(stream.CanRead);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
