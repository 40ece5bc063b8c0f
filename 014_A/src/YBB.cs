namespace A
{
    /// <summary>
    /// The restart of a device node that 014's mass storage connection runs for a drive held by
    /// other programs (after it has ended them through ControlService.KillAppById): a task that
    /// restarts the node (GOB.I). Written from that caller.
    /// </summary>
    internal static class YBB
    {
        internal static XJN WL(GOB node)
        {
            return new YMN(new OMN((task, state) =>
            {
                node.I(true);
                return true;
            }), null);
        }
    }
}
