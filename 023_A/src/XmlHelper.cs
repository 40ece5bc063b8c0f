/*
 * Reads and edits System.Xml DOM trees, matching attribute and child names without regard to case
 * through EqualsIgnoreCase. A missing child element can be created on demand, so text can be
 * written into it. ParseInt turns text into an int and accepts decimal and two hex notations.
 * CloneNode rebuilds a node inside a given XmlDocument according to its node type, using
 * CopyAttributes and CopyChildren, and CopyChildren clones each child back through CloneNode, so
 * copying recurses down the subtree.
 */
using System;
using System.Globalization;
using System.Xml;

namespace A
{
    public static class XmlHelper
    {
        public static bool EqualsIgnoreCase(string first, string second)
        {
            // This uses the current culture with case ignored; two nulls count as equal, but null
            // never equals a non-null string.
            return String.Compare(first, second, true) == 0;
        }

        public static int ParseInt(string text, int defaultValue)
        {
            // Worked cases: "0x1F" gives 31, "$ff" gives 255 and "42" gives 42, while "abc", null
            // or an empty string gives defaultValue.
            int result = defaultValue;
            if (!String.IsNullOrEmpty(text))
            {
                char first = text[0];

                // NumberStyles.HexNumber will not take a 0x prefix, so it is cut off first; the
                // length check sends a bare "0x" to the decimal parse, which fails there and falls
                // back to the default.
                if (text.Length >= 3 && first == '0' && (text[1] == 'X' || text[1] == 'x'))
                {
                    Int32.TryParse(text.Substring(2), NumberStyles.HexNumber, null, out result);
                }
                else if (first == '$')
                {
                    Int32.TryParse(text.Substring(1), NumberStyles.HexNumber, null, out result);
                }
                else if (!Int32.TryParse(text, out result))
                {
                    result = defaultValue;
                }
            }
            return result;
        }

        public static string GetAttribute(XmlElement element, string name)
        {
            // Matches on the qualified Name, prefix included, and returns the first match; null
            // means no such attribute exists.
            foreach (XmlAttribute attribute in element.Attributes)
            {
                if (EqualsIgnoreCase(attribute.Name, name))
                {
                    return attribute.Value;
                }
            }
            return null;
        }

        public static string GetAttribute(XmlElement element, string name, string alternateName)
        {
            string value = GetAttribute(element, name);
            // An attribute that exists but has an empty value also falls back to alternateName.
            if (String.IsNullOrEmpty(value))
            {
                value = GetAttribute(element, alternateName);
            }
            return value;
        }

        public static void SetAttribute(XmlElement element, string name, string value)
        {
            // XmlElement.SetAttribute matches the name exactly, unlike the lookups above, so an
            // attribute that differs only in case is not replaced.
            element.SetAttribute(name, value);
        }

        public static XmlNode FindChild(XmlNode parent, string name)
        {
            foreach (XmlNode child in parent.ChildNodes)
            {
                // Any node type can match here, not only elements, and the first match wins.
                if (EqualsIgnoreCase(child.Name, name)) return child;
            }
            return null;
        }

        public static XmlElement GetOrCreateChild(XmlNode parent, string name)
        {
            XmlNode child = FindChild(parent, name);
            if (child == null)
            {
                child = AppendChildElement(parent, name);
            }
            // A matching child that is not an element turns into null here, which is why
            // SetChildText checks for null.
            return child as XmlElement;
        }

        public static XmlElement AppendChildElement(XmlNode parent, string name)
        {
            XmlElement element;
            // An XmlDocument has no OwnerDocument, so it has to create the element itself; any
            // other node uses its owner document.
            if (parent is XmlDocument)
            {
                element = (parent as XmlDocument).CreateElement(name);
            }
            else
            {
                element = parent.OwnerDocument.CreateElement(name);
            }
            parent.AppendChild(element);
            return element;
        }

        public static string GetChildText(XmlNode parent, string name)
        {
            foreach (XmlNode child in parent.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element && EqualsIgnoreCase(child.Name, name))
                {
                    return child.InnerText;
                }
            }
            // Only element children are considered, and the method returns an empty string, not
            // null, when none matches.
            return String.Empty;
        }

