namespace A
{
    /// <summary>
    /// Media kinds under the name the message and call-log readers call; MediaTypes (Trace.cs)
    /// is the readable copy and does the work. Z = FromMimeType.
    /// </summary>
    public static class GKN
    {
        public static ZALRELIN.Device.MediaType Z(string mimeType) { return MediaTypes.FromMimeType(mimeType); }
    }
}
