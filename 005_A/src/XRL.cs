/*
 * Groups the app list for one device manager and runs its sync requests. A full sync clears the
 * list, marks it synced, calls the list's JU, and reports success at once. A typed sync does
 * nothing, skips work when the list is already marked synced, or runs the full sync. Reads of the
 * list and the manager come through the JU and OA properties.
 */
using System;
using A;

namespace A
{
    /// <summary>
    /// 手机移动应用多项数据项。
    /// </summary>
    internal class XRL : ZNP, PJP, XNP
    {
        /// <summary>
        /// JW returns this same array instance to every caller.
        /// </summary>
        private static readonly string[] FolderNames = { "Applications", "Application", "Apps" };

        private CRL manager;
        private NRL appList; // 手机移动应用列表。

        /// <summary>
        /// 构造手机移动应用多项数据项。
        /// </summary>
        public XRL(CRL manager)
            : base()
        {
            this.manager = manager;
            appList = new NRL(this);
        }

        #region 实现接口

        /// <summary>
        /// 手机移动应用同步。
        /// </summary>
        /// <param name="callback">移动应用完成之后的回调。</param>
        /// <param name="userState">调用者自定义数据。</param>
        public XJN SW(ZALRELIN.Device.SyncCompletedHandler callback, object userState)
        {
            // The list is cleared and marked EIN.I before JU is called.
            appList.ListClear();
            appList.SyncState = EIN.I;
            appList.JU();

            // Completes at once with success; this return does not wait for any result from JU.
            return new VJN(true, callback, userState);
        }

        /// <summary>
        /// 多媒体数据项同步。
        /// </summary>
        public XJN XW(SJP syncType, ZALRELIN.Device.SyncCompletedHandler callback, object userState)
        {
            switch (syncType)
            {
                // This sync type does no work and reports success.
                case SJP.I:
                    return new VJN(true, callback, userState);
                case SJP.Z:
                    if (appList.SyncState == EIN.I)
                    {
                        return new VJN(true, callback, userState);
                    }

                    return appList.I(callback, userState);

                case SJP.DL:
                    return this.SW(callback, userState);

                // Any other value throws ArgumentOutOfRangeException.
                default:
                    throw new ArgumentOutOfRangeException("itemSynType");
            }
        }

        /// <summary>
        /// 多媒体导出扫描。
        /// </summary>
        public XJN NW(SJP syncType, ZALRELIN.Device.SyncCompletedHandler callback, object userState)
        {
            // Export scans return null for every sync type, with no VJN and no callback.
            return null;
        }

        public CRL JU
        {
            get { return manager; }
        }

        public YNP OA
        {
            get { return appList; }
        }

        public bool RW
        {
            get { return true; }
        }

        public string[] JW
        {
            get { return FolderNames; }
        }

        public JXP AW
        {
            get { return null; }
        }

        public NNP TW
        {
            get { return NNP.I; }
        }

        #endregion
    }
}
