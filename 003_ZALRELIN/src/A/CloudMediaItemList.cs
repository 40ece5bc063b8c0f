/*
 * A list of cloud media items built on DataItemList, adding a lookup by title and a lookup by key.
 * Its explicit INP members forward to the base list's Contains, Clear, Remove, RemoveAt and
 * indexer. The item source and folder source come from the constructor, and Z asks the item source
 * rather than this list.
 */
using System;

namespace A
{
    class CloudMediaItemList : ZALRELIN.Device.DataItemList<IXVONO, IXVONO>, INP, System.Collections.ICollection, System.Collections.IEnumerable
    {
        public CloudMediaItemList(BAP itemSource, UJP folderSource)
        {
            this.itemSource = itemSource;
            this.folderSource = folderSource;
        }

        /// <summary>
        /// Uses string.Compare, which is case- and culture-sensitive, on each item cast to CXP. The
        /// first match wins, and null means no match.
        /// </summary>
        public IXVONO UQ(string title)
        {
            foreach (IXVONO cloudmediaitem in this)
            {
                if (string.Compare(((CXP)cloudmediaitem).TL, title) == 0)
                {
                    return cloudmediaitem;
                }
            }
            return null;
        }

        public IXVONO UQ(object key)
        {
            foreach (IXVONO cloudmediaitem in this)
            {
                // Both sides are object, so == is reference equality: a boxed value key matches
                // only when it is the very same box.
                if ((object)((RJP)cloudmediaitem).NL == key)
                {
                    return cloudmediaitem;
                }
            }
            return null;
        }

        public IXVONO Z(string name, ZALRELIN.Device.MediaCategoryType category)
        {
            // This searches itemSource.HI, not this list, so it can return an item that is not in
            // this list.
            return this.itemSource.HI.Z(name, category);
        }

        bool INP.CI(IXVONO item)
        {
            return base.Contains(item);
        }

        void INP.Clear()
        {
            base.Clear();
        }

        bool INP.UI(IXVONO item)
        {
            return base.Remove(item);
        }

        void INP.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        IXVONO INP.this[int index]
        {
            get
            {
                return base[index];
            }
        }

        private UJP folderSource;

        private BAP itemSource;
    }
}
