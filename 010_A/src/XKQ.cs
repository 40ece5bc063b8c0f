/*
 * A change-tracked item holding up to three T0 snapshots: original (last accepted), current (live
 * data) and editing (an open edit's copy). WY derives the item's state from which snapshots are
 * null and whether original and current are the same reference, so each operation works by moving
 * references between these fields. Edit begin, commit and cancel (GG, YG, EG) and accept, reject,
 * delete, mark-added and mark-modified (DH, KG, FG, SetAdded, CG) bracket their change with the
 * owning PKQ's notifications.
 */
using System;

namespace A
{
    public abstract class XKQ<T0> : IKQ
        where T0 : class, ICloneable, new()
    {
        protected PKQ owner;
        private T0 original;
        private T0 current;
        private T0 editing;

        /// <summary>
        /// current is set and original left null, so the item reads as LL once attached.
        /// </summary>
        public XKQ()
        {
            this.current = new T0();
        }

        public XKQ(T0 value)
        {
            if (value == null) value = new T0();

            this.current = value;
        }

        public void HG(PKQ dataTable)
        {
            this.owner = dataTable;
        }

        /// <summary>
        /// Detaches and drops editing and original; current remains, and WY becomes Z.
        /// </summary>
        public void ZG()
        {
            this.editing = null;
            this.original = null;
            this.owner = null;
        }

        /// <summary>
        /// Opens an edit by cloning current, unless one is open or the item is LL; an LL item gets
        /// no edit copy, so writes through QT change current directly.
        /// </summary>
        public void GG()
        {
            if (this.editing == null)
            {
                if (this.WY != RKQ.LL)
                {
                    this.editing = this.GetClone(this.current);
                }
            }
        }

        /// <summary>
        /// Makes the clone the new current; since current then differs from original by reference,
        /// a DL item becomes QL.
        /// </summary>
        public void YG()
        {
            if (this.owner != null)
            {
                if (this.current != null && this.editing != null)
                {
                    this.owner.NotifyDataItemChanged(this, MKQ.DL);
                    this.current = this.editing;
                    this.editing = null;
                    this.owner.NotifyDataChanged(this, MKQ.DL);
                }
            }
        }
        public void EG()
        {
            this.editing = null;
        }
        /// <summary>
        /// Accept: commits any edit, then makes original the same reference as current, so a QL
        /// item ends DL. A WL item (current null) keeps its data in editing, ends with both null,
        /// and leaves the owner's list between the two before-change notifications, which carry the
        /// prior state.
        /// </summary>
        public virtual void DH()
        {
            this.YG();
            if (this.owner != null && this.current != this.original)
            {
                RKQ state = this.WY;
                this.owner.NotifyDataItemChanged(this, MKQ.WL);
                if (state == RKQ.WL)
                {
                    this.editing = (this.current == null) ? this.original : this.current;
                }
                this.original = this.current;
                this.owner.NotifyDataChanged(this, MKQ.WL);
                this.owner.NotifyBeforeDataItemChanged(this, state);
                if (state == RKQ.WL)
                {
                    this.current = null;
                    this.owner.ListRemove(this);
                }
                this.owner.NotifyBeforeDataChanged(this, state);
            }
        }

        private T0 GetClone(T0 value)
        {
            if (value != null)
                return (T0)value.Clone();
            else
                return null;
        }

        /// <summary>
        /// Reject: drops any edit and restores original as current; an LL item has no original, so
        /// it loses current and leaves the list.
        /// </summary>
        public void KG()
        {
            this.EG();
            if (this.owner != null && this.current != this.original)
            {
                RKQ state = this.WY;
                this.owner.NotifyDataItemChanged(this, MKQ.LL);
                if (this.original != null)
                {
                    this.current = this.original;
                }
                this.owner.NotifyDataChanged(this, MKQ.LL);
                if (state == RKQ.LL)
                {
                    this.current = null;
                    this.owner.ListRemove(this);
                }
            }
        }

        /// <summary>
        /// Delete: moves current into original and clears current, giving WL; an item that was LL
        /// is removed at once instead, its data kept in editing and original cleared.
        /// </summary>
        public void FG()
        {
            if (this.owner != null)
            {
                if (this.current != null)
                {
                    RKQ state = this.WY;
                    this.OnDataItemChanging(MKQ.Z);
                    this.owner.NotifyDataItemChanged(this, MKQ.Z);
                    this.original = this.current;
                    this.current = null;
                    this.owner.NotifyDataChanged(this, MKQ.Z);
                    this.OnDataItemChanged(MKQ.Z);
                    if (state == RKQ.LL)
                    {
                        this.editing = this.original;
                        this.original = null;
                        this.owner.ListRemove(this);
                    }
                }
            }
        }

        /// <summary>
        /// Requires DL and throws InvalidOperationException otherwise; clearing original while
        /// keeping current turns the item into LL.
        /// </summary>
        public void SetAdded()
        {
            if (this.WY != RKQ.DL)
                throw new InvalidOperationException(UKQ.I(311));

            this.OnDataItemChanging(MKQ.QL);
            this.owner.NotifyDataItemChanged(this, MKQ.QL);
            this.original = null;
            this.owner.NotifyDataChanged(this, MKQ.QL);
            this.OnDataItemChanged(MKQ.QL);
        }

        /// <summary>
        /// Does nothing for LL; otherwise requires DL, then sets current to a clone of original so
        /// the references differ and the item becomes QL. 0x137 is 311, the same message offset as
        /// SetAdded.
        /// </summary>
        public void CG()
        {
            if (this.WY != RKQ.LL)
            {
                if (this.WY != RKQ.DL)
                    throw new InvalidOperationException(UKQ.I(0x137));
                this.OnDataItemChanging(MKQ.DL);
                this.owner.NotifyDataItemChanged(this, MKQ.DL);
                this.current = this.GetClone(this.original);
                this.owner.NotifyDataChanged(this, MKQ.DL);
                this.OnDataItemChanged(MKQ.DL);
            }
        }

        protected virtual void OnDataItemChanging(MKQ dataItemAction)
        {

        }

        protected virtual void OnDataItemChanged(MKQ dataItemAction)
        {

        }

        /// <summary>
        /// WY is tested as a bit set: true for LL, WL or QL.
        /// </summary>
        public bool UG
        {
            get
            {
                return (this.WY & (RKQ.LL | RKQ.WL | RKQ.QL)) != 0;
            }
        }

        /// <summary>
        /// Returns the newest snapshot, editing before current before original, so a deleted item
        /// still shows its data.
        /// </summary>
        public virtual T0 QT
        {
            get
            {
                if (this.editing != null)
                    return this.editing;
                else if (this.current != null)
                    return this.current;
                else if (this.original != null)
                    return this.original;
                else
                    return null;
            }
            // Writes go to current, and also to editing while an edit is open; a new reference
            // makes current differ from original.
            set
            {
                if (this.editing != null)
                    this.editing = value;
                this.current = value;
            }
        }

        object IKQ.QT
        {
            get { return this.QT; }
        }

        object IKQ.QY
        {
            get { return this.QY; }
        }

        /// <summary>
        /// Throws when there is no original, as for an LL or detached item.
        /// </summary>
        public T0 QY
        {
            get 
            {
                if (this.original == null)
                    throw new InvalidOperationException(UKQ.I(390));
                return this.original;
            }
        }

        public T0 Current
        {
            get
            {
                if (this.current == null)
                    throw new InvalidOperationException(UKQ.I(419));
                return this.current;
            }
        }

        /// <summary>
        /// Mapping: no owner or both null gives Z, one shared non-null reference DL, only current
        /// LL, only original WL, two different references QL.
        /// </summary>
        public RKQ WY
        {
            get
            {
                if (this.owner == null)
                    return RKQ.Z;

                if (this.original == this.current)
                {
                    if (this.original == null)
                        return RKQ.Z;
                    else
                        return RKQ.DL;
                }

                if (this.original == null)
                {
                    return RKQ.LL;
                }
                else if (this.current == null)
                {
                    return RKQ.WL;
                }
                else
                {
                    return RKQ.QL;
                }
            }
        }
        public bool Exists
        {
            get
            {
                RKQ state = this.WY;
                return state == RKQ.LL || state == RKQ.QL || state == RKQ.DL;
            }
        }


        /// <summary>
        /// Compares references, so a committed clone counts as changed even when its values are
        /// equal.
        /// </summary>
        public bool IsChanged
        {
            get
            {
                return this.original != this.current;
            }
        }

        /// <summary>
        /// Whether the item was never accepted: made here, with no original data loaded from or
        /// confirmed by the device. Written from 003's uses (JU in the version its hub was built
        /// against): the message service's own thread, which is in no list and holds every
        /// message, loads them with no thread id while the phone's threads load by id (RM.I); an
        /// app made from a local package reads its package name and is accepted once installed
        /// (AppInfo); a message names its thread's id through it (JM.VJ). A guess from those uses:
        /// no file shows the member itself.
        /// </summary>
        public bool JU
        {
            get { return this.original == null; }
        }
    }
}
