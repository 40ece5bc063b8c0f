namespace A
{
    /// <summary>
    /// A file that a BlackBerry backup lists (MNW gives it): its path on the phone and, when it
    /// was read out to the computer, its local path (WSW passes over files without one).
    /// </summary>
    internal class JNW
    {
        public string Path;

        public string LocalPath;
    }
}
