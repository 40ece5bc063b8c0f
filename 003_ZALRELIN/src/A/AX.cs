/*
 * Exposes file operations on a connected Android phone for one device (FV), in three styles. The
 * task methods build an AsyncTask object, hand it to requestQueue through QL and return it as an
 * XJN handle. The blocking methods send a FileRequests call on device.Client and call VB. When VB
 * returns false and the device's VW reports UsesAdb, the delete and create-folder calls retry
 * through A.I on ((RUQ)VW).DB.PY. The listing methods share a per-call SearchState with
 * OnFileListResponse to gather AndroidFile entries. The static constructor fills the three
 * extension tables that FL(path) uses to classify a path.
 */
using DM = ZALRELIN.Device.Android.Protocols.Packets.IQuerySyncResult;
using AI = ZALRELIN.Device.Android.Protocols.AsyncTask.ApplicationInstallTask;
using GI = ZALRELIN.Device.Android.Protocols.AsyncTask.PicSyncTask;
using ZI = ZALRELIN.Device.Android.Protocols.AsyncTask.DataTask;
using RI = ZALRELIN.Device.Android.Protocols.AsyncTask.FileSendTask;
using II = ZALRELIN.Device.Android.Protocols.AsyncTask.FileRetrieveTask;
using MI = ZALRELIN.Device.Android.Protocols.AsyncTask.MediaScanTask;
// JI (WL, called by nothing) is the upload task that adds nothing to the upload: of the two
// readable upload tasks left (FileScanTask, ThumbnailRetriveTask) the hub's packets hold no query
// for FileScanTask's scan, so the hub's version cannot have created one. A reading, as no caller tells.
using JI = ZALRELIN.Device.Android.Protocols.AsyncTask.ThumbnailRetriveTask;
using ZALRELIN.Device.Android.Protocols.Packets;
using System;

namespace A
{
    /// <summary>
    /// An instance keeps only the device and two queues between calls, and each listing call gets
    /// its own SearchState, so one listing's results cannot mix with another's.
    /// </summary>
    class AX : TMP, HX, ZX
    {
        internal AX(FV device)
        {
            this.device = device;
        }

        /// <summary>
        /// The task gets the device, the item and the path, and the caller receives the task itself
        /// as its handle whatever QL returns. The other task methods below follow the same pattern
        /// with a different task type.
        /// </summary>
        public XJN I(string path, KDN item, ZALRELIN.Device.SyncCompletedHandler completed, object userState)
        {
            II request = new II(this.device, item, path, completed, userState);
            bool queued = this.requestQueue.QL(request);
            return request;
        }

        public XJN Z(string path, GDN item, ZALRELIN.Device.SyncCompletedHandler completed, object userState)
        {
            ZI request = new ZI(this.device, path, item, completed, userState);
            bool queued = this.requestQueue.QL(request);
            return request;
        }

        /// <summary>
        /// This is the one task method with no path parameter: it passes null in the path slot and
        /// forwards count unchanged.
        /// </summary>
        public XJN FL(KDN item, int count, ZALRELIN.Device.SyncCompletedHandler completed, object userState)
        {
            RI request = new RI(this.device, item, null, count, completed, userState);
            bool queued = this.requestQueue.QL(request);
            return request;
        }

        public XJN DL(string path, KDN item, ZALRELIN.Device.SyncCompletedHandler completed, object userState)
        {
            MI request = new MI(this.device, item, path, completed, userState);
            this.requestQueue.QL(request);
            return request;
        }

        /// <summary>
        /// The install location is handed to the install task unchanged, along with the usual
        /// device, item, path and callbacks.
        /// </summary>
        public XJN LL(string path, KDN item, ZALRELIN.Device.Android.Protocols.Packets.AppInstallLocation location, ZALRELIN.Device.SyncCompletedHandler completed, object userState)
        {
            AI request = new AI(this.device, item, path, location, completed, userState);
            bool queued = this.requestQueue.QL(request);
            return request;
        }

