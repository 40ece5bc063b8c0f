/*
 * Manages app data for a connected device. It owns the AO app list, sends app-related IQ queries
 * through Syncor, and turns pushed add, remove and notification messages into events on the
 * matching entries or on PW. The constructor needs owner.Client to exist, because it registers its
 * three message handlers on that client's dispatcher. Query methods return the XJN from
 * Syncor.Query or a WR call, and their response handlers later update the list's sync state or
 * CurrentRunningApps. RW issues a query of its own and reads the answer before returning, and JU
 * reaches that query through _currentSession.
 */
using ZO = A.AppInfo;
using System;
using System.Collections.Generic;
using ZALRELIN.Device;
using ZALRELIN.Device.Android.Protocols.Packets;
using System.Xml;
using A;

namespace A
{
    /// <summary>
    /// 应用服务模块
    /// </summary>
    internal partial class IO : ZNP, RO, PJP, XNP
    {
        private static string[] _internalColumns = new string[] { IJ.I(733) };

        private FV _manager;
        private AO _appList;
        private XJN _currentSession;

        public IO(FV owner)
        {
            _manager = owner;
            // The list keeps this service as its owner and uses it to reach Syncor and Manager
            // when it syncs.
            _appList = new AO(this);

            owner.Client.Dispatcher.Register(IJ.I(570), new ZALRELIN.Device.Android.Protocols.PacketReceivedHandler(AppAddMsgHandler));
            owner.Client.Dispatcher.Register(IJ.I(625), new ZALRELIN.Device.Android.Protocols.PacketReceivedHandler(AppRemoveMsgHandler));
            owner.Client.Dispatcher.Register(IJ.I(686), new ZALRELIN.Device.Android.Protocols.PacketReceivedHandler(AppSummarytextHandler));

        }

        void AppSummarytextHandler(object source, XmlElement message)
        {
            if (message == null) return;
            var packet = new MsgResponsePacket(message, typeof(AppMessageNotifyBody));
            var appMessage = packet.Body as AppMessageNotifyBody;
            // Messages without a notification item or package name are dropped here, which also
            // guarantees MO's constructor a non-null item.
            if (appMessage == null || appMessage.item == null || string.IsNullOrEmpty(appMessage.item.packagename))
            {
                return;
            }

            var handle = PW;
            if (handle != null) handle(this, new MO(appMessage));
        }

        public XJN OW(string packageName, ZALRELIN.Device.SyncCompletedHandler completedHandler, object userData)
        {
            // Sent as a set request with no response handler, so only completedHandler learns how
            // the query ended.
            var query = new RunAppQuery(packageName);
            var pk = new IQPacket(IQPacketType.set, query);

            XJN result = Syncor.Query(pk, (IQResponseEventHandler)null, completedHandler, userData);

            return result;
        }

        public XJN SW(ZALRELIN.Device.SyncCompletedHandler completedHandler, object userData)
        {
            // A remove request. When the device answers, InstalledAppQueryResultReceived empties
            // the local list as well.
            var query = new MediaIQQuery(IJ.I(522), MediaAction.remove);
            var pk = new IQPacket(IQPacketType.set, query);

            XJN result = Syncor.Query(pk, new IQResponseEventHandler(InstalledAppQueryResultReceived), completedHandler, userData);

            return result;
        }

        public XJN XW(SJP op, ZALRELIN.Device.SyncCompletedHandler completedHandler, object userData)
        {
            AO dataset = _appList;
            // Example: with op Z and the list already Synced, a completed VJN comes back at once
            // and the device is not contacted. In any other state the list's AO.I starts a load
            // with count 20.
            switch (op)
            {
                case SJP.I: // keep
                    return new VJN(true, completedHandler, userData);

                case SJP.Z: // load when not loaded yet
                    if (dataset.SyncState == EIN.Synced)
                        return new VJN(true, completedHandler, userData);
                    return dataset.I(completedHandler, userData);

                case SJP.DL: // clear
                    return SW(completedHandler, userData);

                default:
                    throw new ArgumentOutOfRangeException(IJ.I(555));
            }
        }

        public XJN NW(SJP op, ZALRELIN.Device.SyncCompletedHandler completedHandler, object userData)
        {
            return null;
        }

