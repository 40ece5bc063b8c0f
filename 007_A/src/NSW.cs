/*
 * Holds the albums of one WSW and creates them: Z numbers each new album from a private counter
 * and adds it, and the lookups scan the list and return the first match or null. The explicit MAP
 * members forward to the public ones or to the base list.
 */
using System;
using System.Collections.Generic;

using ZALRELIN.Device;

namespace A
{
    internal class NSW : DataItemList<RSW, RAP>, MAP
    {
        private WSW owner;

        internal NSW(WSW owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Only Z changes this counter, so clearing the list does not reset it and albums made
        /// after a reload continue the numbering.
        /// </summary>
        private int lastId;

        /// <summary>
        /// The prefix increment makes the first album id 1, the next 2, and so on; each new album
        /// carries the ChildSet flag.
        /// </summary>
        public RSW Z(String path, HNP category)
        {
            RSW album = new RSW(this.owner, ++lastId, path, category, BNP.ChildSet);

            base.Add(album);
            return album;
        }

        RAP MAP.Z(String path, HNP category)
        {
            return this.Z(path, category);
        }

        public RSW RG
        {
            get
            {
                foreach (RAP entry in this)
                {
                    RSW album = (RSW)entry;

                    if (album.Category == HNP.Ringtones)
                    {
                        return album;
                    }
                }
                return null;
            }
        }

        RAP MAP.RG
        {
            get
            {
                return this.RG;
            }
        }

        /// <summary>
        /// First album in the CallLogs category, or null; WSW.JU counts its items.
        /// </summary>
        public RSW JU
        {
            get
            {
                foreach (RAP entry in this)
                {
                    RSW album = (RSW)entry;

                    if (album.Category == HNP.CallLogs)
                    {
                        return album;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Compares paths ignoring case, so C:\Music and c:\music match.
        /// </summary>
        public RSW UQ(String path)
        {
            foreach (RSW album in this)
            {
                if (String.Compare(album.TL, path, true) == 0)
                {
                    return album;
                }
            }
            return null;
        }

        RAP MAP.UQ(String path)
        {
            return this.UQ(path);
        }

        void MAP.Clear()
        {
            this.Clear();
        }

        bool MAP.UI(RAP album)
        {
            return base.Remove(album);
        }

        void MAP.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        RAP MAP.this[int index]
        {
            get
            {
                return base[index];
            }
        }
    }
}
