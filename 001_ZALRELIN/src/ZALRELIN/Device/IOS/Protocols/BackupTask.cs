/*
 * Runs a device backup as an asynchronous task. After a preliminary EraseTask passes base.NB, it
 * opens a BackupService, starts a backup with the configured options and prepares local manifest
 * files. It then enters a loop driven by the device: each binary plist message is an array whose
 * first element names a DLMessage. The loop maps that name to a handler that receives files into
 * storage, sends files from source, reports directory contents from manifest records, or ends the
 * session, and it usually sends a status reply. All packet work goes through the single
 * receiveData buffer and runs sequentially on the task. BeforeBackupFile subscribers and the
 * OnCheckBackupFile override can skip, rename or cancel each incoming file.
 */
using ZALRELIN.Serialization;
using ZALRELIN.Device.IOS.Interop;
using System;
using A;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using System.IO;
using ZALRELIN.Common;

using AsyncTask = A.YMN;
using TaskStep = A.IAN;
using MBFileRecord = A.BQL;
using IDirectoryInfoSource = A.AUX;
using IDirectoryStorage = A.AUX;
using IFileStreamSource = A.GUX;
using IFileSystemInfo = A.YUX;
using IStreamSource = A.KDN;
using IStreamStorage = A.GUX;

namespace ZALRELIN.Device.IOS.Protocols
{
    /// <summary>
    /// 备份到计算机
    /// </summary>
    public class BackupTask : AsyncTask
    {
        private const string SnapshotFileName = "___EmptyParameterString___";
        /// <summary>
        /// Manifest name. It is written locally from CreateInfoPlist and, when it arrives under the
        /// device UDID prefix, it keeps the same name through m_outFileNameMap.
        /// </summary>
        private const string MbdbFileName = "Manifest.mbdb";

        #region 变量

        protected AMDevice device;
        protected IDirectoryInfoSource source;
        protected IDirectoryStorage storage;
        /// <summary>
        /// 512 KB (524288 bytes) buffer shared by OnClearDirectory, ReceiveFileData, SendFileData
        /// and _SendSnapshotFileError. When sending, byte 0 holds the packet type and the payload
        /// starts at byte 1.
        /// </summary>
        private readonly byte[] receiveData = new byte[1024 * 512];
        private BackupService m_backupService;
        private bool m_fullBackup;
        private int m_fileCount;
        private AppleBackupOptions m_backupOptions;
        /// <summary>
        /// Maps a bare file name, once the device UDID prefix is removed, to its storage name. Only
        /// these four identity entries let ConvertToOutfileName succeed. BackupUserDataToDirectory
        /// rebuilds it on each run.
        /// </summary>
        private IDictionary<string, string> m_outFileNameMap;
        /// <summary>
        /// 备份数据库中的文件记录
        /// </summary>
        internal ICollection<MBFileRecord> fileRecords;
        protected List<string> backupedFiles;
        /// <summary>
        /// Set once the device uploads a file named BackupMbdb. It is one of the conditions under
        /// which ErrorCode 205 still counts as success.
        /// </summary>
        private bool m_deviceHasFileRecords;
        /// <summary>
        /// Static, so all instances share it. It is built lazily on the first message that reaches
        /// the lookup.
        /// </summary>
        private static Dictionary<string, int> m_messageIdMap;

        /// <summary>
        /// 备份前事件
        /// </summary>
        public event BackupFileEventHandler BeforeBackupFile;
        /// <summary>
        /// 备份后事件
        /// </summary>
        public event BackupFileEventHandler AfterBackupFile;

        #endregion

        #region 构造方法

        /// <summary>
        /// Registers the task with the device under the Backup key at construction time. Work only
        /// begins later, in I.
        /// </summary>
        public BackupTask(AMDevice device, IDirectoryInfoSource source, IDirectoryStorage storage, AppleBackupOptions options, SyncCompletedHandler completed, object userState)
            : base("Backup", completed, userState)
        {
            this.device = device;
            this.source = source;
            this.storage = storage;
            m_backupOptions = options;
            backupedFiles = new List<string>();
            device.AddTask(AMDeviceSchedulerKey.Backup, this);
        }

        #endregion

        #region 父类重写

        /// <summary>
        /// 取消当前任务的执行
        /// </summary>
        public override void DL()
        {
            base.DL();

            // Reading the field once into a local makes the null check and Stop act on the same
            // instance.
            BackupService service = m_backupService;
            if (service != null)
                service.Stop();
        }

