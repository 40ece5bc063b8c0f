namespace A
{
    using System.IO;
    using System.Security;
    using System.Text;

    /// <summary>
    /// Reads a binary XML document (AndroidManifest.xml in a package) event by event, and writes
    /// it out as text XML with references resolved through a ResourceTable when one is set.
    /// </summary>
    public class XmlTreeReader
    {
        private KF reader;

        private Stream stream;

        private GF strings;

        private KK resourceMap;

        private DF namespaces = new DF();

        private ResourceTable table;

        private EK current;

        private long end = -1;

        public XmlTreeReader(Stream stream)
        {
            this.stream = stream;
            this.reader = new KF(stream);
        }

        /// <summary>Sets the table that reference values are resolved through.</summary>
        public void Z(ResourceTable table)
        {
            this.table = table;
        }

        /// <summary>
        /// Reads the next chunk: 1 at the end of the document, 2 when an event (element begins,
        /// element ends, text) is ready, 0 for a chunk that is no event (namespaces, id map).
        /// </summary>
        public int eg()
        {
            if (this.end < 0)
            {
                LF document = LF.I(this.reader, this.stream);
                if (document.Type != LF.Xml)
                {
                    throw new ApkDecoderException(string.Format("not a binary XML document: chunk type {0}", document.Type));
                }
                this.end = document.End;
                this.stream.Position = document.Start + document.HeaderSize;
                this.strings = GF.I(this.reader);
            }
            this.current = null;
            if (this.stream.Position >= this.end)
            {
                return 1;
            }
            LF chunk = LF.I(this.reader, this.stream);
            int state = 0;
            if (chunk.Type == LF.XmlResourceMap)
            {
                this.resourceMap = KK.I(this.reader, chunk);
            }
            else if (chunk.Type >= LF.XmlStartNamespace && chunk.Type <= LF.XmlText)
            {
                int line = this.reader.et();
                this.reader.et();
                this.stream.Position = chunk.Start + chunk.HeaderSize;
                if (chunk.Type == LF.XmlStartNamespace)
                {
                    int prefix = this.reader.et();
                    int uri = this.reader.et();
                    this.namespaces.Push(this.strings.I(prefix), this.strings.I(uri));
                }
                else if (chunk.Type == LF.XmlEndNamespace)
                {
                    this.namespaces.Pop();
                }
                else
                {
                    this.current = this.ReadEvent(chunk, line);
                    state = 2;
                }
            }
            this.stream.Position = chunk.End;
            return state;
        }

        private EK ReadEvent(LF chunk, int line)
        {
            EK node = new EK();
            node.Line = line;
            if (chunk.Type == LF.XmlText)
            {
                node.Kind = EK.Text;
                node.TextIndex = this.reader.et();
                return node;
            }
            long attributesAt = this.stream.Position;
            node.Namespace = this.reader.et();
            node.Name = this.reader.et();
            if (chunk.Type == LF.XmlEndElement)
            {
                node.Kind = EK.EndElement;
                return node;
            }
            node.Kind = EK.StartElement;
            int attributeStart = this.reader.es();
            int attributeSize = this.reader.es();
            int attributeCount = this.reader.es();
            node.Attributes = VU.I(attributeCount);
            for (int i = 0; i < attributeCount; i++)
            {
                this.stream.Position = attributesAt + attributeStart + i * attributeSize;
                node.Attributes[i] = CK.I(this.reader);
            }
            return node;
        }

        /// <summary>The current event's kind: 1 element begins, 2 element ends, 3 text.</summary>
        public int I()
        {
            return this.current.Kind;
        }

        /// <summary>The current element's name.</summary>
        public string DL()
        {
            return this.strings.I(this.current.Name);
        }

        /// <summary>The current element's attribute count.</summary>
        public int eh()
        {
            return (int)AC.I(this.current.Attributes);
        }

        /// <summary>An attribute's namespace URI; null when it has none.</summary>
        public string ek(int index)
        {
            return this.strings.I(this.current.Attributes[index].Namespace);
        }

        /// <summary>An attribute's name.</summary>
        public string WL(int index)
        {
            return this.strings.I(this.current.Attributes[index].Name);
        }

        /// <summary>The prefix declared for a namespace URI; null when none is.</summary>
        public string Z(string uri)
        {
            return uri == null ? null : this.namespaces.Prefix(uri);
        }

        /// <summary>
        /// An attribute's value as text: a string as it stands, a reference as "@type/name"
        /// (or its id when the table does not hold it), a number in decimal.
        /// </summary>
        public string QL(int index)
        {
            CK attribute = this.current.Attributes[index];
            if (attribute.Type == (int)TK.AK.String)
            {
                return this.strings.I(attribute.Data);
            }
            if (attribute.Type == (int)TK.AK.Reference)
            {
                string name = this.table == null ? null : this.table.I(attribute.Data);
                return name ?? new ResId(attribute.Data).ToString();
            }
            string text = FF.I(attribute.Type, attribute.Data);
            if (text == null && attribute.RawValue != -1)
            {
                text = this.strings.I(attribute.RawValue);
            }
            return text ?? attribute.Data.ToString();
        }

        /// <summary>Reads the rest of the document and returns it as text XML.</summary>
        public string ef()
        {
            StringBuilder xml = new StringBuilder();
            int state;
            while ((state = this.eg()) != 1)
            {
                if (state != 2)
                {
                    continue;
                }
                switch (this.I())
                {
                    case EK.StartElement:
                        xml.Append('<').Append(this.QualifiedName(this.current.Namespace, this.current.Name));
                        foreach (var declared in this.namespaces.TakeDeclared())
                        {
                            xml.AppendFormat(" xmlns:{0}=\"{1}\"", declared.Key, SecurityElement.Escape(declared.Value));
                        }
                        for (int i = 0; i < this.eh(); i++)
                        {
                            CK attribute = this.current.Attributes[i];
                            xml.Append(' ').Append(this.QualifiedName(attribute.Namespace, attribute.Name))
                                .Append("=\"").Append(SecurityElement.Escape(this.QL(i))).Append('"');
                        }
                        xml.Append('>');
                        break;
                    case EK.EndElement:
                        xml.Append("</").Append(this.QualifiedName(this.current.Namespace, this.current.Name)).Append('>');
                        break;
                    case EK.Text:
                        xml.Append(SecurityElement.Escape(this.strings.I(this.current.TextIndex)));
                        break;
                }
            }
            return xml.ToString();
        }

        private string QualifiedName(int ns, int name)
        {
            string prefix = this.Z(this.strings.I(ns));
            string local = this.strings.I(name);
            return string.IsNullOrEmpty(prefix) ? local : prefix + ":" + local;
        }
    }
}
