namespace A
{
    /// <summary>
    /// The error code the iPhone library (WWO) reports on a job result when a refresh fails
    /// (HFV.TW takes it as an int). Written from its callers, which only cast numbers to it
    /// (65536 | 1, 65536 | 2), so it names no value.
    /// </summary>
    internal enum VSV
    {
    }
}
