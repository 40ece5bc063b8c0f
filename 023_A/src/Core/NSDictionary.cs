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
