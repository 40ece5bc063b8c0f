using System.Xml;
using Utility;

namespace A
{
    /// <summary>
    /// XML helpers under the name the transcoder settings call; XmlHelper (Utility.cs) is the
    /// readable copy and does the work. I = FindChild, as an element (null when absent); Z =
    /// GetOrCreateChild (the saving call's form, which the callers also name I).
    /// </summary>
    public static class KKN
    {
        public static XmlElement I(XmlElement element, string name) { return XmlHelper.FindChild(element, name) as XmlElement; }

        public static XmlElement Z(XmlElement element, string name) { return XmlHelper.GetOrCreateChild(element, name); }
    }
}
