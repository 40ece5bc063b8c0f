using System;
using A;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using ZALRELIN.Common;
using ZALRELIN.Serialization;

using AsyncTask = A.YMN;
using TaskStep = A.IAN;
using MBFileRecord = A.BQL;
using IDirectoryInfoSource = A.AUX;
using IDirectoryInfoStorage = A.AUX;
using IStreamSource = A.KDN;
using IFileSystemInfo = A.YUX;
using StreamType = ZALRELIN.Device.IOS.Protocols.DeviceLinkPacketType;

namespace ZALRELIN.Device.IOS.Protocols
{
    /// <summary>
    /// Task that drives one restore session; subclasses can hook messages and per-file decisions
    /// through the protected virtual methods, and callers can hook per-file decisions through the
    /// BeforeRestoreFile event.
    /// </summary>
    public class RestoreTask : AsyncTask
    {
        private const string EmptyParameterString = "___EmptyParameterString___";
        /// <summary>
        /// Serves two purposes: it is one of the manifest names accepted by TryGetManifestFile, and
        /// IsBackupEncrypted reads it from source as a property list.
        /// </summary>
        private const string ManifestDbName = "Manifest.mbdb";
        protected AMDevice device;
        protected IDirectoryInfoSource source;
        protected IDirectoryInfoStorage storage;
        protected string password;
        protected AppleRestoreOptions options;
        protected int totalFiles;
        /// <summary>
        /// Set only when an upload-files result arrives, and true only when that result is success
        /// or ENOSPC and the options contain RestoreShouldReboot.
        /// </summary>
        protected bool wasRebooted;
        /// <summary>
        /// Read by GetFileInfo when the device asks for file records with an empty path; when null,
        /// that request gets an empty dictionary.
        /// </summary>
        internal IList<MBFileRecord> fileRecords;
        protected IDictionary<string, string> manifestFiles;
        /// <summary>
        /// Lookup from a file name (the last path component of a requested file) to its record;
        /// when null, requested files get an empty device path.
        /// </summary>
        internal Dictionary<string, MBFileRecord> fileRecordDict;
        /// <summary>
        /// 1048576 / 2 = 524288 bytes, reused for every receive and every outgoing data or error
        /// packet; byte 0 holds the packet type when it carries stream data, so at most 524287
        /// payload bytes go in one outgoing file packet.
        /// </summary>
        private byte[] recvBuffer = new byte[1048576 / 2]; //512kb

        public RestoreTask(AMDevice device, IDirectoryInfoSource source, IDirectoryInfoStorage storage,
            string password, AppleRestoreOptions options,
            SyncCompletedHandler completed,
            object userState)
            : base("files", completed, userState)
        {
            this.device = device;
            this.source = source;
            this.storage = storage;
            this.password = password;
            this.options = options;

            // Registers the new task with the device under the Backup scheduler key as soon as it
            // is constructed.
            device.AddTask(AMDeviceSchedulerKey.Backup, this);
        }

        /// <summary>
        /// Maps a backup domain to its device-side root folder, used when building a file's full
        /// path for the per-file check; lookups are exact-key, so a domain missing from this table
        /// yields a null root and FilePath.Combine gets null as its first part.
        /// </summary>
        static readonly Dictionary<string, string> s_fileDomainPath = new Dictionary<string, string>
        {
            {"HomeDomain", "/var/mobile"},
            {"SysContainerDomain-", "/var/mobile/Containers"},
            {"SysSharedContainerDomain-", "/var/mobile/Containers/Shared"},
            {"KeyboardDomain", "/var/mobile/Library/Keyboard"},
            {"PreferencesDomain", "/var/mobile/Library/Preferences"},
            {"DatabaseDomain", "/var/mobile/Library/DataAccess"},
            {"CameraRollDomain-", "/var/mobile/Media"},
            {"MediaDomain", "/var/mobile/Media"},
            {"RootDomain", "/var/root"},
            {"SystemPreferencesDomain", "/var/preferences"},
            {"WirelessDomain", "/var/wireless"},
            {"InstallDomain", "/var/installd"},
        };

