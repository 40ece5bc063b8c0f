using AndroidConnectionManager = A.FV;
using LocalFile = A.KDN;
using IOTask = ZALRELIN.Device.Android.Protocols.Packets.IQuerySyncResult;
using A;
using ZALRELIN.Device.Android.Protocols.Packets;

namespace ZALRELIN.Device.Android.Protocols.AsyncTask
{
    /// <summary>
    /// A task to install a File-less App's .apk  on the Device.
    /// </summary>
    /// <remarks>
    /// This is an App that does not have data or resource files. 
    /// A single .apk file.
    /// </remarks>
    internal class ApplicationInstallTask : FileRetrieveTask
    {
        /// <summary>
        /// Holds the install reply; it stays null until a response arrives.
        /// </summary>
        private InstallAppResponse replay;
        private AppInstallLocation location;
        /// <summary>
        /// Kept so that Cancel can stop an install query that is still running.
        /// </summary>
        private IOTask writetask;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationInstallTask"/> class.
        /// </summary>
        /// <param name="manager">The connection manager.</param>
        /// <param name="localfile">The File-less .apk file to Install.</param>
        /// <param name="remotepath">The path of the .apk file on the Device.</param>
        /// <param name="location">The install location.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="state">The state.</param>
        public ApplicationInstallTask(AndroidConnectionManager manager, LocalFile localfile, string remotepath, AppInstallLocation location, SyncCompletedHandler callback, object state)
            : base (manager, localfile, remotepath, callback, state)
        {
            this.location = location;
        }

        /// <summary>
        /// Cancels this task.
        /// </summary>
        public override void DL()
        {
            // The pending install query is cancelled first, so the Device stops installing before
            // this task is marked as cancelled.
            if (writetask != null)
            {
                writetask.DL();
            }
            base.DL();
        }
        /// <summary>
        /// Process the Transfer to or from the Device.
        /// </summary>
        /// <param name="state">Not Used.</param>
        /// <returns>true if the operation is successful.</returns>
        protected override bool I(object state)
        {
            // The package must be uploaded before the install can be requested for the same remote
            // path.
            bool result = base.I(state);
            if (result)
            {
                writetask = DER.InstallApp(Connection, IitRemotePath, location,
                                                   this.ResponseEventHandler, null, AJ.I);
                // The wait result is not used, so the outcome comes from the upload together with
                // Replay or ErrorCode.
                NotifyWaitingOn(writetask);
            }
            return result;

        }
        private void ResponseEventHandler(object sender, IQResponseEventArgs e)
        {
            switch (e.State)
            {
                // Install outcomes that the packet layer turns from error text into a response
                // also arrive here.
                case IQResponseType.response:
                    replay = e.GetResponse<InstallAppResponse>();
                    break;

                // A cancelled reply is ignored, and Cancel handles this task's own state.
                case IQResponseType.cancelled:
                    break;

                case IQResponseType.error:
                    TW = e.ErrorCode;
                    WL = e.ErrorText;
                    NotifyComplete();
                    break;
            }
        }

        /// <summary>
        /// Gets the install response from the Device.
        /// </summary>
        public InstallAppResponse Replay
        {
            get { return replay; }
        }
    }

}
