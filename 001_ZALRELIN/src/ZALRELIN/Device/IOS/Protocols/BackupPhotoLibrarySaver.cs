/*
 * Moves the device's photo sync folders aside under PhotoLibrary_MGBAK, and later either puts them
 * back (Restore) or drops the backup (Delete). All paths are relative to device.FileService.
 * Backup renames PhotoData/Sync and PhotoData/Thumbnails into that folder, then copies several
 * photo folders to their _MGBAK twins. Restore deletes the current PhotoData folders, renames the
 * saved ones back, copies the _MGBAK twins back and removes the backup folder. Every copy goes
 * through CopyContentsToDir, which turns exceptions into false.
 */
using IAsyncTaskExecution = A.YMN;

namespace ZALRELIN.Device.IOS.Protocols
{
    using System;
    using A;
    using ZALRELIN.Common;
    using System.IO;

    /// <summary>
    /// 照片备份操作类
    /// </summary>
    public class BackupPhotoLibrarySaver
    {
        private const string DIR_PhotoData_Sync = "PhotoData/Sync";
        private const string DIR_PhotoData_Thumbnails = "PhotoData/Thumbnails";
        private const string DIR_PhotoLibrary_MGBAK_Sync = "PhotoLibrary_MGBAK/PhotoData_Sync";
        private const string DIR_PhotoLibrary_MGBAK_Thumbnails = "PhotoLibrary_MGBAK/PhotoData_Thumbnails";        

        #region 备份原照片备库到指定目录 <see cref="Backup(IAsyncTaskExecution,AMDevice)"/>

        /// <summary>
        /// 备份原照片备库到指定目录
        /// </summary>
        /// <param name="parentTask">调用此的任务</param>
        /// <param name="device">MobileDevice</param>
        /// <returns>备份成功返回 true,否则返回 false</returns>
        public bool Backup(IAsyncTaskExecution parentTask, AMDevice device)
        {
            // 判断目录是，有就先备份备用
            bool rs = false;
            try
            {
                // The result becomes whether PhotoData/Sync exists; if it does not, nothing is
                // moved and false is returned. The copy results below do not change it, so true
                // means the folder existed and the renames did not throw.
                rs = device.FileService.DirectoryExists(DIR_PhotoData_Sync);
                if (rs)
                {
                    // Created before the renames that move folders into it.
                    device.FileService.CreateDirectory("PhotoLibrary_MGBAK");

                    device.FileService.Rename(DIR_PhotoData_Sync, DIR_PhotoLibrary_MGBAK_Sync);
                    device.FileService.Rename(DIR_PhotoData_Thumbnails, DIR_PhotoLibrary_MGBAK_Thumbnails);

                    // 复制到原目录【PhotoLibrary_MGBAK】
                    CopyContentsToDir(parentTask, device, PhotoFolderKeys.PhotoAlbumDirectory, PhotoFolderKeys.PhotoAlbumDirectory_MGBAK);
                    bool isCopyMetadata = CopyContentsToDir(parentTask, device, PhotoFolderKeys.Metadata, PhotoFolderKeys.Metadata_MGBAK);
                    CopyContentsToDir(parentTask, device, PhotoFolderKeys.Thumbnails, PhotoFolderKeys.Thumbnails_MGBAK);

                    // [备份AMP缩略图]
                    CopyContentsToDir(parentTask, device, PhotoFolderKeys.APMAlbumStreams, PhotoFolderKeys.APMAlbumStreams_MGBAK);
                    CopyContentsToDir(parentTask, device, PhotoFolderKeys.APMThumbnails, PhotoFolderKeys.APMThumbnails_MGBAK);
                }
            }
            catch (Exception ex)
            {
                // An exception from any step, such as a rename, makes the whole backup report
                // false, even if some folders were already moved.
                rs = false;
                JKN.I("PhotoLibrary failed to do rename  to MGBAK directory.", ex);
            }
            return rs;
        }

        #endregion

        #region 还原照片到备库【PhotoData/Sync】<see cref="Restore(IAsyncTaskExecution,AMDevice)"/>

