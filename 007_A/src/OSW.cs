/*
 * Holds the entries of one playlist: Z builds an XSW for an album id and parent id with order 0
 * and adds it, and DN finds an entry by its composite key. The ZJP members unbox their object
 * arguments and forward to these methods or to the base list.
 */
using System;
using System.Collections.Generic;

using ZALRELIN.Device;

namespace A
{
    internal class OSW : DataItemList<XSW, GJP>, ZJP
    {
        private VSW playlist;

        internal OSW(VSW playlist)
        {
            this.playlist = playlist;
        }

        /// <summary>
        /// Both arguments must be boxed ints, or the casts throw.
        /// </summary>
        GJP ZJP.Z(object albumId, object parentId)
        {
            return this.Z((int)albumId, (int)parentId);
        }

        public GJP Z(int albumId, int parentId)
        {
            GJP entry = new XSW(this.playlist, albumId, parentId);

            base.Add(entry);
            return entry;
        }

        GJP ZJP.DN(object id)
        {
            return this.DN((XSW.SSW)id);
        }

        /// <summary>
        /// Matches through SSW equality, so both ids must agree; returns the first match or null.
        /// </summary>
        public GJP DN(XSW.SSW id)
        {
            foreach (GJP entry in this)
            {
                if (((XSW.SSW)((RJP)entry).NL) == id)
                {
                    return entry;
                }
            }

            return null;
        }

        public bool LN(object id)
        {
            throw new NotSupportedException();
        }

        bool ZJP.CI(GJP entry)
        {
            return this.Contains(entry);
        }

        void ZJP.Clear()
        {
            this.Clear();
        }

        bool ZJP.UI(GJP entry)
        {
            return this.Remove(entry);
        }

        void ZJP.RemoveAt(int index)
        {
            this.RemoveAt(index);
        }

        GJP ZJP.this[int index]
        {
            get
            {
                return this[index];
            }
        }
    }
}
