/*
 * Parses property-list XML into a CRX object tree at construction time, from either a stream or a
 * string, and exposes the result through g_. ReadRoot takes the first element. ReadNext advances
 * the shared XmlReader to the next start tag and passes it to ReadValue, which looks the name up
 * in a lazily built table and calls the matching per-type reader. Container readers (document,
 * dict, array) call ReadNext in a loop until it returns false at an end tag, so recursion follows
 * the nesting. The xml field is the cursor every method reads from.
 */
using CRX = ZALRELIN.Serialization.NSPropertyList;
using FRX = ZALRELIN.Serialization.NSDictionary;
using ERX = ZALRELIN.Serialization.NSArray;
using YRX = ZALRELIN.Serialization.NSReference;
using System;
using System.Collections.Generic;
namespace A {
    internal struct VMX {
        /// <summary>
        /// Constructs a new object. 
        /// </summary>
        /// <param name="source">The source stream to read each attribute/element.</param>
        public VMX(System.IO.Stream source) {
            // Struct constructors must assign every field before an instance method runs, so root
            // gets a default before ReadRoot replaces it.
            root = CRXField.Value;

            // Both readers are disposed when parsing ends. CloseInput is false, so the
            // StreamReader is released only by its own using block.
            using (textReader = new System.IO.StreamReader(Core.StreamWrapper.Wrap(source, false))) {
                using (xml = System.Xml.XmlReader.Create(textReader, VMX.CreateSettings())) {
                    root = ReadRoot();
                }
            }
        }

        /// <summary>
        /// Constructs a new object. 
        /// </summary>
        /// <param name="source">The source string to read each attribute/element.</param>
        public VMX(string source) {
            root = CRXField.Value;
            // The string path never reads textReader, but it must still be assigned before the
            // instance call to ReadRoot.
            textReader = StreamReaderField.Value;

            using (xml = System.Xml.XmlReader.Create(new System.IO.StringReader(source), VMX.CreateSettings())) {
                root = ReadRoot();
            }
        }

        private static System.Xml.XmlReaderSettings CreateSettings() {
            System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
            // With a null resolver no external DTD or entity named by the doctype is fetched.
            // ProhibitDtd false lets documents with a doctype, such as those OMX writes, be parsed
            // at all.
            settings.XmlResolver = null;
            settings.CloseInput = false;
            settings.CheckCharacters = false;
            settings.IgnoreComments = true;
            settings.IgnoreProcessingInstructions = true;
            // With insignificant whitespace ignored, indentation written by OMX never appears as
            // nodes between elements.
            settings.IgnoreWhitespace = true;
            settings.ProhibitDtd = false;
            return settings;
        }

        private CRX ReadRoot() {
            Element result;
            // The value of the first element found is converted to CRX; for a root element, that
            // value is the CRX built by ReadDocument.
            bool ret = ReadNext(out result);
            return CRXCast.From(result.Value);
        }


        /// <summary>
        /// Gets the next attribute/element.
        /// </summary>
        /// <returns>If no more information to be read, the function returns false.
        /// Otherwise, the next element and field are set accordingly, and true is returned.</returns>
        private bool ReadNext(out Element item) {
            while (xml.Read()) {
                switch (xml.NodeType) {
                case System.Xml.XmlNodeType.Element:
                    item = new Element();
                    item.Name = xml.Name;
                    item.IsEmpty = xml.IsEmptyElement;
                    // ReadValue's result is passed straight through, so an unrecognized element
                    // name also makes ReadNext return false and ends the caller's loop.
                    return ReadValue(ref item);
                // An end tag returns false, which is how container loops learn their element is
                // closed; running out of input does the same.
                case System.Xml.XmlNodeType.EndElement:
                    item = new Element();
                    return false;
                default:
                    break;
                }
            }
            item = new Element();
            return false;
        }

