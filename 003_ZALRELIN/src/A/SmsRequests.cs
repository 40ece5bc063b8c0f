using UR = ZALRELIN.Device.Android.Connection;
using System;
using A;
using ZALRELIN.Device.Android.Protocols.Packets;
using ZALRELIN.Device;

namespace A
{
    /// <summary>
    /// Threads use one namespace key, messages another; QueryThread and UpdateMmsPart build their
    /// own queries.
    /// </summary>
    static class SmsRequests
    {
        public static XJN GetSmsThreads(UR client, IQResponseEventHandler itemEventHandler, SyncCompletedHandler completedEventHandler, Object tag)
        {
            return client.Query(IQPacketType.get, new IQQuery(IJ.I(7336)), itemEventHandler, completedEventHandler, tag);
        }

        public static XJN GetSmsMessages(UR client, IQResponseEventHandler itemEventHandler,
            SyncCompletedHandler completedEventHandler, Object tag)
        {
            return client.Query(IQPacketType.get, new IQQuery(IJ.I(7349)), itemEventHandler, completedEventHandler, tag);
        }

        public static XJN QueryThread(UR client, int id, IQResponseEventHandler itemEventHandler,
            SyncCompletedHandler completedEventHandler, Object tag)
        {
            // Fetches the messages of one thread through SmsQuery, which fixes the action.
            return client.Query(IQPacketType.get, new SmsQuery(id), itemEventHandler, completedEventHandler, tag);
        }

        public static XJN UpdateMmsPart(UR client, int mediaId, long length, IQResponseEventHandler itemEventHandler,
            SyncCompletedHandler completedEventHandler, Object tag)
        {
            // A set request carrying the part's media id and its length in bytes, as a long.
            return client.Query(IQPacketType.set, new MMSUpdateQuery(mediaId, length), itemEventHandler, completedEventHandler, tag);
        }
    }
}
