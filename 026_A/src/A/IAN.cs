namespace A
{
    /// <summary>
    /// Value of a task step (NAN.Value, YMN.WB/QB/BB/NB); I is the plain step. The named values
    /// are the steps the parts report (003, 005, 014; 001's backup and restore: Download, ReceivingFiles); callers also cast raw numbers.
    /// </summary>
    public enum IAN : int
    {
        I = 0,
        Prepare,
        Complete,
        connected,
        khn,
        tnr,
        ehn,
        phn,
        Installing,
        Launching,
        Download,
        ReceivingFiles
    }
}
