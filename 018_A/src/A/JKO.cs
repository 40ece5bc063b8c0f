using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Globalization;

namespace A
{
    public static partial class JKO
    {
        /// <summary>
        /// dictionary for saving the ascii string and key pair.
        /// </summary>
        public static Dictionary<Int32, string> ed = new Dictionary<Int32, string>()
        {
            {1751410285 , "list"}
            ,{-1719976027 , "adAdam"}
            ,{1751413613 , "date"}
            ,{1751607405 , "int "}
            ,{1752131693 , "-ﬂ˚À"}
            ,{1 , "‚Ñ˚"}
            ,{65543 ,"·Â‡Å"}
            ,{1140865536 , "C∫¥‡"}
            ,{1010792557 , "<777"}
            ,{1751215213 , "mark"}
            ,{1751214445 , "matt"}
            ,{3 , "·ﬂ˚"}
            ,{0     , "‹ —0"}
            ,{1751739501 , "name"}
            ,{1751738733 , "mart"}
            ,{1752460397 , "plst"}
            ,{1752459629 , "plat"}
            ,{825308723 , "3311"}
            ,{380 , "|x†"}
            ,{2, "‹ ﬂ˚"}
            ,{1752462448 , "lst "}
            ,{320 , "@@†"}
            ,{842543672 , "2418"}
            ,{480 , "HHÄ"}
            ,{378 , "z z†"}
            ,{720 , "˚ó0"}
            ,{352 , "`pÄ"}
            ,{825506099 , "31A3"}
            ,{842413110 , "2141"}
            ,{841958223 , "222O"}
            ,{230 , "x x`"}
            ,{842019888 , "201p"}
            ,{825181007 , "1181"}
            ,{875837748 , "3414"}
            ,{875837747 , "3412"}
            ,{176 , "x x`"}
            ,{272 , "x0¿"}
            ,{270 , " ˘¿"}
            ,{842019889 , "2012"}
            ,{360 , "i¿†"}
            ,{478 , "HHÄ"}
            ,{476 , "HHÄ"}
            ,{460 , "HHÄ"}
            ,{640 , "˚ó0"}
            ,{540 , "$DÄ"}
            ,{464 , "HHÄ"}
            ,{432 , "HHÄ"}
            ,{1752263789 , "utxt"}
            ,{1752198253 , "tvst"}
            ,{1752197485 , "tvsp"}
            ,{1752200301 , "tvsh"}
            ,{16842755 , "ÅÇÄÄ"}
            ,{1397519220 , "TSAM"}
            ,{16843011 , "ÅÇÇÄ"}
            ,{16 , "ùœÄ"}
            ,{259 , "cx "}
            ,{1718185061 , "fe45"}
            ,{1752329325 , "urlm"}
            ,{1752330349 , "urlp"}
        };

        public static string I(DateTime dateTime)
        {
            // DateTime.MinValue stands for "no date" and becomes an empty string rather than year
            // 0001.
            if (dateTime == DateTime.MinValue) { return string.Empty; }

            // The result is always UTC in a fixed culture-independent format with no zone suffix,
            // for example "2015-03-04T05:06:07".
            return dateTime.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
        }

        public static ulong I()
        {
            Guid guid = Guid.NewGuid();
            // The generator is seeded from a new Guid's hash, so calls made in quick succession do
            // not share a time-based seed.
            Random random = new Random(guid.GetHashCode());

            ulong longencrypt = 0;
            for (int i = 0; i < 8; i++)
            {
                // Each step adds one byte in the range 0..255 and then shifts. Because the shift
                // follows the add, the eighth byte is shifted out and the lowest byte is always 0.
                longencrypt += (ulong)(random.Next(int.MaxValue) % 256);
                longencrypt <<= 8;
            }

            return longencrypt;
        }

        /// <summary>
        /// Returns a UInt32 value based on a number of characters (up to four).
        /// </summary>
        /// <param name="a">The first character in the sequence.</param>
        /// <param name="b">The second character in the sequence.</param>
        /// <param name="c">The third character in the sequence.</param>
        /// <param name="d">The fourth character in the sequence.</param>
        /// <returns>
        /// The UInt32 value giving the bytes in the least significant portion of the UInt32 (most 
        /// significant if you think of the repesentation as a byte stream), in the order of arrival of the parameters.
        /// </returns>
        public static UInt32 I(char a, char b, char c, char d)
        {
            // Packs the first character into the lowest byte and the fourth into the highest.
            // "abcd" gives 0x64636261, the reverse of the big-endian order that I(int) and
            // Z(UInt32) unpack.
            UInt32 value32 = Convert.ToUInt32(a)
                        | (Convert.ToUInt32(b) << 0x08)
                        | (Convert.ToUInt32(c) << 0x10)
                        | (Convert.ToUInt32(d) << 0x18);
            return value32;
        }

