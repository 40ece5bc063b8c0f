using System;
using System.Collections.Generic;

using ZALRELIN.Device;

namespace ZALRELIN_Device
{
    partial class FON : DataItemList<UON, OAP>, VAP, System.Collections.ICollection, System.Collections.IEnumerable
    {
        public FON()
        {
            
        }


        /// <summary>
        /// Wraps a device entry as a list item and adds it; duplicates are not checked.
        /// </summary>
        public OAP JU(ZMP track, GON device)
        {
            UON newChild = new UON(device, track);
           
            this.Add(newChild);
            return newChild;
        }



        public OAP Z(string path)
        {
            // Uses media category 1 as the default.
            return Z(path, (MediaCategoryType)1);
        }

        public OAP Z(string path, string devicePath)
        {
            return null;
        }

        #region VAP Members

        bool VAP.CI(OAP item)
        {
            return base.Contains(item);
        }

        void VAP.Clear()
        {
            base.Clear();
        }

        bool VAP.UI(OAP item)
        {
            return base.Remove(item);
        }

        void VAP.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        OAP VAP.get_DR(int index)
        {
            return base[index];
        }

        #endregion

    }
}
