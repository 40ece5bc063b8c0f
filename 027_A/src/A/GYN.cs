using System;
using Atlas.Utility;

namespace A
{
    /// <summary>
    /// Date conversions under the name the parts call; DateTimeHelper is the readable copy and
    /// does the work. I/Z = Unix seconds (W3C long) to and from a date, DL/VL = Unix seconds as
    /// a double, PL = a date as a Core Foundation timestamp (seconds since 2001).
    /// </summary>
    public static class GYN
    {
        public static DateTime I(long seconds) { return DateTimeHelper.W3CLongToDateTime(seconds); }

        public static long Z(DateTime date) { return DateTimeHelper.DateTimeToW3CLong(date); }

        public static DateTime DL(double seconds) { return DateTimeHelper.UnixDoubleToDateTime(seconds); }

        public static double VL(DateTime date) { return DateTimeHelper.DateTimeToUnixDouble(date); }

        public static double PL(DateTime date) { return DateTimeHelper.DateTimeToCFTimeStamp(date); }
    }
}
