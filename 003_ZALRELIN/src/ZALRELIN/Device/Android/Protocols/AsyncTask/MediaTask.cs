using AndroidConnectionManager = A.FV;
using LocalFile = A.KDN;
using A;
using System.Diagnostics;
using ZALRELIN.Device.Android.Protocols.Packets;

namespace ZALRELIN.Device.Android.Protocols.AsyncTask
{
    /// <summary>
    /// Get the list of Device Media Files.
    /// </summary>
    internal class MediaScanTask : FileRetrieveTask
	{
        private MediaScanResponse device;

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaScanTask"/> class.
        /// </summary>
        public MediaScanTask(AndroidConnectionManager manager, LocalFile localfile, string remotepath, SyncCompletedHandler callback, object state)
            : base (manager, localfile, remotepath, callback, state)
		{
        }

        #region - Overrides -
        /// <summary>
        /// Process the Transfer from the Device.
        /// </summary>
        /// <param name="state">Not Used.</param>
        /// <returns>true if the operation is successful.</returns>
        protected override bool I(object state)
        {
            // Adds a progress unit for the scan query on top of the upload's own unit.
            TotalSteps = TotalSteps + 1;
            bool result = base.I(state);
            if (result)
            {
                // The media scan runs only after the file has been uploaded, using the same remote
                // path.
                result = WaitOnTask(MediaRequests.ScanMediaFile(Connection, IitRemotePath, this.ResponseEventHandler, AJ.I));

                CloseTask();
            }
            return result;
        }

        /// <summary>
        /// Stores the scan result and handles cancel, error and timeout replies from the Device.
        /// </summary>
        private void ResponseEventHandler(object sender, IQResponseEventArgs e)
        {
            switch (e.State)
            {
                case IQResponseType.response:
                    device = e.GetResponse<MediaScanResponse>();
                    // A response with no parseable body ends the task at once. A parsed body
                    // leaves completion to the waiting task.
                    if (device == null)
                    {
                        NotifyComplete();
                    }
                    break;
                // A cancel from the Device cancels this task as well.
                case IQResponseType.cancelled:
                    DL();
                    break;
                // An error reply records the code and text only. Completion is left to the waiting
                // query.
                case IQResponseType.error:
                    TW = e.ErrorCode;
                    WL = e.ErrorText;
                    break;
                case IQResponseType.timeout:
                    NotifyComplete();
                    break;
           }

        }

        #endregion - Overrides - 

        #region - Properties -

        /// <summary>
		/// Return the list of Device Media Files and Directories
		/// </summary>
		public MediaScanResponse Device
		{
			get { return device; }
		}
		#endregion - Properties -

	}

    /// <summary>
    ///  Get a directory listing
    /// </summary>
    internal class FileScanTask : FileRetrieveTask
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="FileScanTask"/> class.
        /// </summary>
        public FileScanTask(AndroidConnectionManager manager, LocalFile localfile, string remotepath, SyncCompletedHandler callback, object state)
            : base (manager, localfile, remotepath, callback, state)
        {
        }

        #region - Overrides -
        /// <summary>
        /// Process the Transfer from the Device.
        /// </summary>
        /// <param name="state">Not Used.</param>
        /// <returns>true if the operation is successful.</returns>
        protected override bool I(object state)
        {
            // Adds a progress unit for the directory scan after the upload.
            TotalSteps = TotalSteps + 1;
            bool result = base.I(state);
            if (result)
            {
                // Runs the directory scan for the uploaded path with the default options.
                result = WaitOnTask(FileScanQuery.Create(Connection, IitRemotePath, ScanOptions.Default));
 
                CloseTask();
            }
            return result;
        }

        #endregion - Overrides -

    }

    /// <summary>
    /// Adds nothing to the upload; it only gives the task its own type.
    /// </summary>
    internal class ThumbnailRetriveTask : FileRetrieveTask
    {
        #region - Constructors -

        /// <summary>
        /// Initializes a new instance of the <see cref="ThumbnailRetriveTask"/> class.
        /// </summary>
        public ThumbnailRetriveTask(AndroidConnectionManager manager, LocalFile localfile, string remotepath, SyncCompletedHandler callback, object state)
            : base(manager, localfile, remotepath, callback, state)
        {
        }

        #endregion - Constructors -


    }

}
