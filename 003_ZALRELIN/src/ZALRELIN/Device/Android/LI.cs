/*
 * An ordered list of WI categories, exposed through PAP and the non-generic collection interfaces.
 * KN appends to it with Z while reading pages and clears it between reads; lookups and removals go
 * straight to the inner list.
 */
using A;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALRELIN.Device.Android
{
    internal class LI : PAP, System.Collections.ICollection, System.Collections.IEnumerable
    {
        private List<WI> items;

        public LI()
        {
            items = new List<WI>();
        }

        /// <summary>
        /// Returns the index where the category lands: 0 for the first one, and 3 when three are
        /// already held.
        /// </summary>
        public int Z(WI category)
        {
            int rd = items.Count;
            items.Add(category);
            return rd;
        }

        public void Clear()
        {
            items.Clear();
        }

        SAP PAP.UQ(string name)
        {
            return this.UQ(name);
        }

        public WI UQ(string name)
        {
            foreach (WI rd in this)
            {
                // The comparison is ordinal and case-sensitive. A null name matches the categories
                // whose DW is null, which is what WI gives the name <unknown>.
                if (string.Equals(rd.DW, name))
                {
                    return rd;
                }
            }
            return null;
        }

        public bool CI(SAP category)
        {
            // The cast throws InvalidCastException for an SAP that is not a WI.
            return items.Contains((WI)category);
        }

        public void UI(SAP category)
        {
            items.Remove((WI)category);
        }

        public void RemoveAt(int index)
        {
            items.RemoveAt(index);
        }

        /// <summary>
        /// Names the indexer DR in metadata instead of Item.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("DR")]
        public SAP this[int index]
        {
            get { return items[index]; }
        }

        public void CopyTo(Array array, int index)
        {
            ((System.Collections.ICollection)items).CopyTo(array, index);
        }

        public int Count
        {
            get { return items.Count; }
        }

        public bool IsSynchronized
        {
            get { return ((System.Collections.ICollection)items).IsSynchronized; }
        }

        public object SyncRoot
        {
            get { return ((System.Collections.ICollection)items).SyncRoot; }
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }
}
