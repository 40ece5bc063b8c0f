using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using A;
using Core;

namespace ZALRELIN.Serialization
{
    /// <summary>
    /// A property list: one root value (dictionary, array, string, number, date, data, bool or
    /// reference) that is read from and saved to the binary format (Core.BinarySerializer and
    /// Core.SerializerEx) or the XML format (A.VMX and A.OMX). The serializers also know it as
    /// DataTable (Core) and CRX (A).
    /// </summary>
    public class NSPropertyList
    {
        private object root;

        public NSPropertyList()
        {
        }

        public NSPropertyList(object root)
        {
            this.root = root;
        }

        /// <summary>
        /// A second property list over the same root value.
        /// </summary>
        public NSPropertyList(NSPropertyList other) : this(other == null ? null : other.root)
        {
        }

        public object Root
        {
            get { return root; }
        }

        /// <summary>The root value, under the name the iOS services use.</summary>
        public object ContentObject
        {
            get { return root; }
        }

        public NSDataType ContectType
        {
            get { return TypeOf(root); }
        }

        /// <summary>The root as a dictionary, or null when the root is of another kind.</summary>
        public NSDictionary ContentDict
        {
            get { return root as NSDictionary; }
        }

        /// <summary>The root as an array, or null when the root is of another kind.</summary>
        public NSArray ContentArray
        {
            get { return root as NSArray; }
        }

        public void Save(Stream output, NSPropertyListFormat format)
        {
            Save(output, format, new UTF8Encoding(false), true, true);
        }

        /// <summary>
        /// Writes the list to output, which stays open. encoding, indent and checkCharacters apply
        /// to the XML format only.
        /// </summary>
        public void Save(Stream output, NSPropertyListFormat format, Encoding encoding, bool indent, bool checkCharacters)
        {
            switch (format)
            {
                case NSPropertyListFormat.Xml:
                    new OMX(this, output, encoding, indent, checkCharacters);
                    break;
                case NSPropertyListFormat.Binary:
                    new SerializerEx(this, output);
                    break;
                default:
                    throw new ArgumentException("no property-list format to save in: " + format, "format");
            }
        }

        /// <summary>
        /// Reads a property list in either format; the content tells which.
        /// </summary>
        public static NSPropertyList FromStream(Stream input)
        {
            if (!input.CanSeek)
            {
                MemoryStream copy = new MemoryStream();
                input.CopyTo(copy);
                copy.Position = 0;
                input = copy;
            }
            return new BinarySerializer(input).Result;
        }

        /// <summary>
        /// Reads a property list from count bytes of buffer. Xml reads the XML format only; every
        /// other format lets the content decide.
        /// </summary>
        public static NSPropertyList FromData(byte[] buffer, int offset, int count, NSPropertyListFormat format)
        {
            using (MemoryStream stream = new MemoryStream(buffer, offset, count, false))
            {
                if (format == NSPropertyListFormat.Xml)
                {
                    return new VMX(stream).g_;
                }
                return new BinarySerializer(stream).Result;
            }
        }

        /// <summary>
        /// The file and byte forms the device code reads and writes (001's plist files, pair
        /// records and usbmuxd messages), over FromData and Save.
        /// </summary>
        public static NSPropertyList FromFile(string path, NSPropertyListFormat format)
        {
            byte[] data = File.ReadAllBytes(path);
            return FromData(data, 0, data.Length, format);
        }

        public byte[] ToBytes(NSPropertyListFormat format)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                Save(stream, format);
                return stream.ToArray();
            }
        }

        public void Save(string path, NSPropertyListFormat format)
        {
            using (FileStream stream = File.Create(path))
            {
                Save(stream, format);
            }
        }

        /// <summary>
        /// The text form of a date in an XML property list: UTC, to the second, for example
        /// 2001-01-02T00:00:00Z.
        /// </summary>
        public static string DateTimeToString(DateTime value)
        {
            return value.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The plist kind of a value. Any integer type (and NSInt128) is Int, float, double and
        /// decimal are Float; a collection is an Array and a dictionary a Dictionary, which
        /// CastToNSArray and CastToNSDictionary turn into the plist classes.
        /// </summary>
        public static NSDataType TypeOf(object value)
        {
            if (value == null)
            {
                return NSDataType.Null;
            }
            if (value is NSInt128)
            {
                return NSDataType.Int;
            }
            if (value is NSReference)
            {
                return NSDataType.Reference;
            }
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean:
                    return NSDataType.Bool;
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                    return NSDataType.Int;
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return NSDataType.Float;
                case TypeCode.DateTime:
                    return NSDataType.DateTime;
                case TypeCode.String:
                    return NSDataType.String;
            }
            if (value is byte[])
            {
                return NSDataType.Bytes;
            }
            if (value is IDictionary)
            {
                return NSDataType.Dictionary;
            }
            if (value is ICollection)
            {
                return NSDataType.Array;
            }
            return NSDataType.Undefined;
        }

        public static NSArray CastToNSArray(object value)
        {
            NSArray array = value as NSArray;
            if (array != null)
            {
                return array;
            }
            return new NSArray((ICollection)value);
        }

        public static NSDictionary CastToNSDictionary(object value)
        {
            NSDictionary dictionary = value as NSDictionary;
            if (dictionary != null)
            {
                return dictionary;
            }
            dictionary = new NSDictionary();
            foreach (DictionaryEntry entry in (IDictionary)value)
            {
                dictionary.Add(GetText(entry.Key), entry.Value);
            }
            return dictionary;
        }

        /// <summary>
        /// An integer value (or a reference's index, or a number written as text) as an int.
        /// </summary>
        public static int GetNumeric(object value)
        {
            NSReference reference = value as NSReference;
            if (reference != null)
            {
                return reference.Value;
            }
            if (value is NSInt128)
            {
                return (int)(NSInt128)value;
            }
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        public static long ToInt64(object value)
        {
            if (value is NSInt128)
            {
                return (long)(NSInt128)value;
            }
            return Convert.ToInt64(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A value as text: a string as it is, anything else in its invariant form.
        /// </summary>
        public static string GetText(object value)
        {
            string text = value as string;
            if (text != null)
            {
                return text;
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
