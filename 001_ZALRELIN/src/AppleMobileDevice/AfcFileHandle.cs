/*
 * Wraps one remote file reference that is opened and used through the service's client. Open asks
 * the client for a numeric handle. Read, Write, Seek, Tell, Lock, Unlock and SetLength pass that
 * handle straight to the client and return its error code unchanged. A zero handle means nothing
 * is open, and Close, Dispose and IsValid all check for it, so Open has to succeed before the
 * other calls have a real handle to use. A static counter shared by every instance goes up on each
 * successful Open and down on each Close of a nonzero handle.
 */
using System;
using System.IO;

using StringEncrypt;

namespace AppleMobileDevice
{
    public class AfcFileHandle : IDisposable
    {
        private AfcService m_objAfcService;
        /// <summary>
        /// Handle returned by FileRefOpen; zero means not open. Open sets it and Close puts it back
        /// to zero.
        /// </summary>
        private long m_lnFileHandle;
        private string m_strFilePath;
        private AfcFileMode m_objFileMode;

        /// <summary>
        /// Shared by all instances: raised once per successful Open and lowered once per Close of a
        /// nonzero handle.
        /// </summary>
        internal static volatile int m_nOpenHandleCount;

        /// <summary>
        /// Only stores the arguments; no remote call is made until Open.
        /// </summary>
        public AfcFileHandle(AfcService objAfcService, string strFilePath, AfcFileMode objFileMode)
        {
            this.m_objAfcService = objAfcService;
            this.m_objFileMode = objFileMode;
            this.m_strFilePath = strFilePath;
        }

        /// <summary>
        /// The finalizer passes false, so it never calls Close; only an explicit Dispose releases
        /// the remote handle.
        /// </summary>
        ~AfcFileHandle() { Dispose(false); }

