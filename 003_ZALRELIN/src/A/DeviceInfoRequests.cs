using UR = ZALRELIN.Device.Android.Connection;
using System;
using A;
using ZALRELIN.Device.Android.Protocols.Packets;
using ZALRELIN.Device;

namespace A
{
    /// <summary>
    /// Statistics and root info use DeviceInfoQuery's default namespace; revert, wipe and stop-wipe
    /// pass their own.
    /// </summary>
    static class DeviceInfoRequests
    {
        public static XJN GetDeviceInfo(UR client, IQResponseEventHandler itemEventHandler,
            SyncCompletedHandler completedEventHandler, Object tag)
        {
            // A bare query with no action, unlike the calls below.
            return client.Query(IQPacketType.get, new IQQuery(IJ.I(7300)), itemEventHandler, completedEventHandler, tag);
        }

        public static XJN GetStatistics(UR client, IQResponseEventHandler itemEventHandler,
            SyncCompletedHandler completedEventHandler, Object tag)
        {
            // The action length asks for statistics; StatisticsResponse has the matching counts
            // and sizes.
            return client.Query(IQPacketType.get, new DeviceInfoQuery(MediaAction.length), itemEventHandler, completedEventHandler, tag);
        }

        public static XJN GetRootInfo(UR client, IQResponseEventHandler itemEventHandler,
            SyncCompletedHandler completedEventHandler, Object tag)
        {
            return client.Query(IQPacketType.get, new DeviceInfoQuery(MediaAction.root), itemEventHandler, completedEventHandler, tag);
        }

        public static XJN RevertDevice(UR client, IQResponseEventHandler itemEventHandler,
            SyncCompletedHandler completedEventHandler, Object tag)
        {
            // A set request; revert, wipedata and stopwipedata differ only in their action.
            return client.Query(IQPacketType.set, new DeviceInfoQuery(MediaAction.revert, IJ.I(7238)), itemEventHandler, completedEventHandler, tag);
        }

        public static XJN WipeData(UR client, IQResponseEventHandler itemEventHandler,
            SyncCompletedHandler completedEventHandler, Object tag)
        {
            // Destructive on the phone; StopWipeData is the only counterpart shown here.
            return client.Query(IQPacketType.set, new DeviceInfoQuery(MediaAction.wipedata, IJ.I(7238)), itemEventHandler, completedEventHandler, tag);
        }

        public static XJN StopWipeData(UR client, IQResponseEventHandler itemEventHandler,
            SyncCompletedHandler completedEventHandler, Object tag)
        {
            return client.Query(IQPacketType.set, new DeviceInfoQuery(MediaAction.stopwipedata, IJ.I(7238)), itemEventHandler, completedEventHandler, tag);
        }
    }
}
