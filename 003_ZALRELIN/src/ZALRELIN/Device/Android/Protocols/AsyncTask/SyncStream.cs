/*
 * Exposes a device file as a Stream carried over a socket channel. The static Create and Open
 * methods build an instance, send an IQ get or set query on the connection's command channel
 * naming the channel port, and wait for the reply. OnResponse records the file length and checks
 * that data arrives. On failure the instance is disposed and an exception thrown. After setup,
 * Read and Write either request the whole remaining range once (sequential) or request each block
 * (random access) through RequestRead and RequestWrite, then move bytes on channel.Stream while
 * tracking position locally. Dispose calls SendClose once and releases a non-shared channel.
 */
using DeviceConnection = ZALRELIN.Device.Android.Connection;
using QueryTask = ZALRELIN.Device.Android.Protocols.Packets.IQuerySyncResult;
using A;
using System;
using System.Drawing;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using ZALRELIN.Device.Android.Protocols.Packets;

namespace ZALRELIN.Device.Android.Protocols.AsyncTask
{
    /// <summary>
    /// A stream over a data channel to a file on the Device.
    /// </summary>
    internal partial class SyncStream : Stream
    {
        private DeviceConnection connection;
        private SocketChannel channel;
        private string path;
        private FileStreamMode mode;
        private FileOptions options;
        /// <summary>
        /// The initializer is always replaced by the constructor's timeout argument.
        /// </summary>
        private int timeout = 60000;
        private int sequence;
        /// <summary>
        /// Position and length are kept locally. Length comes from the device reply in OnResponse
        /// or from SetLength.
        /// </summary>
        private long position;
        private long length;
        private bool disposed;
        /// <summary>
        /// These two flags are set once a sequential range is granted, so later calls skip
        /// RequestRead and RequestWrite. CreateCore's older paths and the MMS overload set them up
        /// front.
        /// </summary>
        private bool readRequested;
        private bool writeRequested;
        /// <summary>
        /// True when the stream uses the connection's command channel; Dispose then leaves that
        /// channel open.
        /// </summary>
        private bool sharedChannel;

        /// <summary>
        /// A single static lock for all instances, so setups through CreateCore or Open run one at
        /// a time across every connection.
        /// </summary>
        private static object syncLock = new object();

        protected SyncStream(DeviceConnection connection, string path, FileStreamMode mode, FileOptions options, int timeout, bool sharedChannel)
        {
            this.connection = connection;
            this.sharedChannel = sharedChannel;
            // A shared stream uses connection.Channel, the same channel its query is sent on;
            // otherwise DataChannel is used.
            if (sharedChannel)
            {
                channel = connection.Channel;
            }
            else
            {
                channel = connection.DataChannel;
            }
            this.path = path;
            this.mode = mode;
            // Only RandomAccess, DeleteOnClose and SequentialScan are kept from the caller's
            // options.
            this.options = options & (FileOptions.RandomAccess | FileOptions.DeleteOnClose | FileOptions.SequentialScan);
            this.timeout = timeout;
            sequence = 0;
            // A stream created without SequentialScan gains RandomAccess in the stored options.
            if ((options & FileOptions.SequentialScan) != FileOptions.SequentialScan)
            {
                this.options |= FileOptions.RandomAccess;
            }
        }

        public static SyncStream Create(DeviceConnection connection, string path, FileStreamMode mode, FileOptions options, int timeout, SyncCompletedHandler callback, object state)
        {
            // A size of 0 is sent when the caller gives none.
            return Create(connection, path, mode, options, 0L, timeout, callback, state);
        }

        public static SyncStream Create(DeviceConnection connection, string path, FileStreamMode mode, FileOptions options, long size, int timeout, SyncCompletedHandler callback, object state)
        {
            // The lock covers the whole query and wait, so a slow device reply holds up every
            // other stream setup.
            lock (syncLock)
            {
                return CreateCore(connection, path, mode, options, size, timeout, callback, state);
            }
        }

