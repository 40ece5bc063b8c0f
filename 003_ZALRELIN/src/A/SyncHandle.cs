/*
 * Defines the event arguments for pushed app notifications and the device app list that IO keeps.
 * MO copies the fields of a notification item. AO holds ZO entries and tracks a sync state that
 * its response handlers set to Synced on the last page or to Failed on error. While loading, it
 * builds storage entries for each app from the APK data-path configuration. It also batches
 * uninstall tasks and queries the device about a single APK's package. It relies on the owning IO
 * for Syncor and for the manager's file and path objects.
 */
using FM = A.FileManager;
using ZO = A.AppInfo;
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using ZALRELIN.Device.Android.Protocols.Packets;
using A;
namespace A
{
    public class MO : EventArgs
    {
        /// <summary>
        /// 消息栏显示的文本
        /// </summary>
        public string TickerText { get; private set; }

        /// <summary>
        /// 下拉消息项中显示的标题
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// 下拉消息项中显示的正文
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// 消息的来源应用
        /// </summary>
        public string PackageName { get; private set; }

        /// <summary>
        /// 消息时间
        /// </summary>
        public DateTime Time { get; private set; }

                /// <summary>
        /// message summary text
        /// </summary>
        public string SummaryText { get; private set; }

        /// <summary>
        /// multiline text
        /// </summary>
        public string MultiText { get; private set; }

        public MO(ZALRELIN.Device.Android.Protocols.Packets.AppMessageNotifyBody msg)
        {
            // msg.item must be non-null. IO checks the item and the package name before creating
            // this object.
            TickerText = msg.item.tickerText;
            Title = msg.item.title;
            Text = msg.item.text;
            PackageName = msg.item.packagename;
            Time = ConvertHelper.FromUnixTime((double)msg.item.time);
            SummaryText = msg.item.summarytext;
            MultiText = msg.item.textlines;
        }
    }

    internal class AO : ZALRELIN.Device.DataItemList<ZO, ENP>, YNP, BJP, ICollection, IEnumerable, DRN, CIN, HIN, FIN
    {
        private IO _owner;
        private EIN _syncState;

        internal AO(IO owner)
        {
            // The owner supplies Syncor for queries and Manager for storage lookups.
            _owner = owner;
        }

        public UIN WL
        {
            get
            {
                return UIN.Application;
            }
        }

        public KIN DL
        {
            get { return KIN.Application; }
        }

        #region SyncableCollection

        /// <summary>
        /// Clears all apps and resets the sync state.
        /// </summary>
        internal void Reset()
        {
            _syncState = EIN.None;
            this.ListClear();
        }

        public ENP Z(string name)
        {
            // Adds through Add, whereas the response handlers use ListAdd.
            var app = new ZO(_owner, name);
            this.Add(app);
            return app;
        }

        public XJN I(GNP type, ZALRELIN.Device.SyncCompletedHandler completedHandler, object userData)
        {
            return this.BuildTableSource(20, type, null, completedHandler, userData);
        }

        public XJN I(ZALRELIN.Device.SyncCompletedHandler completedHandler, object userData)
        {
            // Both overloads without a count pass 20 and type GNP.I.
            return this.BuildTableSource(20, GNP.I, null, completedHandler, userData);
        }

        public XJN I(int count, VJP soInfo, ZALRELIN.Device.SyncCompletedHandler completedHandler, object userData)
        {
            return this.BuildTableSource(count, GNP.I, soInfo, completedHandler, userData);
        }

        private XJN BuildTableSource(
            int count,
            GNP type,
            VJP soInfo,
            ZALRELIN.Device.SyncCompletedHandler completedHandler,
            object userData)
        {
            switch (type)
            {
                case GNP.I:

                    // Only this branch sets Syncing. The GNP.Z branch keeps the previous state
                    // until a response arrives.
                    _syncState = EIN.Syncing;

                    // FirstTimeResultHandler receives the responses. Its checks of IsFirstPage and
                    // IsLastPage show that one reply may span several pages.
                    return WR.Z(
                        _owner.Syncor,
                        count,
                        new IQResponseEventHandler(FirstTimeResultHandler),
                        soInfo,
                        completedHandler,
                        userData);
                case GNP.Z:

                    // Both requests are queued on this one handler object, and that object is
                    // returned to the caller.
                    var handler = new YN(_owner.Syncor, null, completedHandler, userData);

                    handler.YV(new IQPacket(IQPacketType.get, new AppInfoQuery(ZALRELIN.Device.Android.Protocols.Packets.MediaAction.read, count, true)), IOIResultHandler, userData);
                    // BootAppResultHandler only marks apps already in the list, so it acts only on
                    // entries that IOIResultHandler has added. The read request is queued first.
                    handler.YV(new IQPacket(IQPacketType.get, new AppInfoQuery(ZALRELIN.Device.Android.Protocols.Packets.MediaAction.bootapp, count, true)), BootAppResultHandler, userData);

                    handler.PL();

                    return handler;
                default:
                    throw new NotSupportedException();
            }
        }

