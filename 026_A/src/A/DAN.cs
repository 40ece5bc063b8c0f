namespace A
{
    /// <summary>
    /// Handler of TaskService.TaskStarted and TaskRemoved.
    /// </summary>
    public delegate void DAN(object sender, WAN e);
}
