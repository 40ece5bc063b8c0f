using System.IO;
using A;
using Xunit;
using ZALRELIN.Device;

namespace Tests
{
    public class TrackCopyTests
    {
        // A library job as the worker queue runs it (KW): its work copies a track's file from
        // the iPod's music folder to the computer through the library's copy step, with the job
        // itself as the job result, as SLO.JL copies a track.
        private class CopyJob : EFV
        {
            private readonly string source, target;

            public CopyJob(string source, string target, SyncCompletedHandler completed)
                : base(source, null, completed)
            {
                this.source = source;
                this.target = target;
            }

            protected override void UW()
            {
                using (Stream from = File.OpenRead(source))
                using (Stream to = File.Create(target))
                {
                    new PBO(from, to, this, null, 4096).I();
                }
            }
        }

        [Fact]
        public void ATrackIsCopiedFromTheIPodFolderAndAJobAskedToStopCopiesNothing()
        {
            string root = Path.Combine(Path.GetTempPath(), "ipod016-" + Path.GetRandomFileName());
            string music = Path.Combine(root, "iPod_Control", "Music", "F00");
            Directory.CreateDirectory(music);
            try
            {
                byte[] data = new byte[10000];
                for (int i = 0; i < data.Length; i++)
                {
                    data[i] = (byte)(i * 7);
                }
                string track = Path.Combine(music, "ABCD.mp3");
                File.WriteAllBytes(track, data);

                int completions = 0;
                CopyJob copy = new CopyJob(track, Path.Combine(root, "copy.mp3"), delegate { completions++; });
                copy.KW();
                Assert.Equal(data, File.ReadAllBytes(Path.Combine(root, "copy.mp3")));
                Assert.Equal(PRN.Success, copy.ZW);
                Assert.Equal(100, copy.RW);
                Assert.True(copy.IsCompleted);
                Assert.Equal(1, completions);

                CopyJob stopped = new CopyJob(track, Path.Combine(root, "stopped.mp3"), null);
                stopped.DL();
                stopped.KW();
                Assert.Equal(0, new FileInfo(Path.Combine(root, "stopped.mp3")).Length);
                Assert.Equal(PRN.Canceled, stopped.ZW);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
