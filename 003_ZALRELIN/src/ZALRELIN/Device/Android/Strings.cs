using System.Resources;

namespace ZALRELIN.Device.Android
{
    /// <summary>
    /// The packets' named strings (element and attribute names, defaults, messages), read by key
    /// from the part's string resource "Strings". That resource is one of the hidden tables and is
    /// not in the repository: a lookup fails there (MissingManifestResourceException).
    /// </summary>
    internal static class Strings
    {
        private static readonly ResourceManager resources =
            new ResourceManager("ZALRELIN.Device.Android.Strings", typeof(Strings).Assembly);

        public static string GetString(string name)
        {
            return resources.GetString(name);
        }
    }
}
