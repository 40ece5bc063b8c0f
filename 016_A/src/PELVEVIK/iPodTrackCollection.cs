/*
 * Builds the read-only list of media categories that the device database reports, each as an
 * iPodCategory with a position id, a display name and the category enum. The constructor reads the
 * category flags from the database once and checks eight flags in a fixed order. Each present
 * category gets the next id counting from zero and a name from Localize. The list is not changed
 * after construction.
 */
using System;
using A;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace PELVEVIK
{
    internal class iPodCategoryCollection : RNP, ICollection, IEnumerable
    {
        JWO owner;
        List<MNP> items;

        public iPodCategoryCollection(JWO owner)
        {
            items = new List<MNP>();
            this.owner = owner;

            List<ZALRELIN.Device.MediaCategoryType> categories = new List<ZALRELIN.Device.MediaCategoryType>();

            // The owner must be a DeviceTask, or the cast throws InvalidCastException.
            LDO categoryTypes = ((DeviceTask)owner).Database.VW();
            if ((categoryTypes & LDO.DL) == LDO.DL)
                categories.Add(ZALRELIN.Device.MediaCategoryType.Audio);

            if ((categoryTypes & LDO.LL) == LDO.LL)
                categories.Add(ZALRELIN.Device.MediaCategoryType.Video);

            if ((categoryTypes & LDO.WL) == LDO.WL)
                categories.Add(ZALRELIN.Device.MediaCategoryType.Music);

            if ((categoryTypes & LDO.BL) == LDO.BL)
                categories.Add(ZALRELIN.Device.MediaCategoryType.TVShow);

            if ((categoryTypes & LDO.OL) == LDO.OL)
                categories.Add(ZALRELIN.Device.MediaCategoryType.Podcast);

            if ((categoryTypes & LDO.VL) == LDO.VL)
                categories.Add(ZALRELIN.Device.MediaCategoryType.VideoPodcast);

            if ((categoryTypes & LDO.QL) == LDO.QL)
                categories.Add(ZALRELIN.Device.MediaCategoryType.MusicVideo);

            if ((categoryTypes & LDO.SL) == LDO.SL)
                categories.Add(ZALRELIN.Device.MediaCategoryType.AudioBook);

            // Ids are positions in this list, not enum values. If only Audio and Podcast are
            // flagged, Audio gets 0 and Podcast gets 1.
            int count = 0;

            foreach (var category in categories)
            {
                items.Add(new iPodCategory(count++, Localize(category), category));
            }
        }

        /// <summary>
        /// Each case picks a lookup key and an English fallback, which are passed to RCR.I. A
        /// category outside these eight cases leaves the key empty, so an empty name is returned.
        /// </summary>
        private string Localize(ZALRELIN.Device.MediaCategoryType category)
        {
            string formatString = string.Empty;
            string switchOn = string.Empty;
            string englishString = string.Empty;

            switch (category)
            {
                case ZALRELIN.Device.MediaCategoryType.Audio:
                    switchOn = UBO.I(69429);
                    englishString = UBO.I(4240);
                    break;
                case ZALRELIN.Device.MediaCategoryType.Video:
                    switchOn = UBO.I(69464);
                    englishString = UBO.I(1187);
                    break;
                case ZALRELIN.Device.MediaCategoryType.Music:
                    switchOn = UBO.I(69499);
                    englishString = UBO.I(3109);
                    break;
                case ZALRELIN.Device.MediaCategoryType.TVShow:
                    switchOn = UBO.I(69600);
                    englishString = UBO.I(4316);
                    break;
                case ZALRELIN.Device.MediaCategoryType.Podcast:
                    switchOn = UBO.I(69684);
                    englishString = UBO.I(69721);
                    break;
                case ZALRELIN.Device.MediaCategoryType.VideoPodcast:
                    switchOn = UBO.I(69639);
                    englishString = UBO.I(4270);
                    break;
                case ZALRELIN.Device.MediaCategoryType.MusicVideo:
                    switchOn = UBO.I(69538);
                    englishString = UBO.I(69581);
                    break;
                case ZALRELIN.Device.MediaCategoryType.AudioBook:
                    switchOn = UBO.I(69734);
                    englishString = UBO.I(69779);
                    break;
            }

            //Check for translations
            if (!string.IsNullOrEmpty(switchOn))
            {
                formatString = RCR.I(switchOn, englishString);
            }

            return formatString;
        }

        /// <summary>
        /// This uses List.Contains, so it matches by the element type's equality, not by id.
        /// </summary>
        public bool I(MNP category)
        {
            return items.Contains(category);
        }

        /// <summary>
        /// The indexer is emitted under the name Z. An index outside 0 to Count-1 throws
        /// ArgumentOutOfRangeException from the list.
        /// </summary>
        [IndexerName("Z")]
        public MNP this[int index]
        {
            get { return items[index]; }
        }

        public void CopyTo(Array array, int index)
        {
            ((ICollection)items).CopyTo(array, index);
        }

        public int Count
        {
            get { return items.Count; }
        }

        public bool IsSynchronized
        {
            get { return true; }
        }

        public object SyncRoot
        {
            get { return items; }
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    /// <summary>
    /// A read-only value holding one category's position id, display name and enum value.
    /// </summary>
    class iPodCategory : MNP, XJP
    {
        int id;
        string displayName;
        ZALRELIN.Device.MediaCategoryType mediaCategory;

        public iPodCategory(int count, string category, ZALRELIN.Device.MediaCategoryType mediaCategory)
        {
            this.id = count;
            this.displayName = category;
            this.mediaCategory = mediaCategory;
        }

        public string DW
        {
            get { return displayName; }
        }

        public ZALRELIN.Device.MediaCategoryType XX
        {
            get { return mediaCategory; }
        }

        /// <summary>
        /// This returns the position given by the collection's constructor, not the
        /// MediaCategoryType value.
        /// </summary>
        public int NL
        {
            get { return id; }
        }
    }
}
