/*
 * Keeps the device's track list. It finds a track by numeric id or by name, and creates tracks
 * whose ids come from the owner's database. The INP members forward to the base list, and tracks
 * that are created or removed get this list as their Owner.
 */
using PELVEVIK;
using System;
using System.Collections;
using ZALRELIN.Device;

namespace A
{
    internal class AWO : DataItemList<iPodTrack, IXVONO>, INP, ICollection, IEnumerable
    {
        #region Variables

        private JWO owner;
        #endregion Variables

        public AWO(JWO owner) {
            this.owner = owner;
        }
        IXVONO INP.UQ(Object key)
        {
            // The key must be a boxed long: a boxed int throws InvalidCastException, and null
            // throws NullReferenceException when it is unboxed.
            return UQ((long)key);
        }
        public IXVONO UQ(long id)
        {
            // This is a linear scan that returns the first track whose NL matches. It returns null
            // when nothing matches or the list is empty.
            foreach (iPodTrack track in this)
            {
                if (track.NL == id)
                {
                    return track;
                }
            }
            return null;
        }
        public IXVONO UQ(string name)
        {
            foreach (iPodTrack track in this)
            {
                // string.Compare is culture-sensitive and case-sensitive, so "abc" does not find
                // "ABC". The first match wins.
                if (string.Compare(track.TL, name) == 0)
                {
                    return track;
                }
            }
            return null;
        }
        public IXVONO Z(string name, MediaCategoryType category)
        {
            iPodTrack track = new iPodTrack(name, category);
            long num;
            ((DeviceTask)owner).Database.AL(out num, JWO.JU(category));
            track.CQ(num);
            Add(track);
            return track;
        }
        protected override void CX(HKQ change)
        {
            base.CX(change);
            // Only Created and Removed changes reassign Owner; other kinds of change leave it
            // unchanged.
            if (change.I == MKQ.Created || change.I == MKQ.Removed)
            {
                iPodTrack changedTrack = change.DataItem as iPodTrack;
                changedTrack.Owner = this;
            }
        }
        public JWO JU
        {
            get {
                return owner;
            }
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
            get { return base[index]; }
        }
    }
}
