/*
 * Keeps the audio items of one KN library and adds items for local files. Each Z overload works
 * out a device path and a name, builds a UN with the next ordinal id and appends it. UQ finds an
 * item by id or by path, and the VAP members expose the same list through that interface.
 */
using A;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALRELIN.Device.Android
{
    internal class DI : ZALRELIN.Device.DataItemList<UN, OAP>, VAP, System.Collections.ICollection, System.Collections.IEnumerable
    {
        /// <summary>
        /// The library whose device supplies the music folder, and which each new UN is tied to.
        /// </summary>
        private KN owner;

        internal DI(KN owner)
        {
            this.owner = owner;
        }

        public OAP Z(string path)
        {
            return Z(path, ZALRELIN.Device.MediaCategoryType.Audio);
        }

        public OAP Z(string path, ZALRELIN.Device.MediaCategoryType type)
        {
            if (!string.IsNullOrEmpty(path))
            {
                // A drive-rooted path such as C:\Music\a.mp3 has root C:\, which holds a colon, so
                // it is cut to a.mp3. A path whose root has no colon is kept whole.
                if (System.IO.Path.GetPathRoot(path).Contains(":"))
                {
                    path = System.IO.Path.GetFileName(path);
                }
            }
            string il = path;
            // KN.JU is the helper app's connection; the storage service is the hub's (KN.Device).
            string im = owner.Device.QW.MusicFolder;
            // A bare file name goes into the phone's default music folder (QW.HU, written as
            // FileManager.MusicFolder).
            if (string.IsNullOrEmpty(NKN.DL(path)))
            {
                il = NKN.Z(im, path);
            }
            string io = NKN.Z(path);
            // Ids run one past the count, so with three items the new one gets 4. This constructor
            // also sets UnAvail and stamps both dates with the time of the call.
            UN ip = new UN(owner, Count + 1, io, il, DateTime.Now, DateTime.Now);
            this.Add(ip);
            return ip;
        }

        public OAP Z(string folder, string path)
        {
            string il = path;
            string im = folder;
            if (string.IsNullOrEmpty(NKN.DL(path)))
            {
                il = NKN.Z(im, path);
            }
            string io = NKN.Z(path);
            UN ip = new UN(owner, Count + 1, io, il, DateTime.Now, DateTime.Now);
            this.Add(ip);
            return ip;
        }

        public OAP UQ(object id)
        {
            foreach (UN rd in this)
            {
                // NL is an int, so only a boxed int of the same value matches; a boxed long 5 does
                // not equal 5.
                if (rd.NL.Equals(id))
                {
                    return rd;
                }
            }
            return null;
        }

        public OAP UQ(string path)
        {
            foreach (UN rd in this)
            {
                // The match ignores case, the first match wins, and null comes back when nothing
                // matches.
                if (string.Compare(rd.TL, path, true) == 0)
                {
                    return rd;
                }
            }
            return null;
        }

        #region VAP 成员

        bool VAP.CI(OAP item)
        {
            return this.Contains(item);
        }

        void VAP.Clear()
        {
            base.Clear();
        }

        bool VAP.UI(OAP item)
        {
            return this.Remove(item);
        }

        void VAP.RemoveAt(int index)
        {
            // An explicit interface member is not found by name on this, so the call goes to the
            // inherited RemoveAt and not back here.
            this.RemoveAt(index);
        }

        OAP VAP.this[int index]
        {
            get { return base[index]; }
        }

        #endregion
    }
}
