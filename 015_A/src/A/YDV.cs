/*
 * Static helpers that give random letters, numbers and names from one shared Random. The class
 * also tests a string for the RLV.I(1) marker and passes strings on to NEN.Z and FYN.I.
 */
using System;
using System.Text;

namespace A
{
    internal static class YDV
    {
        /// <summary>
        /// One shared Random seeded from a GUID hash, so separate runs get different sequences.
        /// </summary>
        private static readonly Random random = new Random(Guid.NewGuid().GetHashCode());

        public static bool ContainsMarker(string value)
        {
            // A null or empty value never matches.
            if (!string.IsNullOrEmpty(value))
            {
                if (value.Contains(RLV.I(1)))
                {
                    return true;
                }
            }
            return false;
        }

        public static string RandomLetters()
        {
            StringBuilder builder = new StringBuilder(4);
            for (int i = 0; i < 4; i++)
            {
                // Each character is 65 ('A') plus Next(0, 25), whose upper bound is exclusive.
                builder.Append((char)(65 + random.Next(0, 25)));
            }
            return builder.ToString();
        }

        public static long RandomInt64()
        {
            byte[] buffer = new byte[8];
            // The random bytes cover the whole long range, negatives included.
            random.NextBytes(buffer);
            return BitConverter.ToInt64(buffer, 0);
        }

        public static int RandomInt32()
        {
            byte[] buffer = new byte[4];
            random.NextBytes(buffer);
            return BitConverter.ToInt32(buffer, 0);
        }

        public static string RandomName()
        {
            // Next(0, 99) gives a number from 0 through 98 to the RLV.I(4) format.
            return string.Format(RLV.I(4), random.Next(0, 99));
        }

        public static string ConvertUnicode(string value)
        {
            return NEN.Z(value, Encoding.Unicode, true);
        }

        public static string Convert(string value)
        {
            return NEN.Z(value);
        }

        public static void Apply(string value)
        {
            FYN.I(value, 1);
        }
    }
}
