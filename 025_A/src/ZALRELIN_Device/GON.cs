/*
 * Gives file-system access to the parent device through native PBN calls. Most operations take a
 * handle from PrepareForTransfer and split the path with YON into directory and name parts. They
 * pass those parts to one PBN call, treat a non-negative code as success, and give the handle to
 * CloseTransfer in a finally block. ob, FL(string, string), the HON download and the EON streams
 * returned by QL open their own handles from the parent's AW.SerialNumber instead. Directory
 * listings walk a native iterator in ZL for files and GL for folders. Their overloads take an
 * already open handle, so callers such as KON can reuse one handle across a recursive walk.
 */
using System;
using System.Collections.Generic;
using ZALRELIN;
using ZALRELIN.Device;
using System.Drawing;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.IO;
using A;
using DevicesUtilities;

namespace ZALRELIN_Device
{
    class GON : TMP, IDisposable
    {
        private YMP m_parent;
        /// <summary>
        /// Set true in the constructor; while it is true, every listing passes flag 128 to the
        /// iterator call.
        /// </summary>
        private bool m_supportsLongFileNames;

    #region IDispose

        /// <summary>
        /// Exceptions from PBN.I are traced and swallowed, so neither Dispose nor the finalizer
        /// throws from this call.
        /// </summary>
        public void Dispose()
        {
            try
            {
                PBN.I(IntPtr.Zero);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.StackTrace);
            }
        }

        ~GON()
        {
            Dispose();
        }

    #endregion


        private static ZON m_pathSeparator = new ZON();  // default