        public static SyncStream Create(DeviceConnection connection, string path, FileStreamMode mode, FileOptions options, FileAction action, long size, int timeout, int partId, SyncCompletedHandler callback, object state)
        {
            // This MMS overload opens on the shared channel and does not take syncLock.
            SyncStream stream = new SyncStream(connection, path, mode, options, timeout, true);
            IQPacketType packetType = IQPacketType.get;
            if (mode != FileStreamMode.read)
            {
                packetType = IQPacketType.set;
            }
            // The query always carries FileAction.initmms along with the size and part id.
            IQQuery query = new MMSFileStreamQuery(FileAction.initmms, size, partId);
            QueryTask task = connection.Channel.Send(new IQPacket(packetType, query), stream.OnResponse, callback, state);
            // On success writeRequested is set, so Write sends bytes without calling RequestWrite
            // first.
            if (task.VB())
            {
                stream.writeRequested = true;
                return stream;
            }
            // On failure the stream is disposed first. If a reply arrived, the exception carries
            // the device's text and code; otherwise it is message-only, with ErrorCode 0.
            stream.Dispose();
            if (task != null && task.ResponseSyncArgs != null)
            {
                throw new SyncStreamException(ZJ.I(IJ.I(6505), task.ResponseSyncArgs.ErrorText), task.ResponseSyncArgs.ErrorCode);
            }
            throw new SyncStreamException(IJ.I(6566));
        }

        public static SyncStream Create(DeviceConnection connection, int partId)
        {
            MMSFileStreamQuery query = new MMSFileStreamQuery(partId, FileAction.mmspart);
            // Opens an MMS part for reading on a separate data channel, with a 20000 timeout.
            return Open(connection, query, 20000, false);
        }

        private static SyncStream CreateThumbnail(DeviceConnection connection, int contentId, string path, ThumbnailType type, Size size)
        {
            MediaThumbnailQuery query = new MediaThumbnailQuery(contentId, path, type, size.Width, size.Height);
            return Open(connection, query, 20000, false);
        }

        public static SyncStream Create(DeviceConnection connection, int contentId, string path, MediaType mediaType, Size size)
        {
            ThumbnailType type;
            // Any media type other than Audio, Video and Image maps to ThumbnailType.none.
            switch (mediaType)
            {
                case MediaType.Audio:
                    type = ThumbnailType.audio;
                    break;
                case MediaType.Video:
                    type = ThumbnailType.video;
                    break;
                case MediaType.Image:
                    type = ThumbnailType.image;
                    break;
                default:
                    type = ThumbnailType.none;
                    break;
            }
            return CreateThumbnail(connection, contentId, path, type, size);
        }

        private static SyncStream Open(DeviceConnection connection, FileStreamQuery query, int timeout, bool sharedChannel)
        {
            lock (syncLock)
            {
                // Opened in read mode with sequential scan, using the path carried by the query.
                SyncStream stream = new SyncStream(connection, query.path, FileStreamMode.read, FileOptions.SequentialScan, timeout, sharedChannel);
                // The query carries the channel port so the device can connect back to that
                // channel for the data.
                query.port = stream.channel.Port;
                QueryTask task = connection.Channel.Send(IQPacketType.get, query, stream.OnResponse, null, AJ.I);
                if (task.VB(timeout))
                {
                    return stream;
                }
                stream.Dispose();
                if (task != null)
                {
                    // If the wait ended before the task completed, DL is called on it before the
                    // exception is thrown.
                    if (!((IAsyncResult)task).IsCompleted)
                    {
                        task.DL();
                    }
                    if (task.ResponseSyncArgs != null)
                    {
                        throw new SyncStreamException(ZJ.I(IJ.I(6623), task.ResponseSyncArgs.ErrorText), task.ResponseSyncArgs.ErrorCode);
                    }
                }
                throw new SyncStreamException(IJ.I(6678));
            }
        }

