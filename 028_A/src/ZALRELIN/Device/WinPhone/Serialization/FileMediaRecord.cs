/*
 * Adds file fields to BaseMediaRecord: name, extension, path, MIME type and raw thumbnail bytes.
 */
using System.Xml.Serialization;

namespace ZALRELIN.Device.WinPhone.Serialization
{
    internal class FileMediaRecord : BaseMediaRecord
    {
        public string FileName;
        public string Extension;
        public string Path;
        public string MimeType;

        public byte[] Thumbnail;
    }
}
