/*
 * Response holding a single file element that describes one path: existence, directory and
 * read/write flags, its length, add and modify times, and a shortcut path.
 */
using System.Xml.Serialization;

namespace ZALRELIN.Device.Android.Protocols.Packets
{
    public class FilePropResponse : IQResponse
    {
        [XmlElement("file")]
        public FilePropNode item;

        public class FilePropNode
        {
            public string name;

            public string path;

            public bool canread;

            public bool canwrite;

            public long length;

            public long addtime;

            public long lastmodified;

            public bool isexists;

            public bool isdir;

            public string shortcutpath;
        }
    }
}