        #endregion

        #region 参考函数BackupUserDataToDirectory

        private void BackupUserDataToDirectory()
        {
            // Does nothing unless base.KB holds. It runs after StartBackup succeeds and before the
            // message loop, so the name map exists before any file arrives.
            if (!base.KB) return;
            m_outFileNameMap = new Dictionary<string, string>();
            m_outFileNameMap.Add(MbdbFileName, MbdbFileName);
            m_outFileNameMap.Add(SnapshotFileName, SnapshotFileName);
            m_outFileNameMap.Add(iTunesRestore.StatusPlist, iTunesRestore.StatusPlist);
            m_outFileNameMap.Add(iTunesRestore.BackupMbdb, iTunesRestore.BackupMbdb);
            // A full backup is chosen when the ForceFullBackup flag is set or SCX.Z returns false
            // for BackupMbdb in source. Example: options without the flag and SCX.Z returning true
            // give an incremental run, which takes the else branch.
            m_fullBackup = (m_backupOptions & AppleBackupOptions.ForceFullBackup) == AppleBackupOptions.ForceFullBackup
                || !SCX.Z(source, iTunesRestore.BackupMbdb);
            if (m_fullBackup)
            {
                // In the full branch, each of the four local names is passed to TCX.Z on source,
                // and nothing is written to storage here.
                TCX.Z(source, MbdbFileName);
                TCX.Z(source, SnapshotFileName);
                TCX.Z(source, iTunesRestore.StatusPlist);
                TCX.Z(source, iTunesRestore.BackupPlist);
            }
            else
            {
                String fileName = MbdbFileName;
                // The incremental branch writes three files into storage before the device sends
                // anything: the binary info plist, a status plist, and the manifest plist obtained
                // from BackupService.
                using (Stream fs = storage.DW(fileName).ZL(FileOptions.RandomAccess))
                {
                    NSPropertyList plist = CreateInfoPlist();
                    // Encodes as UTF-8 without a byte-order mark.
                    plist.Save(fs, NSPropertyListFormat.Binary, new UTF8Encoding(false), true, false);
                }

                fileName = SnapshotFileName;
                using (Stream fs = storage.DW(fileName).ZL(FileOptions.RandomAccess))
                {
                    NSPropertyList plist;
                    if (m_fullBackup)
                    {
                        plist = CreateStatusSuccessPlist();
                    }
                    else
                    {
                        plist = CreateStatusFailurePlist();
                    }
                    PListHelper.SavePlistFile(plist, fs);
                }

                fileName = iTunesRestore.StatusPlist;
                using (Stream fs = storage.DW(fileName).ZL(FileOptions.RandomAccess))
                {
                    NSPropertyList plist = BackupService.GetManifestPlist(device);
                    PListHelper.SavePlistFile(plist, fs);
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns true only if base.NB accepts the EraseTask, the service starts, StartBackup
        /// succeeds and HandleMessageLoop returns true. The using block disposes the service after
        /// the loop, while m_backupService still refers to it for DL.
        /// </summary>
        protected override bool I(object workUserState)
        {
            bool result = false;

            {
                EraseTask task = new EraseTask(device, null, null);
                if (base.NB(task))
                {
                    // Passes base.FB with TaskStep.Download to base.WB after the erase step passes
                    // and before the service is created.
                    base.WB(base.FB, TaskStep.Download);
                    using (BackupService service = new BackupService(device))
                    {
                        m_backupService = service;
                        if (service.Start())
                        {
                            if (service.StartBackup(m_backupOptions))
                            {
                                BackupUserDataToDirectory();
                                result = HandleMessageLoop(service);
                            }
                        }
                    }

                    // Reached even when the service failed to start; m_fileCount is then 0.
                    JKN.I(string.Format("中断重传次数{0}", m_fileCount), MKN.Debug);
                    if (result)
                    {
                        string fileName = MbdbFileName;
                        // After a successful run, the info plist is written only when SCX.Z
                        // returns false for the manifest name in storage, so an existing file is
                        // not overwritten.
                        if (!SCX.Z(storage, fileName))
                        {
                            using (Stream fs = storage.DW(fileName).ZL(FileOptions.RandomAccess))
                            {
                                NSPropertyList plist = CreateInfoPlist();
                                plist.Save(fs, NSPropertyListFormat.Binary, new UTF8Encoding(false), true, false);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Keeps reading while base.KB holds and ReceiveBinaryPacket succeeds. It returns the value
        /// last assigned to result, which only ClearDirectory, UploadFiles, PurgeDiskSpace and
        /// Disconnect change. The loop also ends when a reply fails to send.
        /// </summary>
        private bool HandleMessageLoop(BackupService service)
        {
            bool result = false;
            NSPropertyList plist;

            while (base.KB && service.ReceiveBinaryPacket(out plist))
            {
                NSPropertyList response = null;
                NSDataType type = plist.ContectType;

                // A message that is not an array calls base.YB(false) and gets no reply. The loop
                // still continues for as long as base.KB holds.
                if (type != NSDataType.Array)
                {
                    base.YB(false);
                    continue;
                }

                NSArray array = plist.ContentArray;
                // An optional third element is progress. A double is truncated toward zero before
                // base.IW, so 42.7 becomes 42.
                if (array.Count > 2)
                {
                    Object progressValue = array[2];
                    if (progressValue is double)
                        base.IW((int)(double)progressValue);
                }

                String name = array[0].ToString();

                JKN.I(MKN.Debug, "BackUP is received messag. message:{0}", name);

                if (m_messageIdMap == null)
                {
                    // Several names share id 6, and they are all answered with a bare status reply
                    // and no local action.
                    Dictionary<string, int> map = new Dictionary<string, int>(12);
                    map.Add("DLMessageClearDirectory", 0);
                    map.Add("DLMessageUploadFiles", 1);
                    map.Add("DLMessageContentsOfDirectory", 2);
                    map.Add("DLMessageMoveDirectory", 3);
                    map.Add("DLMessageMoveFiles", 4);

                    map.Add("DLMessagePurgeDiskSpace", 5);
                    map.Add("DLMessageCopyItem", 6);
                    map.Add("DLMessageCreateDirectory", 6);
                    map.Add("DLMessageRemoveDirectory", 6);
                    map.Add("DLMessageRemoveFile", 6);
                    map.Add("DLMessageRemoveItems", 6);

                    map.Add("DLMessageDisconnect", 7);
                    m_messageIdMap = map;
                }

                int i;
                // Names missing from the map still get a bare status reply, so the device is never
                // left waiting.
                if (name != null && m_messageIdMap.TryGetValue(name, out i))
                {
                    switch (i)
                    {
                        case 0: // DLMessageClearDirectory 
                            result = OnClearDirectory(service);
                            response = service.GetStatusResponse();
                            break;
                        case 1: // DLMessageUploadFiles 
                            result = OnUploadFiles(service, plist, out response);
                            break;
                        case 2: // DLMessageContentsOfDirectory
                            // Replies with the records dictionary, or with a bare status when
                            // GetFileRecordsInfo returns null, which happens on a load failure or
                            // when there are no records.
                            NSDictionary dictionary = GetFileRecordsInfo();
                            if (dictionary != null)
                            {
                                response = service.GetStatusResponse(dictionary);
                            }
                            else
                            {
                                response = service.GetStatusResponse();
                            }
                            break;
                        case 3: // DLMessageMoveDirectory  
                            long oldBackupVersion = 137438953472L;
                            // The reply carries this fixed 64-bit value unchanged.
                            response = service.GetStatusResponse(oldBackupVersion);
                            break;
                        case 4: // DLMessageMoveFiles 
                            // The second element is the target. If it equals the device UDID,
                            // ignoring case, storage.ZL() is called only when storage.SL is false.
                            // Otherwise its last path segment names a child through storage.UL;
                            // for example "abc/def" gives "def", and "abc/" gives an empty name,
                            // which is skipped.
                            string targetname = Convert.ToString(array[1]);
                            if (string.Equals(targetname, device.UDID, StringComparison.OrdinalIgnoreCase))
                            {
                                if (!storage.SL)
                                    storage.ZL();
                            }
                            else
                            {
                                targetname = Path.GetFileName(targetname);
                                if (!string.IsNullOrEmpty(targetname))
                                {
                                    storage.UL(targetname).ZL();
                                }
                            }
                            response = service.GetStatusResponse("___EmptyParameterString___");
                            break;
                        case 5: // DLMessagePurgeDiskSpace 
                            // The second element is read as a dictionary. Missing keys default to
                            // -1 for ErrorCode and to empty strings for the texts. No reply is
                            // sent for this message whether or not the dictionary is present.
                            NSDictionary dict = null;
                            if (array.Count > 1)
                                dict = array[1] as NSDictionary;
                            if (dict != null)
                            {
                                base.TW = dict.TryGetValue<int>("ErrorCode", -1);
                                this.WL = dict.TryGetValue<string>("ErrorDescription", string.Empty);
                                string reason = dict.TryGetValue<string>("Reason", string.Empty);

                                // Success requires ErrorCode 0 and base.ZL false. ErrorCode 205
                                // overrides that: it succeeds only when more than three files were
                                // handled, the device uploaded BackupMbdb, and SCX.Z is true for
                                // it in storage. For example, m_fileCount 4 with the manifest
                                // received leaves the outcome to SCX.Z.
                                result = base.TW == 0 && !base.ZL;
                                if (base.TW == 205)
                                {
                                    result = m_fileCount > 3 && m_deviceHasFileRecords
                                        && SCX.Z(storage, iTunesRestore.BackupMbdb);
                                }

                                JKN.I(string.Format("备份产生错误 {0}", base.TW), MKN.Debug);
                                if (!string.IsNullOrEmpty(this.WL))
                                {
                                    JKN.I("备份错误信息", MKN.Debug);
                                    JKN.I(this.WL, MKN.Debug);
                                }
                                if (!string.IsNullOrEmpty(reason))
                                {
                                    JKN.I("备份错误原因", MKN.Debug);
                                    JKN.I(reason, MKN.Debug);
                                }

                                base.YB(result);
                            }
                            break;
                        case 6: // DLMessageCopyItem, DLMessageCreateDirectory, DLMessageRemoveDirectory, DLMessageRemoveFile 等操作
                            response = service.GetStatusResponse();
                            break;
                        case 7: // DLMessageDisconnect 
                            // Once the task is already completed, Disconnect leaves result as it
                            // was. Otherwise it fails the task. No reply is sent.
                            if (!base.IsCompleted)
                            {
                                result = false;
                                base.YB(result);
                            }
                            break;
                    }
                }
                else
                {
                    // 未处理的收到的消息
                    response = service.GetStatusResponse();
                }

                // A reply goes out only while base.KB still holds. A failed send ends the loop
                // with the current result.
                if (base.KB && response != null)
                {
                    if (!service.SendBinaryPacket(response))
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Reads pairs of raw packets, first the domain and then the file name, each decoded as
        /// UTF-8. Each pair goes to OnCheckDirectory, which also consumes that file's data packets.
        /// The loop ends on a non-positive length for either packet, or on any length over 4096,
        /// which also fails the task. Because result is the AND of all files, one failed file makes
        /// it false while the loop keeps going.
        /// </summary>
        private bool OnClearDirectory(BackupService service)
        {
            bool result = true;

            int bytesReceived;
            int length;
            int fileCount = 0;
            while (base.KB && (length = service.ReceivePacket(receiveData, 0, receiveData.Length, out bytesReceived)) > 0)
            {
                // A name longer than 4096 bytes is treated as a corrupt stream. The length and the
                // first bytes are passed to JKN.I before giving up.
                if (length > 4096)
                {
                    JKN.I("收到数据错误", MKN.Error);
                    JKN.I(SEN.I(BigEndianBitConverter.GetBytes(length + bytesReceived)), MKN.Error);
                    JKN.I(SEN.Z(receiveData, 0, Math.Min(length, 0x6C), true), MKN.Error);
                    String error = Encoding.UTF8.GetString(receiveData, 0, Math.Min(256, length));
                    JKN.I(string.Format("错误数据长度：{0}", length), MKN.Error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        JKN.I(error, MKN.Error);
                    }
                    result = false;
                    base.YB(false);
                    break;
                }
                String key1 = Encoding.UTF8.GetString(receiveData, 0, length);

                // Reads the second packet of the pair into the same buffer, which is safe because
                // key1 has already been decoded.
                length = service.ReceivePacket(receiveData, 0, receiveData.Length, out bytesReceived);
                if (length > 4096)
                {
                    String error = Encoding.UTF8.GetString(receiveData, 0, Math.Min(256, length));
                    JKN.I(string.Format("错误数据长度：{0}", length), MKN.Error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        JKN.I(error, MKN.Error);
                    }
                    result = false;
                    base.YB(false);
                    break;
                }
                if (length > 0)
                {
                    String key2 = Encoding.UTF8.GetString(receiveData, 0, length);
                    result &= OnCheckDirectory(service, key1, key2);

                    fileCount++;
                }
                else
                {
                    break;
                }
            }
            // Counts every pair handled, including skipped files, and is added to the total only
            // once the loop ends.
            m_fileCount += fileCount;
            JKN.I(string.Format("备份已传输的文件个数 {0}", fileCount), MKN.Debug);

            return result;
        }

        /// <summary>
        /// Virtual hook that returns true by default. An override can return false to skip the file
        /// or set outFileName to rename it. It receives the domain as its first argument.
        /// </summary>
        protected virtual bool OnCheckBackupFile(string fileName, string hashFileName, ref string outFileName)
        {
            return true;
        }

        /// <summary>
        /// Only names starting with the device UDID qualify. They are cut to the last path segment,
        /// which is also written back through the ref parameter, and looked up in m_outFileNameMap.
        /// On a miss, TryGetValue leaves outFileName null and the method returns false. Example:
        /// "&lt;UDID&gt;/Manifest.mbdb" becomes "Manifest.mbdb", a hit that keeps that name.
        /// </summary>
        private bool ConvertToOutfileName(string domain, ref string fileName, ref string outFileName)
        {
            bool result = false;
            if (fileName.StartsWith(device.UDID))
            {
                fileName = Path.GetFileName(fileName);
                outFileName = fileName;
                result = m_outFileNameMap.TryGetValue(fileName, out outFileName);
            }
            return result;
        }

        /// <summary>
        /// Mapped names bypass the hook and the event. For other names, the hook's answer sets the
        /// initial Skip, and subscribers may flip Skip, change OutFileName or set Cancel. Cancel
        /// fails the task and returns false before the subscriber's name is taken.
        /// </summary>
        private bool OnCheckFile(string domain, string fileName, out string outFileName)
        {
            outFileName = fileName;

            bool flag = ConvertToOutfileName(domain, ref fileName, ref outFileName);
            if (!flag)
            {
                flag = OnCheckBackupFile(domain, fileName, ref outFileName);

                BackupFileEventArgs e = new BackupFileEventArgs(domain, fileName, outFileName);
                e.Skip = !flag;

                OnBeforeBackupFile(e);

                flag = !e.Skip;
                if (e.Cancel)
                {
                    base.YB(false);
                    return false;
                }
                outFileName = e.OutFileName;
            }

            return flag;
        }

        /// <summary>
        /// A file is written only when OnCheckFile approves it. An empty output name falls back to
        /// the last segment of the path. A skipped file is still read with a null stream, so its
        /// data packets are drained and the next name pair lines up.
        /// </summary>
        private bool OnCheckDirectory(BackupService service, String domain, String fileName)
        {
            if (JKN.I(MKN.Debug))
            {
                if (!JKN.I(MKN.Debug))
                {
                    JKN.I(MKN.Debug, "BackUP is received filename.filename:{0}\r\n    domain:{1}", fileName, domain);
                }
            }

            String realname;
            bool result = true;

            bool copy = OnCheckFile(domain, fileName, out realname);
            if (string.IsNullOrEmpty(realname))
            {
                realname = Path.GetFileName(fileName);
            }
            // 正确的文件名 
            if (copy && !string.IsNullOrEmpty(realname))
            {
                if (JKN.I(MKN.Debug))
                {
                    JKN.I(MKN.Debug, "BackUP is received filename.filename:{0}\r\n    domain:{1}", fileName, domain);
                }

                bool flag = false;
                try
                {
                    // A received BackupMbdb clears the cached records, so GetFileRecordsInfo loads
                    // them again. It also sets the flag used by the ErrorCode 205 check.
                    if (string.Equals(realname, iTunesRestore.BackupMbdb, StringComparison.OrdinalIgnoreCase))
                    {
                        fileRecords = null;
                        m_deviceHasFileRecords = true;
                    }
                    IStreamStorage fileStorage = storage.DW(realname);
                    using (Stream fs = fileStorage.ZL(FileOptions.SequentialScan))
                    {
                        // flag records that the stream was opened. The catch drains the file's
                        // data only when the failure came before that point, because
                        // ReceiveFileData had not yet run.
                        flag = true;
                        result = ReceiveFileData(service, fs, domain);
                    }
                    if (result)
                    {
                        // On success, LL is set to the current time when the storage entry
                        // implements IFileSystemInfo, and the output name is recorded in
                        // backupedFiles.
                        IFileSystemInfo info = fileStorage as IFileSystemInfo;
                        if (info != null)
                            info.LL = DateTime.Now;
                        backupedFiles.Add(realname);
                    }
                    else
                    {
                        JKN.I(MKN.Error | MKN.Debug, "存储文件 {0} 失败", domain);
                        try
                        {
                            // On failure, IL is called on the entry. An exception from IL is
                            // passed to JKN.I and swallowed so the transfer can continue.
                            fileStorage.IL();
                        }
                        catch (Exception deleteEx)
                        {
                            JKN.I("删除文件 MobileBackup\\Manifest 失败", deleteEx);
                        }
                    }
                }
                catch (Exception ex)
                {
                    JKN.I("处理文件失败 MobileBackup\\Manifest", ex);
                    if (!flag)
                    {
                        result = ReceiveFileData(service, null, domain);
                    }
                }
                return result;
            }
            result = ReceiveFileData(service, null, domain);
            return result;
        }


        private bool ReceiveFileData(BackupService service, Stream stream)
        {
            return ReceiveFileData(service, stream, string.Empty);
        }

        /// <summary>
        /// Reads packets until one of these: a packet of type 0x00, a remote error packet, base.KB
        /// turning false, or ReceivePacket returning 0 or less. Byte 0 of each packet is its type.
        /// The out value is treated as the bytes still pending for that packet, which
        /// FixSizeReceive reads in chunks no larger than the buffer.
        /// </summary>
        private bool ReceiveFileData(BackupService service, Stream stream, String fileName)
        {
            int length;
            int bytesReceived;

            bool result = true;
            bool correct = false;

            while (base.KB && !correct && (bytesReceived = service.ReceivePacket(receiveData, 0, receiveData.Length, out length)) > 0)
            {
                byte type = receiveData[0];
                switch (type)
                {
                    // A remote error still returns true. The text after the type byte goes to
                    // JKN.I, the pending bytes are drained, and the file ends.
                    case (byte)DeviceLinkPacketType.DL_CODE_ERROR_REMOTE: //0x0B
                        result = true;
                        JKN.I(string.Format("DL_CODE_ERROR_REMOTE:{0}，文件{1}", Encoding.UTF8.GetString(receiveData, 1, bytesReceived - 1), fileName), MKN.Error);
                        while (base.KB && length > 0 && (bytesReceived = service.Socket.FixSizeReceive(receiveData, 0, Math.Min(length, receiveData.Length))) > 0)
                        {
                            length -= bytesReceived;
                        }
                        correct = true;
                        break;
                    case (byte)DeviceLinkPacketType.DL_CODE_FILE_DATA: //0x0C
                        if (stream != null)
                        {
                            try
                            {
                                // After a write failure, result becomes false and the stream is
                                // dropped. The pending bytes are still read so that later packets
                                // stay aligned.
                                stream.Write(receiveData, 1, bytesReceived - 1);
                            }
                            catch (Exception ex)
                            {
                                result = false;
                                JKN.I("写入文件失败", ex);
                                stream = null;
                            }
                        }

                        while (base.KB && length > 0
                            && (bytesReceived = service.Socket.FixSizeReceive(receiveData, 0, Math.Min(length, receiveData.Length))) > 0)
                        {
                            if (stream != null)
                            {
                                try
                                {
                                    stream.Write(receiveData, 0, bytesReceived);
                                }
                                catch (Exception ex)
                                {
                                    result = false;
                                    JKN.I("写入文件失败", ex);
                                    stream = null;
                                }
                            }
                            length -= bytesReceived;
                        }
                        break;
                    case 0x00:
                        result = true;
                        correct = true;
                        break;
                    // An unknown type fails the task and returns false. The loop itself keeps
                    // reading while base.KB holds.
                    default:
                        result = false;
                        JKN.I(string.Format("无法处理的网络数据 Type{0} 长度 {1} Data {2}, FileName {3}", type, bytesReceived, Encoding.UTF8.GetString(receiveData, 1, bytesReceived - 1), fileName), MKN.Error);
                        JKN.I("收到数据错误", MKN.Error);
                        JKN.I(SEN.I(BigEndianBitConverter.GetBytes(bytesReceived + length)), MKN.Error);
                        JKN.I(SEN.Z(receiveData, 0, Math.Min(bytesReceived, 0x6C), true), MKN.Error);
                        base.YB(false);
                        break;
                }
            }

            // Only a FileStream gets its creation time set, and only when the transfer succeeded.
            FileStream fileStream = stream as FileStream;
            if (result && fileStream != null)
            {
                FileStreamHelper.SetCreationTime(fileStream, DateTime.Now);
            }

            return result;
        }

        protected virtual bool OnCheckIncBackupFile(string domain, string fileName, string hashFileName)
        {
            return true;
        }

        /// <summary>
        /// Uses the cached records, or loads a BackupManifest from BackupMbdb in source when its SL
        /// is true. It builds a dictionary keyed by record.I, and base.ZL stops the loop early,
        /// returning a partial dictionary. Any exception, or having no records, returns null.
        /// </summary>
        private NSDictionary GetFileRecordsInfo()
        {
            try
            {
                ICollection<MBFileRecord> records = fileRecords;
                if (records == null)
                {
                    string fileName = iTunesRestore.BackupMbdb;
                    IFileStreamSource fi = source.DW(fileName);
                    if (fi.SL)
                    {
                        BackupManifest m = new BackupManifest(fi);
                        records = m.Files.Values;
                        fileRecords = records;
                    }
                }

                if (records != null)
                {
                    NSDictionary dictionary = new NSDictionary();
                    foreach (MBFileRecord record in records)
                    {
                        if (base.ZL) break;
                        if (JKN.I(MKN.Debug))
                        {
                            JKN.I(MKN.Debug, "ResourceID:{0}\r\n    Domain:{1}\r\n    Path{2}", record.I, record.kg, record.DL);
                        }
                        dictionary.Add(record.I, CreateFileRecordPlist(record));
                    }
                    return dictionary;
                }
            }
            catch (Exception ex)
            {
                JKN.I("不支持iTunes备份", ex);
            }
            return null;
        }

        private NSDictionary CreateFileRecordPlist(MBFileRecord record)
        {
            NSDictionary dictionary = new NSDictionary();
            dictionary.Add("fileModificationTime", record.kn);
            dictionary.Add("fileSize", record.kq);

            String fileType;
            // record.ki is mapped to FILE, DIRECTORY or SYMLINK. Any other value becomes ERROR.
            if ((MbdbFileType)record.ki == MbdbFileType.File)
            {
                fileType = "FILE";
            }
            else if ((MbdbFileType)record.ki == MbdbFileType.Folder)
            {
                fileType = "DIRECTORY";
            }
            else if ((MbdbFileType)record.ki == MbdbFileType.Symlink)
            {
                fileType = "SYMLINK";
            }
            else
            {
                fileType = "ERROR";
            }
            dictionary.Add("fileType", fileType);
            return dictionary;
        }

        /// <summary>
        /// For each path requested in the message, sends its name as a UTF-8 packet and then the
        /// content of the source entry named by its last segment. It stops at the first failed name
        /// send or when base.KB turns false.
        /// </summary>
        private bool OnUploadFiles(BackupService service, NSPropertyList spData, out NSPropertyList statusResponse)
        {
            bool flag = false;
            List<String> errList = new List<String>();
            ICollection<string> files = GetFileList(spData);

            int fileCount = 0;
            foreach (String filename in files)
            {
                if (!base.KB) break;
                if (JKN.I(MKN.Debug))
                {
                    JKN.I(MKN.Debug, "Send file name :{0}", filename);
                }
                bool result = true;
                if (service.SendPacket(Encoding.UTF8.GetBytes(filename)))
                {
                    string sendFn = Path.GetFileName(filename);
                    result = SendFileData(service, source.DW(sendFn));
                    fileCount++;
                }
                else
                {
                    break;
                }
            }
            // The closing Send(0) goes out even after a break, so the device always receives the
            // end of the list.
            service.Send(0);

            flag = errList.Count == 0;
            if (flag)
            {
                statusResponse = service.GetStatusResponse();
            }
            else
            {
                statusResponse = service.GetErrorPacket(errList, -6, string.Empty);
            }

            return flag;
        }

        /// <summary>
        /// Overwrites the shared buffer with type 6 followed by the UTF-8 name and sends count+1
        /// bytes. An empty name is replaced by the fixed literal.
        /// </summary>
        private bool _SendSnapshotFileError(BackupService service, string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                fileName = "___EmptyParameterString___";
            receiveData[0] = 6;
            int count = Encoding.UTF8.GetBytes(fileName, 0, fileName.Length, receiveData, 1);
            return service.SendPacket(receiveData, 0, count + 1);
        }

        /// <summary>
        /// A missing source (SL false) or an exception sends the error packet instead of data.
        /// Otherwise the file goes out in 0x0C packets of up to 524287 payload bytes, followed by a
        /// one-byte trailer, which is skipped when base.ZL holds. Example: a 1,000,000-byte file is
        /// sent as payloads of 524287 and 475713 bytes, then 0x00.
        /// </summary>
        private bool SendFileData(BackupService service, IStreamSource fileSource)
        {
            bool result = false;
            if (fileSource.SL)
            {
                try
                {
                    using (Stream fs = fileSource.HL(FileOptions.SequentialScan))
                    {
                        receiveData[0] = (byte)DeviceLinkPacketType.DL_CODE_FILE_DATA;//12 0x0C
                        long sendLength = 0;
                        int count;
                        while (!base.ZL && (count = fs.Read(receiveData, 1, receiveData.Length - 1)) > 0)
                        {
                            bool sendResult = service.SendPacket(receiveData, 0, count + 1);
                            if (sendResult)
                            {
                                sendLength += count;
                            }
                            else
                            {
                                break;
                            }
                        }
                        // Success requires that every byte be sent. A failed send breaks the loop
                        // early, which makes the trailer 0x06.
                        result = sendLength == fs.Length;
                        if (!base.ZL)
                        {
                            byte type = (byte)(result ? 0x00 : 0x06);
                            service.SendPacket(new byte[] { type });
                        }
                    }
                }
                catch (Exception ex)
                {
                    JKN.I("发送文件异常", ex);
                    this._SendSnapshotFileError(service, string.Empty);
                    result = false;
                }
            }
            else
            {
                this._SendSnapshotFileError(service, string.Empty);
                result = false;
            }
            return result;
        }

        private ICollection<String> GetFileList(NSPropertyList loadSnapshot)
        {
            List<String> arrayList = new List<String>();

            // Uses the second element of the message array, converting each entry to a string. A
            // non-array value gives an empty list.
            NSArray paramaters1 = loadSnapshot.ContentArray[1] as NSArray;
            if (paramaters1 != null)
            {
                foreach (Object file in paramaters1)
                {
                    arrayList.Add(Convert.ToString(file));
                }
            }
            return arrayList;
        }

        private NSPropertyList CreateInfoPlist()
        {
            var info = device.Info;
            NSDictionary dict = new NSDictionary();
            dict.Add("BuildVersion", info.BuildVersion);
            dict.Add("DeviceName", info.DeviceName);
            dict.Add("DisplayName", info.DisplayName);
            // Each call creates a new upper-case GUID and stamps the current time. As a result,
            // the two writes of this plist in one run hold different values.
            dict.Add("GUID", Guid.NewGuid().ToString("D").ToUpper());
            dict.Add("IMEI", info.IMEI);
            dict.Add("LastBackupDate", DateTime.Now);
            dict.Add("ProductType", info.ProductType);
            dict.Add("ProductVersion", info.ProductVersion.ToString());
            dict.Add("SerialNumber", info.SerialNumber);
            dict.Add("UDID", info.UDID);
            dict.Add("iTunes Version", "9.7.0");
            dict.Add("Unique Identifier", device.UDID.ToUpper());
            dict.Add("iTunes Settings", AppleMobileDevice.iTunesVersion.ToString());
            return new NSPropertyList(dict);
        }

        /// <summary>
        /// Differs from CreateStatusFailurePlist only in IsFullBackup. Each call creates a new
        /// UUID.
        /// </summary>
        private NSPropertyList CreateStatusSuccessPlist()
        {
            NSDictionary dict = new NSDictionary();
            dict.Add("BackupState", "new");
            dict.Add("Date", DateTime.Now);
            dict.Add("IsFullBackup", true);
            dict.Add("SnapshotState", "finished");
            dict.Add("UUID", Guid.NewGuid().ToString());
            dict.Add("Version", "2.4");
            return new NSPropertyList(dict);
        }

        private NSPropertyList CreateStatusFailurePlist()
        {
            NSDictionary dict = new NSDictionary();
            dict.Add("BackupState", "new");
            dict.Add("Date", DateTime.Now);
            dict.Add("IsFullBackup", false);
            dict.Add("SnapshotState", "finished");
            dict.Add("UUID", Guid.NewGuid().ToString());
            dict.Add("Version", "2.4");
            return new NSPropertyList(dict);
        }

        protected virtual void OnBeforeBackupFile(BackupFileEventArgs e)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot cause a null invocation.
            var handle = BeforeBackupFile;
            if (handle != null)
                handle(this, e);
        }

        protected virtual void OnAfterBackupFile(BackupFileEventArgs e)
        {
            var handle = AfterBackupFile;
            if (handle != null)
                handle(this, e);
        }
    }
}
