using AndroidConnectionManager = A.FV;
using TargetFile = A.GDN;
using A;
using System;
using System.Diagnostics;
using System.IO;
using ZALRELIN.Device.Android.Protocols.Packets;

namespace ZALRELIN.Device.Android.Protocols.AsyncTask
{
    /// <summary>
    /// Receives a File from the Device into a local file.
    /// </summary>
    internal class DataTask : FileTask
    {
        protected string remotepath;
        protected TargetFile targetfile;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataTask"/> class.
        /// </summary>
        public DataTask(AndroidConnectionManager manager, string remotepath, TargetFile targetfile, SyncCompletedHandler callback, object state)
            : base (manager, callback, state)
		{
            this.remotepath = remotepath;
            this.targetfile = targetfile;
		}

        /// <summary>
        /// Creates the stream the data is read from.
        /// </summary>
        internal virtual SyncStream CreateStream()
        {
            // Opens the remote file read-only on a separate data channel with a 20000 ms timeout.
            return SyncStream.Create(DeviceContext.Connection,
                                     remotepath,
                                     FileStreamMode.read,
                                     FileOptions.SequentialScan,
                                     20000,
                                     null,
                                     SyncState.None);
        }

        /// <summary>
        /// Create the local file stream.
        /// </summary>
        internal virtual Stream CreateSaveStream()
        {
            return targetfile.OpenWrite(FileOptions.SequentialScan);
        }

        /// <summary>
        /// Process the Transfer from the Device.
        /// </summary>
        /// <param name="state">Not Used.</param>
        /// <returns>true if the operation is successful.</returns>
        protected override bool Process(object state)
        {
            AndroidConnection connection = Connection;
            // Without direct access, the root session receives the file. An empty remote path
            // skips that route and falls through to the direct read.
            if (DeviceContext.RootTransfer.Enabled && !connection.HasDirectAccess && !string.IsNullOrEmpty(remotepath))
            {
                return NotifyWaitingOn(TransferRootTask.Create(((RootTransferService)DeviceContext.RootTransfer).Session.Connection, remotepath, targetfile, true, null, SyncState.None), 1);
            }
            bool result = false;
            if (!IsCancelled && connection != null)
            {
                try
                {
                    // The Device stream is opened before the local file, so a failure to open it
                    // leaves no new local file behind.
                    using (SyncStream data = CreateStream())
                    {
                        using (Stream saveStream = CreateSaveStream())
                        {
                            CopyTask copy = StreamHelper.Copy(data, saveStream, 65536);
                            result = NotifyWaitingOn(copy, 1);
                        }
                    }
                }
                catch (TransferFailedException ex)
                {
                    if (!IsCancelled)
                    {
                        Exception = ex;
                        ErrorCode = (int)ex.ErrorReason;
                        TransferError = ex.Message;
                        System.Diagnostics.Trace.WriteLine(TextHelper.Combine("Failed", TransferError));
                        // The completion is signalled here as well, as the task would otherwise
                        // remain waiting after the throw.
                        NotifyComplete();
                    }
                }
                catch (Exception ex)
                {
                    if (!IsCancelled)
                    {
                        TransferError = ex.Message;
                        System.Diagnostics.Trace.WriteLine(TextHelper.Combine("Failed", TransferError));
                        NotifyComplete();
                    }
                }
                finally
                {
                    // A local file from any failed or cancelled copy is deleted, so a partial
                    // download is never kept.
                    if (!result)
                    {
                        FileEntry entry = FileEntry.From(targetfile);
                        if (entry != null && entry.Exists)
                        {
                            entry.Delete();
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The path to the file on the Device.
        /// </summary>
        public string RemotePath
        {
            get { return remotepath; }
        }

        /// <summary>
        /// The local file the data is stored in.
        /// </summary>
        public TargetFile TargetFile
        {
            get { return targetfile; }
        }
	}
}
