namespace A
{
    /// <summary>
    /// The audio side of the iPod's media library: rz, the file types (extensions without the
    /// dot) the iPod plays as audio, which JWO offers for its audio and playlist categories.
    /// </summary>
    internal class EQO
    {
        internal static string[] rz = new string[] { "mp3", "m4a", "m4b", "aac", "wav", "aif", "aiff" };
    }
}
