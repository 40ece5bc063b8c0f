namespace A
{
    /// <summary>
    /// Completion status of a task (KMN.Status, XAN.Status); the readable SyncCompletedEventArgs
    /// named it AsyncTaskStatusCode. I is the unset/step status, Z success, DL failure,
    /// WL cancelled (AsyncTaskCompletedEventArgs.Cancelled), LL not completed in time.
    /// </summary>
    public enum JJN : int
    {
        I = 0,
        Z = 1,
        /// <summary>Success, as 020's Transcoder names it when it checks that the task finished.</summary>
        Completed = Z,
        DL = 2,
        WL = 3,
        LL = 4
    }
}
