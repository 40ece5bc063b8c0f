using System;
using FRX = ZALRELIN.Serialization.NSDictionary;

namespace A
{
    /// <summary>
    /// Typed reads of a property dictionary as 011's device helper calls them on FRX (023's
    /// NSDictionary): I a string or null, Z a string or the default, OL any value's text or the
    /// default, BL a number as int, QL a bool, LL a dictionary; a missing key gives the default.
    /// </summary>
    internal static class NSDictionaryGetters
    {
        internal static string I(this FRX dictionary, string key)
        {
            return Z(dictionary, key, null);
        }

        internal static string Z(this FRX dictionary, string key, string defaultValue)
        {
            object value;
            return dictionary.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        internal static string OL(this FRX dictionary, string key, string defaultValue)
        {
            object value;
            return dictionary.TryGetValue(key, out value) && value != null ? Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        }

        internal static int BL(this FRX dictionary, string key, int defaultValue)
        {
            object value;
            return dictionary.TryGetValue(key, out value) && value is IConvertible && !(value is string) ? Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        }

        internal static bool QL(this FRX dictionary, string key, bool defaultValue)
        {
            object value;
            return dictionary.TryGetValue(key, out value) && value is bool ? (bool)value : defaultValue;
        }

        internal static FRX LL(this FRX dictionary, string key, FRX defaultValue)
        {
            object value;
            return dictionary.TryGetValue(key, out value) && value is FRX ? (FRX)value : defaultValue;
        }
    }
}
