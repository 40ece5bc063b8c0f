/*
 * Adds a media category to the file fields of FileMediaRecord.
 */
using System.Xml.Serialization;

namespace ZALRELIN.Device.WinPhone.Serialization
{
    internal class MediaRecord : FileMediaRecord
    {
        public MediaCategoryType Category;
    }
}