        /// <summary>
        /// 还原照片到备库【PhotoData/Sync】
        /// </summary>
        /// <param name="parentTask">调用此的任务</param>
        /// <param name="device">MobileDevice</param>
        /// <returns>还原成功返回 true,否则返回 false</returns>
        public bool Restore(IAsyncTaskExecution parentTask, AMDevice device)
        {
            bool rs = false;// 照片同步服务文件夹 PhotoLibrary_MGBAK 存在才进行还原

            // Without a saved PhotoData_Sync nothing is touched and false is returned, for example
            // after Delete has already renamed it back.
            if (device.FileService.DirectoryExists(DIR_PhotoLibrary_MGBAK_Sync))
            { // 删除原照片目录【PhotoData/Sync】、【PhotoData/Thumbnails】
                // Existing PhotoData folders are deleted first so the renames below move the saved
                // ones into free paths.
                if (device.FileService.DirectoryExists(DIR_PhotoData_Sync))
                    device.FileService.DeleteDirectory(DIR_PhotoData_Sync);
                if (device.FileService.DirectoryExists(DIR_PhotoData_Thumbnails))
                {
                    device.FileService.DeleteDirectory(DIR_PhotoData_Thumbnails);
                }

                device.FileService.Rename(DIR_PhotoLibrary_MGBAK_Thumbnails, DIR_PhotoData_Thumbnails);
                rs = device.FileService.Rename(DIR_PhotoLibrary_MGBAK_Sync, DIR_PhotoData_Sync);
                // The single & evaluates every copy even after a failure. rs ends true only if the
                // Sync rename and all three copies succeed.
                rs = rs & CopyContentsToDir(parentTask, device, PhotoFolderKeys.Thumbnails_MGBAK, PhotoFolderKeys.Thumbnails);
                rs = rs & CopyContentsToDir(parentTask, device, PhotoFolderKeys.APMAlbumStreams_MGBAK, PhotoFolderKeys.APMAlbumStreams);
                rs = rs & CopyContentsToDir(parentTask, device, PhotoFolderKeys.APMThumbnails_MGBAK, PhotoFolderKeys.APMThumbnails);

                if (!device.FileService.DirectoryExists(PhotoFolderKeys.APMAlbum))
                {
                    device.FileService.CreateDirectory(PhotoFolderKeys.APMAlbum);
                }

                // These two copies run after APMAlbum exists, and their results do not affect the
                // return value.
                CopyContentsToDir(parentTask, device, PhotoFolderKeys.PhotoAlbumDirectory_MGBAK, PhotoFolderKeys.PhotoAlbumDirectory);
                bool isCopyMetadata = CopyContentsToDir(parentTask, device, PhotoFolderKeys.Metadata_MGBAK, PhotoFolderKeys.Metadata);

                // The whole backup folder is removed, including copied content, whatever rs is.
                device.FileService.DeleteDirectory("PhotoLibrary_MGBAK");
            }
            return rs;
        }

        #endregion

        #region 删除备份的照片目录 <see cref="Delete(IAsyncTaskExecution,AMDevice)"/>

        /// <summary>
        /// 删除备份的照片目录
        /// </summary>
        /// <param name="parentTask">调用此的任务</param>
        /// <param name="device">MobileDevice</param>
        /// <returns>成功返回 true,否则返回 false</returns>
        public bool Delete(IAsyncTaskExecution parentTask, AMDevice device)
        {
            // Renames the saved folders back to their PhotoData names without copying anything,
            // then deletes the rest of the backup folder.
            if (device.FileService.DirectoryExists(DIR_PhotoLibrary_MGBAK_Sync))
            {
                device.FileService.Rename(DIR_PhotoLibrary_MGBAK_Sync, DIR_PhotoData_Sync);
                device.FileService.Rename(DIR_PhotoLibrary_MGBAK_Thumbnails, DIR_PhotoData_Thumbnails);
            }
            bool rs = device.FileService.DeleteDirectory("PhotoLibrary_MGBAK");
            // Returns true whatever the renames and the delete report.
            return true;
        }

        #endregion

        private bool CopyContentsToDir(IAsyncTaskExecution parentTask, AMDevice device, string srcPath, string dstPath)
        {
            // Returns Copy's result. An exception is logged and reported as false, so one failed
            // copy does not abort the caller.
            bool isSuccess = false;
            try
            {
                isSuccess = device.FileService.Copy(parentTask, srcPath, dstPath);
            }
            catch (Exception ex)
            {
                JKN.I("Copy files form device to the directory failed.", ex);
            }
            return isSuccess;
        }
    }
}