        /// <summary>
        /// Calls the base first, then seeds manifestFiles with name-to-same-name entries for the
        /// four backup metadata files, which TryGetManifestFile uses to decide which files bypass
        /// the per-file checks.
        /// </summary>
        protected override void OW()
        {
            base.OW();

            manifestFiles = new Dictionary<string, string>();
            manifestFiles.Add(ManifestDbName, ManifestDbName);
            manifestFiles.Add("Manifest.plist", "Manifest.plist");
            manifestFiles.Add("Info.plist", "Info.plist");
            manifestFiles.Add("Status.plist", "Status.plist");
        }

        /// <summary>
        /// The restore proper runs only if NB returns true for the GetDbFilesTask; otherwise the
        /// result stays false and totalFiles is not reported.
        /// </summary>
        protected override bool I(object workUserState)
        {
            bool success = false;
            GetDbFilesTask getdbFileTask = new GetDbFilesTask(device, null, null);
            if (NB(getdbFileTask))
            {
                success = OnWork1();
                JKN.I($"Total Files = {totalFiles}", MKN.Info);
            }
            return success;
        }



        /// <summary>
        /// Opens a BackupService for the device and starts the restore with the current password
        /// and options; the using block disposes the service even when Start or StartRestore fails,
        /// and the result is whatever OnRestore returns.
        /// </summary>
        private bool OnWork2()
        {           
            WB(this.FB, TaskStep.ReceivingFiles);
            bool success = false;
            using (BackupService service = new BackupService(device))
            {
                if (service.Start() && service.StartRestore(password, options))
                {
                    success = OnRestore(service);
                }
            }
            return success;
        }