        private void FirstTimeResultHandler(object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.response)
            {
                // The first page replaces the earlier contents, and later pages append.
                if (e.IsFirstPage)
                    this.ListClear();

                var resp = e.GetResponse<AppResponse>();
                // Load is called for every response page. Its result decides between configured
                // data paths and the single default container entry.
                var isRoot = AndroidDevice.ApkDataLoadConfigFile.Instance().Load();
                if (resp.items != null)
                    foreach (var node in resp.items)
                    {
                        var ao = new ZO(_owner, node);
                        if (isRoot)//root
                        {
                            // Lookup uses both package name and version name, so a config for
                            // another version leads to the default entry.
                            var apkConfig = AndroidDevice.ApkDataLoadConfigFile.Instance().FindApkConfig(ao.PackageName, ao.VersionName);
                            if (apkConfig != null)
                            {
                                foreach (var dataPath in apkConfig.AppDataPathList)
                                {
                                    // Paths whose kind cannot be resolved under any storage root
                                    // are left out.
                                    var kind = PathKindCheck(ao, dataPath);
                                    if (kind != QNP.Unknown)
                                    {
                                        var obj = ao.StorageList.Create(dataPath.Path, kind);
                                    }
                                }
                            }
                            else
                            {
                                // The default entry is the format string filled with the package
                                // name, created as a Container.
                                var obj = ao.StorageList.Create(string.Format(IJ.I(740), ao.PackageName), QNP.Container);
                            }
                        }
                        else
                        {
                            var obj = ao.StorageList.Create(string.Format(IJ.I(740), ao.PackageName), QNP.Container);
                        }
                        // The entry is added with ListAdd, and DH is called on it only after its
                        // storage list is filled.
                        this.ListAdd(ao);
                        ao.DH();
                    }

                // Synced is set only on the last page; earlier pages leave Syncing in place.
                if (e.IsLastPage)
                    _syncState = EIN.Synced;
            }
            else
            {
                _syncState = EIN.Failed;
            }
        }

