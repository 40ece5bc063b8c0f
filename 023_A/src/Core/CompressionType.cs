namespace Core
{
    /// <summary>
    /// How a stream's content is compressed, as CompressionDetector finds it.
    /// </summary>
    internal enum CompressionType
    {
        None = 0,
        GZip,
    }
}
