using System.Globalization;
using System.Xml;

namespace ZALRELIN.Device.Android
{
    /// <summary>
    /// The XML helpers the IQ packets read and write with.
    /// </summary>
    internal static class Utility
    {
        public static void AddAttribute(XmlElement element, string name, string value)
        {
            element.SetAttribute(name, value);
        }

        /// <summary>
        /// The first child element of that name, or null.
        /// </summary>
        public static XmlNode GetChildNode(XmlNode node, string name)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element && child.Name == name)
                    return child;
            }
            return null;
        }

        public static XmlElement GetElement(XmlNode node)
        {
            return node as XmlElement;
        }

        public static string GetAttribute(XmlElement element, string name)
        {
            return element.HasAttribute(name) ? element.GetAttribute(name) : null;
        }

        public static int GetInt32(string value, int defaultValue)
        {
            int result;
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }
    }
}
