using System;
using System.Globalization;
using System.Xml;

namespace ZALRELIN.Device.Android.Helpers
{
    /// <summary>
    /// Small helpers the packets use to read their XML: name comparison, child and attribute
    /// lookup, number parsing with a fallback.
    /// </summary>
    internal static class SystemUtils
    {
        /// <summary>
        /// Element names compare as the helper app writes them: ordinal, ignoring case.
        /// </summary>
        public static bool EqualsString(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        public static XmlNode SelectSingleNode(XmlNode node, string name)
        {
            return node == null ? null : node.SelectSingleNode(name);
        }

        /// <summary>
        /// An absent attribute gives null (XmlElement.GetAttribute gives an empty string).
        /// </summary>
        public static string GetAttribute(XmlElement element, string name)
        {
            return element != null && element.HasAttribute(name) ? element.GetAttribute(name) : null;
        }

        public static int ToInt32(string value, int defaultValue)
        {
            int result;
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }
    }
}
