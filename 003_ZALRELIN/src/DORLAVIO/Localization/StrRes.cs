using System.Resources;

namespace DORLAVIO.Localization
{
    /// <summary>
    /// The localized messages of the connection classes, read by name from their string resource
    /// "DORLAVIO.Localization.StrRes". That resource is not in the repository: a lookup fails there
    /// (MissingManifestResourceException).
    /// </summary>
    internal static class StrRes
    {
        private static readonly ResourceManager resources =
            new ResourceManager("DORLAVIO.Localization.StrRes", typeof(StrRes).Assembly);

        public static string ConnectionSuccess { get { return resources.GetString("ConnectionSuccess"); } }

        public static string ConnectionRefusedErrorMessage { get { return resources.GetString("ConnectionRefusedErrorMessage"); } }

        public static string ConnectionClosed { get { return resources.GetString("ConnectionClosed"); } }
    }
}