        private bool ReadValue(ref Element item) {
            bool ret = false;
            ret = true;
            string elementName = item.Name;
            int elementType = -1;
            if (elementName != null) {
                // The name table is built on first use and cached in a static field. Each NMX.I id
                // matches the one OMX uses for the same value kind, and each index selects a case
                // below, e.g. the key element maps to 0, which sets IsKey.
                if (elementTypes == null) {
                    Dictionary<string, int> types = new Dictionary<string, int>(12);
                    types.Add(NMX.I(529), 0);
                    types.Add(NMX.I(871), 1);
                    types.Add(NMX.I(893), 2);
                    types.Add(NMX.I(908), 3);
                    types.Add(NMX.I(884), 4);
                    types.Add(NMX.I(917), 5);
                    types.Add(NMX.I(926), 6);
                    types.Add(NMX.I(946), 7);
                    types.Add(NMX.I(681), 8);
                    types.Add(NMX.I(518), 9);
                    types.Add(NMX.I(507), 10);
                    types.Add(NMX.I(937), 11);
                    elementTypes = types;
                }
                // A name missing from the table gives -1 and falls through to the default case.
                if (!elementTypes.TryGetValue(elementName, out elementType)) {
                    elementType = -1;
                }
            }
            switch (elementType) {
            case 2:
                item.Value = ReadInteger(ref item);
                break;
            case 3:
                item.Value = ReadReal(ref item);
                break;
            case 4:
                item.Value = ReadDate(ref item);
                break;
            case 5:
                item.Value = true;
                // A boolean comes from the element name alone; any content inside a non-empty
                // element is skipped.
                if (!item.IsEmpty) {
                    xml.Skip();
                }
                break;
            case 6:
                item.Value = false;
                if (!item.IsEmpty) {
                    xml.Skip();
                }
                break;
            case 7:
                item.Value = ReadData(ref item);
                break;
            case 8:
                FRX fieldsRead = ReadDict(ref item);
                object val;
                // A dictionary whose only entry is keyed NMX.I(378) is the reference shape OMX
                // writes. For example, a dictionary holding just that key with 7 becomes a
                // reference to 7, while the same key alongside any other key stays a plain
                // dictionary.
                if (fieldsRead.Count == 1 && fieldsRead.TryGetValue(NMX.I(378), out val)) {
                    item.Value = new YRX(CRX.GetNumeric(val));
                } else {
                    item.Value = fieldsRead;
                }
                break;
            case 9:
                item.Value = ReadArray(ref item);
                break;
            case 10:
                item.Value = ReadDocument(ref item);
                break;
            case 11:
                item.Value = ObjectField.Value;
                if (!item.IsEmpty) {
                    xml.Skip();
                }
                break;
            case 0:
                // ReadDict accepts an element as a key only when IsKey is set, so only this
                // element name can start a dictionary entry.
                item.IsKey = true;
                item.Value = ReadText(ref item);
                break;
            case 1:
                item.Value = ReadText(ref item);
                break;
            default:
                // An unknown element is skipped in full and reports false, which callers treat
                // like an end tag.
                ret = false;
                if (!item.IsEmpty) {
                    xml.Skip();
                }
                break;
            }
            return ret;
        }

        private string ReadText(ref Element item) {
            string val = string.Empty;
            if (!item.IsEmpty) {
                try {
                    // Exceptions from ReadString are caught and handed to JKN.Z with NMX.I(1279),
                    // and the empty string is returned instead.
                    val = xml.ReadString();
                } catch (System.Exception ex) {
                    JKN.Z(NMX.I(1279), ex);
                }
            }
            return val;
        }

        private System.DateTime ReadDate(ref Element item) {
            System.DateTime val;
            if (!item.IsEmpty) {
                string str = xml.ReadString();
                // The text must match the NMX.I(955) format exactly. AssumeUniversal reads
                // zone-less text as UTC, and without AdjustToUniversal the result is expressed in
                // local time.
                if (System.DateTime.TryParseExact(str, NMX.I(955), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal, out val)) {
                    return val;
                }
            }
            // Both an empty element and text that fails to parse return a default DateTime after
            // DateTimeReset.Clear.
            System.DateTime temp = default(System.DateTime);
            DateTimeReset.Clear(ref temp);
            return temp;
        }

        private long ReadInteger(ref Element item) {
            if (!item.IsEmpty) {
                string val = xml.ReadString();
                long lval;
                // NumberStyles.Integer with invariant culture allows surrounding whitespace and a
                // leading sign but no separators; e.g. "-42" gives -42 while "1,000" fails.
                if (long.TryParse(val, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out lval)) {
                    if (lval >= -2147483648 && lval <= 2147483647) {
                        return lval;
                    } else {
                        return lval;
                    }
                } else {
                    // Unparseable text goes to JKN.I with MKN.Error, then the method falls through
                    // to return 0.
                    JKN.I(string.Format(NMX.I(996), val), MKN.Error);
                }
            }
            return 0;
        }

