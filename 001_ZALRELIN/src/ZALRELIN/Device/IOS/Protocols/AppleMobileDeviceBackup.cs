namespace ZALRELIN.Device.IOS.Protocols
{
    using System;
    using A;
    using System.Collections.Generic;
    using System.IO;
    using ZALRELIN.Common;
    using ZALRELIN.Serialization;

    /// <summary>
    /// Entry points that start backup, restore and password tasks; each returns the running task,
    /// and results arrive through the completed handler.
    /// </summary>
    public static class AppleMobileBackup
    {

        /// <summary>
        /// 备份
        /// </summary>
        public static IAsyncTask Backup(AMDevice device, string savepath, SyncCompletedHandler completed, object userState)
        {
            FullBackupTask task = new FullBackupTask(device, savepath, AppleBackupOptions.None, completed, userState);
            task.Start();
            return task;
        }

        /// <summary>
        /// 还原
        /// </summary>
        public static IAsyncTask Restore(AMDevice device, string savepath, string password, SyncCompletedHandler completed, object userState)
        {
            // The same folder serves as both read source and write storage, and the Start result
            // is not passed back to the caller.
            RestoreTask task = new RestoreTask(device, new DirectorySource(savepath), new DirectoryStorage(savepath), password, AppleRestoreOptions.Default, completed, userState);
            bool rs = task.Start();
            return task;
        }

        /// <summary>
        /// 修改备份密码
        /// </summary>
        /// <param name="oldpass">原备份密码</param>
        /// <param name="newpass">新备份密码</param>
        public static IAsyncTask ChangePassword(AMDevice device, string oldpass, string newpass, SyncCompletedHandler completed, object userState)
        {
            BackupPasswordTask task = new BackupPasswordTask(device, oldpass, newpass, completed, userState);
            task.Start();
            return task;
        }

        /// <summary>
        /// 清空备份密码
        /// </summary>
        /// <param name="oldpass">老密码</param>
        public static IAsyncTask ClearPassword(AMDevice device, string oldpass, SyncCompletedHandler completed, object userState)
        {
            // An empty new password tells the change request to clear the password.
            return ChangePassword(device, oldpass, string.Empty, completed, userState);
        }

        /// <summary>
        /// 添加备份密码
        /// </summary>
        /// <param name="newpass">新备份密码</param>
        public static IAsyncTask AddPassword(AMDevice device, string newpass, SyncCompletedHandler completed, object userState)
        {
            // An empty old password stands for a device that has no backup password yet.
            return ChangePassword(device, string.Empty, newpass, completed, userState);
        }

        /// <summary>
        /// 备份是否加密
        /// </summary>
        /// <param name="backupDir">备份文件夹</param>
        /// <returns>加密返回 true，否则返回 false</returns>
        public static bool IsBackupEncrypted(string backupDir)
        {
            bool rs = false;
            try
            {
                string filepath = System.IO.Path.Combine(backupDir, FolderKeyNames.ManifestPlistFile);
                if (!System.IO.File.Exists(filepath))
                {
                    JKN.I("Unable to open backup manifest file.", MKN.Error);
                    return rs;
                }
                NSDictionary dict = NSDictionary.FromFile(filepath);
                if (dict != null)
                    rs = dict.TryGetValue(FolderKeyNames.NodeName_IsEncrypted, false);
            }
            catch (Exception ex)
            {
                JKN.I("IsBackupEncrypted method failed", ex);
            }
            return rs;
        }
    }

    /// <summary>
    /// 备份密码（修改、清除） 
    /// </summary>
    public class BackupPasswordTask : AsyncTask
    {
        private AMDevice device;
        private string oldPassword;
        private string newPassword;
        /// <summary>
        /// Shared by every instance and filled lazily without a lock, so two tasks starting at once
        /// could both build it.
        /// </summary>
        private static Dictionary<string, int> _backup_handler_dictionary = null;

        public BackupPasswordTask(AMDevice device, string oldPassword, string newPassword, SyncCompletedHandler completed, object userState)
            : base("BackupPasswordTask", completed, userState)
        {
            this.device = device;
            this.oldPassword = oldPassword;
            this.newPassword = newPassword;
            // Registers under the Backup scheduler key, tying this task to that slot on the
            // device.
            bool rs = device.AddTask(AMDeviceSchedulerKey.Backup, this);
        }

        protected override bool OnWork(object workUserState)
        {
            bool rs = false;

            using (BackupService client = new BackupService(device))
            {
                if (!client.Start()) { return rs; }

                if (client.StartChangePassword(this.oldPassword, this.newPassword))
                {
                    NSPropertyList resultList;
                    while (base.CanContinue && client.ReceiveBinaryPacket(out resultList))
                    {
                        NSPropertyList response = null;

                        // A non-array packet reports failure but the loop keeps reading, so
                        // FireCompleted may run more than once.
                        if (resultList.ContectType != NSDataType.Array)
                        {
                            base.FireCompleted(false);
                            continue;
                        }

                        NSArray backupArray = resultList.ContentArray;

                        // The first array element names the message; the table below maps it to a
                        // handler group.
                        string methodType = backupArray[0].ToString();

                        if (methodType != null)
                        {
                            if (_backup_handler_dictionary == null)
                            {
                                _backup_handler_dictionary = new Dictionary<string, int>(13);
                                _backup_handler_dictionary.Add("ChangePasswordFinished", 0);
                                _backup_handler_dictionary.Add("ClearPasswordFinished", 0);    //清空密码完毕
                                _backup_handler_dictionary.Add("SetPasswordFinished", 0);      //设置密码完毕
                                _backup_handler_dictionary.Add("Error", 1);
                                _backup_handler_dictionary.Add("MissingSystemAppForUUID", 2);
                                _backup_handler_dictionary.Add("SilentlyFinished", 3);
                                _backup_handler_dictionary.Add("BackupMessageBackupStarted", 4);
                                _backup_handler_dictionary.Add("BackupMessageRestoreStarted", 4);
                                _backup_handler_dictionary.Add("BackupMessageRestorePreviewStarted", 4);
                                _backup_handler_dictionary.Add("BackupMessageRestorePreviewFinished", 4);
                                _backup_handler_dictionary.Add("BackupMessageRestoreFinished", 4);
                                _backup_handler_dictionary.Add("BackupMessageRestoreSetup", 5);
                                _backup_handler_dictionary.Add("ProcessMessages", 6);
                            }

                            int switch_backup_handler_on = -1;

                            // Unknown message names fall through to a status reply so the exchange
                            // keeps going.
                            if (_backup_handler_dictionary.TryGetValue(methodType, out switch_backup_handler_on))
                            {
                                switch (switch_backup_handler_on)
                                {
                                    case 7:
                                        {
                                            response = client.GetStatusResponse();
                                            break;
                                        }
                                    case 0:
                                        {
                                            response = client.GetStatusResponse();
                                            break;
                                        }
                                    case 1:
                                        {
                                            response = client.GetStatusResponse();
                                            break;
                                        }
                                    case 2:
                                        {
                                            response = client.GetStatusResponse();
                                            break;
                                        }
                                    // Result comes from the error code in the optional dictionary;
                                    // -1 is used when the code is absent, so only an explicit 0
                                    // counts as success.
                                    case 3:
                                        {
                                            NSDictionary result = null;
                                            if (backupArray.Count > 1)
                                            {
                                                result = backupArray[1] as NSDictionary;
                                            }
                                            if (result != null)
                                            {
                                                // When the dictionary is missing, nothing completes
                                                // here and the loop waits for the next message.
                                                base.ErrorCode = result.TryGetValue(MobileDeviceProtocol.KCFErrorCode, -1);
                                                this.ErrorText = result.TryGetValue("ErrorString", string.Empty);
                                                rs = base.ErrorCode == 0;
                                                base.FireCompleted(rs);
                                            }
                                            break;
                                        }
                                    case 4:
                                        {
                                            response = client.GetStatusResponse();
                                            break;
                                        }
                                    // Groups 5 and 6 finish with success but set no reply, so
                                    // nothing is sent back for them.
                                    case 5:
                                        {
                                            rs = true;
                                            base.FireCompleted(true);
                                            break;
                                        }
                                    case 6:
                                        {
                                            rs = true;
                                            base.FireCompleted(true);
                                            break;
                                        }
                                }//switch
                            }
                            else
                            {
                                response = client.GetStatusResponse();
                            }

                        }
                        else
                        {
                            response = client.GetStatusResponse();
                        }

                        // An optional third element carries progress as a double, truncated to an
                        // int before being reported.
                        if (backupArray.Count > 2)
                        {
                            object progress = backupArray[2];
                            if (progress is double)
                            {
                                base.OnProgress((int)(double)progress);
                            }
                        }

                        // A failed send ends the loop; the result then stays whatever the last
                        // finishing message set.
                        if (base.CanContinue && response != null)
                        {
                            if (!client.SendBinaryPacket(response))
                            {
                                break;
                            }
                        }

                    }//while
                }
            }

            return rs;
        }
    }
}
