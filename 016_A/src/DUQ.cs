using ZALRELIN.Device.Connection;

namespace A
{
    /// <summary>
    /// The device session's record of what ZDO (the disk-mode iPod) reports: ZDO.WriteLog logs
    /// each line and reports it for the device's node ("记录日志并报告给设备会话"). Written from
    /// that one caller. The session's values are kept by 002's ConnectionDataCollector (014
    /// hands its DUQ reports to it the same way, as the connection's state text), so the line is
    /// kept there as the node's latest state text; the level has already gone to the log (JKN)
    /// and the collector keeps none.
    /// </summary>
    internal static class DUQ
    {
        internal static void I(GOB node, MKN level, string text)
        {
            ConnectionDataCollector.Add(node, ConnectionDataCollectorKeys.ConnectionState, text);
        }
    }
}
