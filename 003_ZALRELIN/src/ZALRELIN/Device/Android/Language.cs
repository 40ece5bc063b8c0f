
namespace ZALRELIN.Device.Android
{
    /// <summary>
    /// The names and texts of the helper app's IQ packets (element and attribute names, the
    /// install messages), read by name from the part's hidden named-string resource (Strings): a
    /// lookup fails there.
    /// </summary>
    internal static class Language
    {
        public static string IQElementName { get { return Strings.GetString("IQElementName"); } }

        public static string QueryElementName { get { return Strings.GetString("QueryElementName"); } }

        public static string Error1ElementName { get { return Strings.GetString("Error1ElementName"); } }

        public static string TypePropertyName { get { return Strings.GetString("TypePropertyName"); } }

        public static string TextPropertyName { get { return Strings.GetString("TextPropertyName"); } }

        public static string InstallMsgStartText { get { return Strings.GetString("InstallMsgStartText"); } }

        public static string InstallApkDoneKeyValue { get { return Strings.GetString("InstallApkDoneKeyValue"); } }
    }
}
