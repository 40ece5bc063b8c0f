namespace A
{
    /// <summary>
    /// The work a YMN runs: gets the running task and its state, returns success.
    /// </summary>
    public delegate bool OMN(YMN task, object state);
}
