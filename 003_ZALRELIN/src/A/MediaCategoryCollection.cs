/*
 * A fixed, read-only list of media categories for a GX. The constructor adds exactly two entries,
 * gh at index 0 and gi at index 1, each named by GetCategoryName. Lookup, count, copy and
 * enumeration all pass through to the inner List<MNP>, which is also the SyncRoot.
 */
using ZALRELIN.Device;
using System;
using System.Collections.Generic;
using System.Collections;

namespace A
{
    class MediaCategoryCollection : RNP, System.Collections.ICollection, System.Collections.IEnumerable
    {
        public MediaCategoryCollection(GX owner)
        {
            this.owner = owner;
            List<ZALRELIN.Device.MediaCategoryType> list = new List<ZALRELIN.Device.MediaCategoryType>();
            list.Add(ZALRELIN.Device.MediaCategoryType.gh);
            list.Add(ZALRELIN.Device.MediaCategoryType.gi);
            // The index follows the list's order, so the first type added gets 0 and the next gets
            // 1.
            int num = 0;
            foreach (ZALRELIN.Device.MediaCategoryType categoryType in list)
            {
                this.categories.Add(new MediaCategory(num++, this.GetCategoryName(categoryType), categoryType));
            }
        }

        /// <summary>
        /// Covers eight types, though only gh and gi reach it from the constructor. A type with no
        /// case leaves text empty and returns string.Empty without calling RCR.I. Otherwise RCR.I
        /// receives the case's pair of strings.
        /// </summary>
        private string GetCategoryName(ZALRELIN.Device.MediaCategoryType categoryType)
        {
            string result = string.Empty;
            string text = string.Empty;
            string text2 = string.Empty;
            switch (categoryType)
            {
                case ZALRELIN.Device.MediaCategoryType.gh:
                    text = IJ.I(4786);
                    text2 = IJ.I(4821);
                    break;
                case ZALRELIN.Device.MediaCategoryType.gi:
                    text = IJ.I(4832);
                    text2 = IJ.I(4867);
                    break;
                default:
                    // Every type except gh and gi falls into this inner switch. A type missing
                    // here too falls through with empty text.
                    switch (categoryType)
                    {
                        case ZALRELIN.Device.MediaCategoryType.gw:
                            text = IJ.I(4878);
                            text2 = IJ.I(4917);
                            break;
                        case ZALRELIN.Device.MediaCategoryType.gx:
                            text = IJ.I(4994);
                            text2 = IJ.I(5033);
                            break;
                        case ZALRELIN.Device.MediaCategoryType.gy:
                            text = IJ.I(5048);
                            text2 = IJ.I(5093);
                            break;
                        case ZALRELIN.Device.MediaCategoryType.gz:
                            text = IJ.I(5114);
                            text2 = IJ.I(5151);
                            break;
                        case ZALRELIN.Device.MediaCategoryType.ha:
                            text = IJ.I(4932);
                            text2 = IJ.I(4975);
                            break;
                        case ZALRELIN.Device.MediaCategoryType.hb:
                            text = IJ.I(5164);
                            text2 = IJ.I(5209);
                            break;
                    }
                    break;
            }
            if (!string.IsNullOrEmpty(text))
            {
                result = RCR.I(text, text2);
            }
            return result;
        }

        /// <summary>
        /// List.Contains uses default equality, and MediaCategory does not override Equals. A new
        /// MediaCategory with the same values is therefore not found, only the stored instance.
        /// </summary>
        public bool I(MNP category)
        {
            return this.categories.Contains(category);
        }

        /// <summary>
        /// Other .NET languages see this indexer under the name Z instead of Item.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("Z")]
        public MNP this[int index]
        {
            get
            {
                return this.categories[index];
            }
        }

        /// <summary>
        /// Goes through ICollection.CopyTo, so the target array's element type must accept MNP or
        /// the list throws.
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            ((ICollection)this.categories).CopyTo(array, index);
        }

        public int Count
        {
            get
            {
                return this.categories.Count;
            }
        }

        public bool IsSynchronized
        {
            get
            {
                // Always true. The inner list is written only in the constructor.
                return true;
            }
        }

        public object SyncRoot
        {
            get
            {
                return this.categories;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return this.categories.GetEnumerator();
        }

        private GX owner;

        private List<MNP> categories = new List<MNP>();
    }
}
