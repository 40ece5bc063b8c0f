/*
 * Holds a category's index, display name and MediaCategoryType. All three are set once in the
 * constructor and read through NL, DW and XX. MediaCategoryCollection creates these with indexes 0
 * and 1.
 */
using ZALRELIN.Device;

namespace A
{
    class MediaCategory : MNP, XJP
    {
        public MediaCategory(int index, string name, ZALRELIN.Device.MediaCategoryType categoryType)
        {
            this.index = index;
            this.name = name;
            this.categoryType = categoryType;
        }

        public int NL
        {
            get
            {
                return this.index;
            }
        }

        public string DW
        {
            get
            {
                return this.name;
            }
        }

        public ZALRELIN.Device.MediaCategoryType XX
        {
            get
            {
                return this.categoryType;
            }
        }

        private int index;

        private string name;

        private ZALRELIN.Device.MediaCategoryType categoryType;
    }
}
