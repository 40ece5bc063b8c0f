/*
 * Holds the PlaylistItem entries of one Playlist and exposes them through the CJP interface. Item
 * edits reported to CX are passed up to the owning playlist. The explicit CJP members cast their
 * object arguments to long and forward to the public methods.
 */
namespace Melrono.MediaDevices.iPod
{
    using System;
    using A;
    using ZALRELIN.Device;

    internal class PlaylistItems : DataItemList<PlaylistItem, KJP>, CJP, System.Collections.ICollection, System.Collections.IEnumerable
    {
        private Playlist playlist;

        public PlaylistItems(Playlist playlist)
        {
            this.playlist = playlist;
        }

        protected override void CX(HKQ e)
        {
            // The base handler runs first; after it, a Modified, Removed or Created action calls
            // CG on the playlist, but only while the playlist reports RKQ.Unchanged.
            base.CX(e);
            MKQ action = e.I;
            if ((action == MKQ.Modified) || (action == MKQ.Removed) || (action == MKQ.Created))
            {
                if (this.playlist.WY == RKQ.Unchanged)
                {
                    this.playlist.CG();
                }
            }
        }

        /// <summary>
        /// The argument must be a boxed long; any other boxed type, including int, throws
        /// InvalidCastException when unboxed.
        /// </summary>
        KJP CJP.Z(object trackId) => 
        this.AddTrack((long) trackId);

        /// <summary>
        /// There is no duplicate check, so adding the same track twice leaves two items.
        /// </summary>
        public KJP AddTrack(long trackId)
        {
            PlaylistItem item = new PlaylistItem(this.playlist, trackId);
            base.Add(item);
            return item;
        }

        /// <summary>
        /// Linear scan that returns the first item whose EX (its TrackId) matches, or null when
        /// none does.
        /// </summary>
        public KJP FindByTrackId(long trackId)
        {
            foreach (KJP entry in this)
            {
                PlaylistItem item = SSO.I(entry);
                if (item.EX == trackId)
                {
                    return item;
                }
            }
            return null;
        }

        KJP CJP.DN(object trackId) => 
        this.FindTrack((long) trackId);

        /// <summary>
        /// Same scan as FindByTrackId: the first match by EX, or null.
        /// </summary>
        public KJP FindTrack(long trackId)
        {
            foreach (KJP entry in this)
            {
                PlaylistItem item = SSO.I(entry);
                if (item.EX == trackId)
                {
                    return item;
                }
            }
            return null;
        }

        bool CJP.LN(object id) => 
        this.RemoveById((long) id);

        public bool RemoveById(long id)
        {
            // Scans from the end and removes only one entry, the last match; with ids [5, 7, 5]
            // and id 5, the item at index 2 is removed and true is returned.
            for (int i = base.Count - 1; i >= 0; i--)
            {
                KJP item = base[i];
                if ((long) ((RJP) item).NL == id)
                {
                    base.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        bool CJP.CI(KJP item) => 
        base.Contains(item);

        void CJP.Clear()
        {
            base.Clear();
        }

        bool CJP.UI(KJP item) => 
        base.Remove(item);

        void CJP.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        KJP CJP.this[int index] => 
        base[index];
    }
}
