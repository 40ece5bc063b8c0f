namespace A
{
    /// <summary>
    /// Progress report of a task (CancelableProgressChangedEventArgs): WL percent, QL user state.
    /// </summary>
    public interface SAN
    {
        int WL { get; }
        object QL { get; }
    }
}
