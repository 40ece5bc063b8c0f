/*
 * Presents a file opened through the AFC file service as a .NET Stream, either the whole file or a
 * window that starts at a byte offset and spans a given length. The constructor opens the
 * AFCFileRef and, for a window, moves the device cursor to the window origin. Read, Write and Seek
 * then translate between stream positions, which count from that origin, and device positions,
 * keeping positionInStream and fileLength in step with what the device reports. A failed open
 * raises no exception here, but later Read, Write and Seek calls throw ObjectDisposedException.
 */
using System;
using System.IO;

namespace ZALRELIN.Device.IOS.Protocols
{
    public class IOSFileStream : Stream, IDisposable
    {
        AFCFileService afs;
        AFCFileRef file;
        private bool virtualDeviceFile;

        bool isOpened;

        /// <summary>
        /// virtualOriginPosition is the device offset of stream position 0. fileLength is the
        /// stream's Length: the window size, or the whole device file. deviceFileLength is the size
        /// read at open time.
        /// </summary>
        private long virtualOriginPosition,
                    fileLength,
                    deviceFileLength,
                    positionInStream = 0;

        public IOSFileStream(AFCFileService file, string path, AFCFileMode fileAccess)
            : this(file, path, fileAccess, 0, 0)
        {
        }

        public IOSFileStream(AFCFileService fileService, string path, AFCFileMode openMode, long start, long length)
        {
            this.afs = fileService;
            // Open the file.
            this.file = new AFCFileRef(fileService, path, openMode);
            var status = file.Open();
            isOpened = file.Opened;
            if (isOpened)
            {
                try
                {
                    // For WriteNew and Truncate the length is not read, so deviceFileLength stays
                    // 0 and any window start is clamped to 0 below.
                    if (openMode != AFCFileMode.WriteNew
                        && openMode != AFCFileMode.Truncate)
                        this.deviceFileLength = file.Length;

                    // Passing 0 for both start and length selects whole-file mode; any positive
                    // value makes a window.
                    virtualDeviceFile = start > 0 || length > 0;
                    if (virtualDeviceFile)
                    {
                        // A start past the end is pulled back to the end. Start 100 on an 80-byte
                        // file gives origin 80, while fileLength still takes the requested length.
                        start = Math.Min(start, deviceFileLength);
                        virtualOriginPosition = start;
                        this.fileLength = length;

                        Seek(0, SeekOrigin.Begin);
                    }
                    else
                    {
                        virtualOriginPosition = 0;
                        positionInStream = 0;
                        this.fileLength = this.deviceFileLength;
                    }
                }
                catch (Exception ex)
                {
                    // The handle is released and nulled, and the failure goes on to the caller, as a
                    // failed open does.
                    file.Dispose();
                    file = null;
                    throw;
                }
            }
        }

        #region Stream

        public override void Close()
        {
            base.Close();
            if (file != null)
            {
                file.Dispose();
            }
        }

        public override void Flush()
        {
            if (file.Opened)
                file.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (!Opened)
                throw new ObjectDisposedException(file.Path);

            if (virtualDeviceFile)
            {
                if (Position >= fileLength)
                    return 0;
                // Reads stop at the window end. At Position 40 in a 50-byte window, a request for
                // 100 bytes becomes 10, and at Position 50 nothing is read.
                count = (int)Math.Min(count, fileLength - Position);
            }

            int bytesRead;
            var status = file.Read(buffer, offset, count, out bytesRead);
            if (status == AFCErrorCode.Success)
            {
                if (bytesRead > 0)
                    positionInStream += bytesRead;
            }
            else
            {
                throw new IOException(status.ToString());
            }

            return bytesRead;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (!Opened)
                throw new ObjectDisposedException(file.Path);

            if (virtualDeviceFile)
            {
                if (Position >= fileLength)
                    return;
                // Writes are cut at the window end the same way, so a windowed stream never grows.
                // At or past the end the call returns without writing.
                count = (int)Math.Min(count, fileLength - Position);
            }

            int bytesWritten;
            var status = file.Write(buffer, offset, count, out bytesWritten);
            if (status == AFCErrorCode.Success && bytesWritten > 0)
            {
                positionInStream += bytesWritten;
                long endPosition = positionInStream;

                // In whole-file mode, writing past the end extends Length to the new position.
                if (endPosition > fileLength)
                    fileLength = endPosition;
            }
            // The position is advanced before a short write or an error status raises IOException,
            // so it counts the bytes that did reach the device.
            if (status != AFCErrorCode.Success || bytesWritten < count)
                throw new IOException(status.ToString());
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            if (!Opened)
                throw new ObjectDisposedException(file.Path);

            if (virtualDeviceFile)
            {
                switch (origin)
                {
                    // Begin offsets get the window origin added before the device seek.
                    case SeekOrigin.Begin:
                        offset += virtualOriginPosition;
                        break;

                    case SeekOrigin.End:
                        // End seeks are clamped to 0..Length and then made from the window origin,
                        // so the device cursor lands there too. With Length 50, offset -10 gives
                        // 40 and offset +5 gives 50.
                        long newPos = Math.Min(fileLength, fileLength + offset);
                        newPos = Math.Max(0, newPos);
                        offset = newPos + virtualOriginPosition;
                        origin = SeekOrigin.Begin;
                        break;
                }
            }

            // SeekOrigin.Current offsets go to the device unchanged. If the seek or the following
            // Tell fails, positionInStream keeps its old value, and that value is returned.
            if (file.Seek(origin, offset) == AFCErrorCode.Success)
            {
                long position;
                if (file.Tell(out position) == AFCErrorCode.Success)
                {
                    positionInStream = position;

                    // Tell reports a device offset, so the window origin is subtracted: origin 80
                    // and device offset 90 give Position 10.
                    if (virtualDeviceFile)
                        positionInStream -= virtualOriginPosition;
                }
            }

            return positionInStream;
        }

        public override void SetLength(long value)
        {
            // A windowed stream keeps its length; SetLength does nothing for it.
            if (!virtualDeviceFile)
            {
                file.SetLength(value);
                fileLength = value;
            }
        }

        private bool Opened
        {
            get { return isOpened; }
        }

        public override bool CanRead
        {
            get
            {
                return isOpened
                    && (file.Mode == AFCFileMode.ReadWrite
                        || file.Mode == AFCFileMode.ReadOnly);
            }
        }

        public override bool CanSeek
        {
            get { return isOpened; }
        }

        public override bool CanWrite
        {
            get
            {
                return isOpened
                    && file.Mode != 0 && file.Mode != AFCFileMode.ReadOnly;
            }
        }

        public override long Length
        {
            get
            {
                return fileLength;
            }
        }

        /// <summary>
        /// Position in the stream
        /// </summary>
        public override long Position
        {
            get
            {
                return positionInStream;
            }
            set
            {
                // Assigning the current value leaves the device cursor alone.
                if (value != Position)
                {
                    this.Seek(value, SeekOrigin.Begin);
                }
            }
        }

        #endregion
    }
}
