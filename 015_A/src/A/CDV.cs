/*
 * Converts calendar repeat settings between CalendarEventRepeatType, the integer frequency codes 1
 * to 4 and frequency strings supplied by RLV.I, and decodes URL-encoded text. GetFrequency and
 * GetRepeatType(int) are inverse mappings, except that the three weekly variants all map to 2. The
 * GetRepeatType overloads use flag and specifier, or the weekday arrays, to tell those variants
 * apart again. UrlDecode walks its input once and hands plain characters and %XX bytes to a
 * private UrlDecoder. The decoder holds bytes back until a character or the end of input arrives,
 * then converts them with the given encoding, so multi-byte sequences decode together.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZALRELIN.Device;

namespace A
{
    
    public class CDV
    {

        #region New_Calendar


        /// <summary>
        /// 日历数据
        /// </summary>
        public const string m_CalendarSqliteFilePath = "Calendar.sqlitedb";

        public const string m_ExtraSqliteFilePath = "Extras.db";

        /// <summary>
        /// 工作日名称数组
        /// </summary>
        public static string[] calendarfrequencyarray = new string[] { RLV.I(6365), RLV.I(6378), RLV.I(6393), RLV.I(6412), RLV.I(6429) };

        /// <summary>
        /// 根据频率获取日历重复周期
        /// </summary>
        /// <param name="frequency"></param>
        /// <param name="flag"></param>
        /// <param name="specifier"></param>
        /// <returns></returns>
        public static CalendarEventRepeatType GetRepeatType(int frequency, int flag = 1, string specifier="")
        {

            // Maps the integer codes that GetFrequency writes back to a type: 1 is Daily, 2 is one
            // of the weekly variants, 3 is Monthly, 4 is Yearly and anything else is None.
            CalendarEventRepeatType rt = CalendarEventRepeatType.None;
            switch (frequency)
            {
                case 1:
                    rt = CalendarEventRepeatType.Daily;
                    break;
                case 2:
                    // Code 2 alone cannot tell the three weekly variants apart. Flag 2 picks
                    // Work_day_Weekly whatever the specifier is, and otherwise the specifier test
                    // decides.
                    if (flag == 2)
                    {
                        rt = CalendarEventRepeatType.Work_day_Weekly;
                    }
                    else
                    {
                        // Working_day is chosen only when KLV.I holds for the specifier and
                        // RLV.I(6259); any other specifier, including the default empty one when
                        // KLV.I fails, gives Weekly.
                        if (KLV.I(specifier, RLV.I(6259)))
                        {
                            rt = CalendarEventRepeatType.Working_day;
                        }
                        else
                        {
                            rt = CalendarEventRepeatType.Weekly;
                        }
                    }
                    break;
                case 3:
                    rt = CalendarEventRepeatType.Monthly;
                    break;
                case 4:
                    rt = CalendarEventRepeatType.Yearly;
                    break;
                default:
                    rt = CalendarEventRepeatType.None;
                    break;
            }
            return rt;
        }
        /// <summary>
        /// 根据日期重复周期获取日期类型
        /// </summary>
        /// <param name="wweek"></param>
        /// <param name="flag"></param>
        /// <param name="weekarray"></param>
        /// <param name="valuearray"></param>
        /// <returns></returns>
        public static CalendarEventRepeatType GetRepeatType(string wweek, int flag = 1, string[] weekarray = null, int[] valuearray = null)
        {
            // Matches the strings GetFrequencyString produces (RLV.I 6302, 6313, 6326 and 6341,
            // each compared through KLV.I), so Daily, Monthly and Yearly round-trip between the
            // two methods. A null or unmatched string gives None.
            CalendarEventRepeatType rt = CalendarEventRepeatType.None;
            if (wweek == null)
            {
                rt = CalendarEventRepeatType.None;
                return rt;
            }
            else if (KLV.I(wweek, RLV.I(6302)))
            {

                rt = CalendarEventRepeatType.Daily;
            }
            else if (KLV.I(wweek, RLV.I(6313)))
            {

                // In the weekly branch, flag 2 gives Work_day_Weekly and flag 1 goes on to the
                // weekday check. Any other flag leaves the result at None.
                if (flag == 2)
                {
                    rt = CalendarEventRepeatType.Work_day_Weekly;
                }
                else if (flag == 1)
                {
                    // Working_day needs both arrays present with exactly five entries each. Only
                    // valuearray's length is checked, while every weekarray entry, lower-cased,
                    // must appear in calendarfrequencyarray. A missing, shorter or longer array
                    // gives Weekly.
                    if (weekarray != null && weekarray.Length == 5 && valuearray != null && valuearray.Length == 5)
                    {
                        bool flag2 = true;
                        // List.Contains compares strings ordinally, so only the weekarray side is
                        // lower-cased; calendarfrequencyarray values are matched exactly as RLV.I
                        // returns them.
                        List<string> listarray = new List<string>(calendarfrequencyarray);
                        foreach (var item in weekarray)
                        {
                            // A single unmatched entry is enough to fall back to Weekly.
                            if (!listarray.Contains(item.ToLower()))
                            {
                                flag2 = false;
                                break;
                            }
                        }
                        if (flag2)
                        {
                            rt = CalendarEventRepeatType.Working_day;
                        }
                        else
                        {
                            rt = CalendarEventRepeatType.Weekly;
                        }
                    }
                    else
                    {
                        rt = CalendarEventRepeatType.Weekly;
                    }
                }
            }
            else if (KLV.I(wweek, RLV.I(6326)))
            {

                rt = CalendarEventRepeatType.Monthly;
            }
            else if (KLV.I(wweek, RLV.I(6341)))
            {

                rt = CalendarEventRepeatType.Yearly;
            }
            else
            {
                rt = CalendarEventRepeatType.None;
            }
            return rt;
        }


        /// <summary>
        /// 根据日期类型获取日历重复周期
        /// </summary>
        /// <param name="repeattype"></param>
        /// <returns></returns>
        public static int GetFrequency(CalendarEventRepeatType repeattype)
        {
            // Inverse of GetRepeatType(int). Working_day, Weekly and Work_day_Weekly all become 2,
            // so the distinction is lost here; KDV.InsertRecurrence stores it as interval 2 for
            // Work_day_Weekly. None and unknown values give 0, which KDV treats as no recurrence.
            int frequency = 0;
            switch (repeattype)
            {
                case CalendarEventRepeatType.Daily:
                    frequency = 1;
                    break;
                case CalendarEventRepeatType.Working_day:
                case CalendarEventRepeatType.Weekly:
                case CalendarEventRepeatType.Work_day_Weekly:
                    frequency = 2;
                    break;
                case CalendarEventRepeatType.Monthly:
                    frequency = 3;
                    break;
                case CalendarEventRepeatType.Yearly:
                    frequency = 4;
                    break;
                default:
                    frequency = 0;
                    break;
            }
            return frequency;
        }


        /// <summary>
        /// 根据日期类型获取重复周期字符串
        /// </summary>
        /// <param name="repeattype"></param>
        /// <returns></returns>
        public static string GetFrequencyString(CalendarEventRepeatType repeattype)
        {
            // Returns the strings GetRepeatType(string) matches, grouping the three weekly
            // variants under RLV.I(6313). None and unknown values give string.Empty.
            string frequency = string.Empty;
            switch (repeattype)
            {
                case CalendarEventRepeatType.Daily:
                    frequency = RLV.I(6302);
                    break;
                case CalendarEventRepeatType.Working_day:
                case CalendarEventRepeatType.Weekly:
                case CalendarEventRepeatType.Work_day_Weekly:
                    frequency = RLV.I(6313);
                    break;
                case CalendarEventRepeatType.Monthly:
                    frequency = RLV.I(6326);
                    break;
                case CalendarEventRepeatType.Yearly:
                    frequency = RLV.I(6341);
                    break;
                default:
                    frequency = string.Empty;
                    break;
            }
            return frequency;
        }

        #endregion

        #region UrlEncode


        /// <summary>
        /// Returns the value of one hex digit in either case, for example 'b' gives 11. Any other
        /// character gives -1, which lets UrlDecode reject the escape.
        /// </summary>
        private static int HexToInt(char c)
        {
            if ((c >= '0') && (c <= '9'))
            {
                return c - '0';
            }
            if ((c >= 'A') && (c <= 'F'))
            {
                // Worked example: for 'C', (10 + 67) - 65 = 12.
                return (10 + c) - 'A';
            }
            if ((c >= 'a') && (c <= 'f'))
            {
                return (10 + c) - 'a';
            }
            return -1;
        }

        /// <summary>
        /// Collects decoded output in order. Raw bytes wait in byteBuffer until a char or the end
        /// of input pushes them through the encoding into charBuffer, so a multi-byte sequence
        /// spread over several %XX escapes becomes one character.
        /// </summary>
        private class UrlDecoder
        {
            private int bufferSize;
            private byte[] byteBuffer;
            private char[] charBuffer;
            private Encoding encoding;
            /// <summary>
            /// numBytes counts pending bytes that are not yet decoded; numChars counts characters
            /// already in charBuffer.
            /// </summary>
            private int numBytes;
            private int numChars;

            internal UrlDecoder(int maxBytes, Encoding encoding)
            {
                // Both buffers get the input length as their capacity; each input character or
                // escape adds at most one byte or one char.
                bufferSize = maxBytes;
                this.encoding = encoding;
                charBuffer = new char[maxBytes];
            }

            internal void AddByte(byte b)
            {
                // The byte buffer is allocated only when the first byte arrives, so input made
                // only of non-ASCII characters and %u escapes never creates it.
                if (byteBuffer == null)
                {
                    byteBuffer = new byte[bufferSize];
                }
                byteBuffer[numBytes++] = b;
            }

            internal void AddChar(char ch)
            {
                // Pending bytes are decoded first so that they keep their place ahead of ch.
                if (numBytes > 0)
                {
                    FlushBytes();
                }
                charBuffer[numChars++] = ch;
            }

            private void FlushBytes()
            {
                if (numBytes > 0)
                {
                    // GetChars writes after the characters already present and returns how many it
                    // produced. numBytes is then reset so the same bytes are not decoded twice.
                    numChars += encoding.GetChars(byteBuffer, 0, numBytes, charBuffer, numChars);
                    numBytes = 0;
                }
            }

            internal string GetString()
            {
                // Decodes any bytes still waiting when the input ends.
                if (numBytes > 0)
                {
                    FlushBytes();
                }
                if (numChars <= 0)
                {
                    return string.Empty;
                }
                return new string(charBuffer, 0, numChars);
            }
        }

        public static string UrlDecode(string value, Encoding encoding)
        {
            // Null or empty input is returned unchanged, so null stays null.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            int length = value.Length;
            UrlDecoder decoder = new UrlDecoder(length, encoding);
            for (int i = 0; i < length; i++)
            {
                char ch = value[i];
                // A '+' decodes to a space, so "a+b" gives "a b".
                if (ch == '+')
                {
                    ch = ' ';
                }
                else if ((ch == '%') && (i < (length - 2)))
                {
                    // Reaching this point needs a '%' with at least two characters after it. A
                    // %uXXXX escape also needs five characters after the '%' and four valid hex
                    // digits, and it yields one UTF-16 char directly: %u4E2D gives
                    // (4<<12)|(14<<8)|(2<<4)|13 = 0x4E2D.
                    if ((value[i + 1] == 'u') && (i < (length - 5)))
                    {
                        int num1 = HexToInt(value[i + 2]);
                        int num2 = HexToInt(value[i + 3]);
                        int num3 = HexToInt(value[i + 4]);
                        int num4 = HexToInt(value[i + 5]);
                        if ((num1 >= 0) && (num2 >= 0) && (num3 >= 0) && (num4 >= 0))
                        {
                            ch = (char)(((num1 << 12) | (num2 << 8)) | (num3 << 4) | num4);
                            i += 5;
                            decoder.AddChar(ch);
                            continue;
                        }
                    }
                    else
                    {
                        // Each %XX becomes one byte for the decoder, so %E4%B8%AD under UTF-8
                        // collects three bytes that decode together to U+4E2D. If a digit is
                        // invalid, or a %u escape is too short or invalid, the '%' falls through
                        // and is kept as a literal.
                        int high = HexToInt(value[i + 1]);
                        int low = HexToInt(value[i + 2]);
                        if ((high >= 0) && (low >= 0))
                        {
                            byte b = (byte)((high << 4) | low);
                            // Adding 2 here plus the loop's i++ steps over all three characters of
                            // the escape.
                            i += 2;
                            decoder.AddByte(b);
                            continue;
                        }
                    }
                }
                // The mask 65408 (0xFF80) is zero only for code points below 128. ASCII characters
                // therefore join the byte buffer and decode with neighbouring bytes, while other
                // characters go in as chars.
                if ((ch & 65408) == 0)
                {
                    decoder.AddByte((byte)ch);
                }
                else
                {
                    decoder.AddChar(ch);
                }
            }
            return decoder.GetString();
        }

        #endregion
    }
}
