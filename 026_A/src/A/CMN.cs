namespace A
{
    /// <summary>
    /// Event data a handler can cancel (CancelableEventArgs, CancelableProgressChangedEventArgs,
    /// AsyncTaskStepEventArgs).
    /// </summary>
    public interface CMN
    {
        bool Cancel { get; set; }
    }
}
