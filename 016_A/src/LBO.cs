using System;

namespace A
{
    /// <summary>
    /// This is the class of a collection of iPod playlists.
    /// </summary>
    internal class LBO : PAP, System.Collections.ICollection
    {
        private System.Collections.Generic.List<WBO> items;
        public LBO()
        {
            this.items = new System.Collections.Generic.List<WBO>();
        }
        /// <summary>
        /// Returns the index the playlist now has. Duplicates are allowed.
        /// </summary>
        public int Z(WBO playlist)
        {
            int index = this.items.Count;
            this.items.Add(playlist);
            return index;
        }

        SAP PAP.UQ(string name)
        {
            return UQ(name);
        }

        /// <summary>
        /// Returns the first playlist whose DW equals the name by ordinal comparison, or null if
        /// none matches.
        /// </summary>
        public WBO UQ(string name)
        {
            foreach (WBO playlist in this)
            {
                if (playlist.DW == name)
                {
                    return playlist;
                }
            }
            return null;
        }

        public void Clear()
        {
            this.items.Clear();
        }

        public void UI(SAP playlist)
        {
            this.items.Remove((WBO)playlist);
        }

        public void RemoveAt(int index)
        {
            this.items.RemoveAt(index);
        }


        [System.Runtime.CompilerServices.IndexerName("DR")]
        public SAP this[int index]
        {
            get
            {
                return this.items[index];
            }
        }


        public void CopyTo(System.Array array, int index)
        {
            ((System.Collections.ICollection)this.items).CopyTo(array, index);
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return ((System.Collections.IEnumerable)this.items).GetEnumerator();
        }
        public bool CI(SAP playlist)
        {
            return this.items.Contains((WBO)playlist);
        }
        public int Count
        {
            get
            {
                return this.items.Count;
            }
        }

        public bool IsSynchronized
        {
            get
            {
                return ((System.Collections.ICollection)this.items).IsSynchronized;
            }
        }
        public object SyncRoot
        {
            get
            {
                return ((System.Collections.ICollection)this.items).SyncRoot;
            }
        }

    }
}
