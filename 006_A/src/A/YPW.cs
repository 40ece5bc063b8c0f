namespace A
{
    /// <summary>
    /// A BlackBerry backup that BFL lists: a backup file (WXP: name, path, date, opened as a
    /// device, deleted) that also says whether it stays in the list when BFL scans again (VL).
    /// Written from its callers: WFL (a Desktop backup) and GPW (a BlackBerry 10 backup) are both.
    /// </summary>
    public interface YPW : WXP
    {
        bool VL { get; }
    }
}
