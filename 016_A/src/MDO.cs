using System.IO;
using ZALRELIN.Device;

namespace A
{
    /// <summary>
    /// Copies files between a device's file system (UUV) and the computer: a device file into a
    /// local file with a job result (Z), a stream into a file of the file system (I), and a
    /// device file into a target as a started copy task (the media items' EL).
    /// </summary>
    internal static class MDO
    {
        /// <summary>
        /// Copies the device file into the local file; the job result gets the progress and the
        /// outcome and is ended. True when the copy succeeded.
        /// </summary>
        internal static bool Z(UUV fileSystem, string devicePath, string localPath, HFV progress)
        {
            using (Stream source = fileSystem.Z(devicePath, CUV.Z))
            using (Stream target = new FileStream(localPath, FileMode.Create, FileAccess.Write))
            {
                new PBO(source, target, progress, null, PBO.tq).I();
            }
            return progress.ZW == PRN.Success;
        }

        /// <summary>Writes the stream, from its position, into the file at path.</summary>
        internal static bool I(UUV fileSystem, string path, Stream source)
        {
            using (Stream target = fileSystem.Z(path, CUV.LL))
            {
                source.CopyTo(target);
            }
            return true;
        }

        /// <summary>
        /// Starts a task that copies the device file into the target; the file is closed when
        /// the task ends.
        /// </summary>
        internal static XJN Z(UUV fileSystem, string path, GDN target, SyncCompletedHandler completed, object state)
        {
            Stream source = fileSystem.Z(path, CUV.Z);
            VDN copy = new VDN(source, target, PBO.tq, completed, state);
            copy.YV(delegate { source.Dispose(); }, null);
            copy.PL();
            return copy;
        }
    }
}
