using System;

namespace A
{
    /// <summary>
    /// The local clock, corrected by a server's time once one is known. Z is the corrected time,
    /// IsSynchronized whether a server time was given, Synchronize takes a server time (local)
    /// and keeps its distance to the machine's clock.
    /// </summary>
    public static class PEN
    {
        private static TimeSpan offset;

        private static bool synchronized;

        public static DateTime Z
        {
            get { return DateTime.Now + offset; }
        }

        public static bool IsSynchronized
        {
            get { return synchronized; }
        }

        public static void Synchronize(DateTime serverTime)
        {
            offset = serverTime - DateTime.Now;
            synchronized = true;
        }
    }
}
