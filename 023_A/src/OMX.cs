/*
 * Serializes a property-list object graph to XML in a single pass. The constructor builds writer
 * settings, opens an XmlWriter over the caller's stream, writes the whole document and then
 * disposes the writer. The document-level Write emits the doctype and root element, then hands the
 * root value to the object overload. That overload dispatches on CRX.TypeOf to one typed overload
 * per value kind. Dictionaries and arrays call back into it for each child, so recursion depth
 * follows the nesting of the input. Every overload writes through the shared writer field, which
 * is only valid while the constructor's using block runs.
 */
using CRX = ZALRELIN.Serialization.NSPropertyList;
using FRX = ZALRELIN.Serialization.NSDictionary;
using ERX = ZALRELIN.Serialization.NSArray;
using YRX = ZALRELIN.Serialization.NSReference;
using URX = ZALRELIN.Serialization.NSDataType;
using System.Collections.Generic;
namespace A {
    internal struct OMX {
        /// <summary>
        /// Constructs a new object. 
        /// </summary>
        public OMX(CRX value, System.IO.Stream output, System.Text.Encoding encoding, bool indent, bool checkCharacters) {
            // All writing happens inside the constructor; writer is assigned here and disposed
            // when the block ends.
            using (writer = System.Xml.XmlWriter.Create(output, OMX.CreateSettings(encoding, indent, checkCharacters))) {
                this.Write(value);
            }
        }

        private static System.Xml.XmlWriterSettings CreateSettings(System.Text.Encoding encoding, bool indent, bool checkCharacters) {
            System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
            settings.CheckCharacters = checkCharacters;
            settings.Encoding = encoding;
            settings.Indent = indent;
            // Because CloseOutput is false, disposing the writer leaves the caller's stream open.
            // With the XML declaration omitted, output begins at the doctype.
            settings.CloseOutput = false;
            settings.OmitXmlDeclaration = true;
            return settings;
        }

        void Write(CRX document) {
            writer.WriteStartDocument();
            // The doctype name and the root element both use NMX.I(507), so they always match;
            // StringField.Value goes in as the internal subset argument.
            writer.WriteDocType(NMX.I(507), NMX.I(708), NMX.I(763), StringField.Value);
            writer.WriteStartElement(NMX.I(507));
            writer.WriteAttributeString(NMX.I(856), NMX.I(690));
            // Only the document's root value is serialized, as the single child of the root
            // element.
            this.Write(document.Root);
            writer.WriteEndElement();
            writer.WriteEndDocument();
        }

        private void Write(object value) {
            switch (CRX.TypeOf(value)) {
            case URX.String:
                // Strings and integers both call WriteScalar but bind to different overloads: a
                // string goes under its own text element, while any other object is formatted
                // invariantly under a separate element name.
                WriteScalar(StringCast.From(value));
                break;
            case URX.Int:
                WriteScalar(value);
                break;
            case URX.Float:
                if (OAX.I(value) != null) {
                    this.Write((double)value);
                } else if (VAX.I(value) != null) {
                    this.Write(System.Convert.ToDouble(value));
                } else {
                    this.Write((float)value);
                }
                break;
            case URX.DateTime:
                this.Write((System.DateTime)value);
                break;
            case URX.Bytes:
                this.Write(ByteArrayCast.From(value));
                break;
            case URX.Bool:
                this.Write((bool)value);
                break;
            case URX.Dictionary:
                this.Write(CRX.CastToNSDictionary(value));
                break;
            case URX.Array:
                this.Write(CRX.CastToNSArray(value));
                break;
            case URX.Reference:
                // A reference is written as a one-entry dictionary; VMX.ReadValue turns exactly
                // that shape back into a YRX.
                this.Write(YRXCast.From(value));
                break;
            case URX.Null:
                WriteNull(value);
                break;
            }
        }

        private void Write(string name, string text) {
            writer.WriteStartElement(name);
            writer.WriteString(text);
            writer.WriteEndElement();
        }

