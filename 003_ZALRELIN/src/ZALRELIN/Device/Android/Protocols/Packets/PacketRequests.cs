/*
 * Static helpers that each build one request packet and hand it to the connection's Query, using
 * get for reads and set for changes. The paged requests (call logs, directory listing and file
 * search) wrap the query in an IQPacket and also pass a page handler, a completion handler and
 * state. Most single-shot file commands pass only a response handler plus AJ.I. Each helper
 * returns Query's result straight to its caller.
 */
using UR = ZALRELIN.Device.Android.Connection;
using DM = ZALRELIN.Device.Android.Protocols.Packets.IQuerySyncResult;
using A;

namespace ZALRELIN.Device.Android.Protocols.Packets
{
    internal static class CallLogRequests
    {
        /// <summary>
        /// Sends a bare IQQuery with IJ.I(2105), the value CalllogQuery uses, plus the page size,
        /// so no action or call-log node goes into the packet.
        /// </summary>
        public static DM QueryCallLogs(UR protocol, int pageSize, IQResponseEventHandler responseHandler, VJP pageHandler, SyncCompletedHandler completedHandler, object state)
        {
            return protocol.Query(new IQPacket(IQPacketType.get, new IQQuery(IJ.I(2105), pageSize)), responseHandler, pageHandler, completedHandler, state);
        }
    }

    internal static class ContactRequests
    {
        /// <summary>
        /// Contact reads use the Query overload that takes a packet type and a bare IQQuery:
        /// accounts use IJ.I(2228), and groups use IJ.I(2243), the value ContactGroupQuery also
        /// passes.
        /// </summary>
        public static XJN QueryContactAccounts(UR protocol, IQResponseEventHandler responseHandler, SyncCompletedHandler completedHandler, object state)
        {
            return protocol.Query(IQPacketType.get, new IQQuery(IJ.I(2228)), responseHandler, completedHandler, state);
        }

        public static XJN QueryContactGroups(UR protocol, IQResponseEventHandler responseHandler, SyncCompletedHandler completedHandler, object state)
        {
            return protocol.Query(IQPacketType.get, new IQQuery(IJ.I(2243)), responseHandler, completedHandler, state);
        }
    }

    internal static class FileRequests
    {
        public static DM CreateFile(UR protocol, string path, bool isDir, IQResponseEventHandler responseHandler)
        {
            // Creates a file, or a directory when isDir is true. CreateDirectory below sends the
            // same packet with isDir fixed to true, but passes a completion handler and state
            // instead of AJ.I.
            return protocol.Query(IQPacketType.set, new CreateFileQuery(path, isDir), responseHandler, AJ.I);
        }

        public static DM SendFile(UR protocol, string path, long length, int port, IQResponseEventHandler responseHandler)
        {
            return protocol.Query(IQPacketType.set, new SendFileQuery(path, length, port), responseHandler, AJ.I);
        }

        public static DM CancelSend(UR protocol, string path, IQResponseEventHandler responseHandler)
        {
            // The cancel packet always carries length 0.
            return protocol.Query(IQPacketType.set, new CancelSendQuery(path, 0L), responseHandler, AJ.I);
        }

        public static DM ReceiveFile(UR protocol, string path, int port, IQResponseEventHandler responseHandler)
        {
            return protocol.Query(IQPacketType.get, new ReceiveFileQuery(path, port), responseHandler, AJ.I);
        }

        public static DM CancelReceive(UR protocol, string path, IQResponseEventHandler responseHandler)
        {
            return protocol.Query(IQPacketType.set, new CancelReceiveQuery(path), responseHandler, AJ.I);
        }

        public static DM NotifyReceiveFile(UR protocol, string path, IQResponseEventHandler responseHandler)
        {
            // Uses a plain FileQuery with FileAction.receivefile rather than a ReceiveFileQuery,
            // so no port is sent.
            return protocol.Query(IQPacketType.set, new FileQuery(FileAction.receivefile, path), responseHandler, AJ.I);
        }

