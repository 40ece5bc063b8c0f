/*
 * Static entry points for device backup work. Backup, Restore and ChangePassword each build a
 * task, passing it the completed handler and userState, call PL on it and return the task.
 * ClearPassword and AddPassword are ChangePassword with an empty string in place of the new or the
 * old password. IsBackupEncrypted reads only the local backup folder and never touches the device.
 */
using IAsyncTask = A.YMN;
using DirectorySource = A.BCX;
using DirectoryStorage = A.BCX;

namespace ZALRELIN.Device.IOS.Protocols
{
    using System;
    using A;
    using System.Collections.Generic;
    using System.IO;
    using ZALRELIN.Common;
    using ZALRELIN.Serialization;

    public static class AppleMobileBackup
    {

        /// <summary>
        /// 备份
        /// </summary>
        public static IAsyncTask Backup(AMDevice device, string savepath, SyncCompletedHandler completed, object userState)
        {
            // PL's result is not checked here; the caller gets the task either way.
            FullBackupTask task = new FullBackupTask(device, savepath, AppleBackupOptions.None, completed, userState);
            task.PL();
            return task;
        }

        /// <summary>
        /// 还原
        /// </summary>
        public static IAsyncTask Restore(AMDevice device, string savepath, string password, SyncCompletedHandler completed, object userState)
        {
            // The same savepath feeds both the source and the storage, which are both aliases of
            // A.BCX, so the restore reads from and writes to one folder. It uses the default
            // restore options.
            RestoreTask task = new RestoreTask(device, new DirectorySource(savepath), new DirectoryStorage(savepath), password, AppleRestoreOptions.Default, completed, userState);
            bool rs = task.PL();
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
            task.PL();
            return task;
        }

        /// <summary>
        /// 清空备份密码
        /// </summary>
        /// <param name="oldpass">老密码</param>
        public static IAsyncTask ClearPassword(AMDevice device, string oldpass, SyncCompletedHandler completed, object userState)
        {
            return ChangePassword(device, oldpass, string.Empty, completed, userState);
        }

        /// <summary>
        /// 添加备份密码
        /// </summary>
        /// <param name="newpass">新备份密码</param>
        public static IAsyncTask AddPassword(AMDevice device, string newpass, SyncCompletedHandler completed, object userState)
        {
            return ChangePassword(device, string.Empty, newpass, completed, userState);
        }

        /// <summary>
        /// 备份是否加密
        /// </summary>
        /// <param name="backupDir">备份文件夹</param>
        /// <returns>加密返回 true，否则返回 false</returns>
        public static bool IsBackupEncrypted(string backupDir)
        {
            // Stays false when the manifest file is missing, when reading throws (the exception is
            // logged), when parsing returns null, or when the encryption key is absent.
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
}
