using Melrono.MediaDevices.iPod;
namespace A {
    /// <summary>
    /// Direct cast to PlaylistItem; a non-null object of another type throws.
    /// </summary>
    internal sealed class SSO {
        internal static PlaylistItem I(object I)
        {
            return (PlaylistItem)I;
        }
    }
}
