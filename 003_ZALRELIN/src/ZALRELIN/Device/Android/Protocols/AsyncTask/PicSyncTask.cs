using AndroidConnectionManager = A.FV;
using TargetFile = A.GDN;
using A;
using System.Drawing;
using ZALRELIN.Device;  

namespace ZALRELIN.Device.Android.Protocols.AsyncTask
{

    /// <summary>
    /// A task for retrieving the Device Thumbnail.
    /// </summary>
    internal class PicSyncTask : DataTask
    {
        private int contentid;
        private MediaType mediatype;
        private Size thumbsize;
        #region - Constructors - 

        /// <summary>
        /// Content id, media type and size pick the thumbnail; the remote path is passed along with
        /// them.
        /// </summary>
        public PicSyncTask(AndroidConnectionManager manager, int contentid, string remotepath, TargetFile targetfile, MediaType mediatype, Size thumbsize, SyncCompletedHandler callback, object state)
            : base(manager, remotepath, targetfile, callback, state)
        {
            this.contentid = contentid;
            this.mediatype = mediatype;
            this.thumbsize = thumbsize;
        }
        #endregion - Constructors - 

        #region - Overrides -

        /// <summary>
        /// Creates the thumbnail stream.
        /// </summary>
        /// <returns>The stream to read the thumbnail from.</returns>
        /// <exception cref="IOException">If the stream cannot be created</exception>
        internal override SyncStream CreateStream()
        {
            // Asks for a thumbnail stream in place of the file contents. Unknown media types
            // request a thumbnail of type none.
            return SyncStream.Create(Connection, contentid, RemotePath, mediatype, thumbsize);
        }

        #endregion - Overrides - 

    }



}
