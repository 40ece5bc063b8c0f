using System;
using A;
using System.IO;

namespace ZALRELIN.Device.IOS.Protocols
{
    /// <summary>
    /// Reference to a file on the device with the ability to be opened and closed
    /// </summary>
    public class AFCFileRef : IDisposable
    {
        AFCFileService service;
        long handle;
        string path;
        AFCFileMode mode;
        internal static volatile int count_open = 0;

        /// <summary>
        /// Create a file reference
        /// </summary>
        /// <param name="service">Owner</param>
        /// <param name="path">Target file path</param>
        /// <param name="mode">Mode</param>
        public AFCFileRef(AFCFileService service, string path, AFCFileMode mode)
        {
            this.service = service;
            this.mode = mode;
            this.path = path;
        }

        ~AFCFileRef()
        {
            Dispose(false);
        }

        /// <summary>
        /// Dispose of the file
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        void Dispose(bool disposing)
        {
            // The file is closed only on an explicit Dispose. The finalizer does not call into the
            // service, because that object may already have been finalized.
            if (disposing)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Open the file
        /// </summary>
        public AFCErrorCode Open()
        {
            AFCErrorCode errorCode = AFCErrorCode.NotConnected;
            bool retried = false;
            while (true)
            {
                // If the service is not started, the loop exits without opening. After a failed
                // reconnect, Open returns the last transport error code instead of throwing, with
                // no handle set.
                if (this.service.Started == false)
                    break;
                // Cleared before each attempt so a failed open leaves the handle at 0 and Opened
                // reports false.
                this.handle = 0;
                errorCode = this.service.Client.FileOpen(this.path, this.mode, out this.handle);
                if (errorCode == AFCErrorCode.Success)
                {
                    // Counts handles opened by every instance together. Each successful Open
                    // raises it by one, and Close lowers it by one.
                    count_open++;
                    break;
                }
                else if (errorCode == AFCErrorCode.NoResources)
                    throw new MobileTooManyOpenFilesException();
                else if (errorCode == AFCErrorCode.ReadError || errorCode == AFCErrorCode.WriteError || errorCode == AFCErrorCode.NotConnected || errorCode == AFCErrorCode.Timeout)
                {
                    // Reconnection is tried only once per Open; a second transport failure throws.
                    if (retried)
                        throw new DeviceInfoException("AFC file write/read error, reconnecting failed.");
                    JKN.I("AFC file write/read error detected, attempt reconnecting.", MKN.Warning);
                    // The service is stopped before it is restarted, then the loop tries the open
                    // again on the new connection.
                    service.Stop();
                    service.Start();
                    retried = true;
                }
                else if (errorCode == AFCErrorCode.NotFound)
                {
                    // When creating a new file, NotFound means the parent folder is missing, not
                    // the file itself.
                    if (this.mode == AFCFileMode.WriteNew)
                        throw new MobileDirectoryNotFoundException(string.Format("The parent directory of the target file does not exists: {0}", System.IO.Path.GetDirectoryName(this.path)));
                    else
                        throw new MobileFileNotFoundException(this.path);
                }
                else if (errorCode == AFCErrorCode.NotEnoughSpace)
                    throw new MobileNotEnoughSpaceException();
                else
                {
                    // Every other code is reported as a create failure or a read failure,
                    // depending on the mode, and carries the numeric code.
                    if (this.mode == AFCFileMode.WriteNew)
                        throw new MobileFileCreateException(string.Format("Create file faild: {0}.\r\n", this.path), (int)errorCode);
                    else
                        throw new DeviceInfoException(string.Format("Read file faild: {0}. AFC error code: {1}\r\n", this.path, (int)errorCode), (int)errorCode);
                }
            }
            return errorCode;
        }

        /// <summary>
        /// Close the file
        /// </summary>
        public void Close()
        {
            // A handle of 0 means the file is not open, so Close and Dispose can be called
            // repeatedly.
            if (this.handle != 0)
            {
                count_open--;
                // Flushes before the handle is released, so buffered data is handled while the
                // handle is still valid.
                AFCErrorCode errorCode = this.Flush();
                errorCode = this.service.Client.FileClose(this.handle);
                // Resetting the handle makes later Close calls do nothing and keeps count_open
                // from dropping twice.
                this.handle = 0;
            }
        }

        /// <summary>
        /// Takes out an Advisory lock on the file
        /// </summary>
        public AFCErrorCode Lock()
        {
            // The lock is advisory, so it only excludes clients that also request the lock.
            return this.service.Client.FileLock(this.handle, AFCLockOperation.Exclusive);
        }

        /// <summary>
        /// Release the AFC lock on the file
        /// </summary>
        public AFCErrorCode Unlock()
        {
            return this.service.Client.FileLock(this.handle, AFCLockOperation.Unlock);
        }

        /// <summary>
        /// Flush the file cache
        /// </summary>
        public AFCErrorCode Flush()
        {
            return AFCErrorCode.Success;
        }

        /// <summary>
        /// Read the file
        /// </summary>
        /// <param name="buffer">Receives what we read from the file</param>
        /// <param name="offset">Where in the buffer to start</param>
        /// <param name="count">How many bytes to read</param>
        /// <param name="bytes_read">How many bytes we actually read</param>
        public AFCErrorCode Read(byte[] buffer, int offset, int count, out int bytes_read)
        {
            // bytes_read can be less than count. Callers must loop to fill the buffer.
            return this.service.Client.FileRead(this.handle, buffer, offset, count, out bytes_read);
        }
        /// <summary>
        /// Write to the file
        /// </summary>
        /// <param name="buffer">What to write</param>
        /// <param name="offset">Where in the buffer to start</param>
        /// <param name="count">How many bytes to write</param>
        /// <param name="bytes_written">How many bytes we actually wrote</param>
        public AFCErrorCode Write(byte[] buffer, int offset, int count, out int bytes_written)
        {
            return this.service.Client.FileWrite(this.handle, buffer, offset, count, out bytes_written);
        }

        /// <summary>
        /// Set the length, in bytes, of this file
        /// </summary>
        /// <param name="value"></param>
        public AFCErrorCode SetLength(long value)
        {
            return this.service.Client.SetFileSize(this.handle, value);
        }

        /// <summary>
        /// Repositions the current pointer within the stream
        /// </summary>
        /// <param name="origin">A value of type System.IO.SeekOrigin indicating the reference point used to obtain the new position</param>
        /// <param name="position">The new position within the current pointer (that is, the byte offset)</param>
        public AFCErrorCode Seek(SeekOrigin origin, long position)
        {
            return this.service.Client.FileSeek(this.handle, origin, position);
        }

        /// <summary>
        /// Get the position within the channel
        /// </summary>
        /// <param name="position">Receives the current position</param>
        public AFCErrorCode Tell(out long position)
        {
            return this.service.Client.FileTell(this.handle, out position);
        }

        /// <summary>
        /// Gets the length of the file
        /// </summary>
        public long Length
        {
            get
            {
                long pos;
                AFCErrorCode errorCode = this.Tell(out pos);
                // Seeking to the end with offset 0 puts the pointer at the file size, so the
                // following Tell reads the length.
                errorCode = this.Seek(SeekOrigin.End, 0);
                long length;
                errorCode = this.Tell(out length);
                // Restores the pointer saved at the start, so reading the length does not move it.
                // For example, at position 100 in a 5000-byte file this returns 5000 and leaves
                // the pointer at 100. Only the length is returned; the error codes of the four
                // calls are not passed on.
                errorCode = this.Seek(SeekOrigin.Begin, pos);
                return length;
            }
        }

        /// <summary>
        /// Returns true if the file is currently open
        /// </summary>
        public bool Opened
        {
            get
            {
                return (this.handle != 0);
            }
        }

        /// <summary>
        /// Path of the file we are reference
        /// </summary>
        public string Path
        {
            get
            {
                return this.path;
            }
        }

        /// <summary>
        /// File mode for this file.
        /// </summary>
        public AFCFileMode Mode
        {
            get
            {
                return this.mode;
            }
        }
    }
}