        public XJN WL(string path, KDN item, ZALRELIN.Device.SyncCompletedHandler completed, object userState)
        {
            JI request = new JI(this.device, item, path, completed, userState);
            this.requestQueue.QL(request);
            return request;
        }

        /// <summary>
        /// Opens a stream on the phone, waiting up to 60000 ms (one minute).
        /// A write (create and truncate) opens as the helper app's create, as its uploads do.
        /// </summary>
        public System.IO.Stream QL(string path, AKN mode, System.IO.FileOptions options)
        {
            // Any mode other than AKN.Write is cast to FileStreamMode by its numeric value.
            return ZALRELIN.Device.Android.Protocols.AsyncTask.SyncStream.Create(this.device.Client, path, mode == AKN.Write ? FileStreamMode.create : (FileStreamMode)mode, options, 60000, null, AJ.I);
        }

        /// <summary>
        /// The tables are checked in order: pictures, then videos, then documents. An extension
        /// listed in both gl and gk, such as the IJ.I(4369) entry, therefore comes out as Picture.
        /// A null or empty path returns None without reading any table.
        /// </summary>
        public ZALRELIN.Device.MediaType FL(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return ZALRELIN.Device.MediaType.None;
            }
            // The text from NKN.QL has its leading dots removed and is upper-cased, so ".x"
            // becomes "X" before GJ.I compares it with each table entry.
            string extension = NKN.QL(path).TrimStart(new char[] { '.' }).ToUpper();
            if (System.Array.Exists<string>(AX.gl, candidate => GJ.I(candidate, extension)))
            {
                return ZALRELIN.Device.MediaType.Picture;
            }
            if (System.Array.Exists<string>(AX.gk, candidate => GJ.I(candidate, extension)))
            {
                return ZALRELIN.Device.MediaType.Video;
            }
            if (System.Array.Exists<string>(AX.gm, candidate => GJ.I(candidate, extension)))
            {
                return ZALRELIN.Device.MediaType.Document;
            }
            return ZALRELIN.Device.MediaType.None;
        }

        public XJN BL(int index, System.Drawing.Size size, string path, GDN item, ZALRELIN.Device.MediaType mediaType, ZALRELIN.Device.SyncCompletedHandler completed, object userState)
        {
            // The task is built with the media type and thumbnail size the caller supplies.
            GI request = new GI(this.device, 0, path, item, mediaType, size, completed, userState);
            this.requestQueue.QL(request);
            return request;
        }

        /// <summary>
        /// The media type comes from the path's extension through FL(path), so a path whose
        /// extension is in none of the tables is sent with MediaType.None.
        /// </summary>
        public XJN BL(GDN item, string path, System.Drawing.Size size, ZALRELIN.Device.SyncCompletedHandler completed, object userState)
        {
            ZALRELIN.Device.MediaType mediaType = this.FL(path);
            return this.BL(0, size, path, item, mediaType, completed, userState);
        }

        public XJN VL(string path, string pattern, ZALRELIN.Device.SyncCompletedHandler completed, VJP progress, object userState)
        {
            // The 50 is passed to SearchFiles unchanged. Each reply goes through OnSearchResponse,
            // which turns the found nodes into path strings. No VB call is made, so the handle is
            // returned at once.
            return FileRequests.SearchFiles(this.device.Client, 50, path, pattern, new ZALRELIN.Device.Android.Protocols.Packets.IQResponseEventHandler(this.OnSearchResponse), progress, completed, userState);
        }

        /// <summary>
        /// The phone-side delete gets VB(60000) first. Only when that returns false on a UsesAdb
        /// device is A.I.DeleteFile tried, and its VB result is returned in place of the first.
        /// </summary>
        public bool OL(string path)
        {
            XJN request;
            bool succeeded = false;
            request = FileRequests.DeleteFile(this.device.Client, path, KZ.I);
            succeeded = request.VB(60000);
            if (!succeeded && this.device.VW.UsesAdb)
            {
                request = A.I.DeleteFile(((RUQ)this.device.VW).DB.PY, path, null, AJ.I);
                return request.VB(60000);
            }
            return succeeded;
        }

