namespace A
{
    /// <summary>
    /// The video side of the iPod's media library: qw, the file types (extensions without the
    /// dot) the iPod plays as video, which JWO offers for its movie, music video, TV show and
    /// iTunes U categories.
    /// </summary>
    internal class PQO
    {
        internal static string[] qw = new string[] { "mp4", "m4v", "mov" };
    }
}
