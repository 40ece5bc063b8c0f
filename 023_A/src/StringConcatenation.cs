/*
 * Joins two strings with the + operator, where a null operand counts as empty, so null plus "a"
 * gives "a".
 */
using System.Security.Policy;
using System.Xml.Serialization;

namespace A
{
    internal sealed class StringConcatenation
    {
        internal static string Concat(string first, string second)
        {
            return (string)((string)first + (string)second);
        }
    }
}
