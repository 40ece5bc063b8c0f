/*
 * Holds an album's id, kind, title and item count as fields set by the constructor; only the title
 * can be changed afterwards.
 */
using System;

using ZALRELIN.Device;
using ZALRELIN.Device.BlackBerry;

namespace A
{
    public class GSW : HSW
    {
        private Int32 id;

        private AlbumKind kind;

        private String title;

        private Int32 count;

        public GSW(int id, AlbumKind kind, String title, int count)
        {
            this.id = id;
            this.title = title;
            this.count = count;
            this.kind = kind;
        }

        /// <summary>
        /// Declared new, so it hides HSW's member of the same name instead of overriding it.
        /// </summary>
        public new Int32 I
        {
            get { return id; }
        }

        public new String Z
        {
            get { return title; }
            set { this.title = value; }
        }

        public Int32 DL
        {
            get { return count; }
        }

        public AlbumKind LL
        {
            get { return kind; }
        }
    }
}
