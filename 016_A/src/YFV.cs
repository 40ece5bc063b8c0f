namespace A
{
    /// <summary>
    /// A job of the music library that a worker queue (IBO) runs: a task (XJN) that is also a
    /// queue item (RBO). EFV is the base of 016's jobs.
    /// </summary>
    internal interface YFV : XJN, RBO
    {
    }
}