        /// <summary>
        /// Perform actual cleanup here
        /// </summary>
        private void Dispose(bool bDisposing)
        {
            if (bDisposing)
            {
                Close();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Close has already run, so there is nothing left for the finalizer to do.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Opens the file and maps failures to typed exceptions. After a connection-type error it
        /// reconnects and retries once, and a second such error throws. If the service is not
        /// connected on entry, the loop never runs and ServiceNotConnected is returned without
        /// opening anything.
        /// </summary>
        public AfcError Open()
        {
            bool bReconnected = false;
            AfcError hr = AfcError.ServiceNotConnected;

            while (this.m_objAfcService.IsConnected)
            {
                // Clears any earlier value before each attempt, including the retry after a
                // reconnect.
                this.m_lnFileHandle = 0L;

                hr = this.m_objAfcService.Afc.FileRefOpen(this.m_strFilePath, this.m_objFileMode, out this.m_lnFileHandle);
                if (hr == AfcError.Success)
                {
                    ++m_nOpenHandleCount;
                    break;
                }

                switch (hr)
                {
                    case AfcError.PermissionDenied:
                        throw new AfcPermissionDeniedException();
                    case AfcError.ServiceNotConnected:
                    case AfcError.ConnectionLost:
                    case AfcError.MuxError:
                    case AfcError.OperationTimeout:
                        // The first connection-type error reconnects and loops again. The while
                        // condition then re-checks IsConnected, so if Connect leaves the service
                        // down, the loop ends and Open returns that error code, e.g.
                        // ConnectionLost, instead of throwing.
                        if (bReconnected)
                        {
                            throw new AfcException(CEStringEncrypt.GetString(42277));
                        }
                        Logger.Write(CEStringEncrypt.GetString(42210), LogLevel.Error);
                        this.m_objAfcService.Disconnect();
                        this.m_objAfcService.Connect();
                        bReconnected = true;
                        break;
                    case AfcError.ObjectNotFound:
                        // In ReadWriteTruncate mode a not-found result is reported as a missing
                        // directory, naming the path's parent from Path.GetDirectoryName. In any
                        // other mode it is reported as a missing file.
                        if (this.m_objFileMode == AfcFileMode.ReadWriteTruncate)
                        {
                            throw new AfcDirectoryNotFoundException(string.Format(CEStringEncrypt.GetString(42312), (object)Path.GetDirectoryName(this.m_strFilePath)));
                        }
                        throw new AfcFileNotFoundException(this.m_strFilePath);
                    case AfcError.NoSpaceLeft:
                        throw new AfcNoSpaceException();
                    default:
                        // Any unlisted code throws, and the numeric code is carried in the
                        // exception: a write exception in ReadWriteTruncate mode, a general one
                        // otherwise.
                        if (this.m_objFileMode == AfcFileMode.ReadWriteTruncate)
                        {
                            throw new AfcWriteException(string.Format(CEStringEncrypt.GetString(42365), (object)this.m_strFilePath), (int)hr);
                        }
                        throw new AfcException(string.Format(CEStringEncrypt.GetString(42420), (object)this.m_strFilePath, (object)(int)hr), (int)hr);
                }
            }

            return hr;
        }

        public void Close()
        {
            // A zero handle makes Close do nothing, so a second Close or Dispose neither lowers
            // the counter again nor sends another close.
            if (this.m_lnFileHandle != 0L)
            {
                --m_nOpenHandleCount;

                Flush();

                // RawAfc is used rather than Afc, so closing never starts a reconnect. When the
                // service is down, the remote close is skipped but the handle is still cleared.
                AfcClient objAfc = this.m_objAfcService.RawAfc;
                if (objAfc != null && this.m_objAfcService.IsConnected)
                {
                    objAfc.FileRefClose(this.m_lnFileHandle);
                }

                this.m_lnFileHandle = 0L;
            }
        }

        public AfcError Lock()
        {
            return this.m_objAfcService.Afc.FileRefLock(this.m_lnFileHandle, AfcLockOperation.Exclusive);
        }

        public AfcError Unlock()
        {
            return this.m_objAfcService.Afc.FileRefLock(this.m_lnFileHandle, AfcLockOperation.Unlock);
        }

        /// <summary>
        /// Does no work and reports success; Close calls it before releasing the handle.
        /// </summary>
        public AfcError Flush()
        {
            return AfcError.Success;
        }

        public AfcError Read(byte[] arrBuffer, int nOffset, int nCount, out int nRead)
        {
            return this.m_objAfcService.Afc.FileRefRead(this.m_lnFileHandle, arrBuffer, nOffset, nCount, out nRead);
        }

        public AfcError Write(byte[] arrBuffer, int nOffset, int nCount, out int nWritten)
        {
            return this.m_objAfcService.Afc.FileRefWrite(this.m_lnFileHandle, arrBuffer, nOffset, nCount, out nWritten);
        }

        public AfcError SetLength(long lnLength)
        {
            return this.m_objAfcService.Afc.FileRefSetFileSize(this.m_lnFileHandle, lnLength);
        }

        public AfcError Seek(SeekOrigin objOrigin, long lnOffset)
        {
            return this.m_objAfcService.Afc.FileRefSeek(this.m_lnFileHandle, objOrigin, lnOffset);
        }

        public AfcError Tell(out long lnPosition)
        {
            return this.m_objAfcService.Afc.FileRefTell(this.m_lnFileHandle, out lnPosition);
        }

        /// <summary>
        /// Saves the position, seeks to the end, reads the end position and seeks back. Example: at
        /// position 100 in a 5000-byte file, it tells 100, seeks to the end, tells 5000, seeks back
        /// to 100 and returns 5000.
        /// </summary>
        public long Length
        {
            get
            {
                long lnPosition;
                Tell(out lnPosition);
                Seek(SeekOrigin.End, 0L);
                long lnLength;
                Tell(out lnLength);
                Seek(SeekOrigin.Begin, lnPosition);
                return lnLength;
            }
        }

        public bool IsValid
        {
            get
            {
                return this.m_lnFileHandle != 0L;
            }
        }

        public string FilePath
        {
            get
            {
                return this.m_strFilePath;
            }
        }

        public AfcFileMode Mode
        {
            get
            {
                return this.m_objFileMode;
            }
        }
    }
}
