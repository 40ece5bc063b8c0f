using System;
using System.Collections.Generic;

using ZALRELIN.Device;

using A;
using DevicesUtilities;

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
            return Z(path, MediaCategoryType.Music);
        }

        public OAP Z(string path, string devicePath)
        {
            return null;
        }

        /// <summary>
        /// Adding a local file to the phone's list is shown nowhere (the photo list VPN refuses it too).
        /// </summary>
        public OAP Z(string path, MediaCategoryType category)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The entry with this device path, whatever the case, as the album list finds its albums.
        /// </summary>
        public OAP UQ(string path)
        {
            foreach (UON item in this)
            {
                if (string.Compare(item.TL, path, true) == 0)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// The entry with this id, as the photo list finds its photos.
        /// </summary>
        public OAP UQ(object id)
        {
            foreach (UON item in this)
            {
                if (object.Equals(item.NL, id))
                {
                    return item;
                }
            }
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

        OAP VAP.this[int index]
        {
            get { return base[index]; }
        }

        #endregion

    }
}