        private void Write(string key) {
            // Keys get their own element name, distinct from string values; VMX marks an element
            // as a key by this name alone.
            this.Write(NMX.I(529), key);
        }

        private void WriteScalar(string text) {
            this.Write(NMX.I(871), text);
        }

        private void WriteScalar(object value) {
            // Invariant culture keeps the text independent of the thread culture, matching the
            // invariant long.TryParse in VMX.ReadInteger.
            this.Write(NMX.I(893), System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// A boolean carries no text; its value lies only in which empty element name is chosen,
        /// and VMX maps each name back to true or false.
        /// </summary>
        private void Write(bool value) {
            // Write the element and attributes.
            string strType = !value ? NMX.I(926) : NMX.I(917);
            writer.WriteStartElement(strType);
            writer.WriteEndElement();
        }

        private void Write(System.DateTime value) {
            this.Write(NMX.I(884), CRX.DateTimeToString(value));
        }

        private void Write(double value) {
            string strVal;
            // Infinities and NaN get fixed tokens that VMX.ReadReal looks up before calling
            // double.Parse. Finite values go through the format string with invariant culture, so
            // the decimal separator never depends on locale.
            if (double.IsNegativeInfinity(value)) {
                strVal = NMX.I(1061);
            } else if (double.IsPositiveInfinity(value)) {
                strVal = NMX.I(1089);
            } else if (double.IsNaN(value)) {
                strVal = NMX.I(1141);
            } else {
                strVal = string.Format(System.Globalization.CultureInfo.InvariantCulture, NMX.I(1148), value);
            }
            this.Write(NMX.I(908), strVal);
        }

        /// <summary>
        /// Uses the same tokens, format string and element name as the double overload, so the
        /// reader cannot tell the two apart and returns both as double.
        /// </summary>
        private void Write(float value) {
            string strVal;
            if (float.IsNegativeInfinity(value)) {
                strVal = NMX.I(1061);
            } else if (float.IsPositiveInfinity(value)) {
                strVal = NMX.I(1089);
            } else if (float.IsNaN(value)) {
                strVal = NMX.I(1141);
            } else {
                strVal = string.Format(System.Globalization.CultureInfo.InvariantCulture, NMX.I(1148), value);
            }
            this.Write(NMX.I(908), strVal);
        }

        private void Write(byte[] data) {
            // InsertLineBreaks wraps the Base64 text every 76 characters; Convert.FromBase64String
            // on the reading side skips those line breaks.
            this.Write(NMX.I(946), System.Convert.ToBase64String(data, System.Base64FormattingOptions.InsertLineBreaks));
        }

        private void WriteNull(object value) {
            writer.WriteStartElement(NMX.I(937));
            writer.WriteEndElement();
        }

        private void Write(FRX dict) {
            writer.WriteStartElement(NMX.I(681));
            // Each entry is written as a key element immediately followed by its value element,
            // the pairing VMX.ReadDict expects. Entry order is the dictionary enumerator's order.
            using (Dictionary<string, object>.Enumerator entries = dict.GetEnumerator()) {
                while (entries.MoveNext()) {
                    KeyValuePair<string, object> k = entries.Current;
                    this.Write(k.Key);
                    this.Write(k.Value);
                }
            }
            writer.WriteEndElement();
        }

        private void Write(ERX array) {
            writer.WriteStartElement(NMX.I(518));
            foreach (object val in array) {
                this.Write(val);
            }
            writer.WriteEndElement();
        }

        private void Write(YRX uid) {
            writer.WriteStartElement(NMX.I(681));
            // The reference's value sits under the single key NMX.I(378). The object cast forces
            // the type-dispatching overload rather than a typed one.
            this.Write(NMX.I(378));
            this.Write((object)uid.Value);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Assigned and disposed within the constructor's using block.
        /// </summary>
        private System.Xml.XmlWriter writer;
    }
}