        private void InstalledAppQueryResultReceived(object sender, IQResponseEventArgs e)
        {
            // Only the response state counts as success, and the list is emptied only then. Every
            // other state keeps the items but marks the list Failed.
            if (e.State == IQResponseType.response)
            {
                _appList.ListClear();
                _appList.SyncState = EIN.Synced;
            }
            else
            {
                _appList.SyncState = EIN.Failed;
            }
        }

        public XJN IW(ZALRELIN.Device.SyncCompletedHandler completedHandler, object userData)
        {
            // Reusing the list instead of replacing it keeps earlier callers' references pointing
            // at the current results.
            if (CurrentRunningApps != null)
                CurrentRunningApps.Clear();
            else
                CurrentRunningApps = new List<ENP>();

            return WR.I(Syncor, new IQResponseEventHandler(RunningAppQueryResultReceived), completedHandler, userData);
        }

        private void RunningAppQueryResultReceived(object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.response)
            {
                var res = e.GetResponse<AppResponse>();
                // Each response appends its items, so a reply split over several responses
                // accumulates. Error states leave the list unchanged.
                if (res.items != null)
                    foreach (var node in res.items)
                    {
                        CurrentRunningApps.Add(new ZO(this, node));
                    }
            }
        }

        /// <summary>
        /// is Support install applications
        /// </summary>
        public bool RW
        {
            get
            {
                // The lambda below captures this flag. It stays false unless a response arrives
                // and sets it, so an error state or a query with no reply yields false.
                bool unmarket = false;
                var completedHandler = new IQResponseEventHandler((obj, e) =>
                   {
                       if (e.State == IQResponseType.response)
                       {
                           var resp = e.GetResponse<InstallAppResponse>();
                           unmarket = resp.unmarket;
                       }
                       _currentSession = null;
                   });

                var query = new MediaIQQuery(IJ.I(522), MediaAction.prop);

                var pk = new IQPacket(IQPacketType.get, query);

                XJN td = Syncor.Query(pk, completedHandler, this);
                // Stored so that JU can reach this query while the getter is still running.
                _currentSession = td;
                if (td != null)
                {
                    // The argument is 20 * 1000 = 20000. When VB returns false, DL is called on
                    // the session before the getter returns.
                    bool completed = td.VB(20 * 1000);
                    if (!completed)
                    {
                        td.DL();
                    }
                }
                _currentSession = null;
                return unmarket;
            }
        }

        public event EventHandler<MO> PW;

        public void JU()
        {
            // The field is copied to a local and cleared before DL is called. A second JU call, or
            // the RW lambda, then finds nothing to act on.
            var current = _currentSession;
            if (current != null)
            {
                _currentSession = null;
                current.DL();
            }

        }

        void AppAddMsgHandler(object source, XmlElement message)
        {
            // Add and remove messages are ignored while the manager's VW reports UsesAdb.
            if (_manager.VW.UsesAdb) return;
            if (message == null) return;
            var packet = new MsgResponsePacket(message, typeof(AppPackageAddMsgBody));
            var body = packet.Body as AppPackageAddMsgBody;
            if (body == null || body.item == null) return;

            string packageName = body.item.name;
            // The loop runs from the last index, so removing the current entry during
            // RaiseInstalled does not skip an unvisited one. Every case-insensitive match gets the
            // event, not only the first.
            for (int i = _appList.Count - 1; i >= 0; i--)
            {
                var app = (ZO)_appList[i];
                if (string.Compare(app.PackageName, packageName, true) == 0)
                {
                    app.RaiseInstalled(EventArgs.Empty);
                }
            }
        }

        void AppRemoveMsgHandler(object source, XmlElement message)
        {
            if (_manager.VW.UsesAdb) return;
            if (message == null) return;
            var packet = new MsgResponsePacket(message, typeof(AppPackageRemoveMsgBody));
            var body = packet.Body as AppPackageRemoveMsgBody;
            if (body == null || body.item == null) return;

            string packageName = body.item.name;
            for (int i = _appList.Count - 1; i >= 0; i--)
            {
                // The as-cast and null check skip any entry that is not a ZO.
                var app = _appList[i] as ZO;
                if (app != null && string.Compare(app.PackageName, packageName, true) == 0)
                {
                    app.RaiseUninstalled(EventArgs.Empty);
                }
            }
        }

        internal void ResetAppList()
        {
            // Returns the list's state to None and empties it, so a later XW call with SJP.Z loads
            // it again.
            _appList.Reset();
        }

    }
}
