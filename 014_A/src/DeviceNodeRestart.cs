namespace A
{
    /// <summary>
    /// The restart of a device node that 014's mass storage connection runs for a drive held by
    /// other programs (after it has ended them through ControlService.KillAppById): a task that
    /// restarts the node (GOB.I), started before it is returned, as DeviceManager.RefreshDevices
    /// starts its task (the caller only keeps it). Written from that caller, which names it
    /// YBB.WL; YBB is also the name of an unrelated task of 001's IGB copy, so this one has a
    /// name of its own.
    /// </summary>
    internal static class DeviceNodeRestart
    {
        internal static XJN Start(GOB node)
        {
            YMN task = new YMN(new OMN((restart, state) =>
            {
                node.I(true);
                return true;
            }), null);
            task.PL();
            return task;
        }
    }
}
