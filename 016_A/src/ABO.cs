/*
 * Converts between DateTime values and integer timestamps counted from several epochs, and builds
 * small random values. I(long) and Z count milliseconds from ur, LL and WL count seconds from
 * 1904-01-01 local midnight, QL and BL seconds from 1970-01-01 UTC, VL and OL seconds from
 * 2001-01-01 UTC, and DL seconds from 1904-01-01 08:00 local. Throughout, a count of 0 or
 * long.MinValue means no date and gives DateTime.MinValue, and MinValue converts back to 0. The
 * seconds-based methods log failures through JKN.I at MKN.Error and then return MinValue or 0.
 * Each random helper seeds a new Random from a fresh Guid's hash code.
 */
using System;
using System.Globalization;
using System.Text;

namespace A 
{
    internal static class ABO
    {
        /// <summary>
        /// Characters that I() picks from at indexes 0 through 24, so it needs at least 25 entries.
        /// </summary>
        private static char[] uq;

        /// <summary>
        /// Epoch shared by I(long) and Z, so their millisecond counts round-trip.
        /// </summary>
        private static readonly DateTime ur;

        public static DateTime I(long I)
        {
            if (I == 0L || I == -9223372036854775808L)
            {
                return DateTime.MinValue;
            }
            DateTime epoch;
            DateTime shifted;
            DateTime result;
            if (I != 0L)
            {
                try
                {
                    epoch = ABO.ur;
                    shifted = epoch.AddMilliseconds((double)I);
                    result = shifted.ToLocalTime();
                }
                catch (ArgumentOutOfRangeException)
                {
                    result = DateTime.MinValue;
                }
            }
            else
            {
                return DateTime.MinValue;
            }
            return result;
        }

        /// <summary>
        /// Inverse of I(long): converts to UTC, subtracts ur and truncates toward zero, so 1.9 ms
        /// becomes 1. ToUniversalTime treats an Unspecified input as local, and nothing here is
        /// caught.
        /// </summary>
        public static long Z(DateTime I)
        {
            if (I == DateTime.MinValue)
            {
                return 0L;
            }
            if (I != DateTime.MinValue)
            {
                DateTime epoch = ABO.ur;
                return (long)I.ToUniversalTime().Subtract(epoch).TotalMilliseconds;
            }
            return 0L;
        }

        /// <summary>
        /// Seconds after 1904-01-01 08:00 local: I = 86400 gives 1904-01-02 08:00.
        /// </summary>
        public static DateTime DL(long I)
        {
            if (I == 0L || I == -9223372036854775808L)
            {
                return DateTime.MinValue;
            }
            DateTime epoch = new DateTime(1904, 1, 1, 8, 0, 0, 0, CultureInfo.InvariantCulture.Calendar, DateTimeKind.Local);
            DateTime result;
            try
            {
                result = epoch.AddSeconds((double)I);
            }
            catch (Exception ex)
            {
                JKN.I(string.Format(UBO.I(70341), ex.StackTrace, I), MKN.Error);
                result = DateTime.MinValue;
            }
            return result;
        }

        /// <summary>
        /// Seconds after 1904-01-01 local midnight, the same scale WL writes: I = 3600 gives 01:00
        /// that day.
        /// </summary>
        public static DateTime LL(long I)
        {
            if (I == 0L || I == -9223372036854775808L)
            {
                return DateTime.MinValue;
            }
            DateTime epoch = new DateTime(1904, 1, 1, 0, 0, 0, 0, CultureInfo.InvariantCulture.Calendar, DateTimeKind.Local);
            DateTime result;
            try
            {
                result = epoch.AddSeconds((double)I);
            }
            catch (Exception ex)
            {
                JKN.I(string.Format(UBO.I(70341), ex.StackTrace, I), MKN.Error);
                result = DateTime.MinValue;
            }
            return result;
        }

        /// <summary>
        /// Inverse of LL, truncating toward zero; Subtract ignores Kind, so the input's clock
        /// reading is used as given.
        /// </summary>
        public static long WL(DateTime I)
        {
            if (I == DateTime.MinValue)
            {
                return 0L;
            }
            DateTime epoch = new DateTime(1904, 1, 1, 0, 0, 0, 0, CultureInfo.InvariantCulture.Calendar, DateTimeKind.Local);
            long result;
            try
            {
                TimeSpan span = I.Subtract(epoch);
                result = (long)span.TotalSeconds;
            }
            catch (Exception ex)
            {
                JKN.I(string.Format(UBO.I(70446), ex.StackTrace, I), MKN.Error);
                result = 0L;
            }
            return result;
        }

