using System.IO;

namespace Core
{
    /// <summary>
    /// Tells from the bytes at a stream's current position whether they are compressed: the gzip
    /// header (1F 8B, method 8 = deflate). The position is left where it was. A stream that cannot
    /// be read and sought counts as not compressed.
    /// </summary>
    internal static class CompressionDetector
    {
        public static CompressionType Detect(Stream stream)
        {
            if (!stream.CanRead || !stream.CanSeek)
            {
                return CompressionType.None;
            }
            long position = stream.Position;
            byte[] header = new byte[3];
            int read = 0;
            try
            {
                int n;
                while (read < header.Length && (n = stream.Read(header, read, header.Length - read)) > 0)
                {
                    read += n;
                }
            }
            finally
            {
                stream.Position = position;
            }
            if (read == 3 && header[0] == 0x1f && header[1] == 0x8b && header[2] == 8)
            {
                return CompressionType.GZip;
            }
            return CompressionType.None;
        }
    }
}
