/*
 * Fetches Photos.sqlite from /PhotoData/ on the device into a local folder, along with its -wal
 * and -shm companions when image.GB reports them. The fetch is skipped when a local copy exists
 * and Force is false. The transfers run while holding the lock object the device returns for
 * AMDeviceResKey.Camera, and each goes through KE followed by YF(). Afterwards ResultFile gives
 * the local path, and Database opens it with Photos_sqlite for major version 5 or later.
 */
using System;
using System.IO;
using System.Threading;

using ZALRELIN.Device.IOS.Protocols;

namespace AMDeviceNET.Data
{
    internal class PhotosCreator : RLK
    {
        const string sCameraRollRoot = @"/PhotoData/";
        const string sDatabaseFileName = "Photos.sqlite";
        const string sDatabaseFileNameWal = "Photos.sqlite-wal";
        const string sDatabaseFileNameShm = "Photos.sqlite-shm";
        const string sDatabaseRemoteFile = @"/PhotoData/Photos.sqlite";
        const string sDatabaseRemoteFileWal = @"/PhotoData/Photos.sqlite-wal";
        const string sDatabaseRemoteFileShm = @"/PhotoData/Photos.sqlite-shm";

        private YEB _Device;
        private string _DatabaseFile;
        private bool _Force;

        public PhotosCreator(YEB Device, bool Force, BKK Parent, object Key) : base(Parent, Key)
        {
            this._Device = Device;
            this._Force = Force;
        }

        protected override bool I(object State)
        {
            // Construct expected file names
            string mainBackupPath = YTK.I(LRC.Z.Z.BB, _Device.I, IGB.I(21348));

            // Get paths
            _DatabaseFile = YTK.I(mainBackupPath, sDatabaseFileName);
            // The companion files go into the same folder because SQLite looks for them beside the
            // main file when it opens it.
            string dbWalLocalPath = Path.Combine(mainBackupPath, sDatabaseFileNameWal);
            string dbShmLocalPath = Path.Combine(mainBackupPath, sDatabaseFileNameShm);
            const string TitleCheckingPhotos = "Checking / creating photo file";
            const string TitleCopyingPhotos = "Copying photos";

            // If we do not have to replace the database and it exists, we can skip it
            bool dbLocalPathExists = File.Exists(_DatabaseFile);
            // When an existing local copy is reused, ResultFile still works because _DatabaseFile
            // was assigned above.
            if (!_Force && dbLocalPathExists)
            {
                return true;
            }

            OUK.I(TitleCheckingPhotos, NUK.Detailed);

            UF = 3;

            WEB image = _Device.I;
            object lockObject = _Device.I(AMDeviceResKey.Camera);

            // Enter critical section to ensure we get all information
            Monitor.Enter(lockObject);
            try
            {
                if (_Device.Z)
                {
                    // Download database
                    if (KE(image.EB(sDatabaseRemoteFile, _DatabaseFile, (BKK)null, AIB.I)))
                    {
                        YF();
                        if (!QB)
                        {
                            // WAL and SHM files will not necessarily exist
                            if (!image.GB(sDatabaseRemoteFileWal) || KE(image.EB(sDatabaseRemoteFileWal, dbWalLocalPath, (BKK)null, AIB.I)))
                            {
                                YF();
                                if (!QB)
                                {
                                    if (!image.GB(sDatabaseRemoteFileShm) || KE(image.EB(sDatabaseRemoteFileShm, dbShmLocalPath, (BKK)null, AIB.I)))
                                    {
                                        YF();
                                        OUK.I(TitleCopyingPhotos, NUK.Detailed);
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(lockObject);
            }

            // If we failed to download, that's an error
            dbLocalPathExists = File.Exists(_DatabaseFile);
            // Success is judged by the local file alone, so a main download followed by a failed
            // WAL or SHM copy still returns true, and so does an older copy left in place under
            // Force.
            if (!dbLocalPathExists)
            {
                if (!QB)
                {
                    if (((RFB)image).EB)
                    {
                        ((TLK)this).CB = IGB.I(21709);
                    }
                }
            }

            return dbLocalPathExists;
        }

        public string ResultFile
        {
            get { return _DatabaseFile; }
        }

        public Photos_sqlite Database
        {
            get
            {
                // Versions below 5 throw NotSupportedException instead of returning a reader.
                Version version = _Device.I.I;
                int major = version.Major;
                if (major >= 5)
                {
                    return new Photos_sqlite(version, _DatabaseFile);
                }
                throw new NotSupportedException(string.Format(IGB.I(21748), major));
            }
        }
    }
}