        private static SyncStream CreateCore(DeviceConnection connection, string path, FileStreamMode mode, FileOptions options, long size, int timeout, SyncCompletedHandler callback, object state)
        {
            SyncStream stream = new SyncStream(connection, path, mode, options, timeout, false);
            IQPacketType packetType = IQPacketType.get;
            if (mode != FileStreamMode.read)
            {
                packetType = IQPacketType.set;
            }
            QueryTask task;
            if (connection.SupportsStreamQuery)
            {
                // With stream query support, one FileStreamQuery carries path, mode, port and
                // size. The stream keeps its constructed options, so random access stays possible
                // on this path.
                FileStreamQuery query = new FileStreamQuery(path, mode, stream.channel.Port, size);
                task = connection.Channel.Send(new IQPacket(packetType, query), stream.OnResponse, callback, state);
                if (task.VB(timeout))
                {
                    return stream;
                }
            }
            else if (mode == FileStreamMode.read)
            {
                // Without stream query support, reading sends a ReceiveFileQuery. It succeeds only
                // if both the channel connection and the reply arrive.
                task = connection.Channel.Send(new IQPacket(packetType, new ReceiveFileQuery(path, stream.channel.Port)), stream.OnResponse, null, state);
                if (stream.channel.WaitForConnection() && task.VB(timeout))
                {
                    // These setups force sequential mode and mark both directions as requested, so
                    // Read and Write never call RequestRead or RequestWrite on this stream.
                    stream.options |= FileOptions.SequentialScan;
                    stream.options &= ~FileOptions.RandomAccess;
                    stream.writeRequested = stream.readRequested = true;
                    return stream;
                }
            }
            else
            {
                // Writing without stream query support first sends a CreateFileQuery with no
                // response handler. Only after its reply does it send a SendFileQuery with the
                // size and port.
                task = connection.Channel.Send(new IQPacket(packetType, new CreateFileQuery(path, false)), null, null, state);
                if (task.VB(timeout))
                {
                    task = connection.Channel.Send(new IQPacket(packetType, new SendFileQuery(path, size, stream.channel.Port)), stream.OnResponse, callback, state);
                    if (stream.channel.WaitForConnection() && task.VB(timeout))
                    {
                        stream.options |= FileOptions.SequentialScan;
                        stream.options &= ~FileOptions.RandomAccess;
                        stream.writeRequested = stream.readRequested = true;
                        return stream;
                    }
                }
            }
            stream.Dispose();
            // With no reply the code stays 0 and the text empty, which falls to the default case
            // in CreateException.
            string errorText = string.Empty;
            int errorCode = 0;
            if (task != null && task.ResponseSyncArgs != null)
            {
                errorText = task.ResponseSyncArgs.ErrorText;
                errorCode = task.ResponseSyncArgs.ErrorCode;
            }
            throw CreateException(mode, path, errorCode, errorText);
        }

        private static Exception CreateException(FileStreamMode mode, string path, int errorCode, string errorText)
        {
            Exception exception;
            // The device error code picks the exception type: IsDirectory, InvalidArgument and
            // TooManyFiles each map to their own exception.
            switch ((StreamError)errorCode)
            {
                case StreamError.IsDirectory:
                    exception = new DeviceIsDirectoryException();
                    break;
                case StreamError.InvalidArgument:
                    exception = new DeviceInvalidPathException();
                    break;
                case StreamError.TooManyFiles:
                    exception = new DeviceFileAccessException();
                    break;
                default:
                    // Any other code, 0 included, gives a DeviceFileCreateException in create
                    // mode, holding a formatted message with the path, the device text and the
                    // code. Every other mode gets a DeviceFileAccessException.
                    if (mode == FileStreamMode.create)
                    {
                        exception = new DeviceFileCreateException(string.Concat(string.Format(IJ.I(6729), path), Environment.NewLine, errorText), errorCode);
                    }
                    else
                    {
                        exception = new DeviceFileAccessException();
                    }
                    break;
            }
            return exception;
        }

        private void OnResponse(object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.response)
            {
                // Only a ReceiveFileResponse is accepted. Its length becomes the Length that
                // bounds every Read.
                ReceiveFileResponse response = e.GetResponse<ReceiveFileResponse>();
                if (response != null)
                {
                    length = response.length;
                    // The reply only counts once the phone has connected to the channel, in up to
                    // 2 waits of 1000 ms. Otherwise the reply is turned into an error.
                    if (!channel.WaitForData(2, 1000))
                    {
                        e.State = IQResponseType.error;
                        e.ErrorText = IJ.I(5230);
                        // Resetting mode to its zero value makes CanSeek false; CanRead and
                        // CanWrite then test their flag against that zero value.
                        mode = default(FileStreamMode);
                    }
                }
                else
                {
                    mode = default(FileStreamMode);
                }
            }
            else
            {
                mode = default(FileStreamMode);
            }
        }