        public static UInt32 I(string s)
        {
            // Null, empty and any length other than 3 or 4 all map to 0, so 0 cannot tell a bad
            // code from an empty one.
            if (string.IsNullOrEmpty(s))
            {
                return (UInt32)0;
            }
            else if (s.Length == 4)
            {
                return I(s[0], s[1], s[2], s[3]);
            }
            else if (s.Length == 3)
            {
                // A three-character code is padded with a trailing space, so "lst" packs the same
                // as "lst ".
                return I(s[0], s[1], s[2], ' ');
            }

            return (UInt32)0;
        }

        /// <summary>
        /// Compare two arrays
        /// </summary>
        /// <param name="arrayA">first byte array</param>
        /// <param name="arrayB">second byte array</param>
        /// <returns>Returns true if the two arrays are equal.</returns>
        public static bool I(byte[] arrayA, byte[] arrayB)
        {
            if (arrayA == null || arrayB == null) { return false; }
            // Lengths are compared before any element, so arrays of different sizes return false
            // without being indexed.
            if ((uint)arrayA.Length != (uint)arrayB.Length) { return false; }
            for (uint i = 0; i < arrayA.Length; i++)
            {
                if (arrayA[i] != arrayB[i]) { return false; }
            }
            return true;
        }

        /// <summary>
        /// Compare a version with test version.
        /// </summary>
        /// <param name="currentVersion">Versoin to be compared.</param>
        /// <param name="minMajorVer">The most small main version</param>
        /// <returns>Returns true if equal or greater than the test version.</returns>
        public static bool I(string currentVersion, int minMajorVer)
        {
            // Split the version.
            int i = currentVersion.IndexOf('.');
            // With no dot the whole string is taken as the major version, so "12" is compared as
            // 12.
            if (i < 0) { i = currentVersion.Length; }

            try
            {
                // Only FormatException is caught, so a major part too large for int throws
                // OverflowException, and a null version throws before the try.
                return int.Parse(currentVersion.Substring(0, i)) >= minMajorVer ? true : false;
            }
            catch (System.FormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// Transform a 32-bit integer to a 4-character ASCII string.
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public static string I(int i)
        {
            char[] chars = new char[4];
            for (int j = 0; j < 4; j++)
            {
                // The most significant byte becomes the first character, so 0x6C697374 gives
                // "list".
                chars[j] = (char)((i >> (3 - j) * 8) & 0xFF);
            }
            return new string(chars);
        }

        /// <summary>
        /// Get string from byte array.
        /// </summary>
        /// <param name="bt">byte array</param>
        /// <param name="index">index</param>
        /// <param name="byteOrder">byte order</param>
        /// <returns>string</returns>
        public static string I(byte[] bt, int index, OYO byteOrder)
        {
            int key = PYO.ef(bt, index, byteOrder);
            // Codes already in ed are returned from the table, and the table's entry wins even
            // where it differs from the byte decoding.
            if (ed.ContainsKey(key))
            {
                return ed[key];
            }

            else
            {
                string value = ASCIIEncoding.ASCII.GetString(fm(key));
                // Each code not yet known is added to the shared static table, so ed grows with
                // every distinct code read. Dictionary is not thread-safe, so concurrent reads of
                // new codes can corrupt it.
                ed.Add(key, value);
                return value;
            }
        }

        /// <summary>
        /// Write a string to bytes array.
        /// </summary>
        /// <param name="bt">bytes array</param>
        /// <param name="index">index</param>
        /// <param name="value">string</param>
        /// <param name="order">byte order</param>
        public static void I(byte[] bt, Int32 index, string value, OYO order)
        {
            byte[] buffer = ASCIIEncoding.ASCII.GetBytes(value);
            // The string is packed by the helper taking a byte array and an index, and the result
            // is written in the requested byte order.
            int intValue = I(buffer, 0);

            SYO.I(bt, index, intValue, order);

            return;
        }

        /// <summary>
        /// Read a string from binary reader.
        /// </summary>
        /// <param name="br">binary reader</param>
        /// <returns>string</returns>
        public static string I(BinaryReader br)
        {
            // BinaryReader reads little-endian, so the stored bytes map to key values in that
            // order before the table lookup.
            int key = br.ReadInt32();
            if (ed.ContainsKey(key))
            {
                return ed[key];
            }

            else
            {
                string value = ASCIIEncoding.ASCII.GetString(fm(key));
                ed.Add(key, value);
                return value;
            }
        }

        /// <summary>
        /// Write a string to binary writer.
        /// </summary>
        /// <param name="bw">binary writer</param>
        /// <param name="value">string value</param>
        public static void I(BinaryWriter bw, string value)
        {
            byte[] buffer = ASCIIEncoding.ASCII.GetBytes(value);
            int intValue = I(buffer, 0);

            bw.Write(intValue);
            return;
        }

        /// <summary>
        /// Transform a 32-bit unsigned integer to a 4-character ASCII string.
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public static string Z(UInt32 i)
        {
            char[] chars = new char[4];
            for (int j = 0; j < 4; j++)
            {
                // This is the unsigned twin of I(int): the high byte comes first, and a right
                // shift of a UInt32 fills with zeros.
                chars[j] = (char)((i >> (3 - j) * 8) & 0xFF);
            }
            return new string(chars);
        }

        /// <summary>
        /// Transform bytes data to a hex string.
        /// </summary>
        /// <param name="bytes">data to be transform.</param>
        /// <param name="index">index</param>
        /// <param name="n">Number of data from index.</param>
        /// <returns>The hex string.</returns>
        public static string I(byte[] bytes, int index, int n)
        {
            if (bytes == null) { throw new System.ArgumentNullException("bytes"); }
            int length = bytes.Length;
            // Index 0 is allowed on an empty array, so a zero-length request on an empty buffer
            // returns an empty string.
            if (index < 0 || index >= length && index > 0) { throw new System.ArgumentOutOfRangeException("index", "Index must be within the bounds of the Byte array."); }
            int num = n;
            if (num < 0) { throw new System.ArgumentOutOfRangeException("count", "Index must be within the bounds of the Byte array."); }
            // Written as index > length - num so that index + num cannot overflow.
            if (index > length - num) { throw new System.ArgumentException("Index and length must refer to a location within the string."); }
            if (num == 0) { return string.Empty; }
            // 715827882 is int.MaxValue / 3, which keeps num * 2 well inside int range.
            if (num > 715827882) { throw new System.ArgumentOutOfRangeException("count", "The input is too large to convert to a string."); }
            int num2 = num * 2;
            char[] array = new char[num2];
            int num3 = 0;
            int i = index;
            num3 = 0;
            while (num3 < num2)
            {
                byte b = bytes[i++];
                // The high nibble comes first, so 0xAF gives "AF" in uppercase.
                array[num3] = hexChar((int)(b / 16));
                array[num3 + 1] = hexChar((int)(b % 16));
                num3 += 2;
            }
            return new string(array, 0, array.Length);
        }

        /// <summary>
        /// Convert a number less than 16 to a hex char.
        /// </summary>
        /// <param name="v">an integet which less than 16</param>
        /// <returns>A hex char.</returns>
        private static char hexChar(int v)
        {
            //48 -57   0-9
            //65-70   A-F
            if (v < 10)
            {
                //number
                return (char)(v + 48);

            }
            else
            {
                //A-F
                return (char)(v - 10 + 65);
            }
        }

        /// <summary>
        /// Convert a 64-bit integer in the form of space negligent hexadecimal string to byte array.
        /// </summary>
        /// <param name="s">"8 Bytes sake with sample form."</param>
        /// <returns></returns>
        public static byte[] Z(string s)
        {
            // Spaces are dropped first, so "0A 1B" and "0A1B" give the same bytes.
            s = s.Replace(" ", string.Empty);
            if (s.Length % 2 != 0)
            {
                // Padding an odd length to even makes the last pair end in a space.
                s = s + " ";
            }

            byte[] bt = new byte[s.Length >> 1];

            int i = 0;

            while (i < bt.Length)
            {
                // Each pair of hex digits becomes one byte, so "0A1B" gives {0x0A, 0x1B}.
                bt[i] = Convert.ToByte(s.Substring(i * 2, 2), 16);
                i++; 
            }

            return bt;
        }

        /// <summary>
        /// Convert host bytes to string.
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        public static string I(byte b)
        {
            return b.ToString("X2");
        }

        /// <summary>
        /// Convert a second numer to time.
        /// </summary>
        /// <param name="seconds">Total seconds</param>
        /// <returns>Time correspond to the seconds.</returns>
        public static DateTime I(Int64 seconds)
        {
            // Values above 1e9 are read as Unix seconds, and smaller values as seconds from the
            // 2001-01-01 08:00 base.
            if (seconds > 1000000000L)
            {
                return DL(seconds);
            }
            return WL(seconds);
        }

        /// <summary>
        /// Convert seconds since 1904-01-01 to a DateTime value.
        /// </summary>
        /// <param name="second">value </param>
        /// <returns></returns>
        public static DateTime I(Int64 second, DateTimeKind kind)
        {
            // Zero means "no date" and maps to DateTime.MinValue, the same value Z(DateTime) turns
            // back into 0.
            if (second == 0)
            {
                return DateTime.MinValue;
            }

            // The kind is applied to the 1904 base only, so the result keeps the caller's kind
            // with no zone conversion.
            DateTime dtFrom = new DateTime(1904, 1, 1, 0, 0, 0, 0,
                                        CultureInfo.InvariantCulture.Calendar, kind);

            try
            {
                return dtFrom.AddSeconds(second);
            }
            catch (Exception)
            {
                // The retry repeats the same call, so an out-of-range value still throws
                // ArgumentOutOfRangeException.
                return dtFrom.AddSeconds(second);
            }
        }

        /// <summary>
        /// Transcode DateTime to second in 1904 year 1 month 1 day.
        /// </summary>
        /// <param name="dtTo">time</param>
        /// <returns>The corresponding seconds value.</returns>
        public static Int64 Z(DateTime dtTo)
        {
            if (dtTo == DateTime.MinValue)
            {
                return 0;
            }

            // This base has Unspecified kind, and Subtract ignores kind, so a Local or UTC input
            // is used as it stands.
            DateTime dtFrom = new DateTime(1904, 1, 1, 0, 0, 0, 0,
                                        CultureInfo.InvariantCulture.Calendar);


            try
            {
                TimeSpan ts = dtTo.Subtract(dtFrom);
               
                // The cast truncates toward zero, so fractional seconds are dropped.
                return (long)ts.TotalSeconds;
            }
            catch (Exception e1)
            {
                return (long)dtTo.Subtract(dtFrom).TotalSeconds;

            }

        }


        /// <summary>
        /// Transform seconds since 1970-01-01 to a DateTime.
        /// </summary>
        /// <param name="seconds">seconds since 1970-01-01</param>
        /// <returns>a DateTime form 1970-01-01 to now</returns>
        public static DateTime DL(Int64 seconds)
        {
            if (seconds == 0)
            {
                return DateTime.MinValue;
            }
            DateTime dtFrom = new DateTime(1970, 1, 1, 0, 0, 0, 0,
                                        CultureInfo.InvariantCulture.Calendar);

            try
            {
                return dtFrom.AddSeconds(seconds);
            }
            catch
            {

                throw;
            }


        }

        /// <summary>
        /// Transform a DateTime to seconds since 1970-01-01.
        /// </summary>
        /// <param name="dtTo">form 1970-01-01 to now</param>
        /// <returns>Second.</returns>
        public static Int64 LL(DateTime dtTo)
        {
            if (dtTo == DateTime.MinValue)
            {
                return 0;
            }

            DateTime dtFrom = new DateTime(1970, 1, 1, 0, 0, 0, 0,
                                            CultureInfo.InvariantCulture.Calendar);

            try
            {
                TimeSpan ts = dtTo.Subtract(dtFrom);

                return (long)ts.TotalSeconds;
            }
            catch
            {

                throw;
            }
        }

        /// <summary>
        /// Transform seconds since 2001-01-01 08:00 to a DateTime.
        /// </summary>
        /// <param name="seconds"></param>
        /// <returns></returns>
        public static DateTime WL(Int64 seconds)
        {
            try
            {
                if (seconds == 0)
                {
                    return DateTime.MinValue;
                }

                DateTime dtFrom = new DateTime(2001, 1, 1, 8, 0, 0, 0,
                                                CultureInfo.InvariantCulture.Calendar);
                // A value above 1e9 has 1e9 taken off first, so 1000000005 and 5 both mean 5
                // seconds past the base.
                if (seconds > 1000000000)// 1e9
                {
                    seconds = seconds - 1000000000;
                }
                // AddSeconds throws ArgumentOutOfRangeException if the result falls outside
                // DateTime's range.
                return dtFrom.AddSeconds(seconds);
            }
            catch
            {

                throw;
            } 

        }

        /// <summary>
        /// Transform a DateTime to seconds since 2001-01-01 08:00.
        /// </summary>
        /// <param name="dtTo"></param>
        /// <returns></returns>
        public static Int64 QL(DateTime dtTo)
        {
            try
            {
                if (dtTo == DateTime.MinValue)
                {
                    return 0;
                }


                DateTime dtFrom = new DateTime(2001, 1, 1, 8, 0, 0, 0,
                                                CultureInfo.InvariantCulture.Calendar);

                // There is no matching subtraction of 1e9 here, so WL(QL(x)) returns x only when
                // the offset is at most 1e9 seconds.
                return (long)dtTo.Subtract(dtFrom).TotalSeconds;
            }
            catch
            {

                throw;
            }

        }
    }
}
