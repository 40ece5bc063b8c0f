namespace A
{
    /// <summary>
    /// Reports a step of a job's progress (percent) to its result and tells whether the job was
    /// asked to stop (HFV.JW), as the callers read it. A job with no result goes on.
    /// </summary>
    internal static class GFV
    {
        internal static bool I(HFV progress, int percent)
        {
            if (progress == null)
            {
                return false;
            }
            progress.IW(percent);
            return progress.JW;
        }
    }
}
