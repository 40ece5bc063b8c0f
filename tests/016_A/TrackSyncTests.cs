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
        // A private field: the worker queue's jobs (a queue not started keeps them), a batch's jobs.
        private static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        // A track's sync (LL) while its upload (KL) is still pending hands back that upload, which
        // stays queued once; the library's sync of its changes (JWO.LL) runs no second copy of it.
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
                iPodTrack other = new iPodTrack(file, MediaCategoryType.Audio);
                ((AWO)library.KS).Add(track);
                ((AWO)library.KS).Add(other);
                XJN upload = track.KL(new HDN(file), null, null);
                XJN otherUpload = other.KL(new HDN(file), null, null);

                Assert.Same(upload, track.LL(null, null));
                XJN batch = library.LL(null, null);
                Assert.Empty((IList)Field(batch, "jobs"));
                Assert.Equal(new object[] { upload, otherUpload, batch }, ((Queue)Field(Field(secondary, "worker"), "queue")).ToArray());
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
