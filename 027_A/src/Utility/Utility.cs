/*
 * Shared helpers and types: enums for result, task, error, log and transfer states, a
 * progress-task contract, a plain data struct, and three static helper classes. MimeTypeHelper
 * builds its lookup tables once, in its static constructor. Those tables map extension to MIME
 * type, MIME type to extension (built by reversing the first), and MIME type to file-type text.
 * Its methods chain through the tables: a path goes through NKN.QL to GetMimeTypeFromExtension,
 * and a MIME type leads on to file-type text. StringHelper holds stateless string routines that
 * accept null, including UTF-8 reading from unmanaged memory and XML escaping through XmlWriter
 * and XmlReader. XmlHelper finds, reads, writes, creates and removes child nodes of an XmlElement
 * by case-insensitive name, and its setters create the child on first write.
 */
using System;
using A;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;

namespace Utility
{
    /// <summary>
    /// None is 0, so a default-initialised value means no outcome yet; Success, Failure and
    /// Canceled take 1, 2 and 3.
    /// </summary>
    public enum ResultState : int
    {
        None = 0,
        Success,
        Failure,
        Canceled
    }

    /// <summary>
    /// Idle is 0 and so the default; Running, Completed and Failed follow as 1 to 3.
    /// </summary>
    public enum TaskState : int
    {
        Idle = 0,
        Running,
        Completed,
        Failed
    }

    /// <summary>
    /// None is 0 and each ErrorN carries the value N, so Error1 is 1 and Error20 is 20, and a cast
    /// from int keeps that mapping.
    /// </summary>
    public enum ErrorCode : int
    {
        None = 0,
        Error1,
        Error2,
        Error3,
        Error4,
        Error5,
        Error6,
        Error7,
        Error8,
        Error9,
        Error10,
        Error11,
        Error12,
        Error13,
        Error14,
        Error15,
        Error16,
        Error17,
        Error18,
        Error19,
        Error20
    }

    /// <summary>
    /// Values are not consecutive: Intel is 0, IA64 6, Amd64 9 and Unknown 65535. Casting any other
    /// number gives an unnamed value rather than Unknown.
    /// </summary>
    public enum CpuArchitecture : int
    {
        Intel = 0,
        IA64 = 6,
        Amd64 = 9,
        Unknown = 65535
    }

    /// <summary>
    /// Starts at 1, so default(Priority) is 0 and matches no named member; Normal is 2 and High is
    /// 3.
    /// </summary>
    public enum Priority : int
    {
        Low = 1,
        Normal,
        High
    }

    /// <summary>
    /// Both is 3, which equals Import | Export numerically, but the enum has no Flags attribute, so
    /// test for Both by equality.
    /// </summary>
    public enum TransferDirection : int
    {
        Import = 1,
        Export,
        Both
    }

    /// <summary>
    /// Values rise from None at 0 to Verbose at 4, so levels can be compared numerically.
    /// </summary>
    public enum LogLevel : int
    {
        None = 0,
        Error,
        Warning,
        Info,
        Verbose
    }

    /// <summary>
    /// Bit flags that combine with |. Default and Standard are both 17, Console (1) plus Trace
    /// (16); All is 31, the sum 1+2+4+8+16 of the five single flags.
    /// </summary>
    [Flags]
    public enum LogOutput : int
    {
        None = 0,
        Console = 1,
        File = 2,
        Debug = 4,
        EventLog = 8,
        Trace = 16,
        Default = 17,
        Standard = 17,
        All = 31
    }

    /// <summary>
    /// State gives the current TaskState, and ProgressChanged uses the System.ComponentModel
    /// ProgressChangedEventHandler delegate.
    /// </summary>
    public interface IProgressTask
    {
        TaskState State
        {
            get;
        }

        event ProgressChangedEventHandler ProgressChanged;
    }

    /// <summary>
    /// A plain value type with public fields and no methods. The three IntPtr fields are 4 or 8
    /// bytes depending on the process's pointer size, so the struct's size differs between 32- and
    /// 64-bit processes.
    /// </summary>
    public struct SystemInfo
    {
        public short ProcessorArchitecture;

        public short Reserved;

        public int PageSize;

        public IntPtr MinimumApplicationAddress;

        public IntPtr MaximumApplicationAddress;