        public bool PL(string sourcePath, string targetPath)
        {
            // A rename gets VB(20000), a third of the delete timeout, and has no UsesAdb fallback,
            // so a false from VB is final.
            XJN request = FileRequests.RenameFile(this.device.Client, sourcePath, targetPath, KZ.I);
            return request.VB(20000);
        }

        public XJN SL(string sourcePath, string targetPath, bool copy, ZALRELIN.Device.SyncCompletedHandler completed, object userState)
        {
            // A set IQ packet carrying CopyFileQuery is sent straight through the client: copy
            // true gives FileAction.copy and false gives FileAction.move. The handle from Query is
            // returned without calling VB.
            return this.device.Client.Query(new ZALRELIN.Device.Android.Protocols.Packets.IQPacket(ZALRELIN.Device.Android.Protocols.Packets.IQPacketType.set, new ZALRELIN.Device.Android.Protocols.Packets.CopyFileQuery(copy ? ZALRELIN.Device.Android.Protocols.Packets.FileAction.copy : ZALRELIN.Device.Android.Protocols.Packets.FileAction.move, sourcePath, targetPath)), completed, userState);
        }

        public bool XL(string path)
        {
            // True only when IL builds an AndroidFile, which requires a non-null reply item whose
            // isexists is set.
            return this.IL(path) != null;
        }

        public string NL(string path)
        {
            // The lambda captures md5 and overwrites it only on a response-state reply. A null or
            // empty path, or a request whose handler never sees such a reply, yields string.Empty.
            // The bool from VB is not used to decide the result.
            string md5 = string.Empty;
            if (!string.IsNullOrEmpty(path))
            {
                ZALRELIN.Device.Android.Protocols.Packets.IQResponseEventHandler handler = new ZALRELIN.Device.Android.Protocols.Packets.IQResponseEventHandler(delegate(object sender, ZALRELIN.Device.Android.Protocols.Packets.IQResponseEventArgs e)
                {
                    if (e.State == ZALRELIN.Device.Android.Protocols.Packets.IQResponseType.response)
                    {
                        ZALRELIN.Device.Android.Protocols.Packets.FileMd5Response md5Response = e.GetResponse<ZALRELIN.Device.Android.Protocols.Packets.FileMd5Response>();
                        md5 = md5Response.MD5;
                    }
                });
                XJN request = FileRequests.QueryFileMd5(this.device.Client, path, handler);
                bool completed = request.VB(60000);
            }
            return md5;
        }