        /// <summary>
        /// Retries the whole restore while ZL is false and no attempt has succeeded; TW equal to
        /// ErrBadPassword after an attempt clears the password and loops again, so the next pass
        /// asks the user once more.
        /// </summary>
        private bool OnWork1()
        {
            bool success = false;
            while (!this.ZL && !success)
            {
                // Only an encrypted backup with no password prompts the user; a refused prompt or
                // an empty reply ends the task with false instead of attempting the restore.
                if (string.IsNullOrEmpty(password) && IsBackupEncrypted())
                {
                    object res = null;
                    if (!WB("等待输入备份密码", TaskStep.ReceivingFiles, string.Empty, false, out res))
                    {
                        return false;
                    }
                    password = res as string;
                    if (string.IsNullOrEmpty(password))
                    {
                        return false;
                    }
                    success = OnWork2();
                    // A bad password returns to the top of the loop, where the still-encrypted
                    // backup and now-null password trigger a new prompt; any other outcome leaves
                    // the loop with that attempt's result.
                    if (TW == (int)MobileErrorCodeForWindows.ErrBadPassword)
                    {
                        password = null;
                        QB("密码错误, 请重新输入密码", TaskStep.ReceivingFiles, JJN.DL);
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
                // Reached when a password is already set or the backup is not encrypted; a
                // bad-password result here also clears the password, so the next pass goes through
                // the prompt branch.
                success = OnWork2();
                if (TW == (int)MobileErrorCodeForWindows.ErrBadPassword)
                {
                    password = null;
                    QB("密码错误, 请重新输入密码", TaskStep.ReceivingFiles, JJN.DL);
                }
                else
                {
                    break;
                }
            }

            return success;
        }

        /// <summary>
        /// Reads Manifest.mbdb from source as a property list and returns its IsEncrypted flag,
        /// defaulting to false; a missing file or any read or parse exception also gives false.
        /// </summary>
        private bool IsBackupEncrypted()
        {
            if (SCX.Z(source, ManifestDbName))
            {
                try
                {
                    using (Stream stream = SCX.I(source, ManifestDbName, FileOptions.SequentialScan))
                    {
                        NSDictionary dict = NSDictionary.FromStream(stream);
                        return dict.TryGetValue("IsEncrypted", false);
                    }
                }
                catch (Exception ex)
                {
                    JKN.I("IsEncrypted", ex);
                }
            }
            return false;
        }


        /// <summary>
        /// True: Pass, False: Cancel
        /// </summary>
        /// <param name="messageName"></param>
        /// <param name="array"></param>
        /// <returns>True: Pass, False: Cancel </returns>
        protected virtual bool OnBeforeDLMessage(string messageName, NSArray array)
        {
            return true;
        }

        /// <summary>
        /// Hook run after each message is handled; setting hasCompleted to true ends the OnRestore
        /// loop after the pending response is sent.
        /// </summary>
        protected virtual void OnAfterDLMessage(string messageName, NSArray array, ref bool hasCompleted)
        {
        }

        /// <summary>
        /// Message loop: each received packet must be an array whose first element is the message
        /// name; it continues while KB holds, no handler has asked to exit and a packet is
        /// received, and returns the success of the last handler that set it.
        /// </summary>
        private bool OnRestore(BackupService service)
        {
            bool success = false;
            bool shouldExit = false;

            NSPropertyList plist;
            while (this.KB && !shouldExit && service.ReceiveBinaryPacket(out plist))
            {
                NSPropertyList response = null;
                // A non-array packet cannot be dispatched, so the loop ends without sending a
                // response.
                if (plist.ContectType != NSDataType.Array)
                {
                    shouldExit = true; //force to exit

                    continue;
                }

                NSArray array = plist.ContentArray;
                object value;
                // A numeric third element is passed to IW truncated to an int, for example 42.7
                // becomes 42.
                if (array.Count > 2 && (value = array[2]) is double)
                {
                    this.IW((int)(double)value);
                }

                string messageName = array[0].ToString();
                JKN.I(MKN.Info, "Message Name=[{0}]", messageName);
                // A false return from the hook leaves the loop at once, before any handler runs or
                // a response is sent.
                if (!OnBeforeDLMessage(messageName, array))
                {
                    break;
                }
                switch (messageName)
                {
                    case "DLMessageProcessMessage":
                        // Receives and stores every name/hash/data group the device sends, then
                        // acknowledges with a plain status.
                        success = OnDLMessageProcessMessage(service);
                        response = service.GetStatusResponse();
                        break;

                    case "DLMessageGetFreeDiskSpace":
                        // Despite the message name, this handler streams the requested backup
                        // files to the device; see OnDLMessageGetFreeDiskSpace.
                        success = OnDLMessageGetFreeDiskSpace(service, plist, out response);                        
                        break;

                    case "DLMessageGetFileRecordFromDB":
                        // GetFileInfo returns all records only when the requested path reduces to
                        // empty; null is returned only if building the dictionary threw, and then
                        // a plain status is sent instead.
                        string path = plist.ContentArray[1] as string;
                        NSDictionary fileRecords = GetFileInfo(path);
                        if (fileRecords != null)
                        {
                            response = service.GetStatusResponse(fileRecords);
                        }
                        else
                        {
                            response = service.GetStatusResponse();
                        }
                        break;
                    case "DLMessageGetAvailableDiskSpace":
                        // Always reports a fixed 1024 * 1024 * 1024 * 128 = 137438953472 bytes
                        // (128 GiB), regardless of the real disk.
                        long freeSpaceAvailable = 1024L * 1024 * 1024 * 128;
                        response = service.GetStatusResponse(freeSpaceAvailable);
                        break;

                    case "DLMessageCreateDirectory":
                        string dirPath = Convert.ToString(array[1]);
                        // A request for the directory named by the UDID creates storage itself if
                        // SL is false; any other path is reduced to its last component and created
                        // under storage through UL.
                        if (string.Equals(dirPath, device.UDID, StringComparison.OrdinalIgnoreCase))
                        {
                            if (!storage.SL)
                            {
                                storage.ZL();
                            }
                        }
                        else
                        {
                            // For example "UDID/Snapshot" becomes "Snapshot"; a path ending in a
                            // separator becomes empty and no directory is created, though a status
                            // is still returned.
                            dirPath = System.IO.Path.GetFileName(dirPath);
                            if (!string.IsNullOrEmpty(dirPath))
                            {
                                storage.UL(dirPath).ZL();
                            }
                        }
                        response = service.GetStatusResponse("DLMessageCreateDirectory");
                        break;

                    case "DLMessageUploadFiles":
                        NSDictionary dict = null;
                        // The second element is the device's final result; when present it ends
                        // the loop, copies ErrorCode into TW (default -1) and ErrorDescription
                        // into WL, and counts only code 0 as success.
                        if (array.Count > 1)
                        {
                            dict = array[1] as NSDictionary;
                        }
                        if (dict != null)
                        {
                            shouldExit = true;
                            this.TW = dict.TryGetValue("ErrorCode", -1);
                            this.WL = dict.TryGetValue("ErrorDescription", string.Empty);
                            success = TW == 0;
                            // Running out of space on the device is surfaced as a
                            // MobileNotEnoughSpaceException instead of a generic error.
                            if (TW == (int)MobileErrorCodeForMac.ENOSPC)
                            {
                                Error = new MobileNotEnoughSpaceException(WL, TW);
                            }
                            JKN.I($"Restore Error Code = {TW}", MKN.Info);
                            if (!string.IsNullOrEmpty(WL))
                            {
                                JKN.I("Restore Error Text: ", MKN.Info);
                                JKN.I(WL, MKN.Info);
                            }
                            // The reboot flag is set for success and for ENOSPC, and only when
                            // RestoreShouldReboot is among the options.
                            wasRebooted = (success || TW == (int)MobileErrorCodeForMac.ENOSPC) && (this.options & AppleRestoreOptions.RestoreShouldReboot) == AppleRestoreOptions.RestoreShouldReboot;
                            
                        }
                        break;
                    case "DLMessageDisconnect":
                        response = service.GetStatusResponse();
                        break;

                    case "BackupMessageRestoreComplete":
                        // Ends the loop without replying; if IsCompleted is false the restore is
                        // reported as failed even if an earlier handler succeeded.
                        shouldExit = true;
                        if (!IsCompleted)
                        {
                            success = false;
                            //Cancelled or Error Occoured
                        }
                        break;

                    default:
                        response = service.GetStatusResponse();
                        break;
                }
                OnAfterDLMessage(messageName, array, ref shouldExit);

                // No response is sent once KB is false or when a handler produced none, as for
                // upload results and restore completion; a failed send ends the loop.
                if (this.KB && response != null)
                {
                    if (!service.SendBinaryPacket(response))
                    {
                        break;
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Reads groups of two packets, a file name then a hash file name, each followed by the
        /// file data handled in OnRestoreFile; the loop stops when a name packet is empty, when KB
        /// is false or when either name is longer than 4096 bytes.
        /// </summary>
        private bool OnDLMessageProcessMessage(BackupService service)
        {
            bool success = true;
            int remaining;
            int recved;
            int recvCount = 0;
            while (this.KB && (recved = service.ReceivePacket(recvBuffer, 0, recvBuffer.Length, out remaining)) > 0)
            {
                // A name longer than 4096 bytes means the stream is not at a name boundary, so the
                // packet's bytes are dumped to JKN.I, YB(false) is called and processing stops
                // with false.
                if (recved > 4096)
                {
                    JKN.I("Receive Unexcepted Packet:", MKN.Error);
                    JKN.I(SEN.I(BigEndianBitConverter.GetBytes(recved + remaining))
                                          , MKN.Error);
                    JKN.I(SEN.Z(recvBuffer, 0, Math.Min(recved, 108), true)
                                          , MKN.Error);
                    var text = Encoding.UTF8.GetString(recvBuffer, 0, Math.Min(256, recved));
                    JKN.I($"Packet Length={recved}", MKN.Error);
                    if (!string.IsNullOrEmpty(text))
                    {
                        JKN.I(text, MKN.Error);
                    }
                    success = false;
                    this.YB(false);
                    break;
                }
                var fileName = Encoding.UTF8.GetString(recvBuffer, 0, recved);

                recved = service.ReceivePacket(recvBuffer, 0, recvBuffer.Length, out remaining);
                if (recved > 4096)
                {
                    var text = Encoding.UTF8.GetString(recvBuffer, 0, Math.Min(256, recved));
                    JKN.I($"ProcessMessage, Unexcepted file name length={recved}", MKN.Error);
                    if (!string.IsNullOrEmpty(text))
                    {
                        JKN.I(text, MKN.Error);
                    }
                    success = false;
                    this.YB(false);
                    break;
                }
                // An empty hash name ends the loop without reading data; every complete pair is
                // counted, and one failed file makes the whole result false while later files are
                // still processed.
                if (recved > 0)
                {
                    var hashFileName = Encoding.UTF8.GetString(recvBuffer, 0, recved);
                    success &= OnRestoreFile(service, fileName, hashFileName);
                    recvCount++;
                }
                else
                {
                    break;
                }
            }
            JKN.I($"ProcessMessage, File Count={recvCount}", MKN.Info);

            return success;
        }

        /// <summary>
        /// Default accepts every file and leaves the output name unchanged; subclasses can reject a
        /// file or rename its output.
        /// </summary>
        protected virtual bool OnCheckRestoreFile(string fileName, string hashFileName, ref string outFileName)
        {
            return true;
        }

        /// <summary>
        /// Default accepts every file; subclasses can override the decision per domain, path and
        /// record.
        /// </summary>
        protected virtual bool OnCheckIsRestoreFile(string domain, string fileName, string hashFileName, MBFileRecord fileRecord)
        {
            return true;
        }

        /// <summary>
        /// Manifest files always pass with their manifest name; any other file goes through
        /// OnCheckRestoreFile, then BeforeRestoreFile handlers may override Skip and OutFileName,
        /// and Cancel calls YB(false) and rejects the file.
        /// </summary>
        private bool OnAfterBackupFile(string fileName, string hashFileName, out string outFileName)
        {
            outFileName = hashFileName;

            bool success = TryGetManifestFile(fileName, ref hashFileName, ref outFileName);
            if (!success)
            {
                success = OnCheckRestoreFile(fileName, hashFileName, ref outFileName);
                BackupFileEventArgs e = new BackupFileEventArgs(fileName, hashFileName, outFileName);
                e.Skip = !success;

                this.OnBeforeRestoreFile(e);
                success = !e.Skip;
                if (e.Cancel)
                {
                    YB(false);
                    return false;
                }
                outFileName = e.OutFileName;
            }
            return success;
        }

        /// <summary>
        /// Only a hash name that starts with the UDID (case-sensitive) is checked: it is cut to its
        /// last component and looked up in manifestFiles, and hashFileName keeps that shortened
        /// value for the caller.
        /// </summary>
        private bool TryGetManifestFile(string fileName, ref string hashFileName, ref string outFileName)
        {
            bool success = false;
            if (hashFileName.StartsWith(device.UDID))
            {
                hashFileName = Path.GetFileName(hashFileName);
                // For example "UDID/Manifest.plist" finds "Manifest.plist" and returns true, while
                // "UDID/abc" returns false but still leaves outFileName as "abc" through the
                // fallback below.
                success = manifestFiles.TryGetValue(hashFileName, out outFileName);
                if (string.IsNullOrEmpty(outFileName))
                {
                    outFileName = hashFileName;
                }
            }
            return success;
        }

        /// <summary>
        /// Same check as TryGetManifestFile, but the shortened hash name is not passed back, since
        /// hashFileName is taken by value here.
        /// </summary>
        private bool CheckBackupFile(string fileName, string hashFileName, out string outFileName)
        {
            outFileName = hashFileName;
            bool success = TryGetManifestFile(fileName, ref hashFileName, ref outFileName);
            return success;
        }

        /// <summary>
        /// Only manifest files are written into storage; every other file's data is still read off
        /// the connection with a null stream, because the next name packet follows that data.
        /// </summary>
        private bool OnRestoreFile(BackupService service, string fileName, string hashFileName)
        {
            if (JKN.I(MKN.Debug))
            {
                if (!JKN.I(MKN.Info))
                {
                    JKN.I(MKN.Debug, "File[{0}], Hash File[{1}]", hashFileName, fileName);
                }
            }

            bool success = true;
            bool sucess2 = CheckBackupFile(fileName, hashFileName, out string fileInfo);
            if (sucess2)
            {
                if (!string.IsNullOrEmpty(fileInfo))
                {
                    if (JKN.I(MKN.Info))
                    {
                        JKN.I(MKN.Info, "File[{0}], Hash File[{1}]", hashFileName, fileName);
                    }

                    // Tracks whether the stream opened: if opening threw, the file's data is still
                    // unread and must be drained; if the error came after reading started,
                    // draining again would consume the next name packet.
                    bool write = false;
                    try
                    {
                        var streamStorage = storage.DW(fileInfo);
                        using (Stream stream = streamStorage.ZL(FileOptions.SequentialScan))
                        {
                            write = true;
                            success = OnReceiveStreamData(service, stream, fileName);
                        }
                        // LL is set to DateTime.Now only when storage returned an IFileSystemInfo
                        // and the data was received in full.
                        if (success)
                        {
                            var file = streamStorage as IFileSystemInfo;
                            if (file != null)
                            {
                                file.LL = DateTime.Now;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        JKN.I("Restore File OnReceiveStreamData", ex);
                        if (!write)
                        {
                            success = OnReceiveStreamData(service, null, fileName);
                        }
                    }
                    return success;
                }
            }

            success = OnReceiveStreamData(service, null, fileName);

            return success;
        }

        private bool OnReceiveStreamData(BackupService service, Stream stream)
        {
            return OnReceiveStreamData(service, stream, string.Empty);
        }

        /// <summary>
        /// Reads packets whose first byte is a DeviceLinkPacketType until End, a remote error, KB
        /// becoming false or an empty receive; a null stream discards File data, which is how
        /// unwanted files are skipped.
        /// </summary>
        private bool OnReceiveStreamData(BackupService service, Stream stream, string fileName)
        {
            int remaining;
            int recved;
            bool success = true;

            bool hasCompleted = false;

            while (this.KB && !hasCompleted && (recved = service.ReceivePacket(recvBuffer, 0, recvBuffer.Length, out remaining)) > 0)
            {
                byte ch = recvBuffer[0];
                switch (ch)
                {
                    case (byte)StreamType.File:
                        {
                            if (stream != null)
                            {
                                try
                                {
                                    // The type byte is skipped, so a 100-byte packet writes 99
                                    // bytes.
                                    stream.Write(recvBuffer, 1, recved - 1);
                                }
                                catch (Exception e1)
                                {
                                    success = false;
                                    JKN.I("Restore File OnReceiveStreamData Error 1", e1);
                                    // After a write failure the stream is dropped and the rest of
                                    // the data is still read, so the connection stays aligned with
                                    // the next packet.
                                    stream = null;
                                }
                            }

                            // The part of the packet not yet read is pulled in chunks no larger
                            // than the buffer: remaining = 1200000 gives reads of 524288, 524288
                            // and 151424.
                            while (this.KB && remaining > 0 && (recved = service.Socket.FixSizeReceive(recvBuffer, 0, Math.Min(remaining, recvBuffer.Length))) > 0)
                            {
                                if (stream != null)
                                {
                                    try
                                    {
                                        stream.Write(recvBuffer, 0, recved);
                                    }
                                    catch (Exception e2)
                                    {
                                        success = false;
                                        JKN.I("Restore File OnReceiveStreamData Error 1", e2);
                                        stream = null;
                                    }
                                }
                                remaining -= recved;
                            }
                            break;
                        }
                    case (byte)StreamType.End:
                        hasCompleted = true;
                        break;
                    case (byte)StreamType.RemoteError:
                        // An error reported by the device for one file is logged and drained but
                        // does not fail the restore.
                        success = true;
                        JKN.I($"StreamType.Error, {Encoding.UTF8.GetString(recvBuffer, 1, recved - 1)}, File[{fileName}]", MKN.Error);
                        while (this.KB && remaining > 0 && (recved = service.Socket.FixSizeReceive(recvBuffer, 0, Math.Min(remaining, recvBuffer.Length))) > 0)
                        {
                            remaining -= recved;
                        }
                        hasCompleted = true;
                        break;
                    default:
                        // An unknown type byte leaves the stream position unknown, so the packet
                        // is dumped, YB(false) is called and the result is false.
                        success = false;
                        JKN.I($"Exception, Packet Type = {ch:X2}, Packet Length = {recved}, {Encoding.UTF8.GetString(recvBuffer, 1, recved - 1)}, File[{fileName}]", MKN.Error);
                        JKN.I("Receive Unexcepted Packet:", MKN.Error);
                        JKN.I(SEN.I(BigEndianBitConverter.GetBytes(recved + remaining)), MKN.Error);
                        JKN.I(SEN.Z(recvBuffer, 0, Math.Min(recved, 108), true), MKN.Error);
                        success = false;
                        YB(false);
                        break;
                }
            }
            // A fully received file that ended up in a FileStream gets its creation time set to
            // now.
            if (success && stream is FileStream fs)
            {
                FileStreamHelper.SetCreationTime(fs, DateTime.Now); 
            }

            return success;
        }

        /// <summary>
        /// Strips the UDID plus one separator and keeps the last component; only an empty result
        /// lists every record, keyed by item.I, and any other path returns an empty dictionary.
        /// </summary>
        private NSDictionary GetFileInfo(string path)
        {
            try
            {
                if (!string.IsNullOrEmpty(path))
                {
                    if (path.StartsWith(device.UDID, StringComparison.OrdinalIgnoreCase))
                    {
                        // For example "UDID/" loses UDID.Length + 1 characters and becomes empty;
                        // Math.Min keeps Remove within range when the path is exactly the UDID.
                        path = System.IO.Path.GetFileName(path.Remove(0, Math.Min(device.UDID.Length + 1, path.Length)));
                    }
                }
                NSDictionary info = new NSDictionary();
                if (string.IsNullOrEmpty(path) && fileRecords != null)
                {
                    foreach (var item in fileRecords)
                    {
                        if (JKN.I(MKN.Debug))
                        {
                            JKN.I(MKN.Debug, "Domain=[{0}], Path=[{1}]", item.kg, item.DL);
                        }
                        info.Add(item.I, GetFileDicInfo(item));
                    }
                }

                return info;
            }
            catch (Exception ex)
            {
                JKN.I("GetFileInfo Error", ex);
            }
            return null;
        }

        /// <summary>
        /// Describes one record as LastModified, Filesize and a SourceType string derived from ki
        /// as an MbdbFileType; any type other than file, folder or symlink is reported as unknown.
        /// </summary>
        protected NSDictionary GetFileDicInfo(MBFileRecord fileItem)
        {
            NSDictionary item = new NSDictionary();
            item.Add("LastModified", fileItem.kn);
            item.Add("Filesize", fileItem.kq);
            string type;
            if ((MbdbFileType)fileItem.ki == MbdbFileType.File)
            {
                type = "kAFC_FILE_TYPE_FILE";
            }
            else if ((MbdbFileType)fileItem.ki == MbdbFileType.Folder)
            {
                type = "kAFC_FILE_TYPE_DIRECTORY";
            }
            else if ((MbdbFileType)fileItem.ki == MbdbFileType.Symlink)
            {
                type = "kAFC_FILE_TYPE_LNK";
            }
            else
            {
                type = "kAFC_FILE_TYPE_UNKNOWN";
            }
            item.Add("SourceType", type);
            return item;
        }

        /// <summary>
        /// For each path the device asks for: work out the device path from the record and domain,
        /// echo the path back as a name packet, then either stream the file from source or send an
        /// error packet; a zero is sent after the batch and a status becomes the response.
        /// </summary>
        private bool OnDLMessageGetFreeDiskSpace(BackupService service, NSPropertyList plist, out NSPropertyList response)
        {
            bool success = false;
            List<string> errorPathes = new List<string>();
            ICollection<string> remotedFilePathes = GetRemotedFilePathes(plist);
            int processed = 0;
            foreach (string remotedFile in remotedFilePathes)
            {
                if (!this.KB)
                {
                    break;
                }
                if (JKN.I(MKN.Info))
                {
                    JKN.I(MKN.Info, "OnDLMessageGetFreeDiskSpace, Remoted File = [{0}]", remotedFile);
                }

                string fileName = System.IO.Path.GetFileName(remotedFile);
                string filePath = string.Empty;
                if (this.fileRecordDict != null)
                {
                    if (fileRecordDict.TryGetValue(fileName, out var fileRecord))
                    {
                        // Joins the domain's device root with the record's relative path, and this
                        // full path is what OnCheckRestoreFile and the event receive.
                        s_fileDomainPath.TryGetValue(fileRecord.kg, out var domainPath);
                        filePath = FilePath.Combine(domainPath, fileRecord.DL);
                    }
                }

                bool success2 = true;
                string outFile = fileName;
                // If the name echo fails to send, nothing else is sent for that file and the loop
                // moves to the next path.
                if (service.SendPacket(Encoding.UTF8.GetBytes(remotedFile)))
                {
                    if (OnAfterBackupFile(filePath, remotedFile, out outFile))
                    {
                        if (string.IsNullOrEmpty(outFile))
                        {
                            outFile = fileName;
                        }

                        JKN.I(MKN.Debug, "Restore File[{0}]", outFile);
                        // Names that still carry the UDID prefix are reduced to the last
                        // component, because source is opened relative to the backup folder.
                        if (outFile.StartsWith(device.UDID, StringComparison.OrdinalIgnoreCase))
                        {
                            outFile = System.IO.Path.GetFileName(outFile);
                        }
                        // totalFiles counts only files sent completely, while processed counts
                        // every file that passed the check.
                        success2 = OnSendFile(service, source.DW(outFile));             //write backup restore file
                        processed++;
                        if (success2)
                        {
                            totalFiles++;
                        }
                    }
                    else
                    {
                        success2 = OnSendNotFoundStatus(service, string.Empty, outFile);
                    }
                }
            }

            // Sent after the loop even when it stopped early because KB became false.
            service.Send(0);

            success = errorPathes.Count == 0;
            if (success)
            {
                response = service.GetStatusResponse();
            }
            else
            {
                response = service.GetErrorPacket(errorPathes, (int)MobileErrorCodeForMac.ENOENT, string.Empty);
            }
            return success;
        }

        /// <summary>
        /// Builds an Error-type packet in recvBuffer: byte 0 is the type and the UTF-8 message
        /// starts at byte 1, so the sent length is the encoded byte count plus one; this overwrites
        /// whatever the buffer held.
        /// </summary>
        private bool OnSendNotFoundStatus(BackupService service, string message, string fileName)
        {
            if (string.IsNullOrEmpty(message))
            {
                message = "File Not Found:" + fileName;
            }
            JKN.I(message);

            recvBuffer[0] = (byte)StreamType.Error;
            int count = Encoding.UTF8.GetBytes(message, 0, message.Length, recvBuffer, 1);
            return service.SendPacket(recvBuffer, 0, count + 1);
        }

        /// <summary>
        /// Streams the file in packets of the File type byte plus up to 524287 data bytes, then
        /// sends a single End or Error byte; a missing source or a read exception sends a not-found
        /// error packet instead.
        /// </summary>
        private bool OnSendFile(BackupService service, IStreamSource streamSource)
        {
            bool success = false;
            if (streamSource.SL)
            {
                try
                {
                    using (Stream stream = streamSource.HL(FileOptions.SequentialScan))
                    {
                        long sendCount = 0;
                        recvBuffer[0] = (byte)StreamType.File;
                        int send;
                        // For a 1000000-byte file this sends packets carrying 524287 and 475713
                        // bytes; the loop stops early if ZL becomes true or a send fails.
                        while (!this.ZL && (send = stream.Read(recvBuffer, 1, recvBuffer.Length - 1)) > 0)
                        {
                            bool sendSuccess = service.SendPacket(recvBuffer, 0, send + 1);
                            if (sendSuccess)
                            {
                                sendCount += send;
                            }
                            else
                            {
                                break;
                            }
                        }
                        // Success requires every byte to have been sent, so a partial send ends
                        // with an Error trailer rather than End.
                        success = sendCount == stream.Length;
                    }
                    // No trailer is sent once ZL is true, leaving the transfer unterminated.
                    if (!this.ZL)
                    {
                        byte type = success ? (byte)StreamType.End : (byte)StreamType.Error;
                        success &= service.SendPacket(new[] { type });
                    }
                }
                catch (Exception ex)
                {
                    JKN.I("Read File Failed:", ex);
                    bool n = OnSendNotFoundStatus(service, string.Empty, streamSource.XL);
                    success = false;
                }
            }
            else
            {
                bool n = OnSendNotFoundStatus(service, string.Empty, streamSource.XL);
                success = false;
            }
            return success;
        }

        /// <summary>
        /// The second element of the message should be an array of paths; anything else yields an
        /// empty list, so no files are sent and only the closing zero goes out.
        /// </summary>
        private ICollection<string> GetRemotedFilePathes(NSPropertyList plist)
        {
            List<string> pathes = new List<string>();
            NSArray array = plist.ContentArray[1] as NSArray;
            if (!(array is null))
            {
                foreach (object value in array)
                {
                    pathes.Add(Convert.ToString(value));
                }
            }
            return pathes;
        }

        /// <summary>
        /// Raises BeforeRestoreFile; handlers can change Skip, OutFileName and Cancel on the shared
        /// arguments, which OnAfterBackupFile reads back after the call.
        /// </summary>
        protected virtual void OnBeforeRestoreFile(BackupFileEventArgs e)
        {
            BackupFileEventHandler handler = BeforeRestoreFile;
            handler?.Invoke(this, e);
        }

        protected virtual void OnAfterRestoreFile(BackupFileEventArgs e)
        {
            BackupFileEventHandler handler = AfterRestoreFile;
            handler?.Invoke(this, e);
        }

        /// <summary>
        /// Meaningful only after the device has sent its upload-files result.
        /// </summary>
        public bool WasRebooted
        {
            get { return wasRebooted; }
        }

        public event BackupFileEventHandler BeforeRestoreFile;
        public event BackupFileEventHandler AfterRestoreFile;
    }
}