        public IntPtr ActiveProcessorMask;

        public int NumberOfProcessors;

        public int ProcessorType;

        public int AllocationGranularity;

        public short ProcessorLevel;

        public short ProcessorRevision;
    }

    /// <summary>
    /// The string constants are MIME strings for callers to use directly and take no part in the
    /// lookup tables built below.
    /// </summary>
    public static class MimeTypeHelper
    {
        #region Public String Constants

        public const string TextPlain = @"text/plain";
        public const string VideoMp4 = @"video/mp4";
        public const string AudioMpeg = @"audio/mpeg";
        public const string ImageJpeg = @"image/jpeg";
        public const string ImagePng = @"image/png";

        public const string TextVCard = @"text/vcard";
        public const string TextXVCard = @"text/x-vcard";
        public const string ApplicationEpub = @"application/epub+zip";
        public const string ApplicationZip = @"application/zip";
        public const string ApplicationIphone = @"application/iphone";
        public const string ApplicationSmil  = @"application/smil";
        public const string ApplicationOctetStream = @"application/octet-stream";

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Null or empty paths give string.Empty; otherwise whatever NKN.QL returns for the path is
        /// handed to GetMimeTypeFromExtension, whose normalising and lookup rules then apply.
        /// </summary>
        public static string GetMimeTypeFromPath(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                path = NKN.QL(path);
                return GetMimeTypeFromExtension(path);
            }

            return string.Empty;
        }

        /// <summary>
        /// Trims whitespace, strips every leading dot and lower-cases with the current culture, so
        /// " ..Txt " becomes the key "txt". Null or empty input returns string.Empty, but a key
        /// missing from the table returns null, because TryGetValue sets its out argument to
        /// default on a miss.
        /// </summary>
        public static string GetMimeTypeFromExtension(string extension)
        {
            string mimeType = string.Empty;

            if (!string.IsNullOrEmpty(extension))
            {
                extension = extension.Trim();
                string key = extension.TrimStart(new char[]
                {
                    '.'
                });
                key = key.ToLower();
                extensionToMimeType.TryGetValue(key, out mimeType);
            }

            return mimeType;
        }

        /// <summary>
        /// There is no normalisation here: the MIME type must match a stored key exactly, case
        /// included. A miss returns null, not string.Empty, and a null argument makes
        /// Dictionary.TryGetValue throw ArgumentNullException.
        /// </summary>
        public static string GetExtensionFromMimeType(string mimeType)
        {
            string value = string.Empty;
            mimeTypeToExtension.TryGetValue(mimeType, out value);
            return value;
        }

