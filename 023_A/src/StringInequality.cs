/*
 * String != compares contents ordinally, not references; null differs from every non-null string.
 */
using System.Xml.Serialization;

namespace A
{
    internal sealed class StringInequality
    {
        internal static bool AreNotEqual(string left, string right)
        {
            return (string)left != right;
        }
    }
}
