/*
 * Holds one file's id, name, path, creation time, PhotoType and length as read-only values given
 * to the constructor. WSW.LoadAlbums builds one per file and passes it to ASW as its ZSW source.
 */
using System;

using ZALRELIN.Device.BlackBerry;

namespace A
{
    public class YSW : ZSW
    {
        private Int32 id;
        private String name;
        private String path;

        private DateTime created;

        PhotoType type;

        public YSW(Int32 id, String name, String path, DateTime created, PhotoType type, long length)
        {
            this.id = id;
            this.name = name;
            this.path = path;
            this.created = created;
            this.type = type;
            this.length = length;
        }

        long length;

        /// <summary>
        /// Declared new, so it hides ZSW's member of the same name rather than overriding it.
        /// </summary>
        public new Int32 I
        {
            get { return this.id; }
        }

        public new String Z
        {
            get { return this.name; }
        }

        public new String DL
        {
            get { return this.path; }
        }

        public new DateTime WL
        {
            get { return this.created; }
        }

        public PhotoType QL
        {
            get { return this.type; }
        }

        public new long LL
        {
            get { return this.length; }
        }
    }
}
