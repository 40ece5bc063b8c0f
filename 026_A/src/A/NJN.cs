namespace A
{
    using System.ComponentModel;

    /// <summary>
    /// The plain .NET events of a task (KMN): UB progress changed, DV sync completed.
    /// </summary>
    public interface NJN
    {
        event ProgressChangedEventHandler UB;
        event ZALRELIN.Device.SyncCompletedHandler DV;
    }
}
