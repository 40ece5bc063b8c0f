/*
 * Presents one file on the device as a Stream. The constructor gets a handle through PBN.I and
 * looks the file up with PBN.DL to fill fi and length. It drops the handle for folders and for
 * failed lookups in readable modes, which turns CanRead, CanWrite and CanSeek false. Reads treat
 * fileStreamHandle, set up by StreamRead, as the start of the file's bytes in memory and copy from
 * that address plus position. Writes go into internalMemoryStream at the same shared position.
 * Dispose calls Flush and then releases the stream handle before the file handle.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using A;
using DevicesUtilities;
using ZALRELIN;

namespace ZALRELIN_Device
{
    partial class EON : Stream
    {
        private String syspath;
        private String path;
        private AKN access;
        /// <summary>
        /// CanRead, CanWrite and CanSeek all require this to be non-zero, so zeroing it is how the
        /// stream is made unusable.
        /// </summary>
        private IntPtr fileHandle;
        private int iofiles;
        private IntPtr fileStreamHandle;
        private MemoryStream internalMemoryStream;
        /// <summary>
        /// Caches StreamRead's outcome: once true, no further PBN.I call is made; while false, each
        /// Read retries the call.
        /// </summary>
        private bool doPerformRead;
        private bool doPerformWrite;
        private bool flushed;
        /// <summary>
        /// One position shared by Read, Write and Seek.
        /// </summary>
        private long position;
        private long length;
        private NativeFileInfo fi;
        private YON yon;

    #region EON

        public EON(String m_path, String m_sysPath, AKN m_access)
        {
            syspath = m_path;
            path = m_sysPath;
            access = m_access;
            int mode = 16;
            NativeFileInfo info = default(NativeFileInfo);
            info = default(NativeFileInfo);
            fi = info;
            fi.Name = m_sysPath;
            // Only a zero return goes on to the lookup; any other value skips it and leaves length
            // at 0.
            int returnValue = PBN.I(m_path, ref mode, out fileHandle, ref iofiles);

            if (returnValue == 0)
            {
                yon = new YON(m_sysPath);

                if (!yon.IsFolder)
                {
                    // fi, with only Name set, is copied to unmanaged memory so PBN.DL can fill it;
                    // the same block is read back into fi below even when the call fails.
                    IntPtr FileInfoPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(NativeFileInfo)));
                    Marshal.StructureToPtr(fi, FileInfoPtr, false);
                    returnValue = PBN.DL(fileHandle, yon.nosep, FileInfoPtr, yon.syspath);

                    // A failed lookup drops the handle only for readable modes; a WriteOnly stream
                    // keeps it and stays writable.
                    if (returnValue != 0 && m_access != AKN.WriteOnly)
                    {
                        int closed = PBN.Z(fileHandle);
                        fileHandle = IntPtr.Zero;
                    }

                    fi = (NativeFileInfo)Marshal.PtrToStructure(FileInfoPtr, typeof(NativeFileInfo));
                    PBN.VL(FileInfoPtr);
                    Marshal.FreeCoTaskMem(FileInfoPtr);
                    length = fi.Length;
                    // ReadOnly streams set up the read buffer now; ReadWrite streams do it lazily
                    // on the first Read.
                    if (m_access == AKN.ReadOnly)
                    {
                        bool readable = StreamRead();
                    }
                }
                else
                {
                    // Folders get no stream: with fileHandle zeroed, every Can* property returns
                    // false.
                    PBN.Z(fileHandle);
                    fileHandle = IntPtr.Zero;
                }
            }
        }

    #endregion


        protected override void Dispose(bool disposing)
        {
            // Flush runs first, while the handles are still open.
            Flush();
            if (internalMemoryStream != null) internalMemoryStream.Close();
            if (fileStreamHandle != IntPtr.Zero)
            {
                // fileStreamHandle came from PBN.I on fileHandle in StreamRead, so it is released
                // before fileHandle.
                PBN.XL(fileStreamHandle);
                fileStreamHandle = IntPtr.Zero;
            }
            if (fileHandle != IntPtr.Zero)
            {
                PBN.Z(fileHandle);
                fileHandle = IntPtr.Zero;
            }
            base.Dispose(disposing);
        }




        public override void Flush()
        {
            bool written = DL();
        }



        private bool StreamRead()
        {
            if (doPerformRead == false)
            {
                if (CanRead)
                {
                    doPerformRead = true;
                    // Passes fi so the call gets the file's name and size; fileStreamHandle then
                    // holds the address that Read copies from.
                    int returnValue = PBN.I(fileHandle, ref fi, out fileStreamHandle, 0, yon.syspath);
                    doPerformRead = returnValue == 0;
                    return doPerformRead;
                }
            }
            return doPerformRead;
        }


        public override int Read(byte[] buffer, int offset, int count)
        {

            if (StreamRead())
            {
                int countAmt = count;
                // Bytes past the smaller of length and fi.Length are never read. Example: length
                // 100, position 90, count 20 gives countAmt 10, and position ends at 100.
                long readable = Math.Min(length, fi.Length);
                if (position + count > (readable))
                {
                    countAmt = (int)(readable - position);
                }

                if (countAmt > 0)
                {
                    System.Runtime.InteropServices.Marshal.Copy(
                        new IntPtr(fileStreamHandle.ToInt64() + position),
                        buffer, offset, countAmt);
                    position += countAmt;
                }
                return countAmt;
            }
            // -1 means no read buffer could be set up, as distinct from 0 at the end of the data.
            return -1;
        }



        private bool StreamWrite()
        {
            if (CanWrite)
            {
                // Capacity starts at the file length; writes past it grow the MemoryStream.
                internalMemoryStream = new System.IO.MemoryStream((int)length);
                doPerformWrite = true;
            }
            return false;
        }


        public override void Write(byte[] buffer, int offset, int count)
        {
            if (CanWrite)
            {
                if (internalMemoryStream == null) StreamWrite();
                // Setting the memory stream to the shared position lets Seek steer writes; if that
                // position lies beyond its end, MemoryStream fills the gap with zeros.
                internalMemoryStream.Position = position;
                internalMemoryStream.Write(buffer, offset, count);
                position += count;
            }
        }


        public override Int64 Seek(Int64 offset, SeekOrigin origin)
        {
            if (CanSeek == false)
                throw new System.InvalidOperationException(RSN.GetString(4167));
            Int64 ioffset = position;
            switch (origin)
            {
                case SeekOrigin.Begin:
                    ioffset = offset;
                    break;
                case SeekOrigin.Current:
                    ioffset += offset;
                    break;
                case SeekOrigin.End:
                    // Example: with length 50, Seek(10, End) gives 60.
                    ioffset = length + offset;
                    break;
            }

            // Don't seek before or after our window
            if (ioffset < 0)
            {
                ioffset = 0;
            }
            else if (ioffset > (length))
            {
                // Only non-writable streams are clamped back to length; a writable one keeps 60 in
                // the example above, so a later Write extends the data.
                if (!CanWrite)
                {
                    ioffset = length;
                }
            }
            position = ioffset;
            return position;
        }

        
        public override void SetLength(Int64 value)
        {
            // Changes only the reported length and the read limit used in Read, not the device
            // file or the memory stream.
            length = value;
        }

        
        public override Boolean CanRead
        {
            get { return fileHandle != IntPtr.Zero && (access == AKN.ReadOnly || access == AKN.ReadWrite); }
        }



        public override Boolean CanWrite
        {
            get { return fileHandle != IntPtr.Zero && (access == AKN.ReadWrite || access == AKN.WriteOnly); }
        }



        public override Boolean CanSeek
        {
            get { return fileHandle != IntPtr.Zero; }
        }



        public override Int64 Position
        {
            get { return position; }
            set
            {
                // Goes through Seek, so the same clamping applies and it throws when there is no
                // handle.
                Seek(value, SeekOrigin.Begin);
            }
        }



        public override Int64 Length
        {
            get { return length; }
        }


    }
}
