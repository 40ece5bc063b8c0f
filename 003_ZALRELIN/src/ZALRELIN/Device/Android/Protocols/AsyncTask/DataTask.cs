using AndroidConnectionManager = A.FV;
using TargetFile = A.GDN;
using FileTask = A.NI;
using CopyTask = A.YMN;
using FileEntry = A.GUX;
using A;
using System;
using System.Diagnostics;
using System.IO;
using ZALRELIN.Device.Android.Protocols.Packets;

namespace ZALRELIN.Device.Android.Protocols.AsyncTask
{
    using AndroidConnection = ZALRELIN.Device.Android.Connection;

    /// <summary>
    /// Receives a File from the Device into a local file.
    /// </summary>
    internal class DataTask : FileTask
    {
        /// <summary>
        /// Device path to read. An empty or null value rules out the root transfer route in I.
        /// </summary>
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
            // Opens the device file in read mode with sequential scan and a 20000 timeout. This
            // overload forwards a size of 0, so no size is sent with the query.
            return SyncStream.Create(DeviceContext.Connection,
                                     remotepath,
                                     FileStreamMode.read,
                                     FileOptions.SequentialScan,
                                     20000,
                                     null,
                                     AJ.I);
        }

        /// <summary>
        /// Create the local file stream.
        /// </summary>
        internal virtual Stream CreateSaveStream()
        {
            return targetfile.ZL(FileOptions.SequentialScan);
        }

        /// <summary>
        /// Process the Transfer from the Device.
        /// </summary>
        /// <param name="state">Not Used.</param>
        /// <returns>true if the operation is successful.</returns>
        protected override bool I(object state)
        {
            // Connection is read once into a local, so the checks below and the copy all see the
            // same value.
            AndroidConnection connection = Connection;
            // The root route needs all of these: root transfer enabled, a connection, no direct
            // access on it, and a remote path. When it applies, the root task's wait result is
            // returned and the stream path below never runs.
            if (DeviceContext.RootTransfer.Enabled && connection != null && !connection.HasDirectAccess && !string.IsNullOrEmpty(remotepath))
            {
                return NotifyWaitingOn(TransferRootTask.Create(((RootTransferService)DeviceContext.RootTransfer).Session.Connection, remotepath, targetfile, true, null, AJ.I), 1);
            }
            // Stays false on every exception path, so the finally block treats those runs as
            // failed.
            bool result = false;
            if (!ZL && connection != null)
            {
                try
                {
                    using (SyncStream data = CreateStream())
                    {
                        // Both streams are disposed after the wait returns. Disposing the
                        // SyncStream calls SendClose and, for a non-shared channel, releases the
                        // channel.
                        using (Stream saveStream = CreateSaveStream())
                        {
                            // QDN.cu gets the device stream first, the local save stream second,
                            // and 65536.
                            CopyTask copy = QDN.cu(data, saveStream, 65536);
                            result = NotifyWaitingOn(copy, 1);
                        }
                    }
                }
                catch (TransferFailedException ex)
                {
                    if (!ZL)
                    {
                        // Only a TransferFailedException fills Error and the numeric reason. Any
                        // other exception records just its message in WL.
                        Error = ex;
                        TW = (int)ex.ErrorReason;
                        WL = ex.Message;
                        System.Diagnostics.Trace.WriteLine(ZJ.I("Failed", WL));
                        NotifyComplete();
                    }
                }
                catch (Exception ex)
                {
                    if (!ZL)
                    {
                        WL = ex.Message;
                        System.Diagnostics.Trace.WriteLine(ZJ.I("Failed", WL));
                        NotifyComplete();
                    }
                }
                finally
                {
                    // After a failed or thrown transfer, the target is passed to IL only when it
                    // is a FileEntry whose SL is true.
                    if (!result)
                    {
                        FileEntry entry = targetfile as FileEntry;
                        if (entry != null && entry.SL)
                        {
                            entry.IL();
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
