/*
 * Holds one media file's metadata as public fields, with strings starting null and dates at
 * default(DateTime).
 */
using System;
using ZALRELIN = Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal;

namespace Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal
{
    public class MediaFileData : DeviceItemData
    {
        public int id;
        public string path;
        public string fileName;
        public string extension;
        public string mimeType;
        public string text;
        public DateTime createTime;
        public DateTime modifiedTime;
        /// <summary>
        /// fileSize is a long, so sizes beyond the int range fit.
        /// </summary>
        public long fileSize;
        public ZALRELIN.Device.MediaType mediaType;
    }
}
