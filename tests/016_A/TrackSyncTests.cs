using System.Collections;
using System.IO;
using System.Reflection;
using System.Threading;
using A;
using PELVEVIK;
using ZALRELIN.Device;
using Xunit;

namespace Tests
{
    public class TrackSyncTests
    {
        // The jobs waiting in a worker queue that is not started.
        private static object[] Queued(IBO queue)
        {
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            object worker = typeof(IBO).GetField("worker", flags).GetValue(queue);
            return ((Queue)worker.GetType().GetField("queue", flags).GetValue(worker)).ToArray();
        }

        // A track's sync (LL) while its upload (KL) is still pending hands back that upload, which
        // stays queued once.
        [Fact]
        public void ASyncWhileTheUploadIsPendingQueuesNoSecondRun()
        {
            string file = Path.Combine(Path.GetTempPath(), "ipod016-" + Path.GetRandomFileName() + ".mp3");
            File.WriteAllBytes(file, new byte[100]);
            try
            {
                IBO secondary = new IBO(ApartmentState.MTA, false, null);
                JWO library = new JWO(null, new IBO(ApartmentState.MTA, false, null), secondary);
                iPodTrack track = new iPodTrack(file, MediaCategoryType.Audio);
                ((AWO)library.KS).Add(track);
                XJN upload = track.KL(new HDN(file), null, null);

                Assert.Same(upload, track.LL(null, null));
                Assert.Equal(new object[] { upload }, Queued(secondary));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
