using System;
using System.Collections.Generic;
using System.IO;

namespace ZALRELIN.Serialization
{
    /// <summary>
    /// A property-list dictionary: string keys, values of any plist kind.
    /// </summary>
    public class NSDictionary : Dictionary<string, object>
    {
        /// <summary>
        /// The key of a keyed-archive reference: a dictionary holding only this key stands for a
        /// UID in the XML format, and is written as a UID in the binary format.
        /// </summary>
        public const string ArchiveRootKey = "CF$UID";

        public NSDictionary()
        {
        }

        public NSDictionary(int capacity) : base(capacity)
        {
        }

        /// <summary>
        /// The string stored under key, or null when the key is missing or holds no string.
        /// </summary>
        public string TryGetString(string key)
        {
            object value;
            if (TryGetValue(key, out value))
            {
                return value as string;
            }
            return null;
        }

        /// <summary>
        /// The typed read the device code makes (001's pair records, lockdown answers and usbmuxd
        /// messages): the value under key as T, or defaultValue when the key is missing or holds
        /// another kind. A number of any width converts to a numeric T, and to bool (non-zero).
        /// </summary>
        public T TryGetValue<T>(string key, T defaultValue)
        {
            object value;
            if (!TryGetValue(key, out value) || value == null)
            {
                return defaultValue;
            }
            if (value is T)
            {
                return (T)value;
            }
            if (IsNumber(value))
            {
                long number = NSPropertyList.ToInt64(value);
                if (typeof(T) == typeof(bool))
                {
                    return (T)(object)(number != 0);
                }
                if (typeof(T) == typeof(int) || typeof(T) == typeof(long) || typeof(T) == typeof(ulong) || typeof(T) == typeof(uint) || typeof(T) == typeof(short) || typeof(T) == typeof(ushort))
                {
                    return (T)Convert.ChangeType(value is NSInt128 ? (object)number : value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            return defaultValue;
        }

        private static bool IsNumber(object value)
        {
            return value is int || value is long || value is short || value is byte || value is sbyte
                || value is uint || value is ulong || value is ushort || value is NSInt128;
        }

        /// <summary>
        /// Reads a property-list file (binary or XML) whose root is a dictionary; null when the
        /// root is of another kind.
        /// </summary>
        public static NSDictionary FromFile(string path)
        {
            using (Stream stream = File.OpenRead(path))
            {
                return FromStream(stream);
            }
        }

        public static NSDictionary FromStream(Stream stream)
        {
            return NSPropertyList.FromStream(stream).ContentDict;
        }

        /// <summary>
        /// Orders entries by key, ordinally, so that written files do not depend on insertion
        /// order.
        /// </summary>
        public class KeyComparer : IComparer<KeyValuePair<string, object>>
        {
            public int Compare(KeyValuePair<string, object> x, KeyValuePair<string, object> y)
            {
                return string.CompareOrdinal(x.Key, y.Key);
            }
        }
    }
}
