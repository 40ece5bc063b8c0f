namespace ZALRELIN.Device.Android
{
    using A;
    using System;
    using System.Runtime.InteropServices;
    using System.IO;
    using System.Net.Sockets;
    using ZALRELIN.Device.Android.Protocols.Packets;
    using ZALRELIN.Device.Android.Protocols;
    using ZALRELIN.Utility;
    using ZALRELIN.Device;

    /// <summary>
    /// Provides a <see cref="Stream"/> for a device file.
    /// </summary>
    internal class DeviceFileStream : Stream
    {
        /// <summary>
        /// Default chunk size; the constructor always replaces it with the caller's value.
        /// </summary>
        private int nBufferSize = 60000;
        private readonly TransferDevice mDevice = null;

        private FTPContext mContext;

        private string sPath;

        private FileStreamMode mMode;

        private FileOptions mOptions;

        private long nPos;
        private long nLen;

        private bool aDisposed = false; //Track whether Dispose has been called.


        /// <summary>
        /// Initializes a new file stream.
        /// </summary>
        protected DeviceFileStream(TransferDevice device, string path, FileStreamMode mode, FileOptions options, int bufferSize)
        {
            mDevice = device;
            sPath = path;
            mMode = mode;
            // Only these three flags are kept; without SequentialScan the stream is marked
            // random-access.
            mOptions = options & (FileOptions.RandomAccess | FileOptions.DeleteOnClose | FileOptions.SequentialScan);
            nBufferSize = bufferSize;
            if ((options & FileOptions.SequentialScan) != FileOptions.SequentialScan)
            {
                mOptions |= FileOptions.RandomAccess;
            }
            mContext = device.mTransport;
        }

        private static Object myLock = new Object();

        /// <summary>
        /// Creates a new file stream instance for the requested access mode.
        /// </summary>
        public static DeviceFileStream Open(TransferDevice device, string connectPath, FileStreamMode mode, FileOptions options, int bufferSize, SyncCompletedHandler mcb, object data)
        {
            // Serializes opens so only one stream request is issued at a time.
            lock(myLock)
            {
                return Create(device, connectPath, mode, options, bufferSize, mcb, data);
            }
        }

        public static DeviceFileStream Create(TransferDevice device, string connectPath, FileStreamMode mode, FileOptions options, int bufferSize, SyncCompletedHandler mcb, object data)
        {
            DeviceFileStream pStream = new DeviceFileStream(device, connectPath, mode, options, bufferSize);
            IQPacketType qType = IQPacketType.get;
            if (mode != FileStreamMode.read)
            {
                qType = IQPacketType.set;
            }
            // Reads use a get packet and any other mode a set; the transport handle tells the
            // phone which socket to stream on.
            JobInfo pInfo = device.mData.UQuery(new IQPacket(qType, new FileStreamQuery(connectPath, mode, pStream.mContext.mHandle, 0)), new IQResponseEventHandler(pStream.OnResponseRecieved), mcb, data);
            // The buffer size doubles as the wait timeout in milliseconds; on timeout null is
            // returned and the stream object is dropped without disposing.
            if (pInfo.Wait(bufferSize))
            {
                return pStream;
            }
            return null;
        }

        private void OnResponseRecieved(object aSender, IQResponseEventArgs pEvent)
        {
            if (pEvent.State == IQResponseType.response)
            {
                ReceiveFileResponse pResponse = pEvent.GetResponse<ReceiveFileResponse>();
                if (pResponse != null)
                {
                    // The data socket is connected after the phone accepts; on failure the
                    // response becomes an error and the mode is cleared so CanRead and CanWrite
                    // are false.
                    if (!mContext.mConnect(2, 1000))
                    {
                        pEvent.State = IQResponseType.error;
                        pEvent.ErrorText = LocalizationStrings.UIR_FAILED_TO_RECONNECT;
                        mMode = FileStreamMode.none;
                    }
                    // The real size is not known, so length is set to 1 GiB (1024*1024*1024 =
                    // 1073741824); reads end when the socket returns no more data.
                    nLen = 1024 * 1024 * 1024;
                }
                else
                {
                    mMode = FileStreamMode.none;
                }
            }
            else
            {
                mMode = FileStreamMode.none;
            }
        }

        /// <summary>
        ///	Validates the given position and closes the stream.
        /// </summary>
        /// <param name="nPos">The position to validate.</param>
        public void Seek(int nPos)
        {
            // Accepts -1 as a position; anything lower throws. Either way the stream is closed.
            if (nPos < -1)
            {
                throw new System.ArgumentOutOfRangeException("Out of range");
            }

            base.Close();
        }
        /// <summary>
        /// Dispose the object.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The context is released to the device first and then closed, exactly once even when
            // Dispose is called again.
            if (!this.aDisposed)
            {
                this.aDisposed = true;
                mDevice.ReleaseContext(mContext);

                mContext.UListen(true);
                mContext.Dispose();
            }
            base.Dispose(disposing);  //call the base class' dispose.
        }

        public override bool CanRead
        {
            get
            {
                return mContext.IsConnected && (mMode & FileStreamMode.read) == FileStreamMode.read;
            }
        }

        public override bool CanWrite
        {
            get
            {
                return mContext.IsConnected && (mMode & FileStreamMode.write) == FileStreamMode.write;
            }
        }

        public override bool CanSeek
        {
            get
            {
                // A cleared mode (failed open) makes the stream non-seekable.
                return mContext.IsConnected && (int)mMode != 0 && (mOptions & FileOptions.RandomAccess) == FileOptions.RandomAccess;
            }
        }

        public override int ReadTimeout
        {
            get
            {
                TcpClient pTCP = mContext.mClient;
                if (pTCP != null)
                {
                    return pTCP.ReceiveTimeout;
                }
                return base.ReadTimeout;
            }
            set
            {
                base.ReadTimeout = value;
                TcpClient pTCP = mContext.mClient;
                if (pTCP != null)
                {
                    pTCP.ReceiveTimeout = value;
                }
            }
        }

        public override int WriteTimeout
        {
            get
            {
                TcpClient pTCP = mContext.mClient;
                if (pTCP != null)
                {
                    return pTCP.SendTimeout;
                }
                return base.WriteTimeout;
            }
            set
            {
                base.WriteTimeout = value;
                TcpClient pTCP = mContext.mClient;
                if (pTCP != null)
                {
                    pTCP.SendTimeout = value;
                }
            }
        }

        public override long Position
        {
            get
            {
                return nPos;
            }
            set
            {
                long pos = this.Seek(value, SeekOrigin.Begin);
            }
        }

        public override long Length
        {
            get
            {
                return nLen;
            }
        }

        ///<summary>
        /// Gets a <see cref="Boolean"/> indicating whether the current stream supports a timeout.
        /// </summary>
        /// <value><c>true</c> if this instance can timeout; otherwise, <c>false</c>.</value>
        public override bool CanTimeout
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Sets the position within the current stream.
        /// </summary>
        /// <param name="offset">A byte offset relative to the origin parameter.</param>
        /// <param name="origin">A value of type <see cref="SeekOrigin"/> indicating the reference point used to obtain the new position.</param>
        /// <returns>The new position within the current stream.</returns>
        public override long Seek(long offset, SeekOrigin origin)
        {
            if (!CanSeek)
            {
                throw new InvalidOperationException("Stream is not seekable");
            }
            long pos = nPos;
            switch (origin)
            {
                case SeekOrigin.Current:
                    pos += offset;
                    break;
                case SeekOrigin.Begin:				//From the beginning of the resource
                    pos = offset;
                    break;
                case SeekOrigin.End:				//From the end of the resource
                    pos = nLen + offset;
                    break;
            }
            //Check to see if the resultant position is within the bounds
            if (pos < 0)
            {
                pos = 0;
            }
            else if (pos > nLen)
            {
                if (!CanWrite)
                {
                    nPos = nLen;
                    return nPos;
                }
            }
            nPos = pos;
            return nPos;
        }

        /// <summary>
        /// Position advances by the requested count even if the socket ended early, so a short read
        /// moves the position past the data actually read.
        /// </summary>
        private int ReadBuffered(byte[] buffer, int offset, int readpos, int count)
        {
            Stream stream = mContext.mStream;
            int readlen = 0;
            while (readlen < count)
            {
                int len = stream.Read(buffer, offset + readlen, count - readlen);
                if (len <= 0)
                {
                    break;
                }
                readlen += len;
            }
            nPos += count;
            return readlen;
        }

        /// <summary>
        ///	Reads a sequence of bytes from the stream.
        /// </summary>
        /// <param name="buf">The buffer to read the data into.</param>
        /// <param name="offset">The offset at which to begin the reading.</param>
        /// <param name="count">The number of bytes to read.</param>
        /// <returns>The number of bytes read.</returns>
        public override int Read(byte[] buf, int offset, int count)
        {
            // If we're at the end of the stream, return 0
            if (nPos >= nLen)
            {
                return 0;
            }
            if (mContext.IsConnected)
            {
                int readlen = 0;
                // Reading only happens in SequentialScan mode; random-access streams return 0
                // without reading.
                if ((mOptions & FileOptions.SequentialScan) == FileOptions.SequentialScan)
                {
                    // Limited to what remains before the length, for example 100 bytes left and
                    // 4096 asked gives 100.
                    count = (int)Math.Min(count, nLen - nPos);
                    readlen = ReadBuffered(buf, offset, offset, count);
                }
                return readlen;	//Inform the caller how much was read...
            }
            throw new ObjectDisposedException(sPath);
        }

        /// <summary>
        ///	Flushes the stream.
        /// </summary>
        public override void Flush()
        {
            if (mContext.IsConnected)
            {
                Stream stream = mContext.mStream;
                stream.Flush();
            }
        }

        public void WriteBuffered(byte[] buf, int offset, int count)
        {
            Stream stream = mContext.mStream;
            // Every write is flushed at once so data reaches the phone without waiting for Flush.
            stream.Write(buf, offset, count);
            nPos += count;
            stream.Flush();
        }
        /// <summary>
        ///	Writes a sequence of bytes to the stream.
        /// </summary>
        /// <param name="buf">The buffer containing the data to be written.</param>
        /// <param name="offset">The offset at which to begin the writing.</param>
        /// <param name="count">The number of bytes to write.</param>
        public override void Write(byte[] buf, int offset, int count)
        {
            if (count > 0)
            {
                if (mContext.IsConnected)
                {
                    // Writes are only sent in SequentialScan mode; otherwise they are dropped
                    // without error.
                    if ((mOptions & FileOptions.SequentialScan) == FileOptions.SequentialScan)
                    {
                        this.WriteBuffered(buf, offset, count);
                    }
                }
                else
                {
                    throw new IOException("Write timeout");
                }
            }
        }

        /// <summary>
        ///	Sets the length of the current stream.
        /// </summary>
        /// <param name="value">The length.</param>
        public override void SetLength(long value)
        {
            if (!this.CanWrite)
            {
                throw new InvalidOperationException();
            }
            nLen = value;
            if (nPos > nLen)
            {
                nPos = nLen;
            }
        }

        public int UBufferSize
        {
            get
            {
                return nBufferSize;
            }
            set
            {
                nBufferSize = value;
            }
        }
    }
}
