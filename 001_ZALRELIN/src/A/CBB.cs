/*
 * Moves and syncs data on the device in three operations built on actionDevice.I and the private
 * SyncItem helper. Backup runs only when its first check on IGB.I(7701) returns true. Restore
 * calls the same argument pairs in reverse order, and Rollback reverses only the two direct DB
 * transfers. Backup's IB(IGB.I(7730)) call is matched by afo(IGB.I(7730)) at the end of both
 * Restore and Rollback, so one of those is expected after a Backup. Every SyncItem step logs and
 * swallows its own exceptions, so a failed step never stops the steps after it.
 */
using System;
using System.Data.SQLite;

namespace A
{
    /// <summary>
    /// 同步缩略图数据，
    /// </summary>
    public class CBB
    {
        /// <summary>
        /// 同步缩略图数据目录
        /// </summary>
        private const string SyncDirectory = "PhotoData/Sync";

        /// <summary>
        /// 缩略图数据目录
        /// </summary>
        private const string ThumbnailsDirectory = "PhotoData/Thumbnails";

        /// <summary>
        /// 备份目录中的同步缩略图数据目录
        /// </summary>
        private const string BackupSyncDirectory = "PhotoLibrary_MGBAK/PhotoData_Sync";

        /// <summary>
        /// 备份目录中的缩略图数据目录
        /// </summary>
        private const string BackupThumbnailsDirectory = "PhotoLibrary_MGBAK/PhotoData_Thumbnails";

        public CBB()
        {
        }

        #region 外部公开函数
        /// <summary>
        /// 将设备上的缩略图数据移入备份目录，并同步相关内容。
        /// </summary>
        /// <param name="device">指定要同步的目标设备。</param>
        /// <param name="actionDevice">指定当前实际执行的设备。</param>
        /// <returns>存在待备份的数据返回 <c>True</c>，否则返回 <c>False</c>。</returns>
        public bool Backup(WMK device, YEB actionDevice)
        {
            // The value of the first check is both the gate and the return value; the results of
            // the DB transfers and SyncItem calls below are never folded into it.
            bool result = false;

            try
            {
                result = actionDevice.I.HB(IGB.I(7701));
                if (result)
                {
                    actionDevice.I.IB(IGB.I(7730));
                    // Backup passes each pair in one order, and Restore and Rollback call DB with
                    // the same two values swapped, so the pairs must be changed together.
                    actionDevice.I.DB(IGB.I(7701), IGB.I(7767));
                    actionDevice.I.DB(IGB.I(7834), IGB.I(7875));

                    SyncItem(device, actionDevice, IGB.I(7954), IGB.I(8027));
                    SyncItem(device, actionDevice, IGB.I(8114), IGB.I(8197));
                    SyncItem(device, actionDevice, IGB.I(8294), IGB.I(8341));
                    SyncItem(device, actionDevice, IGB.I(8406), IGB.I(8461));
                    SyncItem(device, actionDevice, IGB.I(8534), IGB.I(8589));
                }
            }
            catch (Exception e)
            {
                // An exception thrown after the first check is only logged, so Backup still
                // returns true whenever that check had returned true.
                OUK.I(IGB.I(8662), e);
            }
            return result;
        }

        /// <summary>
        /// 恢复媒体资料库数据
        /// </summary>
        /// <param name="device">指定要同步的目标设备。</param>
        /// <param name="actionDevice">指定当前实际执行的设备</param>
        /// <returns>执行成功返回 <c>True</c>，否则返回 <c>False</c>。</returns>
        public bool Restore(WMK device, YEB actionDevice)
        {
            // Only the main DB transfer and the three SyncItem calls that follow it feed this
            // value. Restore has no try block, so an exception from the direct calls on
            // actionDevice.I reaches the caller.
            bool success = false;

            // Nothing is done, and false is returned, unless this check on IGB.I(7767) returns
            // true.
            if (actionDevice.I.HB(IGB.I(7767)))
            {
                if (actionDevice.I.HB(IGB.I(7701)))
                {
                    actionDevice.I.afo(IGB.I(7701));
                }

                if (actionDevice.I.HB(IGB.I(7834)))
                {
                    actionDevice.I.afo(IGB.I(7834));
                }

                bool thumbnailsRestored = actionDevice.I.DB(IGB.I(7875), IGB.I(7834));
                success = actionDevice.I.DB(IGB.I(7767), IGB.I(7701));

                // The compound &= on bool does not short-circuit, so all three SyncItem calls run
                // even after an earlier step returned false.
                success &= SyncItem(device, actionDevice, IGB.I(8341), IGB.I(8294));
                success &= SyncItem(device, actionDevice, IGB.I(8461), IGB.I(8406));
                success &= SyncItem(device, actionDevice, IGB.I(8589), IGB.I(8534));
                
                if (!actionDevice.I.HB(IGB.I(8719)))
                {
                    actionDevice.I.IB(IGB.I(8719));
                }

                // These two swapped pairs run after the IGB.I(8719) step, and their results do not
                // affect the returned value.
                SyncItem(device, actionDevice, IGB.I(8027), IGB.I(7954));
                SyncItem(device, actionDevice, IGB.I(8197), IGB.I(8114));
                actionDevice.I.afo(IGB.I(7730));
            }
            return success;
        }
        /// <summary>
        /// 将备份目录中的数据移回原处，并删除备份目录
        /// </summary>
        /// <param name="device">指定要同步的目标设备。</param>
        /// <param name="actionDevice">指定当前实际执行的设备</param>
        /// <returns>始终返回 <c>True</c>。</returns>
        public bool Rollback(WMK device, YEB actionDevice)
        {
            // Rollback reports true in every case, including when this check returns false and
            // only the final afo call runs.
            if (actionDevice.I.HB(IGB.I(7767)))
            {
                actionDevice.I.DB(IGB.I(7767), IGB.I(7701));
                bool thumbnailsRestored = actionDevice.I.DB(IGB.I(7875), IGB.I(7834));
            }
            actionDevice.I.afo(IGB.I(7730));
            return true;
        }
        #endregion

        /// <summary>
        /// 在设备之间同步内容块(file/directory/symlink)
        /// NOTE: 发生异常时不进行操作。
        /// </summary>
        /// <param name="device">指定要同步的目标设备。</param>
        /// <param name="actionDevice">指定当前实际执行的设备</param>
        /// <param name="assetPath">指定待处理内容块(file/directory/symlink)的源路径名。</param>
        /// <param name="targetPath">指定待处理内容块(file/directory/symlink)的目标路径名。</param>
        /// <returns>执行成功返回 <c>True</c>，否则返回 <c>False</c>。</returns>
        private bool SyncItem(WMK device, YEB actionDevice, string assetPath, string targetPath)
        {
            bool result = false;

            try
            {
                // This is the only DB overload here that also takes the target device; Backup and
                // Restore pass each path pair to it in opposite orders.
                result = actionDevice.I.DB(device, assetPath, targetPath);
            }
            catch (Exception e)
            {
                // Logged through OUK.Z rather than OUK.I as in Backup, after which the method
                // returns false.
                OUK.Z(IGB.I(8742), e);
            }

            return result;
        }
    }
}