        private void IOIResultHandler(object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.response)
            {
                // Same page rules as FirstTimeResultHandler, but no storage entries are created.
                if (e.IsFirstPage)
                    this.ListClear();

                var res = e.GetResponse<AppResponse>();
                if (res.items != null)
                    foreach (var node in res.items)
                    {
                        var ao = new ZO(_owner, node);
                        this.ListAdd(ao);

                        ao.DH();
                    }

                if (e.IsLastPage)
                    _syncState = EIN.Synced;
            }
            else
            {
                _syncState = EIN.Failed;
            }
        }

        private void BootAppResultHandler(object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.response)
            {
                var res = e.GetResponse<AppBootResponse>();
                if (res.items != null)
                    foreach (var node in res.items)
                    {
                        ResetAppBootState(node.packagename);
                    }

                if (e.IsLastPage)
                    _syncState = EIN.Synced;
            }
            else
            {
                _syncState = EIN.Failed;
            }
        }

        private void ResetAppBootState(string packageName)
        {
            foreach (ZO obj in this)
            {
                // System apps are skipped even when their name appears in the boot reply. The name
                // match is case-sensitive, unlike UQ.
                if (obj.IsSystem)
                    continue;
                if (obj.PackageName == packageName)
                {
                    // Nothing here resets IsBoot to false, so the flag persists until the entry is
                    // replaced by a later read.
                    obj.IsBoot = true;
                }
            }
        }

        /// <summary>
        /// check the app is container ,sdcard or data
        /// </summary>
        /// <param name="app"></param>
        /// <param name="dataPath"></param>
        /// <returns></returns>
        private QNP PathKindCheck(ZO app, ZALRELIN.Device.Android.ApkDataPath dataPath)
        {
            QNP kind1 = QNP.Unknown;
            QNP kind2 = QNP.Unknown;
            QNP kind3 = QNP.Unknown;

            // The declared kind is tried first, then two fallbacks. Example: SDCard tries SDCard,
            // then Data, then Container. A kind outside these three cases leaves all three
            // Unknown, and the result is Unknown.
            switch (dataPath.Kind)
            {
                case QNP.Container:
                    kind1 = QNP.Container;
                    kind2 = QNP.SDCard;
                    kind3 = QNP.Data;
                    break;
                case QNP.Data:
                    kind1 = QNP.Data;
                    kind2 = QNP.SDCard;
                    kind3 = QNP.Container;
                    break;
                case QNP.SDCard:
                    kind1 = QNP.SDCard;
                    kind2 = QNP.Data;
                    kind3 = QNP.Container;
                    break;
            }
            // The first kind whose root gives a non-empty path wins.
            if (string.IsNullOrEmpty(GetAppDataPath(dataPath, kind1)))
            {
                if (string.IsNullOrEmpty(GetAppDataPath(dataPath, kind2)))
                {
                    if (string.IsNullOrEmpty(GetAppDataPath(dataPath, kind3)))
                    {
                        return QNP.Unknown;
                    }
                    return kind3;
                }
                return kind2;
            }
            return kind1;
        }

        private string GetAppDataPath(ZALRELIN.Device.Android.ApkDataPath dataPath, QNP kind )
        {
            FM root = this._owner.Manager.QW;
            TMP pathManager = this._owner.Manager.JW;
            JTP appRoot = null;

            // Container maps to InternalStorage, Data to UsbStorage and SDCard to SDCardStorage.
            // Any other kind leaves appRoot null and gives an empty string.
            switch (kind)
            {
                case QNP.Container:
                    appRoot = root.InternalStorage;
                    break;
                case QNP.Data:
                    appRoot = root.UsbStorage;
                    break;
                case QNP.SDCard:
                    appRoot = root.SDCardStorage;
                    break;
            }
            if (appRoot != null)
            {
                // The data path is joined to the root's WL through the path manager's KL. The
                // result is returned only if XL accepts it.
                string testingPath = pathManager.KL.I(appRoot.WL, dataPath.Path);
                if (pathManager.XL(testingPath))
                {
                    return testingPath;
                }
            }
            return string.Empty;
        }

        public XJN LL(ZALRELIN.Device.SyncCompletedHandler completedHandler,
                                                   ZALRELIN.Device.SyncItemCompletedHandler itemHandler,
                                                   object userData)
        {
            YN grp = new YN(_owner.Syncor, completedHandler, userData);
            // Each entry returned by GetChanges becomes one uninstall task, and itemHandler is
            // passed to every task.
            var cs = this.GetChanges();
            foreach (ZO app in cs)
            {
                grp.YV(app.CreateUninstallTask(itemHandler, userData));
            }

            // PL is called only after every task has been added to the group.
            grp.PL();

            return grp;
        }

        public XJN LL(ZALRELIN.Device.SyncCompletedHandler completedHandler, object userData)
        {
            return this.LL(completedHandler, null, userData);
        }

        public bool ZW(KDN file)
        {
            bool isSupported = false;
            using (Stream stream = file.HL(FileOptions.RandomAccess))
            {
                using (var decoder = new ApkInfo(stream))
                {
                    // When the manifest cannot be read or has no package name, no query is sent
                    // and the method returns false.
                    if (decoder.GetManifestInfo())
                    {
                        if (!string.IsNullOrEmpty(decoder.PackageName))
                        {
                            var completedHandler = new IQResponseEventHandler((sender, e) =>
                                {
                                    if (e.State != IQResponseType.response)
                                        return;

                                    var resp = e.GetResponse<InstalledAppResponse>();
                                    // Only a response state writes the flag, which takes the
                                    // reply's exist field.
                                    isSupported = resp.exist;
                                });

                            var query = new AppInfoQuery(ZALRELIN.Device.Android.Protocols.Packets.MediaAction.exist, decoder.PackageName);

                            var pk = new IQPacket(IQPacketType.get, query);

                            XJN td = this._owner.Syncor.Query(pk, completedHandler, AJ.I);
                            if (td != null)
                            {
                                // DL is called whatever VB returns. The result is whatever the
                                // handler has stored by then.
                                td.VB(20000);
                                td.DL();
                            }

                        }
                    }
                }
            }
            return isSupported;
        }

        /// <summary>
        /// according name find app
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        ENP YNP.UQ(string name)
        {
            return this.UQ(name);
        }
        public ZO UQ(string appName)
        {
            // Linear, case-insensitive match on PackageName. Returns the first match, or null when
            // there is none.
            foreach (ZO app in this)
            {
                if (string.Compare(app.PackageName, appName, true) == 0)
                {

                    return app;
                }
            }
            return null;
        }

        public EIN SyncState
        {
            get { return _syncState; }
            // The setter is internal so that IO can mark the list Synced or Failed after its own
            // remove query.
            internal set { _syncState = value; }
        }



        /// <summary>
        /// These explicit YNP members forward to the base list's Clear, Remove, RemoveAt and
        /// indexer.
        /// </summary>
        void YNP.Clear()
        {
            this.Clear();
        }
        bool YNP.UI(ENP item)
        {
            return this.Remove(item);
        }
        void YNP.RemoveAt(int index)
        {
            this.RemoveAt(index);
        }
        ENP YNP.this[int index]
        {
            get { return this[index]; }
        }
        #endregion SyncableCollection

        int HIN.SyncVersion
        {
            get { return base.AU; }
        }

    }
}
