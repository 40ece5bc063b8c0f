/*
 * Holds a read-only snapshot of one phone file or folder. One constructor serves single-file
 * property replies, one serves listing replies and joins the entry name onto a parent path, and
 * one takes a bare path. Unix times are turned into DateTime through ConvertHelper.FromUnixTime,
 * and the canread and canwrite flags are OR-ed into one GMP access value.
 */
using System;

namespace A
{
    class AndroidFile : ZMP
    {
        /// <summary>
        /// The path is taken as the node gives it, and hasChildren is never set here, so OL is
        /// false for property-query results.
        /// </summary>
        public AndroidFile(ZALRELIN.Device.Android.Protocols.Packets.FilePropResponse.FilePropNode node)
        {
            this.name = NKN.I(node.name);
            this.path = node.path;
            this.length = node.length;
            this.addedTime = ConvertHelper.FromUnixTime(node.addtime);
            this.modifiedTime = ConvertHelper.FromUnixTime(node.lastmodified);
            if (node.canread)
            {
                this.access |= GMP.Read;
            }
            if (node.canwrite)
            {
                this.access |= GMP.Write;
            }
            this.isDirectory = node.isdir;
            this.shortcutPath = node.shortcutpath;
        }

        public AndroidFile(ZALRELIN.Device.Android.Protocols.Packets.FileResponse.FileNode node, string parentPath)
        {
            this.name = NKN.I(node.name);
            // With a null parent the bare node name becomes the path. Otherwise NKN.Z joins the
            // parent and the name, while the name field is run through NKN.I.
            if (parentPath != null)
            {
                this.path = NKN.Z(parentPath, node.name);
            }
            else
            {
                this.path = node.name;
            }
            this.length = node.length;
            this.addedTime = ConvertHelper.FromUnixTime(node.addtime);
            this.modifiedTime = ConvertHelper.FromUnixTime(node.lastmodified);
            if (node.canread)
            {
                this.access |= GMP.Read;
            }
            if (node.canwrite)
            {
                this.access |= GMP.Write;
            }
            this.isDirectory = node.isdir;
            this.shortcutPath = node.shortcutpath;
            this.hasChildren = node.haschild;
        }

        /// <summary>
        /// Only the name and path are set. The length is 0, access is default(GMP), the flags are
        /// false and both times are DateTime.MinValue.
        /// </summary>
        public AndroidFile(string path)
        {
            this.path = path;
            this.name = NKN.I(path);
        }

        public string I
        {
            get
            {
                return this.name;
            }
        }

        public string Z
        {
            get
            {
                return this.path;
            }
        }

        public long DL
        {
            get
            {
                return this.length;
            }
        }

        public GMP LL
        {
            get
            {
                return this.access;
            }
        }

        public DateTime WL
        {
            get
            {
                return this.addedTime;
            }
        }

        public DateTime QL
        {
            get
            {
                return this.modifiedTime;
            }
        }

        public bool BL
        {
            get
            {
                return this.isDirectory;
            }
        }

        public string VL
        {
            get
            {
                return this.shortcutPath;
            }
        }

        public bool OL
        {
            get
            {
                return this.hasChildren;
            }
        }

        private string name;

        private string path;

        private long length;

        /// <summary>
        /// Starts at default(GMP), and the Read and Write bits are added only for the flags the
        /// node reports as true.
        /// </summary>
        private GMP access;

        private bool isDirectory;

        private bool hasChildren;

        private DateTime addedTime;

        private DateTime modifiedTime;

        private string shortcutPath;
    }
}