        public void Close(int timeout)
        {
            // Only -1 or larger is accepted. The value is not used further, and closing goes
            // through base.Close, which calls Dispose.
            if (timeout < -1)
            {
                throw new ArgumentOutOfRangeException(IJ.I(5293));
            }
            base.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // Set first, so a second Dispose or Close skips SendClose and the channel release.
                disposed = true;
                SendClose();
                // A separate data channel is handed back to the connection before it is shut down
                // and disposed. The shared command channel stays open.
                if (!sharedChannel)
                {
                    connection.ReleaseChannel(channel);
                    channel.Shutdown();
                    channel.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        public override bool CanRead
        {
            // Readable only while the channel is open and mode has the read flag.
            get { return channel.IsOpen && (mode & FileStreamMode.read) == FileStreamMode.read; }
        }

        public override bool CanWrite
        {
            get { return channel.IsOpen && (mode & FileStreamMode.write) == FileStreamMode.write; }
        }

        public override bool CanSeek
        {
            // Seeking needs an open channel, a mode not reset by OnResponse, and RandomAccess in
            // options. The older CreateCore paths clear RandomAccess.
            get { return channel.IsOpen && mode != default(FileStreamMode) && (options & FileOptions.RandomAccess) == FileOptions.RandomAccess; }
        }

        public override int ReadTimeout
        {
            get
            {
                // Timeouts go to the channel's TcpClient when it has one, otherwise to the base
                // Stream.
                TcpClient client = channel.Client;
                if (client != null)
                {
                    return client.ReceiveTimeout;
                }
                return base.ReadTimeout;
            }
            set
            {
                TcpClient client = channel.Client;
                if (client != null)
                {
                    client.ReceiveTimeout = value;
                }
                else
                {
                    base.ReadTimeout = value;
                }
            }
        }

        public override int WriteTimeout
        {
            get
            {
                TcpClient client = channel.Client;
                if (client != null)
                {
                    return client.SendTimeout;
                }
                return base.WriteTimeout;
            }
            set
            {
                TcpClient client = channel.Client;
                if (client != null)
                {
                    client.SendTimeout = value;
                }
                else
                {
                    base.WriteTimeout = value;
                }
            }
        }

        public override long Position
        {
            get { return position; }
            // Setting Position goes through Seek, so it throws on a stream that cannot seek.
            set { Seek(value, SeekOrigin.Begin); }
        }

        public override long Length
        {
            get { return length; }
        }

        public override bool CanTimeout
        {
            get { return true; }
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            if (!CanSeek)
            {
                throw new InvalidOperationException(IJ.I(5308));
            }
            // Example: at position 10, Seek(-20, Current) gives -10, which is clamped to 0. With
            // length 100, Seek(50, End) gives 150, which is kept only if the stream is writable
            // and otherwise becomes 100.
            long newPosition = position;
            switch (origin)
            {
                case SeekOrigin.Begin:
                    newPosition = offset;
                    break;
                case SeekOrigin.Current:
                    newPosition += offset;
                    break;
                case SeekOrigin.End:
                    newPosition = length + offset;
                    break;
            }
            if (newPosition < 0L)
            {
                newPosition = 0L;
            }
            else if (newPosition > length && !CanWrite)
            {
                newPosition = length;
            }
            position = newPosition;
            return position;
        }

        private int ReadBlock(byte[] buffer, int offset, int count)
        {
            // Example: with length 100, position 90 and count 64, count becomes 10 and
            // RequestRead(10) is sent. A grant from 1 to 10 reads that many bytes.
            count = (int)Math.Min((long)count, length - position);
            int available = (int)RequestRead((long)count);
            if (available > 0)
            {
                // A grant larger than the request throws TransferFailedException. A grant of zero
                // or less is returned unchanged.
                if (available <= count)
                {
                    available = ReadData(buffer, offset, count, available);
                }
                else
                {
                    available = 0;
                    throw new TransferFailedException(string.Format(IJ.I(6847), count, available));
                }
            }
            return available;
        }

        private int ReadData(byte[] buffer, int offset, int count, int size)
        {
            Stream stream = channel.Stream;
            int total = 0;
            // Loops because a socket read can return fewer bytes than asked; a read of 0 or less
            // ends the loop early.
            while (total < size)
            {
                int read = stream.Read(buffer, offset + total, size - total);
                if (read <= 0)
                {
                    break;
                }
                total += read;
            }
            position += size;
            return total;
        }

        public override int Read(byte[] buf, int offset, int count)
        {
            // At or past Length, Read returns 0 to report end of stream.
            if (position >= length)
            {
                return 0;
            }
            if (channel.IsOpen)
            {
                int read = 0;
                // Random access mode asks the device for every block through ReadBlock.
                if ((options & FileOptions.SequentialScan) != FileOptions.SequentialScan)
                {
                    read = ReadBlock(buf, offset, count);
                }
                else
                {
                    // Sequential mode requests the whole remainder once; for example, length 1000
                    // at position 0 sends RequestRead(1000). Any non-negative result counts as
                    // granted.
                    if (!readRequested)
                    {
                        readRequested = RequestRead(length - position) >= 0L;
                    }
                    if (readRequested)
                    {
                        // Each read is cut to the bytes left; for example, asking for 65536 with
                        // 300 left reads 300.
                        count = (int)Math.Min((long)count, length - position);
                        read = ReadData(buf, offset, count, count);
                    }
                }
                return read;
            }
            // A closed channel is reported as ObjectDisposedException carrying the path.
            throw new ObjectDisposedException(path);
        }

        public override void Flush()
        {
            if (channel.IsOpen)
            {
                Stream stream = channel.Stream;
                stream.Flush();
            }
        }

        public void WriteBlock(byte[] buffer, int offset, int count)
        {
            // Every block is flushed right after it is written, and position moves on by count.
            Stream stream = channel.Stream;
            stream.Write(buffer, offset, count);
            position += count;
            stream.Flush();
        }

        public override void Write(byte[] buf, int offset, int count)
        {
            // A count of zero or less returns without doing anything.
            if (count > 0)
            {
                if (channel.IsOpen)
                {
                    if ((options & FileOptions.SequentialScan) != FileOptions.SequentialScan)
                    {
                        // Random access mode needs a granted RequestWrite for each block; if the
                        // request is refused, the block is not written.
                        if (RequestWrite((long)count))
                        {
                            WriteBlock(buf, offset, count);
                        }
                    }
                    else
                    {
                        if (!writeRequested)
                        {
                            // Sequential mode sends one RequestWrite for length minus position.
                            // FileRetrieveTask calls SetLength before copying, so this range
                            // covers the whole upload.
                            writeRequested = RequestWrite(length - position);
                        }
                        if (writeRequested)
                        {
                            WriteBlock(buf, offset, count);
                        }
                    }
                }
                else
                {
                    // Writing on a closed channel throws TransferFailedException.
                    throw new TransferFailedException(IJ.I(5365));
                }
            }
        }

        public override void SetLength(long value)
        {
            if (!CanWrite)
            {
                throw new InvalidOperationException();
            }
            // Only the local Length changes, with Position clamped down to it; nothing is sent to
            // the device here.
            length = value;
            if (position > length)
            {
                position = length;
            }
        }

        public int Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        /// <summary>
        /// Fixed 24-byte header layout: sequence at offset 0, command at 4, offset at 8, and a
        /// shared slot at 16.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 24)]
        public unsafe struct CommandHeader
        {
            public const int HeaderSize = 24;

            [FieldOffset(0)]
            public int Sequence;
            [FieldOffset(4)]
            public CommandType Command;
            [FieldOffset(8)]
            public long Offset;
            /// <summary>
            /// Status and Count overlap at offset 16, and Data overlays all 24 bytes, giving raw
            /// access to the same memory.
            /// </summary>
            [FieldOffset(16)]
            public int Status;
            [FieldOffset(16)]
            public long Count;
            [FieldOffset(0)]
            public fixed byte Data[24];

            public CommandHeader(int sequence, CommandType command, long count, long offset)
                : this()
            {
                Sequence = sequence;
                Command = command;
                // Count is assigned after Status into the same bytes, so the header holds Count's
                // value.
                Status = 0;
                Count = count;
                Offset = offset;
            }
        }

        /// <summary>
        /// These are the codes CreateException matches. None and NoDevice have no case there and
        /// fall to its default.
        /// </summary>
        public enum StreamError : int
        {
            None = 0,
            NoDevice = 6,
            IsDirectory = 21,
            InvalidArgument = 22,
            TooManyFiles = 24,
        }

        public enum CommandType : int
        {
            Open = 1,
            Read = 2,
            Write = 3,
            Seek = 4,
            Close = 5,
            Ack = 6,
            Error = 7,
        }
    }

    /// <summary>
    /// Raised when a stream to the Device cannot be opened.
    /// </summary>
    public class SyncStreamException : IOException
    {
        /// <summary>
        /// Stays 0 when the message-only constructor is used.
        /// </summary>
        private int errorCode;

        public SyncStreamException(string message, int errorCode)
            : base(message)
        {
            this.errorCode = errorCode;
        }

        public SyncStreamException(string message)
            : base(message)
        {
        }

        public int ErrorCode
        {
            get { return errorCode; }
        }
    }
}