        /// <summary>
        /// m_parent is assigned before the native calls, and any exception from those calls is
        /// traced and swallowed, so construction never fails on them.
        /// </summary>
        public GON(YMP parent)
        {
            try
            {
                m_supportsLongFileNames = true;

                m_parent = parent;
                int returnValue = PBN.I(PBN.I(), IntPtr.Zero);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.StackTrace);
            }
        }


        /// <summary>
        /// The device this file system belongs to (the media folder list reads its storage).
        /// </summary>
        internal YMP Device
        {
            get { return m_parent; }
        }

        /// <summary>
        /// Returns whatever handle PBN.I writes without checking its return code, so callers test
        /// the handle itself; KON treats IntPtr.Zero as failure.
        /// </summary>
        internal IntPtr PrepareForTransfer()
        {
            int mode = 16;
            int reqFlags = 0;
            IntPtr hHandle = IntPtr.Zero;
            // try open

            int returnValue = PBN.I(m_parent.VW.DB.PY, ref mode, out hHandle, ref reqFlags);

            return hHandle;
        }

        internal bool CloseTransfer(IntPtr hFile)
        {
            // A zero handle counts as already closed and returns true without a native call, which
            // lets finally blocks call this even when opening failed.
            if (hFile != IntPtr.Zero)
            {
                int returnValue = PBN.Z(hFile);
                return returnValue == 0;
            }
            return true;
        }

        
        public bool FL(string from, Stream outStream, ProgressChangedEventHandler eventHandler)
        {
            return false;
        }

        public bool UL(Stream inStream, string to, ProgressChangedEventHandler eventHandler)
        {
            return false;
        }

        
        /// <summary>
        /// Splits from into name and directory for PBN.QL; any exception becomes false instead of
        /// propagating.
        /// </summary>
        public bool OL(string from)
        {
            IntPtr hDrive = PrepareForTransfer();
            
            try
            {
                YON parts = new YON(from);
                
                int returnValue = PBN.QL(hDrive, parts.nosep, parts.syspath);

                return returnValue >= 0;
            }
            catch
            {
                return false;
            }
            finally
            {
                bool success = CloseTransfer(hDrive);
            }
        }


        public bool PL(string from, string to)
        {
            IntPtr hDrive = PrepareForTransfer();

            try
            {
                YON parts = new YON(from);
                YON target = new YON(to);

                // Passes the source's name part and the to string as given.
                int returnValue = PBN.DL(hDrive, parts.nosep, to, IntPtr.Zero);

                return returnValue >= 0;
            }
            catch
            {
                return false;
            }
            finally
            {
                CloseTransfer(hDrive);
            }
        }


        public bool FL(string from, string to, bool move)
        {
            IntPtr hDrive = PrepareForTransfer();

            try
            {
                // Both branches pass operation 24 with the source name, the source directory and
                // the rejoined destination target.Data; move selects PBN.Z instead of PBN.I.
                int operation = 24;
                YON parts = new YON(from);
                YON target = new YON(to);
                int returnValue;

                if (move)
                {
                    returnValue = PBN.Z(hDrive, operation, parts.nosep, parts.syspath, target.Data);
                }
                else
                {
                    returnValue = PBN.I(hDrive, operation, parts.nosep, parts.syspath, target.Data);
                }

                return returnValue >= 0;
            }
            catch
            {
                return false;
            }
            finally
            {
                bool success = CloseTransfer(hDrive);
            }
        }


        /// <summary>
        /// The copy or move runs synchronously on the calling thread; only its bool outcome goes to
        /// the VJN, together with the callback and user data.
        /// </summary>
        public XJN SL(string from, string to, bool move, SyncCompletedHandler callback, Object userData)
        {
            bool success = FL(from, to, move);
            return new VJN(success, callback, userData);
        }


        /// <summary>
        /// Returns 0 when FL gives null, which by its summary happens for folder paths and missing
        /// files while SharedStateHolder.Instance is unset.
        /// </summary>
        public long JL(string path)
        {
            TON  file = FL(path);
            
            if (file != null)
            {
                return file.DL;
            }

            return 0;
        }


        public bool AL(string path)
        {
            IntPtr hDrive = PrepareForTransfer();
            int returnValue = 0;

            try
            {
                YON parts = new YON(path);

                // Only paths ending in the separator count as folders; for them YON yields the
                // folder's own name and its parent directory.
                if (parts.IsFolder)
                {
                    returnValue = PBN.WL(hDrive, parts.nosepname, parts.nosepdir);
                    return returnValue >= 0;
                }
                return false;
            }
            catch
            {
                // returnValue is still 0 if the failure came before the native call, so the XON
                // then carries 0.
                throw new XON(returnValue);
            }
            finally
            {
                bool closed = CloseTransfer(hDrive);
            }
        }


        public bool HL(string path)
        {
            IntPtr hDrive = PrepareForTransfer();
            int returnValue = 0;

            try
            {
                YON parts = new YON(path);

                if (parts.IsFolder)
                {
                    returnValue = PBN.DL(hDrive, parts.nosepname, 0, parts.nosepdir);
                    return returnValue >= 0;
                }
                return false;
            }
            catch
            {
                throw new XON(returnValue);
            }
            finally
            {
                CloseTransfer(hDrive);
            }
        }


        /// <summary>
        /// Works depth-first: every subfolder is handled by a recursive call before this folder's
        /// own PBN.DL. The first false from a child stops the walk and is returned.
        /// </summary>
        public bool HL(string path, bool force)
        {
            IntPtr hDrive = PrepareForTransfer();
            int returnValue = 0;

            try
            {
                YON parts = new YON(path);

                if (parts.IsFolder)
                {
                    // force selects mode 1 instead of 0 for this folder and is passed on to every
                    // child call.
                    int mode = 0;
                    if (force)
                    {
                        mode = 1;
                    }

                    // Each recursive call opens its own handle through PrepareForTransfer while
                    // this one stays open.
                    ZMP[] subFolders = GL(path, hDrive);
                    int index = 0;
                    while (index < subFolders.Length)
                    {
                        // The child path is built by appending the name and the RSN separator, so
                        // YON again treats the child as a folder path.
                        bool deleted = HL(path + subFolders[index].I + RSN.GetString(4106), force);
                        if (!deleted)
                        {
                            return deleted;
                        }
                        index++;
                    }

                    returnValue = PBN.DL(hDrive, parts.nosepname, mode, parts.nosepdir);
                    return returnValue >= 0;
                }
                return false;
            }
            catch
            {
                throw new XON(returnValue);
            }
            finally
            {
                bool closed = CloseTransfer(hDrive);
            }
        }


        public bool XL(string path)
        {
            IntPtr hDrive = PrepareForTransfer();
            int returnValue = 0;
            YON parts;
            DBN ioInfo = default(DBN);

            try
            {
                parts = new YON(path);
                returnValue = 0;

                if (parts.IsFolder)
                {
                    ioInfo = default(DBN);
                    ioInfo.I = Marshal.SizeOf(typeof(DBN));
                    returnValue = PBN.I(hDrive, 1, (string)null, parts.syspath, ref ioInfo, IntPtr.Zero);
                    if (returnValue == 0)
                    {
                        PBN.I(ref ioInfo);
                    }
                }
                else
                {
                    IntPtr modelPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(NativeFileInfo)));
                    returnValue = PBN.DL(hDrive, parts.nosep, modelPtr, parts.syspath);
                    if (returnValue == 0)
                    {
                        PBN.VL(modelPtr);
                    }
                    Marshal.FreeCoTaskMem(modelPtr);
                }

                // These two codes map to false, other non-negative codes to true, and anything
                // else to an XON.
                if (returnValue == -2143289340 || returnValue == -2142240763)
                {
                    return false;
                }
                if (returnValue >= 0)
                {
                    return true;
                }
                // The catch below catches this XON and replaces it with a new XON carrying the
                // same code.
                throw new XON(returnValue);
            }
            catch
            {
                throw new XON(returnValue);
            }
            finally
            {
                CloseTransfer(hDrive);
            }
        }


        /// <summary>
        /// Returns SharedStateHolder.Instance (null until set) for folder paths and for files the device cannot find.
        /// </summary>
        public TON FL(string path)
        {
            IntPtr hDrive = PrepareForTransfer();
            int returnValue = 0;

            try
            {
                YON parts = new YON(path);
                returnValue = 0;

                if (!parts.IsFolder)
                {
                    NativeFileInfo fileInfo;
                    IntPtr modelPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(NativeFileInfo)));
                    returnValue = PBN.DL(hDrive, parts.nosep, modelPtr, parts.syspath);
                    // The structure is read back before the result is checked; on both paths the
                    // buffer goes to PBN.VL and is then freed.
                    fileInfo = (NativeFileInfo)Marshal.PtrToStructure(modelPtr, typeof(NativeFileInfo));
                    if (returnValue >= 0)
                    {
                        TON deviceFile = new TON(fileInfo, path);
                        PBN.VL(modelPtr);
                        Marshal.FreeCoTaskMem(modelPtr);
                        return deviceFile;
                    }
                    PBN.VL(modelPtr);
                    Marshal.FreeCoTaskMem(modelPtr);
                }
                return SharedStateHolder.Instance;
            }
            catch
            {
                throw new XON(returnValue);
            }
            finally
            {
                bool closed = CloseTransfer(hDrive);
            }
        }
        


        public ZMP IL(string path)
        {
            return FL(path);
        }


        public ZMP[] ZL(string path)
        {
            IntPtr hDrive = IntPtr.Zero;
            // The default result if anything throws: exceptions are traced and never rethrown, so
            // a failed or partial listing returns ZMPArrayHolder.Value.
            ZMP[] files = ZMPArrayHolder.Value;

            try
            {
                hDrive = PrepareForTransfer();
                files = ZL(path, hDrive);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.StackTrace);
            }
            finally
            {
                // Runs even if PrepareForTransfer threw; hDrive is still zero then, and
                // CloseTransfer just returns true.
                bool closed = CloseTransfer(hDrive);
            }

            return files;
        }


        public ZMP[] GL(string path)
        {
            IntPtr hDrive = IntPtr.Zero;
            ZMP[] folders = ZMPArrayHolder.Value;

            try
            {
                hDrive = PrepareForTransfer();
                folders = GL(path, hDrive);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.StackTrace);
            }
            finally
            {
                bool closed = CloseTransfer(hDrive);
            }

            return folders;
        }


        /// <summary>
        /// The caller owns hDrive. Once the iterator opens, the finally block frees the buffer and
        /// passes the iterator to PBN.LL, however the loop ends.
        /// </summary>
        public ZMP[] ZL(string path, IntPtr hDrive)
        {
            List<TON> rgFiles = new List<TON>();

            int eFlags = 0;
            IntPtr iterator = IntPtr.Zero;

            if (m_supportsLongFileNames) eFlags = 128;

            int returnValue = PBN.I(hDrive, eFlags, ref iterator, path);

            if (returnValue >= 0)
            {
                NativeFileInfo fileInfo;
                IntPtr modelPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(NativeFileInfo)));


                returnValue = PBN.Z(iterator, modelPtr);

                try
                {
                    // -2144337920 is the code this method treats as the end of the listing; when
                    // the first fetch returns it, there are no entries.
                    if (returnValue == -2144337920)
                    {
                        return (rgFiles.ToArray());
                    }
                    if (returnValue >= 0)
                    {
                        fileInfo = (NativeFileInfo)Marshal.PtrToStructure(modelPtr, typeof(NativeFileInfo));

                        while (returnValue >= 0)
                        {
                            // Entry paths are built with Path.Combine, whereas HL(path, force)
                            // appends the RSN separator string.
                            string fullPath = Path.Combine(path, fileInfo.Name);

                            TON devFileInfo = new TON(fileInfo, fullPath);
                            rgFiles.Add(devFileInfo);

                            // PBN.VL runs on the buffer after each entry is copied into a TON and
                            // before the next fetch reuses the buffer; a negative code aborts with
                            // an XON.
                            returnValue = PBN.VL(modelPtr);
                            if (returnValue < 0)
                            {
                                throw new XON(returnValue);
                            }

                            returnValue = PBN.Z(iterator, modelPtr);
                            fileInfo = (NativeFileInfo)Marshal.PtrToStructure(modelPtr, typeof(NativeFileInfo));
                            
                            if (returnValue == -2144337920)
                            {
                                break;
                            }

                            // Any other negative code throws; the finally block still cleans up,
                            // and the ZL overload without a handle turns the exception into its
                            // default result.
                            if (returnValue < 0)
                            {
                                throw new XON(returnValue);
                            }
                        }
                    }
                }
                finally
                {
                    Marshal.FreeCoTaskMem(modelPtr);
                    returnValue = PBN.LL(iterator);
                }
            }

            return (rgFiles.ToArray());
        }


        public bool ob(string path)
        {
            int eFlags = 0;
            IntPtr iterator = IntPtr.Zero;
            IntPtr hDrive = IntPtr.Zero;
            int mode = 16;
            int reqFlags = 0;

            // Opens its own handle from the serial number instead of using PrepareForTransfer, and
            // closes it in the finally block.
            int returnValue = PBN.I(m_parent.AW.SerialNumber, ref mode, out hDrive, ref reqFlags);

            if (m_supportsLongFileNames) eFlags = 128;

            returnValue = PBN.I(hDrive, eFlags, ref iterator, path);
            // On failure the handle is passed to PBN.Z before throwing, because the finally block
            // below has not been entered yet.
            if (returnValue < 0)
            {
                PBN.Z(hDrive);
                throw new XON(returnValue);
            }

            IntPtr modelPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(NativeFileEntry)));
            returnValue = PBN.Z(iterator, modelPtr);

            try
            {
                // Only an exact 0 from the first fetch gives true; any other code, positive ones
                // included, gives false.
                if (returnValue == 0)
                {
                    return true;
                }
            }
            finally
            {
                returnValue = PBN.LL(iterator);
                int closed = PBN.Z(hDrive);
                Marshal.FreeCoTaskMem(modelPtr);
            }
            return false;
        }


        /// <summary>
        /// Unlike ZL, this loop ends quietly on the first negative fetch and never throws; a failed
        /// iterator open yields an empty array.
        /// </summary>
        public ZMP[] GL(string path, IntPtr hDrive)
        {
            int eFlags = 0;
            IntPtr iterator = IntPtr.Zero;
            List<TON> rgFolders = new List<TON>();

            if (m_supportsLongFileNames) eFlags = 128;

            int returnValue = PBN.I(hDrive, eFlags, ref iterator, path);

            NativeFileEntry folderInfo;
            IntPtr folderPtr, ioInfoPtr;
            string fullPath;
            int operation;
            DBN ioInfo = default(DBN);

            if (returnValue >= 0)
            {
                folderPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(NativeFileEntry)));
                ioInfoPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(DBN)));

                try
                {
                    while ((returnValue = PBN.Z(iterator, folderPtr)) >= 0)
                    {
                        folderInfo = (NativeFileEntry)Marshal.PtrToStructure(folderPtr, typeof(NativeFileEntry));
                        fullPath = Path.Combine(path, folderInfo.Name);
                        operation = 2;

                        // Reset for every entry, so a failed query leaves DL at 0 instead of
                        // carrying over the previous folder's value, and copyToMemoryCard then
                        // comes out false.
                        ioInfo = default(DBN);
                        ioInfo.I = Marshal.SizeOf(typeof(DBN));
                        Marshal.StructureToPtr(ioInfo, ioInfoPtr, false);

                        // Operation 2 on the folder's full path fills the DBN block; PBN.PL runs
                        // on it only after a zero result.
                        returnValue = PBN.I(hDrive, operation, (string)null, fullPath, ioInfoPtr, IntPtr.Zero);
                        if (returnValue == 0)
                        {
                            ioInfo = (DBN)Marshal.PtrToStructure(ioInfoPtr, typeof(DBN));
                            PBN.PL(ioInfoPtr);
                        }

                        TON devFolderInfo = new TON(folderInfo, fullPath, ioInfo.DL > 0);
                        rgFolders.Add(devFolderInfo);
                        // PBN.OL runs on the entry buffer before the next fetch reuses it.
                        PBN.OL(folderPtr);
                    }
                }
                finally
                {
                    Marshal.FreeCoTaskMem(ioInfoPtr);
                    Marshal.FreeCoTaskMem(folderPtr);
                    returnValue = PBN.LL(iterator);
                }
            }

            return rgFolders.ToArray();
        }


        /// <summary>
        /// Files come first, then folders; each of the two calls opens and closes its own handle.
        /// </summary>
        public ZMP[] YL(string path)
        {
            List<ZMP> entries = new List<ZMP>();
            entries.AddRange(ZL(path));
            entries.AddRange(GL(path));
            return entries.ToArray();
        }


        public bool EL(string path)
        {
            YON parts = new YON(path);
            // Short-circuits, so XL is called only for folder paths, and a file path returns false
            // without any native call.
            return parts.IsFolder && XL(path);
        }


        public XJN I(string path, KDN localFile, SyncCompletedHandler callback, Object userData)
        {
            throw new NotSupportedException();
        }


        public XJN Z(string path, GDN localFile, SyncCompletedHandler callback, Object userData)
        {
            // The parent's serial number goes in as HON's path and the device path as its sysPath;
            // the operation object itself is returned.
            HON operation = new HON(m_parent.AW.SerialNumber, path, localFile, callback, userData);
            operation.PL();
            return operation;
        }


        public void FL(string from, string to)
        {
            IntPtr hDrive = IntPtr.Zero;

            try
            {
                int fileop = 2;
                YON source = new YON(from);
                YON target = new YON(to);
                int mode = 16;
                int reqFlags = 0;

                // Opened from the serial number, not through PrepareForTransfer; neither native
                // return code is checked.
                int returnValue = PBN.I(m_parent.AW.SerialNumber, ref mode, out hDrive, ref reqFlags);
                returnValue = PBN.Z(hDrive, fileop, source.nosep, source.syspath, target.Data);
                return;
            }
            catch
            {
                // Any exception, whatever its kind, is replaced by an ArgumentException carrying
                // an RSN message.
                throw new ArgumentException(RSN.GetString(4109));
            }
            finally
            {
                int closed = PBN.Z(hDrive);
            }
        }


        public Stream QL(string path, AKN access, System.IO.FileOptions options)
        {
            EON stream = new EON(m_parent.AW.SerialNumber, path, access);

            // Only RandomAccess without WriteThrough is wrapped by LDN.IW. Example: RandomAccess
            // alone is wrapped, while RandomAccess | WriteThrough and SequentialScan return the
            // bare EON.
            if ((options & FileOptions.RandomAccess) == FileOptions.RandomAccess)
            {
                if ((options & FileOptions.WriteThrough) == 0)
                {
                    return LDN.IW(stream);
                }
            }
            return stream;
        }

        #region DataItemList Members

        public XJN VL(string sLocalPath, string sDevicePath, SyncCompletedHandler callback, VJP fileOptions, Object userData)
        {
            throw new NotSupportedException();
        }

        public XJN BL(GDN stream, string deviceThumbnailPath, Size thumbnailSize, SyncCompletedHandler callback, Object userData)
        {
            throw new NotSupportedException();
        }

        public string NL(string sDevicePath)
        {
            throw new NotSupportedException();
        }

        #endregion


        public HMP KL
        {
            // One static ZON instance is shared by every GON.
            get { return m_pathSeparator; }
        }

        #region XGON
        private sealed class HON : YMN
        {
        #region HON

            public HON(string path, string sysPath, GDN localFile, SyncCompletedHandler callback, Object userData)
                : base(callback, userData)
            {
                this.path = path;
                this.localFile = localFile;
                this.sysPath = new YON(sysPath);
            }

        #endregion

            private void DisposeFileHandle()
            {
                if (m_fileHandle != IntPtr.Zero)
                {
                    int returnValue = PBN.Z(m_fileHandle);
                    m_fileHandle = IntPtr.Zero;
                }
            }

            /// <summary>
            /// The file handle is released before the base disposal runs.
            /// </summary>
            protected override void Z(bool disposing)
            {
                DL();
                DisposeFileHandle();
                base.Z(disposing);
            }
            

            protected override bool I(Object state)
            {
                int mode = 16;
                int reqFlags = 0;

                // path holds the serial number that GON.Z passes in, not a file path; the file
                // itself is located through sysPath.
                int returnValue = PBN.I(path, ref mode, out m_fileHandle, ref reqFlags);
                if (returnValue == 0)
                {
                    IntPtr FileInfoPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NativeFileInfo)));
                    returnValue = PBN.DL(m_fileHandle, sysPath.nosep, FileInfoPtr, sysPath.syspath);
                    if (returnValue == 0) // file exists
                    {
                        // The same stream is held in hFile for disposal and in localFileStream for
                        // PerformProgress, which writes to it during the PBN.I call below.
                        Stream hFile = localFileStream = this.localFile.ZL(FileOptions.SequentialScan);
                        try
                        {
                            NativeFileInfo fileInfo = (NativeFileInfo)Marshal.PtrToStructure(FileInfoPtr, typeof(NativeFileInfo));
                            // Sizing the local file to the remote length up front gives
                            // PerformProgress a fixed denominator for its percentage.
                            localFileStream.SetLength((long)fileInfo.Length);

                            // PerformProgress is the callback here, so all writes to
                            // localFileStream happen inside this call, before the finally block
                            // disposes the stream.
                            returnValue = PBN.I(m_fileHandle, ref fileInfo, 0x06000000, new FileSystemCallback(PerformProgress), 0x10000, sysPath.syspath);
                        }
                        finally
                        {
                            if (hFile != null)
                            {
                                hFile.Dispose();
                            }
                        }
                    }

                    PBN.VL(FileInfoPtr);
                    Marshal.FreeHGlobal(FileInfoPtr);
                }
                
                // Runs on every path, so the handle never outlives one call to I; the result is
                // true only when the last native code was 0.
                DisposeFileHandle();
                return returnValue == 0;
            }

            
            /// <summary>
            /// Copies count bytes starting at service, one at a time, into localFileStream. The
            /// percentage is position over the preset length: 65536 bytes written of 200000 gives
            /// 32. A Length of 0 makes the division throw, and the catch only traces it. Returns
            /// the code below when base.ZL is true and 0 otherwise.
            /// </summary>
            private Int32 PerformProgress(Int32 status, ref Int32 total, Int32 flags, ref Int32 count, IntPtr service)
            {
                try
                {
                    unsafe
                    {
                        byte* p = (byte*)(void*)service;
                        for (int i = 0; i < count; i++)
                        {
                            localFileStream.WriteByte(*p);
                            p++;
                        }

                        int percent = (int)(localFileStream.Position * 100 / localFileStream.Length);
                        
                        this.IW(percent);
                    }
                }
                catch (Exception ex)
                {
                   System.Diagnostics.Trace.WriteLine(RSN.GetString(4120) + ex.Message);
                }
                if (base.ZL)
                {
                    return -2146435040; // ERROR_EFFS_CALLBACK_CANCEL
                }

                return 0;
            }


            private String path;
            private GDN localFile;
            private Stream localFileStream;
            private YON sysPath;
            private IntPtr m_fileHandle = IntPtr.Zero;
        }

    #endregion


        /// <summary>
        /// Holds no state: joins paths with Path.Combine and reports '\\' as its separator
        /// character.
        /// </summary>
        private class ZON : HMP
        {
            public ZON()
            {
            }

            public string I(string path, string name)
            {
                return Path.Combine(path, name);
            }


            public Char Z
            {
                get { return '\\'; }
            }

        }
    }
}