        public static void SetChildText(XmlElement element, string name, string value)
        {
            XmlNode child = GetOrCreateChild(element, name);
            if (child != null)
            {
                child.InnerText = value;
            }
        }

        public static void CopyAttributes(XmlDocument document, XmlNode source, XmlNode target)
        {
            int count = source.Attributes.Count;
            for (int index = 0; index < count; index++)
            {
                // Copies only attributes set explicitly, not DTD defaults; ImportNode brings each
                // one into document, and SetNamedItem replaces a same-named attribute on target.
                if (source.Attributes[index].Specified)
                {
                    target.Attributes.SetNamedItem(document.ImportNode(source.Attributes[index], true));
                }
            }
        }

        public static void CopyChildren(XmlDocument document, XmlNode source, XmlNode target, bool deep)
        {
            // Walks the children in order; each clone is a new node, so appending it to target
            // leaves the source's sibling chain intact.
            XmlNode child = source.FirstChild;
            while (child != null)
            {
                target.AppendChild(CloneNode(document, child, deep));
                child = child.NextSibling;
            }
        }

        private static XmlNode CloneNode(XmlDocument document, XmlNode node, bool deep)
        {
            // Keeps the child's own prefix, local name and namespace URI when it is rebuilt.
            return CloneNode(document, node, node.Prefix, node.LocalName, node.NamespaceURI, true);
        }

        public static XmlNode CloneNode(XmlDocument document, XmlNode node, string prefix, string localName, string namespaceUri, bool deep)
        {
            XmlNode result = null;
            if (node == null)
            {
                throw new InvalidOperationException(NMX.I(1677));
            }
            XmlNodeType nodeType = node.NodeType;

            switch (nodeType)
            {
                case XmlNodeType.Element:
                    // Attributes are copied first, and child nodes only when deep is set.
                    result = document.CreateElement(prefix, localName, namespaceUri);
                    CopyAttributes(document, node, (XmlElement)result);
                    if (deep)
                    {
                        CopyChildren(document, node, result, deep);
                    }
                    return result;

                case XmlNodeType.Attribute:
                    result = document.CreateAttribute(prefix, localName, namespaceUri);
                    // An attribute's value is held in its child text nodes, so these are always
                    // copied.
                    CopyChildren(document, node, (XmlAttribute)result, true);
                    return result;

                case XmlNodeType.Text:
                    return document.CreateTextNode(node.Value);

                case XmlNodeType.CDATA:
                    return document.CreateCDataSection(node.Value);

                case XmlNodeType.EntityReference:
                    return document.CreateEntityReference(node.Name);

                case XmlNodeType.ProcessingInstruction:
                    return document.CreateProcessingInstruction(node.Name, node.Value);

                case XmlNodeType.Comment:
                    return document.CreateComment(node.Value);

                case XmlNodeType.DocumentType:
                    XmlDocumentType documentType = (XmlDocumentType)node;
                    return document.CreateDocumentType(documentType.Name, documentType.PublicId, documentType.SystemId, documentType.InternalSubset);

                case XmlNodeType.DocumentFragment:
                    result = document.CreateDocumentFragment();
                    if (deep)
                    {
                        CopyChildren(document, node, result, deep);
                    }
                    return result;

                case XmlNodeType.Whitespace:
                    return document.CreateWhitespace(node.Value);

                case XmlNodeType.SignificantWhitespace:
                    return document.CreateSignificantWhitespace(node.Value);

                case XmlNodeType.XmlDeclaration:
                    XmlDeclaration declaration = (XmlDeclaration)node;
                    return document.CreateXmlDeclaration(declaration.Version, declaration.Encoding, declaration.Standalone);

                default:
                    // Node types with no case above, such as Document, Entity or Notation, throw
                    // here with the node type's name.
                    throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture, NMX.I(1730), node.NodeType.ToString()));
            }
        }
    }
}
