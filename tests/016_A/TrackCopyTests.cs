using System.IO;
using A;
using Xunit;

namespace Tests
{
    public class TrackCopyTests
    {
        // Job 4: a track's file is copied from the disk-mode iPod (its file system over the
        // mounted folder) to the computer, as a copy task into a target (the media items' EL)
        // and with a job result (the library's copies of its databases).
        [Fact]
        public void ATrackIsCopiedFromTheIPodToTheComputerAndAJobAskedToStopCopiesNothing()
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
                UUV iPod = new GDO(null);

                XJN task = MDO.Z(iPod, track, new HDN(Path.Combine(root, "task.mp3")), null, null);
                Assert.True(task.VB(10000));
                Assert.Equal(PRN.Success, ((YMN)task).ZW);
                Assert.Equal(data, File.ReadAllBytes(Path.Combine(root, "task.mp3")));

                ProgressTests.Job job = new ProgressTests.Job();
                Assert.True(MDO.Z(iPod, track, Path.Combine(root, "job.mp3"), job));
                Assert.Equal(data, File.ReadAllBytes(Path.Combine(root, "job.mp3")));
                Assert.Equal(100, job.Percent);
                Assert.Equal(1, job.Completed);

                ProgressTests.Job stopped = new ProgressTests.Job { Stop = true };
                Assert.False(MDO.Z(iPod, track, Path.Combine(root, "stopped.mp3"), stopped));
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
