using System.IO;
using System.IO.Compression;

namespace Core
{
    /// <summary>
    /// A stream over either the given stream itself or, when its content is gzip-compressed, the
    /// decompressed content held in memory (so that it can still be sought, as the binary
    /// property-list reader needs). Closing it closes the given stream only when asked to.
    /// </summary>
    internal class CompressWrapperStream : StreamWrapper
    {
        private readonly Stream source;
        private readonly bool closeSource;

        private CompressWrapperStream(Stream content, Stream source, bool closeSource)
            : base(content, content == source ? closeSource : true)
        {
            this.source = source;
            this.closeSource = closeSource;
        }

        public static CompressWrapperStream GetDeflateStreamIfCompressed(Stream stream, bool closeInput)
        {
            if (CompressionDetector.Detect(stream) == CompressionType.None)
            {
                return new CompressWrapperStream(stream, stream, closeInput);
            }
            MemoryStream content = new MemoryStream();
            using (GZipStream gzip = new GZipStream(stream, CompressionMode.Decompress, true))
            {
                gzip.CopyTo(content);
            }
            content.Position = 0;
            return new CompressWrapperStream(content, stream, closeInput);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing && closeSource && Inner != source)
            {
                source.Dispose();
            }
        }
    }
}
