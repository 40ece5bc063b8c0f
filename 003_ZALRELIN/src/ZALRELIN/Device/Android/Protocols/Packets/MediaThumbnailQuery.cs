/*
 * Thumbnail request built on the stream packet: it asks for a width-by-height image of one media
 * item, giving both its id and its path, with an optional port.
 */
namespace ZALRELIN.Device.Android.Protocols.Packets
{
    public class MediaThumbnailQuery : FileStreamQuery
    {
 
        public int mediaid;
        public ThumbnailType mediatype;
        public int width;
        public int height;
 
        public MediaThumbnailQuery(int mediaId, string path, int port,  ThumbnailType mediaType, int width, int height)
            : base(path, FileStreamMode.read, port, 0)
        {
            // The base constructor set action to read from FileStreamMode.read; this replaces it
            // with thumbnail, while fileMode stays read.
            this.action = FileAction.thumbnail;
            this.mediaid = mediaId;
            this.mediatype = mediaType;
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Same as above without a port, so port stays 0, as FileRequests.QueryThumbnail does not
        /// use this overload.
        /// </summary>
        public MediaThumbnailQuery(int mediaId, string path,  ThumbnailType mediaType, int width, int height) : base(path, FileStreamMode.read, 0,0)
        {
            this.action = FileAction.thumbnail;
            this.mediaid = mediaId;
            this.mediatype = mediaType;
            this.width = width;
            this.height = height;
        }
    }
}
