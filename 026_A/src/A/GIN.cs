namespace A
{
    /// <summary>
    /// What ZIN.I loads; no caller names a value.
    /// </summary>
    public enum GIN : int
    {
    }
}
