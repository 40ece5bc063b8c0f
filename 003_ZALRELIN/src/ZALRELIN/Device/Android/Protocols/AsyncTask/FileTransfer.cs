using AndroidConnectionManager = A.FV;
using LocalFile = A.KDN;
using StorageInfo = A.JTP;
using FileTask = A.NI;
using A;
using System;
using System.Diagnostics;
using System.IO;
using ZALRELIN.Device.Android.Protocols.Packets;

namespace ZALRELIN.Device.Android.Protocols.AsyncTask
{
    using AndroidConnection = ZALRELIN.Device.Android.Connection;

    internal class FileRetrieveTask : FileTask
    {
        private LocalFile localfile;
        private readonly string remotepath;

        public FileRetrieveTask(AndroidConnectionManager manager, LocalFile localfile, string remotepath, SyncCompletedHandler callback, object state)
            : base(manager, callback, state)
        {
            this.localfile = localfile;
            this.remotepath = remotepath;
        }
        #region - Virtual Methods -
        /// <summary>
        /// Create the save file stream.
        /// </summary>
        protected virtual Stream CreateSaveStream()
        {
            // The stream returned here is the copy source; its bytes are written to the device.
            return localfile.HL(FileOptions.SequentialScan);
        }

        /// <summary>
        /// Creates the data stream.
        /// </summary>
        /// <param name="size">Size of the Stream. 
        /// This is only pre-allocated space, if the Stream supports it.</param>
        /// <returns>The FileStream to be uses when storing the data.</returns>
        /// <exception cref="IOException">If the stream cannot be created</exception>
        internal virtual SyncStream CreateStream(long size)
        {
            // Goes through the locked CreateCore path of SyncStream: create mode, the given size,
            // and a 20000 timeout.
            return SyncStream.Create(Connection,
                                     remotepath, 
                                     FileStreamMode.create, 
                                     FileOptions.SequentialScan,
                                     size, 20000,
                                     null,
                                     AJ.I);

        }

        #endregion - Virtual Methods -

        #region - Overrides -

        /// <summary>
        /// Process the Transfer to or from the Device.
        /// </summary>
        /// <param name="state">Not Used.</param>
        /// <returns>true if the operation is successful.</returns>
        protected override bool I(object state)
        {
            AndroidConnection connection = Connection;
            StorageInfo externalCard = DeviceContext.Storage.QA;
            bool onExternalCard = false;
            if (!string.IsNullOrEmpty(remotepath)
                && DeviceContext.Info.VH.CompareTo(new Version(4, 4)) >= 0
                && DeviceContext.UsesStorageHelper
                && externalCard != null
                && externalCard.I > 0L
                && !string.IsNullOrEmpty(externalCard.WL))
            {
                onExternalCard = remotepath.Contains(externalCard.WL);
            }
            // Root transfer runs when enabled and either the target is on the external card or the
            // connection lacks direct access. The upload below is then skipped and the root task's
            // wait result is returned.
            if (!ZL && DeviceContext.RootTransfer.Enabled && (onExternalCard || (connection != null && !connection.HasDirectAccess)))
            {
                return NotifyWaitingOn(TransferRootTask.Create(((RootTransferService)DeviceContext.RootTransfer).Session.Connection, localfile, remotepath, true, null, AJ.I), 1);
            }
            // Set to 1 for the single copy step.
            TotalSteps = 1;
            if ((!ZL) && connection != null)
            {
                try
                {
                    bool result;

                    using (Stream savesteam = CreateSaveStream())
                    {
                        // The size starts at the local file's JL. A seekable stream replaces it
                        // with the bytes left from its position: for example, Length 5000 at
                        // Position 1000 gives 4000. A non-seekable stream tries Length and keeps
                        // JL if that throws.
                        long totalSize = localfile.JL;
                        if (savesteam.CanSeek)
                            totalSize = savesteam.Length - savesteam.Position;
                        else
                        {
                            try
                            {
                                totalSize = savesteam.Length;
                            }
                            catch (Exception ex)
                            {
                                JKN.Z("Can't Seek", ex); 
                            }
                        }
                        // The size goes into the query, so the device side learns the upload
                        // length up front.
                        using (Stream stream = CreateStream(totalSize))
                        {
                            // SetLength is called only for a positive size on a writable stream,
                            // since SyncStream.SetLength throws when the stream is not writable.
                            // It also fixes the range the sequential Write requests.
                            if (totalSize > 0 && stream.CanWrite)
                            {
                                stream.SetLength(totalSize);
                            }

                            // The local stream is the source and the device stream the target
                            // passed to QDN.cu.
                            result = NotifyWaitingOn(QDN.cu(savesteam, stream,
                                                                       65536),
                                                     1);
                            // CloseTask runs right after the wait, before either stream is
                            // disposed.
                            CloseTask();

                        }
                    }
                    // Every exception path falls through to the false return below. NotifyComplete
                    // is not called in these catch blocks.
                    return result;
                }
                catch (TransferFailedException ex)
                {
                    if (!ZL)
                    {
                        Error = ex;
                        TW = (int)ex.ErrorReason;
                        WL = ex.Message;
                        System.Diagnostics.Trace.WriteLine(ZJ.I("Failed", WL));
                    }
                }
                catch (Exception ex)
                {
                    if (!ZL)
                    {
                        Error = ex;
                        WL = ex.Message;
                        System.Diagnostics.Trace.WriteLine(ZJ.I("Failed", WL));
                    }
                }
            }
            return false;
        }

        #endregion - Overrides -

        #region - Properties -

        /// <summary>
        /// The local file to be transferred.
        /// </summary>
        public LocalFile SourceFile
        {
            get { return localfile; }
        }

        /// <summary>
        /// The path to the file to be stored.
        /// </summary>
        public string IitRemotePath
        {
            get { return remotepath; }
        }
        #endregion - Properties -

    }


    /// <summary>
    /// Sends a file as a message part to the Device.
    /// </summary>
    internal class FileSendTask : FileRetrieveTask
    {
        /// <summary>
        /// Sent to the device as the MMS part id.
        /// </summary>
        private int partId;

        public FileSendTask(AndroidConnectionManager manager, LocalFile localfile, string remotepath, int partId, SyncCompletedHandler callback, object state)
            : base(manager, localfile, remotepath, callback, state)
        {
            this.partId = partId;
        }
        #region - Overrides - 
        /// <summary>
        /// Creates the data stream.
        /// </summary>
        /// <param name="size">Size of the Stream.</param>
        /// <returns>The FileStream to be uses when storing the data.</returns>
        /// <exception cref="IOException">If the stream cannot be created</exception>
        internal override SyncStream CreateStream(long size)
        {
            // Uses the MMS overload, which opens on the shared command channel and waits for the
            // reply with VB() and no timeout argument. It marks the stream so Write sends no
            // request before writing.
            return SyncStream.Create(Connection,
                                     IitRemotePath,
                                     FileStreamMode.create,
                                     FileOptions.SequentialScan,
                                     FileAction.mmspart,
                                     size, 100000, partId,
                                     null,
                                     AJ.I);

        }

        #endregion - Overrides - 

    }

}
