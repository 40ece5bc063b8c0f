/*
 * Keeps the ASW items of one album as a DataItemList and exposes them through JAP, whose explicit
 * members forward to the base list operations.
 */
using System;
using System.Collections.Generic;

using ZALRELIN.Device;

namespace A
{
    internal class MSW : DataItemList<ASW, NAP>, JAP
    {
        private RSW album;

        public MSW(RSW album)
        {
            this.album = album;
        }

        #region JAP 成员

        /// <summary>
        /// Scans in list order and returns the first item whose id equals id, or null when none
        /// does. The id must be a boxed int, since the unboxing cast throws for any other type.
        /// </summary>
        public NAP UQ(object id)
        {
            foreach (ASW item in this)
            {
                if (item.NL == (int)id)
                {
                    return item;
                }
            }
            return null;
        }

        public NAP Z(string path)
        {
            throw new NotSupportedException();
        }

        public NAP Z(string path, MediaType type, DateTime created, DateTime modified)
        {
            throw new NotSupportedException();
        }

        void JAP.Clear()
        {
            this.Clear();
        }

        bool JAP.UI(NAP item)
        {
            return base.Remove(item);
        }

        void JAP.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        NAP JAP.this[int index]
        {
            get
            {
                return base[index];
            }
        }

        #endregion
    }
}
