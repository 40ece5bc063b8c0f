using UR = ZALRELIN.Device.Android.Connection;
using DM = ZALRELIN.Device.Android.Protocols.Packets.IQuerySyncResult;
using System;
using ZALRELIN.Device.Android.Protocols.Packets;
using ZALRELIN.Device;

namespace A
{
    /// <summary>
    /// Each helper builds one request and hands it to the client's VL overloads; the returned XJN
    /// is whatever VL returns, and the tag is passed through untouched.
    /// </summary>
    static class MediaRequests
    {
        public static XJN ScanMediaFile(UR client, string filePath, IQResponseEventHandler itemEventHandler, Object tag)
        {
            // A get request whose body carries only the file path, so the phone scans one file at
            // a time.
            return client.Query(IQPacketType.get, new MediaScanerQuery(filePath), itemEventHandler, tag);
        }

        public static XJN GetPhotoInfo(UR client, int id, IQResponseEventHandler itemEventHandler, 
            VJP enc, SyncCompletedHandler completedEventHandler, Object tag)
        {
            // Photo, video and audio info share this shape: a get query with the media id, plus a
            // completed handler and encoding that the simpler VL overload does not take.
            return client.Query(new IQPacket(IQPacketType.get, new IQQuery(IJ.I(6413), id)),
                itemEventHandler, enc, completedEventHandler, tag);
        }

        /// <summary>
        /// The caller supplies the whole query, so the namespace and body are entirely the
        /// caller's; only the packet type is fixed to set.
        /// </summary>
        public static XJN SendSetQuery(UR client, IQQuery query, IQResponseEventHandler itemEventHandler, Object tag)
        {
            return client.Query(IQPacketType.set, query, itemEventHandler, tag);
        }

        public static XJN GetVideoInfo(UR client, int id, IQResponseEventHandler itemEventHandler,
            VJP enc, SyncCompletedHandler completedEventHandler, Object tag)
        {

            return client.Query(new IQPacket(IQPacketType.get, new IQQuery(IJ.I(6319), id)),
                    itemEventHandler, enc, completedEventHandler, tag);
        }

        public static XJN GetAudioInfo(UR client, int id, IQResponseEventHandler itemEventHandler,
            VJP enc, SyncCompletedHandler completedEventHandler, Object tag)
        {
            return client.Query(new IQPacket(IQPacketType.get, new IQQuery(IJ.I(6169), id)),
                itemEventHandler, enc, completedEventHandler, tag);
        }

        public static XJN GetPlaylists(UR client, IQResponseEventHandler itemEventHandler,
            SyncCompletedHandler completedEventHandler, Object tag)
        {
            // Uses the same namespace key as PlaylistQuery, so reading and changing playlists go
            // to one endpoint, told apart only by packet type and action.
            return client.Query(IQPacketType.get, new IQQuery(IJ.I(6302)), itemEventHandler, completedEventHandler, tag);
        }

        public static DM GetThumbnail(UR client, int id, string localFile, ThumbnailType type,
            int width, int height, int seekTime, IQResponseEventHandler itemEventHandler, Object tag)
        {
            // Forwards every argument unchanged; width, height and seekTime reach VR.I as given,
            // with no range check here.
            return FileRequests.QueryThumbnail(client, id, localFile, type, width, height, seekTime, itemEventHandler, tag);
        }
    }
}