        public static DM BindPort(UR protocol, int port, bool newStreamMode, IQResponseEventHandler responseHandler)
        {
            // Bind, bindmms and unbind all use BindPortQuery and differ only in the FileAction; in
            // each one, newStreamMode picks the ns value.
            return protocol.Query(IQPacketType.set, new BindPortQuery(port, newStreamMode), responseHandler, AJ.I);
        }

        public static DM BindMmsPort(UR protocol, int port, bool newStreamMode, IQResponseEventHandler responseHandler)
        {
            return protocol.Query(IQPacketType.set, new BindPortQuery(port, FileAction.bindmms, newStreamMode), responseHandler, AJ.I);
        }

        public static DM UnbindPort(UR protocol, int port, bool newStreamMode, IQResponseEventHandler responseHandler)
        {
            return protocol.Query(IQPacketType.set, new BindPortQuery(port, FileAction.unbind, newStreamMode), responseHandler, AJ.I);
        }

        public static DM DeleteFile(UR protocol, string path, IQResponseEventHandler responseHandler)
        {
            return protocol.Query(IQPacketType.set, new FileQuery(FileAction.del, path), responseHandler, AJ.I);
        }

        public static DM RenameFile(UR protocol, string path, string newName, IQResponseEventHandler responseHandler)
        {
            return protocol.Query(IQPacketType.set, new RenameFileQuery(path, newName), responseHandler, AJ.I);
        }

        public static DM QueryFileProperties(UR protocol, string path, IQResponseEventHandler responseHandler)
        {
            // Property and md5 requests are gets; the md5 packet is a FileQuery with
            // FileAction.md5.
            return protocol.Query(IQPacketType.get, new FileQuery(FileAction.prop, path), responseHandler, AJ.I);
        }

        public static DM QueryFileMd5(UR protocol, string path, IQResponseEventHandler responseHandler)
        {
            return protocol.Query(IQPacketType.get, new QueryFileMd5Query(path), responseHandler, AJ.I);
        }

        public static DM CreateDirectory(UR protocol, string path, IQResponseEventHandler responseHandler, SyncCompletedHandler completedHandler, object state)
        {
            return protocol.Query(IQPacketType.set, new CreateFileQuery(path, true), responseHandler, completedHandler, state);
        }

        public static DM ListDirectory(UR protocol, int pageSize, string path, FileSearchOption option, bool hasChild, IQResponseEventHandler responseHandler, VJP pageHandler, SyncCompletedHandler completedHandler, object state)
        {
            // Paged directory listing: pageSize reaches the IQQuery base through FileQuery, and
            // hasChild becomes haschild 0 or 1.
            return protocol.Query(new IQPacket(IQPacketType.get, new FileQuery(FileAction.dir, pageSize, path, hasChild, option)), responseHandler, pageHandler, completedHandler, state);
        }

        public static DM QueryThumbnail(UR protocol, int mediaId, string path, ThumbnailType mediaType, int width, int height, int port, IQResponseEventHandler responseHandler, object state)
        {
            // Uses the Query overload that takes state but no completion handler; the packet is a
            // stream query whose action is thumbnail.
            return protocol.Query(IQPacketType.get, new MediaThumbnailQuery(mediaId, path, port, mediaType, width, height), responseHandler, state);
        }

        public static DM SearchFiles(UR protocol, int pageSize, string path, string key, IQResponseEventHandler responseHandler, VJP pageHandler, SyncCompletedHandler completedHandler, object state)
        {
            // Paged search under path for key, built like ListDirectory but with FileSearchQuery
            // and FileAction.search.
            return protocol.Query(new IQPacket(IQPacketType.get, new FileSearchQuery(FileAction.search, pageSize, path, key)), responseHandler, pageHandler, completedHandler, state);
        }

        public static DM UpdateFileId(UR protocol, int uid, string path, IQResponseEventHandler responseHandler)
        {
            // Sends uid and path with FileAction.updateid as a set.
            return protocol.Query(IQPacketType.set, new UpdateUIdQurey(uid, path), responseHandler, AJ.I);
        }
    }
}