        /// <summary>
        /// An AndroidFile comes back only when VB returns true and the FilePropResponse item is
        /// non-null with isexists set. An empty path, a false VB or a missing file all give null.
        /// </summary>
        public ZMP IL(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                DM request = FileRequests.QueryFileProperties(this.device.Client, path, KZ.I);
                if (request.VB())
                {
                    ZALRELIN.Device.Android.Protocols.Packets.FilePropResponse filePropResponse = request.ResponseSyncArgs.GetResponse<ZALRELIN.Device.Android.Protocols.Packets.FilePropResponse>();
                    if (filePropResponse.item != null && filePropResponse.item.isexists)
                    {
                        return new AndroidFile(filePropResponse.item);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A result of -1 means IL found nothing. Otherwise the length is the node length that
        /// AndroidFile stored.
        /// </summary>
        public long JL(string path)
        {
            ZMP file = this.IL(path);
            if (file != null)
            {
                return file.DL;
            }
            return -1L;
        }

        /// <summary>
        /// Same fallback shape as OL, but VB is called with no timeout argument and the retry goes
        /// through A.I.DL.
        /// </summary>
        public bool AL(string path)
        {
            DM request = FileRequests.CreateDirectory(this.device.Client, path, null, null, AJ.I);
            bool succeeded = request.VB();
            if (!succeeded && this.device.VW.UsesAdb)
            {
                YMN remoteRequest = A.I.DL(((RUQ)this.device.VW).DB.PY, path, null, AJ.I);
                return remoteRequest.VB();
            }
            return succeeded;
        }

        public DM AL(string path, ZALRELIN.Device.Android.Protocols.Packets.IQResponseEventHandler responseHandler, ZALRELIN.Device.SyncCompletedHandler completed, object userState)
        {
            // In this overload the caller's handler and callbacks go straight to CreateDirectory.
            // There is no UsesAdb fallback and no VB call, so failures are reported only through
            // those callbacks.
            DM request = FileRequests.CreateDirectory(this.device.Client, path, responseHandler, completed, userState);
            return request;
        }

        public bool TL(int index, string path)
        {
            // The index and the path are forwarded to UpdateFileId, and VB's bool is the result.
            DM request = FileRequests.UpdateFileId(this.device.Client, index, path, KZ.I);
            return request.VB();
        }

        public bool HL(string path)
        {
            // Recursive mode skips the emptiness check, so the delete request is sent straight
            // away.
            return this.HL(path, true);
        }

        /// <summary>
        /// In non-recursive mode the folder is listed first, and the method returns false without
        /// sending the request if ZL returns any entry. ZL can throw DeviceInfoException here.
        /// </summary>
        public bool HL(string path, bool recursive)
        {
            if (!recursive)
            {
                ZMP[] children = this.ZL(path);
                if (children != null && children.Length > 0)
                {
                    return false;
                }
            }
            // This is the same request OL sends, but VB gets no timeout argument, and the UsesAdb
            // retry uses A.I.Z instead of A.I.DeleteFile.
            XJN request = FileRequests.DeleteFile(this.device.Client, path, KZ.I);
            bool succeeded = request.VB();
            if (!succeeded && this.device.VW.UsesAdb)
            {
                request = A.I.Z(((RUQ)this.device.VW).DB.PY, path, null, AJ.I);
                return request.VB();
            }
            return succeeded;
        }

        /// <summary>
        /// Listing replies are collected into files by OnFileListResponse. If the request fails and
        /// the last reply carried error code 6, DeviceInfoException is thrown with the phone's text and code. Any
        /// other failure returns what was collected so far, which may be empty.
        /// </summary>
        public ZMP[] ZL(string path)
        {
            System.Collections.Generic.List<AndroidFile> files = new System.Collections.Generic.List<AndroidFile>();
            AX.SearchState state = new AX.SearchState(path, files);
            // This listing asks for FileSearchOption.file and passes false, where GL and YL pass
            // dir or all with true. The state travels as the request's user state, so
            // OnFileListResponse fills the same files list this method returns.
            DM request = FileRequests.ListDirectory(this.device.Client, 50, path, ZALRELIN.Device.Android.Protocols.Packets.FileSearchOption.file, false, new ZALRELIN.Device.Android.Protocols.Packets.IQResponseEventHandler(this.OnFileListResponse), null, null, state);
            if (!request.VB())
            {
                // Only a final reply with error code 6 throws. A false VB with no reply at all, or
                // with any other code, returns the partial list.
                if (state.LastResponse != null)
                {
                    if (state.LastResponse.ErrorCode == 6)
                    {
                        throw new DeviceInfoException(state.LastResponse.ErrorText, state.LastResponse.ErrorCode);
                    }
                }
            }
            return files.ToArray();
        }

        /// <summary>
        /// Same as ZL except that it asks for FileSearchOption.dir and passes true, with the same
        /// error-6 rule.
        /// </summary>
        public ZMP[] GL(string path)
        {
            System.Collections.Generic.List<AndroidFile> files = new System.Collections.Generic.List<AndroidFile>();
            AX.SearchState state = new AX.SearchState(path, files);
            DM request = FileRequests.ListDirectory(this.device.Client, 50, path, ZALRELIN.Device.Android.Protocols.Packets.FileSearchOption.dir, true, new ZALRELIN.Device.Android.Protocols.Packets.IQResponseEventHandler(this.OnFileListResponse), null, null, state);
            if (!request.VB())
            {
                if (state.LastResponse != null)
                {
                    if (state.LastResponse.ErrorCode == 6)
                    {
                        throw new DeviceInfoException(state.LastResponse.ErrorText, state.LastResponse.ErrorCode);
                    }
                }
            }
            return files.ToArray();
        }

        /// <summary>
        /// Same as ZL except that it asks for FileSearchOption.all and passes true, with the same
        /// error-6 rule.
        /// </summary>
        public ZMP[] YL(string path)
        {
            System.Collections.Generic.List<AndroidFile> files = new System.Collections.Generic.List<AndroidFile>();
            AX.SearchState state = new AX.SearchState(path, files);
            DM request = FileRequests.ListDirectory(this.device.Client, 50, path, ZALRELIN.Device.Android.Protocols.Packets.FileSearchOption.all, true, new ZALRELIN.Device.Android.Protocols.Packets.IQResponseEventHandler(this.OnFileListResponse), null, null, state);
            if (!request.VB())
            {
                if (state.LastResponse != null)
                {
                    if (state.LastResponse.ErrorCode == 6)
                    {
                        throw new DeviceInfoException(state.LastResponse.ErrorText, state.LastResponse.ErrorCode);
                    }
                }
            }
            return files.ToArray();
        }

        private void OnFileListResponse(object sender, ZALRELIN.Device.Android.Protocols.Packets.IQResponseEventArgs e)
        {
            AX.SearchState state = (AX.SearchState)e.UserState;
            // LastResponse is updated on every reply, not just response-state ones, so the listing
            // methods check their error code against whatever arrived last.
            state.LastResponse = e;
            if (e.State == ZALRELIN.Device.Android.Protocols.Packets.IQResponseType.response)
            {
                ZALRELIN.Device.Android.Protocols.Packets.FileResponse fileResponse = e.GetResponse<ZALRELIN.Device.Android.Protocols.Packets.FileResponse>();
                if (fileResponse.items != null)
                {
                    ZALRELIN.Device.Android.Protocols.Packets.FileResponse.FileNode fileNode;
                    ZALRELIN.Device.Android.Protocols.Packets.FileResponse.FileNode[] nodes = fileResponse.items;
                    for (int num = 0; num < nodes.Length; num++)
                    {
                        fileNode = nodes[num];
                        // Each node's path is built by joining the node's name onto BasePath
                        // through NKN.Z.
                        AndroidFile file = new AndroidFile(fileNode, state.BasePath);
                        state.Items.Add(file);
                    }
                }
            }
        }

        private void OnSearchResponse(object sender, ZALRELIN.Device.Android.Protocols.Packets.IQResponseEventArgs e)
        {
            if (e.State == ZALRELIN.Device.Android.Protocols.Packets.IQResponseType.response)
            {
                ZALRELIN.Device.Android.Protocols.Packets.FileSearchResponse fileSearchResponse = e.GetResponse<ZALRELIN.Device.Android.Protocols.Packets.FileSearchResponse>();
                if (fileSearchResponse.items != null)
                {
                    // PageItems is replaced with an ArrayList holding only each node's path. A
                    // reply with no items, or not in response state, leaves PageItems as it was.
                    System.Collections.ArrayList paths = new System.Collections.ArrayList();
                    ZALRELIN.Device.Android.Protocols.Packets.FileSearchResponse.SearchFileNode searchFileNode;
                    ZALRELIN.Device.Android.Protocols.Packets.FileSearchResponse.SearchFileNode[] nodes = fileSearchResponse.items;
                    for (int num = 0; num < nodes.Length; num++)
                    {
                        searchFileNode = nodes[num];
                        paths.Add(searchFileNode.path);
                    }
                    e.PageItems = paths;
                }
            }
        }

        /// <summary>
        /// True only when IL finds an existing entry whose isDirectory flag is set, so a missing
        /// path also gives false.
        /// </summary>
        public bool EL(string path)
        {
            ZMP file = this.IL(path);
            return file != null && file.BL;
        }

        public HMP KL
        {
            get
            {
                // Every AX instance returns the same static PathHelper.
                return AX.pathHelper;
            }
        }
        static AX()
        {
            // The tables are read by FL(path): gk gives Video (24 entries), gl gives Picture (21
            // entries) and gm gives Document (6 entries).
            string[] videoExtensions = new string[]
            {
                IJ.I(4362),
                IJ.I(4369),
                IJ.I(4376),
                IJ.I(4385),
                IJ.I(4392),
                IJ.I(4399),
                IJ.I(4406),
                IJ.I(4413),
                IJ.I(4420),
                IJ.I(4427),
                IJ.I(4434),
                IJ.I(4441),
                IJ.I(4448),
                IJ.I(4455),
                IJ.I(4460),
                IJ.I(4469),
                IJ.I(4476),
                IJ.I(4483),
                IJ.I(4492),
                IJ.I(4499),
                IJ.I(4504),
                IJ.I(4511),
                IJ.I(4516),
                IJ.I(4527)
            };
            AX.gk = videoExtensions;
            string[] pictureExtensions = new string[]
            {
                IJ.I(4534),
                IJ.I(4541),
                IJ.I(4548),
                IJ.I(4555),
                IJ.I(4562),
                IJ.I(4571),
                IJ.I(4578),
                IJ.I(4583),
                IJ.I(4592),
                IJ.I(4599),
                IJ.I(4606),
                IJ.I(4613),
                IJ.I(4620),
                IJ.I(4627),
                IJ.I(4634),
                IJ.I(4641),
                IJ.I(4648),
                IJ.I(4655),
                IJ.I(4369),
                IJ.I(4662),
                IJ.I(4667)
            };
            AX.gl = pictureExtensions;
            string[] documentExtensions = new string[]
            {
                IJ.I(4674),
                IJ.I(4681),
                IJ.I(4690),
                IJ.I(4699),
                IJ.I(4706),
                IJ.I(4713)
            };
            AX.gm = documentExtensions;
            AX.pathHelper = new AX.PathHelper();
        }

        /// <summary>
        /// These tables are public and static, so FL(path) sees any change to them on every AX
        /// instance.
        /// </summary>
        public static string[] gk;

        public static string[] gl;

        public static string[] gm;

        private FV device;

        private static AX.PathHelper pathHelper;

        /// <summary>
        /// Every task method in this class hands its task to this queue through QL.
        /// </summary>
        private readonly TJN requestQueue = new PAN();

        private readonly TJN auxiliaryQueue = new PAN();

        /// <summary>
        /// Created once per listing call. BasePath is the parent for each entry's path, Items is
        /// the caller's own list, and LastResponse holds the most recent reply for the error check.
        /// </summary>
        private class SearchState
        {
            public SearchState(string basePath, System.Collections.Generic.List<AndroidFile> items)
            {
                this.BasePath = basePath;
                this.Items = items;
            }

            public string BasePath;

            public System.Collections.Generic.List<AndroidFile> Items;

            public ZALRELIN.Device.Android.Protocols.Packets.IQResponseEventArgs LastResponse;
        }

        /// <summary>
        /// Joins a base path and a name through NKN.Z, the same call AndroidFile uses to build
        /// listing paths, and reports '/' as its separator character Z.
        /// </summary>
        private class PathHelper : HMP
        {
            public PathHelper()
            {
            }

            public string I(string basePath, string name)
            {
                return NKN.Z(basePath, name);
            }

            public char Z
            {
                get
                {
                    return '/';
                }
            }
        }
    }
}
