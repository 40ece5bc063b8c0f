using Melrono.MediaDevices.iPod;
namespace A {
    /// <summary>
    /// Direct cast to Playlist; a non-null object of another type throws.
    /// </summary>
    internal sealed class VSO {
        internal static Playlist I(object I)
        {
            return (Playlist)I;
        }
    }
}
