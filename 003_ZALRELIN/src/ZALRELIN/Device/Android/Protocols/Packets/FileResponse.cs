/*
 * Responses to file commands: the transfer responses return a length and a port, the md5 response
 * a hash string, and the listing and search responses arrays of file elements.
 */
using System.Xml.Serialization;
using System.Xml;

using A;


namespace ZALRELIN.Device.Android.Protocols.Packets
{
    public class ReceiveFileResponse : IQResponse
    {
        public long length;
        public int port;
    }

    public class FileMd5Response : IQResponse
    {
        public string MD5;
    }

    public class CancelReveiveFileResponse : IQResponse
    {
        public long length;
    }

    public class CancelSendFileResponse : IQResponse
    {
    }

    public class FileResponse : IQResponse
    {
        [XmlElement("file")]
        public FileNode[] items;

        /// <summary>
        /// FileNode and SearchFileNode are structs, so every array element is a value copy, and a
        /// bool element missing from the XML stays false.
        /// </summary>
        public struct FileNode
        {
            public string name;

            public long length;


            public long addtime;

            public long lastmodified;

            public bool isdir;

            public bool canread;

            public bool canwrite;

            public bool isexists;

            public bool haschild;


            public string shortcutpath;
        }
    }

    public class FileSearchResponse : IQResponse
    {
        [XmlElement("file")]
        public SearchFileNode[] items;

        public struct SearchFileNode
        {
            public bool isdir;
            public string path;
        }
    }
}
