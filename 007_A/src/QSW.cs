/*
 * Holds the playlists of one WSW: Z creates a VSW from an index and title and adds it, and UQ
 * finds one by id. A load through SA only empties the list, so afterwards the list holds only
 * playlists later added by Z. Both LL overloads return null.
 */
using System;
using System.Collections.Generic;

using ZALRELIN.Device;

namespace A
{
    class QSW : JAL<VSW, AJP>, HJP, DRN, CIN, HIN, FIN
    {
        internal WSW owner;

        public QSW(WSW owner)
        {
            this.owner = owner;
        }

        public XJN LL(SyncCompletedHandler completed, object state)
        {
            return null;
        }

        public XJN LL(SyncCompletedHandler completed, SyncItemCompletedHandler itemCompleted, object state)
        {
            return null;
        }

        public AJP Z(object index, string title)
        {
            VSW playlist = new VSW(this, (int)index, title);

            this.Add(playlist);
            return playlist;
        }

        /// <summary>
        /// id may be a boxed long or a boxed int.
        /// </summary>
        AJP HJP.UQ(object id)
        {
            // Convert.ToInt64 widens either boxed type to long before the search.
            return UQ(Convert.ToInt64(id));
        }

        public AJP UQ(long id)
        {
            foreach (VSW playlist in this)
            {
                // playlist.NL is an int and is widened to long for the comparison, so a long id
                // beyond the int range never matches.
                if (playlist.NL == id)
                {
                    return playlist;
                }
            }
            return null;
        }

        public UIN WL
        {
            get { return UIN.RemoveNoLongerSyncableOnDevice; }
        }

        /// <summary>
        /// Empties the list without loading anything and reports success.
        /// </summary>
        protected override bool SA(YMN args, object state)
        {
            base.ListClear();
            return true;
        }

        public AJP Z(object index, TJP source, string title)
        {
            throw new NotSupportedException();
        }

        bool HJP.CI(AJP playlist)
        {
            return base.Contains(playlist);
        }

        void HJP.Clear()
        {
            base.Clear();
        }

        bool HJP.UI(AJP playlist)
        {
            return base.Remove(playlist);
        }

        void HJP.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        AJP HJP.this[int index]
        {
            get
            {
                return base[index];
            }
        }
    }
}