        /// <summary>
        /// Tries fileTypes first; on a miss it asks GetExtensionFromMimeType and fills the format
        /// string from WFN.I with that extension. If neither table knows the type, the result is
        /// null, left there by the failed TryGetValue. Null or empty input gives string.Empty.
        /// </summary>
        public static string GetFileTypeFromMimeType(string mimeType)
        {
            string value = string.Empty;
            if (!string.IsNullOrEmpty(mimeType))
            {
                // Because of this lower-casing, only lower-case keys in fileTypes and
                // mimeTypeToExtension can match on this path.
                mimeType = mimeType.ToLower();
                if (!fileTypes.TryGetValue(mimeType, out value))
                {
                    string text = GetExtensionFromMimeType(mimeType);
                    if (!string.IsNullOrEmpty(text))
                    {
                        value = string.Format(WFN.I(3879), text);
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Normalises like GetMimeTypeFromExtension, then maps extension to MIME type to fileTypes
        /// entry. When either lookup fails, the format string is filled with the normalised
        /// extension, so an unknown " .Xyz" yields that text built from "xyz". Null is never
        /// returned for non-null input.
        /// </summary>
        public static string GetFileTypeFromExtension(string extension)
        {
            string value = string.Empty;
            if (!string.IsNullOrEmpty(extension))
            {
                extension = extension.Trim();
                extension = extension.TrimStart(new char[]
                {
                    '.'
                });
                extension = extension.ToLower();
                string text = GetMimeTypeFromExtension(extension);
                if (string.IsNullOrEmpty(text) || !fileTypes.TryGetValue(text, out value))
                {
                    value = string.Format(WFN.I(3879), extension);
                }
            }

            return value;
        }

        #endregion

        #region Private Static Fields

        /// <summary>
        /// Keyed by MIME type, as GetFileTypeFromExtension shows by looking it up with the MIME
        /// type it found. The values are file-type text and may repeat across keys.
        /// </summary>
        private static Dictionary<string, string> fileTypes;

        #endregion

        #region Private Static Fields

        /// <summary>
        /// Reverse of extensionToMimeType, filled only in the static constructor; for a MIME type
        /// reached from several extensions it holds just one of them.
        /// </summary>
        private static Dictionary<string, string> mimeTypeToExtension;

        /// <summary>
        /// Keys are extensions without a leading dot; several keys can map to one MIME type.
        /// </summary>
        private static Dictionary<string, string> extensionToMimeType;

        /// <summary>
        /// Runs once, before first use of the class. Every initializer key must be unique, because
        /// the collection initializer calls Add, which throws on a duplicate. A throw here leaves
        /// the whole class unusable through TypeInitializationException.
        /// </summary>
        static MimeTypeHelper()
        {
            fileTypes = new Dictionary<string, string>
            {
                { WFN.I(3900), WFN.I(3919) },
                { WFN.I(3956), WFN.I(3981) },
                { WFN.I(4016), WFN.I(4035) },
                { WFN.I(4070), WFN.I(4101) },
                { WFN.I(3383), WFN.I(4152) },
                { WFN.I(3846), WFN.I(4152) },
                { WFN.I(4177), WFN.I(4325) },
                { WFN.I(4418), WFN.I(4463) }
            };

            mimeTypeToExtension = new Dictionary<string, string>();

            extensionToMimeType = new Dictionary<string, string>
            {
                { WFN.I(4490), WFN.I(4497) },
                { WFN.I(4520), WFN.I(4527) },
                { WFN.I(4548), WFN.I(4497) },
                { WFN.I(4557), WFN.I(4527) },
                { WFN.I(4566), WFN.I(3444) },
                { WFN.I(4573), WFN.I(4580) },
                { WFN.I(4601), WFN.I(4580) },
                { WFN.I(4610), WFN.I(4580) },
                { WFN.I(4617), WFN.I(4624) },
                { WFN.I(4655), WFN.I(4662) },
                { WFN.I(4697), WFN.I(4704) },
                { WFN.I(4723), WFN.I(4070) },
                { WFN.I(4730), WFN.I(4737) },
                { WFN.I(4770), WFN.I(4777) },
                { WFN.I(4800), WFN.I(4811) },
                { WFN.I(4846), WFN.I(4853) },
                { WFN.I(4900), WFN.I(4853) },
                { WFN.I(4909), WFN.I(4580) },
                { WFN.I(4916), WFN.I(4580) },
                { WFN.I(4925), WFN.I(4932) },
                { WFN.I(4961), WFN.I(4968) },
                { WFN.I(4997), WFN.I(5004) },
                { WFN.I(5027), WFN.I(3423) },
                { WFN.I(5034), WFN.I(3423) },
                { WFN.I(5041), WFN.I(5048) },
                { WFN.I(5079), WFN.I(3423) },
                { WFN.I(5086), WFN.I(5093) },
                { WFN.I(5116), WFN.I(5123) },
                { WFN.I(5146), WFN.I(5153) },
                { WFN.I(5176), WFN.I(3423) },
                { WFN.I(5185), WFN.I(5192) },
                { WFN.I(5211), WFN.I(5218) },
                { WFN.I(5237), WFN.I(5244) },
                { WFN.I(5269), WFN.I(5244) },
                { WFN.I(5278), WFN.I(5244) },
                { WFN.I(5287), WFN.I(5292) },
                { WFN.I(5315), WFN.I(5320) },
                { WFN.I(5361), WFN.I(5320) },
                { WFN.I(5368), WFN.I(5375) },
                { WFN.I(5398), WFN.I(5405) },
                { WFN.I(5434), WFN.I(5292) },
                { WFN.I(5441), WFN.I(5448) },
                { WFN.I(5469), WFN.I(5448) },
                { WFN.I(5478), WFN.I(5485) },
                { WFN.I(5518), WFN.I(5527) },
                { WFN.I(5552), WFN.I(5559) },
                { WFN.I(3572), WFN.I(3616) },
                { WFN.I(5578), WFN.I(4016) },
                { WFN.I(5585), WFN.I(3900) },
                { WFN.I(5592), WFN.I(5599) },
                { WFN.I(5618), WFN.I(5627) },
                { WFN.I(5648), WFN.I(5627) },
                { WFN.I(5655), WFN.I(5627) },
                { WFN.I(5662), WFN.I(3404) },
                { WFN.I(5669), WFN.I(5676) },
                { WFN.I(5697), WFN.I(5676) },
                { WFN.I(5706), WFN.I(3956) },
                { WFN.I(5713), WFN.I(5720) },
                { WFN.I(5741), WFN.I(5720) },
                { WFN.I(5750), WFN.I(5759) },
                { WFN.I(5796), WFN.I(3362) },
                { WFN.I(5803), WFN.I(5810) },
                { WFN.I(5829), WFN.I(5810) },
                { WFN.I(5838), WFN.I(5845) },
                { WFN.I(5862), WFN.I(3383) },
                { WFN.I(5869), WFN.I(5876) },
                { WFN.I(5893), WFN.I(3757) },
                { WFN.I(5900), WFN.I(3757) },
                { WFN.I(3579), WFN.I(3463) },
                { WFN.I(3586), WFN.I(3647) },
                { WFN.I(3593), WFN.I(3726) },
                { WFN.I(3600), WFN.I(3500) },
                { WFN.I(3609), WFN.I(3541) },
            };

            // Inverts the extension table only after it is complete. The ContainsKey guard keeps
            // Add from throwing when a MIME type repeats, so the first pair enumerated for each
            // MIME type wins and later extensions for it are skipped.
            foreach (KeyValuePair<string, string> pair in extensionToMimeType)
            {
                if (!mimeTypeToExtension.ContainsKey(pair.Value))
                {
                    mimeTypeToExtension.Add(pair.Value, pair.Key);
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Stateless routines; the case-changing ones use the current culture.
    /// </summary>
    public static class StringHelper
    {
        #region Public Static Methods

        /// <summary>
        /// A null value is returned as null rather than throwing; ToLowerSafe below follows the
        /// same rule.
        /// </summary>
        public static string ToUpperSafe(string value)
        {
            if (null != value)
            {
                return value.ToUpper();
            }

            return value;
        }

        public static string ToLowerSafe(string value)
        {
            if (null != value)
            {
                return value.ToLower();
            }

            return value;
        }

        /// <summary>
        /// Returns true for null, for "" and for text made only of whitespace such as " \t\n". The
        /// first non-whitespace character, as in " a", ends the scan with false.
        /// </summary>
        public static bool IsNullOrWhiteSpace(string value)
        {
            if (null != value)
            {
                int i;

                for (i = 0; i < value.Length; i++)
                {
                    if (!char.IsWhiteSpace(value[i]))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Joins the ToString of each value. A null array throws ArgumentNullException, and a null
        /// separator acts as empty. An empty array, or one whose first element is null, returns
        /// string.Empty even if later elements are set. Later nulls leave an empty slot: Join(",",
        /// 1, null, 3) gives "1,,3".
        /// </summary>
        public static string Join(string separator, params object[] values)
        {
            if (null == values)
            {
                throw new ArgumentNullException(WFN.I(5909));
            }

            if (0 == values.Length || null == values[0])
            {
                return string.Empty;
            }

            if (null == separator)
            {
                separator = string.Empty;
            }

            StringBuilder builder = new StringBuilder();

            builder.Append(values[0].ToString());

            for (int i = 1; i < values.Length; i++)
            {
                builder.Append(separator);

                if (null != values[i])
                {
                    builder.Append(values[i].ToString());
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Reads the sequence once, through one enumerator. Unlike the array overload, a null first
        /// item only leaves an empty slot, so {null, "b"} joined with "," gives ",b". An empty
        /// sequence gives string.Empty, and a null sequence throws.
        /// </summary>
        public static string Join<T>(string separator, IEnumerable<T> values)
        {
            if (null == values)
            {
                throw new ArgumentNullException(WFN.I(5909));
            }

            if (null == separator)
            {
                separator = string.Empty;
            }

            // The using disposes the enumerator on every path, including the return from inside
            // the block.
            using (IEnumerator<T> iEnumerator = values.GetEnumerator())
            {
                if (iEnumerator.MoveNext())
                {
                    StringBuilder stringBuilder = new StringBuilder();

                    if (null != iEnumerator.Current)
                    {
                        stringBuilder.Append(iEnumerator.Current.ToString());
                    }

                    while (iEnumerator.MoveNext())
                    {
                        stringBuilder.Append(separator);

                        if (null != iEnumerator.Current)
                        {
                            stringBuilder.Append(iEnumerator.Current.ToString());
                        }
                    }

                    return stringBuilder.ToString();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// IntPtr.Zero gives null. The memory must hold a 0 byte after the text, since the scan has
        /// no other bound.
        /// </summary>
        public static unsafe string PtrToStringUtf8(IntPtr pointer)
        {
            if (IntPtr.Zero != pointer)
            {
                byte* ptr = (byte*)pointer.ToPointer();
                byte* ptr2 = ptr;

                // Walks to the terminator; ptr2 - ptr is then the byte count without the 0. Bytes
                // 0x41 0x42 0x00 give length 2 and the string "AB".
                while (0 != *ptr2)
                {
                    ptr2++;
                }

                int num = (int)((long)(ptr2 - (byte*)((void*)(ptr))));
                // The sbyte* constructor decodes exactly num bytes as UTF-8, so the length is
                // counted in bytes, not chars.
                return new string((sbyte*)ptr, 0, num, Encoding.UTF8);
            }

            return null;
        }

        /// <summary>
        /// Linear scan that returns true on the first match. chars must not be null, since foreach
        /// over a null array throws NullReferenceException.
        /// </summary>
        public static bool ContainsChar(char value, char[] chars)
        {
            foreach (char c in chars)
            {
                if (value == c)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True only when both arrays are non-null, equal in length and equal element by element
        /// under ordinal string.Equals, where two null elements count as equal. Two null arrays
        /// give false. The loop does not stop early.
        /// </summary>
        public static bool ArraysEqual(string[] first, string[] second)
        {
            bool flag = null != first && null != second && first.Length == second.Length;

            if (flag)
            {
                for (int i = 0; i < first.Length; i++)
                {
                    string left = first[i];
                    string right = second[i];
                    flag &= string.Equals(left, right);
                }
            }

            return flag;
        }

        /// <summary>
        /// Replaces every occurrence of the token text from WFN.I with Environment.NewLine.
        /// </summary>
        public static string ExpandNewLines(string value)
        {
            return ReplaceWithNewLine(value, WFN.I(5922));
        }

        /// <summary>
        /// A null or empty value comes back unchanged. Otherwise the token must be non-empty,
        /// because string.Replace throws on a null or empty old value.
        /// </summary>
        public static string ReplaceWithNewLine(string value, string token)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return value.Replace(token, Environment.NewLine);
            }

            return value;
        }

        /// <summary>
        /// Drops control characters and stops once maxLength characters are kept, so ("a\tb\nc", 2)
        /// gives "ab" and a maxLength of 0 or less gives "". Null input gives string.Empty, not
        /// null.
        /// </summary>
        public static string RemoveControlCharacters(string value, int maxLength)
        {
            if (value != null)
            {
                StringBuilder stringBuilder = new StringBuilder(value.Length);

                // i walks the input and j counts only kept characters, so skipped control
                // characters do not use up the limit.
                for (int i = 0, j = 0; i < value.Length && j < maxLength; i++)
                {
                    if (!char.IsControl(value, i))
                    {
                        stringBuilder.Append(value, i, 1);
                        j++;
                    }
                }

                return stringBuilder.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// True only when CultureInfo.CurrentCulture.LCID equals one of the identifiers listed
        /// below; any other culture gives false.
        /// </summary>
        public static bool IsEastAsianCulture()
        {
            bool result = false;

            switch (CultureInfo.CurrentCulture.LCID)
            {
                case 1041:
                case 1042:
                case 66577:
                case 66578:
                case 1028:
                case 1066:
                case 1105:
                case 2052:
                case 3076:
                case 4100:
                case 5124:
                case 133124:
                case 197636:
                    result = true;
                    break;
            }

            return result;
        }

        /// <summary>
        /// True if any UTF-16 unit lies in U+0800–U+9ACB or U+AC00–U+D7FF, the union of the ranges
        /// tested by the Japanese, Chinese and Korean checks below. Each char is tested alone, so a
        /// character stored as a surrogate pair never matches. Null gives false.
        /// </summary>
        public static bool ContainsAsianCharacters(string value)
        {
            if (value != null)
            {
                string text = value;

                for (int i = 0; i < text.Length; i++)
                {
                    char c = text[i];
                    if ((c >= '\u0800' && c <= '\u9ACB') || (c >= '\uAC00' && c <= '\uD7FF'))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Tests U+4E00 through U+9ACB inclusive, one UTF-16 unit at a time; null gives false.
        /// </summary>
        public static bool ContainsChineseCharacters(string value)
        {
            if (value != null)
            {
                string text = value;

                for (int i = 0; i < text.Length; i++)
                {
                    char c = text[i];
                    if (c >= '一' && c <= '\u9ACB')
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Tests U+0800 up to but not including U+4E00, so it ends exactly where
        /// ContainsChineseCharacters starts and the two ranges do not overlap.
        /// </summary>
        public static bool ContainsJapaneseCharacters(string value)
        {
            if (value != null)
            {
                string text = value;

                for (int i = 0; i < text.Length; i++)
                {
                    char c = text[i];
                    if (c >= '\u0800' && c < '一')
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Tests U+AC00 through U+D7FF inclusive; null gives false.
        /// </summary>
        public static bool ContainsKoreanCharacters(string value)
        {
            if (value != null)
            {
                string text = value;

                for (int i = 0; i < text.Length; i++)
                {
                    char c = text[i];
                    if (c >= '\uAC00' && c <= '\uD7FF')
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The overload is picked by the out type: a new char array copy, the UTF-16 code units as
        /// ints, or the same string. Null input yields null in each overload.
        /// </summary>
        public static void GetChars(string value, out char[] chars)
        {
            if (null != value)
            {
                chars = value.ToCharArray();
            }
            else
            {
                chars = null;
            }
        }

        /// <summary>
        /// Each element is one UTF-16 code unit, so "A" gives {65} and a surrogate pair gives two
        /// entries.
        /// </summary>
        public static void GetChars(string value, out int[] codes)
        {
            if (null != value)
            {
                codes = new int[value.Length];

                for (int i = 0; i < value.Length; i++)
                {
                    codes[i] = value[i];
                }
            }
            else
            {
                codes = null;
            }
        }

        public static void GetChars(string value, out string result)
        {
            result = value;
        }

        public static byte[] GetBytes(string value)
        {
            return SEN.Z(value);
        }

        /// <summary>
        /// Null or empty input is returned as is, without creating a writer.
        /// </summary>
        public static string XmlEscape(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                string result;

                using (StringWriter stringWriter = new StringWriter())
                {
                    XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
                    // Fragment conformance lets WriteString run without a root element. The result
                    // is the text with &, < and > escaped, so "a<b" becomes "a&lt;b".
                    xmlWriterSettings.ConformanceLevel = ConformanceLevel.Fragment;

                    using (XmlWriter xmlWriter = XmlWriter.Create(stringWriter, xmlWriterSettings))
                    {
                        xmlWriter.WriteString(value);
                    }

                    // The XmlWriter has been disposed, and so flushed, before the StringWriter is
                    // read; reading it earlier could miss buffered text.
                    result = stringWriter.ToString();
                }

                return result;
            }

            return value;
        }

        /// <summary>
        /// Reverses XmlEscape for plain text; null or empty input is returned unchanged.
        /// </summary>
        public static string XmlUnescape(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                using (StringReader stringReader = new StringReader(value))
                {
                    XmlReaderSettings readerSettings = new XmlReaderSettings();
                    readerSettings.ConformanceLevel = ConformanceLevel.Fragment;
                    XmlReader xmlReader = XmlReader.Create(stringReader, readerSettings);

                    using (xmlReader)
                    {
                        // Only the first node is read. For escaped plain text that is the whole
                        // string, so "a&lt;b" becomes "a<b". Malformed input makes the reader
                        // throw XmlException.
                        xmlReader.Read();
                        // If the input begins with markup such as "<a>x</a>", the first node is
                        // that element, whose Value is empty, so "" is returned.
                        return xmlReader.Value;
                    }
                }
            }

            return value;
        }

        #endregion
    }

    /// <summary>
    /// Names are matched case-insensitively under the current culture. The getters consider only
    /// element children, while FindChild, and the setters and RemoveChild built on it, match any
    /// node type.
    /// </summary>
    public static class XmlHelper
    {
        #region Public Static Methods

        public static string GetChildText(XmlElement element, string name)
        {
            return XmlHelper.GetChildText(element, name, string.Empty);
        }

        /// <summary>
        /// Returns the InnerText of the first element child whose name matches, with nested text
        /// concatenated. element must not be null.
        /// </summary>
        public static string GetChildText(XmlElement element, string name, string defaultValue)
        {
            foreach (XmlNode xmlNode in element.ChildNodes)
            {
                if (xmlNode.NodeType == XmlNodeType.Element)
                {
                    if (string.Equals(xmlNode.Name, name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return xmlNode.InnerText;
                    }
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Uses the same search as GetChildText. A match always comes back as its InnerText string;
        /// only the no-match case returns defaultValue with its own type.
        /// </summary>
        public static object GetChildValue(XmlElement element, string name, object defaultValue)
        {
            foreach (XmlNode xmlNode in element.ChildNodes)
            {
                if (xmlNode.NodeType == XmlNodeType.Element)
                {
                    if (string.Equals(xmlNode.Name, name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return xmlNode.InnerText;
                    }
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// The integer is written as text formatted with the current culture.
        /// </summary>
        public static void SetChildText(XmlElement element, string name, int value)
        {
            XmlHelper.SetChildText(element, name, value.ToString(CultureInfo.CurrentCulture));
        }

        /// <summary>
        /// Writes into the first child with that name, appending a new element if none exists. If
        /// the first match is not an element, GetOrCreateChild returns null and nothing is written.
        /// </summary>
        public static void SetChildText(XmlElement element, string name, string value)
        {
            XmlNode xmlNode = XmlHelper.GetOrCreateChild(element, name);

            if (null != xmlNode)
            {
                xmlNode.InnerText = value;
            }
        }

        /// <summary>
        /// Like the string overload, but null becomes an empty InnerText and any other value uses
        /// ToString.
        /// </summary>
        public static void SetChildText(XmlElement element, string name, object value)
        {
            XmlNode xmlNode = XmlHelper.GetOrCreateChild(element, name);

            if (null != xmlNode)
            {
                if (null != value)
                {
                    xmlNode.InnerText = value.ToString();
                }
                else
                {
                    xmlNode.InnerText = string.Empty;
                }
            }
        }

        /// <summary>
        /// Removes only the first child with that name, of any node type; later duplicates stay.
        /// </summary>
        public static void RemoveChild(XmlElement element, string name)
        {
            XmlNode xmlNode = XmlHelper.FindChild(element, name);

            if (null != xmlNode)
            {
                element.RemoveChild(xmlNode);
            }
        }

        /// <summary>
        /// Returns the first direct child of any node type whose Name matches, or null;
        /// grandchildren are not searched.
        /// </summary>
        public static XmlNode FindChild(XmlElement element, string name)
        {
            foreach (XmlNode xmlNode in element.ChildNodes)
            {
                if (string.Equals(xmlNode.Name, name, StringComparison.CurrentCultureIgnoreCase))
                {
                    return xmlNode;
                }
            }

            return null;
        }

        /// <summary>
        /// A new element is created and appended only when FindChild finds nothing. The as cast
        /// turns a matching non-element node into null, which the setters check for.
        /// </summary>
        public static XmlElement GetOrCreateChild(XmlElement element, string name)
        {
            XmlNode xmlNode = XmlHelper.FindChild(element, name);

            if (null == xmlNode)
            {
                xmlNode = element.OwnerDocument.CreateElement(name);
                xmlNode = element.AppendChild(xmlNode);
            }

            return xmlNode as XmlElement;
        }

        /// <summary>
        /// Always appends a new element, even when one with that name exists, so repeated calls
        /// give duplicates and FindChild then returns the first of them.
        /// </summary>
        public static XmlElement AddChild(XmlElement element, string name)
        {
            XmlElement xmlElement = element.OwnerDocument.CreateElement(name);
            element.AppendChild(xmlElement);
            return xmlElement;
        }

        #endregion
    }
}
