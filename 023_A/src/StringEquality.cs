/*
 * Both operands are strings, so == compares contents ordinally rather than references; null equals
 * only null.
 */
using System.Security.Policy;
using System.Xml.Serialization;

namespace A
{
    internal sealed class StringEquality
    {
        internal static bool AreEqual(string left, string right)
        {
            return (string)left == right;
        }
    }
}