        private double ReadReal(ref Element item) {
            if (!item.IsEmpty) {
                string text = xml.ReadString();
                if (text != null) {
                    // The static token table is built on first use. Ids mapped to 0 give negative
                    // infinity, 1 positive infinity and 2 NaN. The three tokens OMX writes are
                    // among them, so special values round-trip.
                    if (realValues == null) {
                        Dictionary<string, int> values = new Dictionary<string, int>(7);
                        values.Add(NMX.I(1061), 0);
                        values.Add(NMX.I(1080), 0);
                        values.Add(NMX.I(1089), 1);
                        values.Add(NMX.I(1108), 1);
                        values.Add(NMX.I(1125), 1);
                        values.Add(NMX.I(1134), 1);
                        values.Add(NMX.I(1141), 2);
                        realValues = values;
                    }
                    int special;
                    if (realValues.TryGetValue(text, out special)) {
                        switch (special) {
                        case 0:
                            return double.NegativeInfinity;
                        case 1:
                            return double.PositiveInfinity;
                        case 2:
                            return double.NaN;
                        }
                    }
                }
                // Any other text goes to double.Parse with invariant culture, allowing sign,
                // decimal point, thousands separators and exponent. For example, "1.5E3" gives
                // 1500, while non-numeric text throws FormatException out of the constructor.
                return double.Parse(text, System.Globalization.NumberStyles.Number | System.Globalization.NumberStyles.AllowExponent, System.Globalization.NumberFormatInfo.InvariantInfo);
            }
            return 0;
        }

        private byte[] ReadData(ref Element item) {
            if (!item.IsEmpty) {
                string text = xml.ReadString();
                // Convert.FromBase64String skips whitespace, so the line breaks OMX inserts are
                // accepted; invalid Base64 throws FormatException.
                return System.Convert.FromBase64String(text);
            }
            return ByteArrayFactory.Create(0);
        }

        private FRX ReadDict(ref Element item) {
            FRX intern = new FRX();
            if (!item.IsEmpty) {
                Element inner;
                // Entries are read in pairs: a key element with non-empty text, then its value.
                // The loop ends when ReadNext reaches the dictionary's end tag.
                while (ReadNext(out inner)) {
                    string field = StringSafeCast.From(inner.Value);
                    if (inner.IsKey && !string.IsNullOrEmpty(field)) {
                        Element val;
                        // A key followed directly by the end tag, or by an unknown element, throws
                        // ArgumentNullException.
                        if (ReadNext(out val)) {
                            intern.Add(field, val.Value);
                        } else {
                            throw new ArgumentNullException(NMX.I(1330));
                        }
                    } else {
                        // An element in key position that is not a key, or a key with empty text,
                        // throws ArgumentNullException.
                        throw new ArgumentNullException(NMX.I(1476));
                    }
                }
            }
            return intern;
        }

        private ERX ReadArray(ref Element item) {
            ERX intern = new ERX();
            if (!item.IsEmpty) {
                Element inner;
                // Values are appended in document order until ReadNext returns false, which
                // happens at the end tag or at an unknown element.
                while (ReadNext(out inner)) {
                    intern.Add(inner.Value);
                }
            }
            return intern;
        }

        private CRX ReadDocument(ref Element item) {
            // Attributes are scanned before the content. A value of NMX.I(856) other than
            // NMX.I(690), the value OMX writes, is passed to JKN.I with MKN.Warning, and parsing
            // continues.
            while (xml.MoveToNextAttribute()) {
                string name = xml.Name;
                string value = xml.Value;
                if (StringEquality.AreEqual(name, NMX.I(856))) {
                    if (StringInequality.AreNotEqual(value, NMX.I(690))) {
                        JKN.I(MKN.Warning, NMX.I(1614), new object[] { value });
                    }
                }
            }
            // IsEmpty was captured at the start tag, so moving across attributes does not change
            // it. Only the first child element becomes the document's value.
            if (!item.IsEmpty) {
                Element contents;
                bool read = ReadNext(out contents);
                return new CRX(contents.Value);
            }
            // An empty root element yields a CRX from the parameterless constructor.
            return new CRX();
        }
        /// <summary>
        /// Gets the value read from the document.
        /// </summary>
        public CRX g_ {
            // The tree is complete once the constructor returns; nothing further is read.
            get { return root; }
        }

        private CRX root;
        private System.Xml.XmlReader xml;
        private System.IO.StreamReader textReader;

        /// <summary>
        /// Name and IsEmpty are captured at the start tag because later reads move the reader off
        /// it; IsKey lets ReadDict recognize key elements.
        /// </summary>
        private struct Element {
            public string Name;
            public object Value;
            public bool IsKey;
            public bool IsEmpty;
        }

        /// <summary>
        /// Shared by all instances and filled on first use by ReadValue and ReadReal respectively.
        /// </summary>
        private static Dictionary<string, int> elementTypes;
        private static Dictionary<string, int> realValues;
    }
}