        /// <summary>
        /// Unix seconds from 1970-01-01 UTC; the result has Kind Utc.
        /// </summary>
        public static DateTime QL(long I)
        {
            if (I == 0L || I == -9223372036854775808L)
            {
                return DateTime.MinValue;
            }
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0, CultureInfo.InvariantCulture.Calendar, DateTimeKind.Utc);
            DateTime result;
            try
            {
                result = epoch.AddSeconds((double)I);
            }
            catch (Exception ex)
            {
                JKN.I(string.Format(UBO.I(70547), ex.StackTrace, I), MKN.Error);
                result = DateTime.MinValue;
            }
            return result;
        }

        /// <summary>
        /// Inverse of QL; Subtract ignores Kind, so a Local input is measured as if its reading
        /// were UTC.
        /// </summary>
        public static long BL(DateTime I)
        {
            if (I == DateTime.MinValue)
            {
                return 0L;
            }
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0, CultureInfo.InvariantCulture.Calendar, DateTimeKind.Utc);
            long result;
            try
            {
                TimeSpan span = I.Subtract(epoch);
                result = (long)span.TotalSeconds;
            }
            catch (Exception ex)
            {
                JKN.I(string.Format(UBO.I(70650), ex.StackTrace, I), MKN.Error);
                result = 0L;
            }
            return result;
        }

        public static DateTime VL(long I)
        {
            if (I == 0L || I == -9223372036854775808L)
            {
                return DateTime.MinValue;
            }
            DateTime result;
            try
            {
                DateTime epoch = new DateTime(2001, 1, 1, 0, 0, 0, 0, CultureInfo.InvariantCulture.Calendar, DateTimeKind.Utc);
                // Counts above 1000000000 lose that amount first: 1000000005 and 5 both give
                // 2001-01-01 00:00:05, while exactly 1000000000 is kept.
                if (I > 1000000000L)
                {
                    I -= 1000000000L;
                }
                result = epoch.AddSeconds((double)I);
            }
            catch (Exception ex)
            {
                JKN.I(string.Format(UBO.I(70749), ex.StackTrace, I), MKN.Error);
                result = DateTime.MinValue;
            }
            return result;
        }

        /// <summary>
        /// Seconds since 2001-01-01, truncated; no 1000000000 is added back, so VL reads back any
        /// result up to that size unchanged.
        /// </summary>
        public static long OL(DateTime I)
        {
            long result;
            try
            {
                if (I == DateTime.MinValue)
                {
                    result = 0L;
                }
                else
                {
                    DateTime epoch = new DateTime(2001, 1, 1, 0, 0, 0, 0, CultureInfo.InvariantCulture.Calendar, DateTimeKind.Utc);
                    result = (long)I.Subtract(epoch).TotalSeconds;
                }
            }
            catch (Exception ex)
            {
                JKN.I(string.Format(UBO.I(70852), ex.StackTrace, I), MKN.Error);
                result = 0L;
            }
            return result;
        }

        /// <summary>
        /// Makes four independent picks from uq, so letters may repeat.
        /// </summary>
        public static string I()
        {
            StringBuilder builder = new StringBuilder(4);
            // Seeding from a new Guid's hash keeps the seed off the system clock.
            Random random = new Random(Guid.NewGuid().GetHashCode());
            for (int index = 0; index < 4; index++)
            {
                int letterIndex = random.Next(0, 25);
                builder.Insert(index, (char)ABO.uq.GetValue(letterIndex));
            }
            return builder.ToString();
        }

        /// <summary>
        /// Each of eight passes adds Next % 256, a value from 0 to 255, then shifts the total left
        /// eight bits; yu does the same with four passes into an int.
        /// </summary>
        public static long yt()
        {
            Guid guid = Guid.NewGuid();
            Random random = new Random(guid.GetHashCode());
            long result = 0L;
            for (int index = 0; index < 8; index++)
            {
                result += (long)(random.Next(2147483647) % 256);
                result <<= 8;
            }
            return result;
        }

        public static int yu()
        {
            Guid guid = Guid.NewGuid();
            Random random = new Random(guid.GetHashCode());
            int result = 0;
            for (int index = 0; index < 4; index++)
            {
                result += random.Next(2147483647) % 256;
                result <<= 8;
            }
            return result;
        }

        public static string I(int I)
        {
            string result = "";
            Random random = new Random(Guid.NewGuid().GetHashCode());
            int number = random.Next(0, 99);
            number %= I;
            if (number < 10)
            {
                result += string.Concat(new object[]
                {
                    UBO.I(70951),
                    number
                });
            }
            else
            {
                result += string.Concat(new object[]
                {
                    UBO.I(13082),
                    number
                });
            }
            return result;
        }
    }
}
