/*
 * A list of change-tracked items that is itself their owner, seen both as T and as the interface
 * type TI. Add and Insert attach an item and raise the added notifications around the insertion,
 * while Remove, RemoveAt and Clear only mark items deleted through FG; an item leaves the list
 * once accepted in that state, or at once if it was only added. The List* methods change the list
 * with no notifications. Accepting, rejecting and the change queries all work from each item's WY
 * state.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZALRELIN.Device
{
    public class DataItemList<T, TI> : A.PKQ, A.SKQ,
        IList<TI>,  
        ICollection, 
        IEnumerable<TI>, ICollection<TI>, IEnumerable
            where T : A.IKQ, TI
    {
        private List<T> list;
        public DataItemList()
        {
            this.list = new List<T>();
        }

        /// <summary>SKQ's list-changed event: raised after an item's change is accepted.</summary>
        public event A.JKQ TG
        {
            add { this.BeforeDataChanged += value; }
            remove { this.BeforeDataChanged -= value; }
        }

        /// <summary>
        /// Called by items from DH, KG and FG; the cast throws if the item is not a T.
        /// </summary>
        internal override void ListRemove(A.IKQ item)
        {
            this.list.Remove((T)item);
        }

        public void ListSort(Comparison<T> comparison)
        {
            this.list.Sort(comparison);
        }

        public void ListSort(IComparer<T> comparer)
        {
            this.list.Sort(comparer);
        }

        /// <summary>
        /// Works on a copy because DH can remove the item from the list, which would break a live
        /// enumeration.
        /// </summary>
        public void AcceptChanges()
        {
            T[] items = this.list.ToArray();
            foreach (T item in items)
            {
                item.DH();
            }
        }

        /// <summary>
        /// states is a bit set; e.g. LL | QL accepts those items and leaves WL items pending.
        /// </summary>
        public void AcceptChanges(A.RKQ states)
        {
            T[] items = this.list.ToArray();
            foreach (T item in items)
            {
                if ((item.WY & states) != 0)
                    item.DH();
            }
        }
        /// <summary>
        /// Also on a copy, since KG removes LL items.
        /// </summary>
        public void RejectChanges()
        {
            T[] items = this.list.ToArray();
            foreach (T item in items)
            {
                item.KG();
            }
        }

        /// <summary>
        /// For a parent in state LL every child is returned, for QL only changed children, for any
        /// other state none.
        /// </summary>
        public T[] GetSubChanges(A.RKQ mainItemState)
        {
            if (mainItemState == A.RKQ.LL)
            {
                return this.list.ToArray();
            }
            else if (mainItemState == A.RKQ.QL)
            {
                return this.GetChanges(A.RKQ.LL | A.RKQ.WL | A.RKQ.QL);
            }
            else
            {
                return new T[0];
            }
        }

        public T[] GetChanges()
        {
            return this.GetChanges(A.RKQ.LL | A.RKQ.WL | A.RKQ.QL);
        }

        /// <summary>
        /// Calls CG on each item in turn; CG throws for a state other than LL or DL, after earlier
        /// items were already changed.
        /// </summary>
        public void SetModified()
        {
            foreach(T item in this.list) item.CG();
        }
        public bool Modified
        {
            get
            {
                A.RKQ states = A.RKQ.LL | A.RKQ.WL | A.RKQ.QL;
                foreach (T item in this.list)
                {
                    if ((item.WY & states) != 0)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Keeps list order and leaves every item's state as it was.
        /// </summary>
        public T[] GetChanges(A.RKQ states)
        {
            List<T> list = new List<T>(this.Count);
            foreach (T item in this.list)
            {
                if ((item.WY & states) != 0)
                    list.Add(item);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Attaches and appends with no notifications.
        /// </summary>
        public void ListAdd(T item)
        {
            item.HG(this);
            this.list.Add(item);
        }

        /// <summary>
        /// Takes the item out without detaching it, so its owner still points here.
        /// </summary>
        public void ListRemove(T item)
        {
            this.list.Remove(item);
        }

        public void ListRemoveAt(int index)
        {
            this.list.RemoveAt(index);
        }

        /// <summary>
        /// Advances the live counter, then empties the list without notifying or detaching items.
        /// </summary>
        public void ListClear()
        {
            this.NextLiveConnection();
            this.list.Clear();
        }

        /// <summary>
        /// The owner is set before the first notification so the item already reports its attached
        /// state; ListAdd sets it again.
        /// </summary>
        private void AddInternal(T item)
        {
            item.HG(this);
            this.NotifyDataItemChanged(item, A.MKQ.QL);
            this.ListAdd(item);
            this.NotifyDataChanged(item, A.MKQ.QL);
        }

        private void RemoveInternal(T item)
        {
            item.FG();
        }

        public virtual void Add(T item)
        {
            this.AddInternal(item);
        }

        /// <summary>
        /// The cast throws InvalidCastException when item is not a T.
        /// </summary>
        public void Add(TI item)
        {
            this.Add((T)item);
        }


        public void Insert(int index, T item)
        {
            item.HG(this);
            this.NotifyDataItemChanged(item, A.MKQ.QL);
            this.list.Insert(index, item);
            this.NotifyDataChanged(item, A.MKQ.QL);
        }

        public void Insert(int index, TI item)
        {
            this.Insert(index, (T)item);
        }

        /// <summary>
        /// Returns true when the item was found even though it normally stays in the list, marked
        /// WL, until changes are accepted.
        /// </summary>
        public bool Remove(TI item)
        {
            int index = this.IndexOf(item);
            bool find = index >= 0;
            if (find)
                this.RemoveInternal((T)item);
            return find;
        }

        /// <summary>
        /// If the item was LL it leaves the list, and later indexes shift down by one.
        /// </summary>
        public void RemoveAt(int index)
        {
            this.RemoveInternal(this.list[index]);
        }

        /// <summary>
        /// Walks backwards because FG drops LL items from the list, which shifts later entries; an
        /// item that throws is skipped.
        /// </summary>
        public void Clear()
        {
            for (int i = this.list.Count - 1; i >= 0; --i)
                try
                {
                    this.RemoveInternal(this.list[i]);
                }
                catch { }
        }

        public int IndexOf(TI item)
        {
            return this.list.IndexOf((T)item);
        }

        public bool Contains(TI item)
        {
            return this.list.Contains((T)item);
        }

        public T[] ToArray()
        {
            return this.list.ToArray();
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            this.list.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// The array needs room for Count items from arrayIndex, or indexing throws after some were
        /// copied.
        /// </summary>
        public void CopyTo(TI[] array, int arrayIndex)
        {
            for (int i = 0; i < this.list.Count; ++i)
                array[i + arrayIndex] = this.list[i];
        }
        public void CopyTo(Array array, int arrayIndex)
        {
            ((ICollection)this.list).CopyTo(array, arrayIndex);
        }
        public TI this[int index]
        {
            get
            {
                return this.list[index];
            }
            // Replaces the slot without attaching the new item or raising any notification.
            set
            {
                this.list[index] = (T)value;
            }
        }
        

        /// <summary>
        /// Returns each item's QT cast to RD, in list order; a record of another type throws
        /// InvalidCastException.
        /// </summary>
        public RD[] GetRecords<RD>() where RD : A.NKQ
        {
            RD[] ret = new RD[this.Count];
            int i = 0;
            foreach(TI item in this)
            {
                A.IKQ di = (A.IKQ)item;
                ret[i++] = (RD)di.QT;
            }
            return ret;
        }
        public int Count
        {
            get
            {
                return this.list.Count;
            }
        }
        /// <summary>
        /// Counts only DL and QL items; LL and WL items are left out.
        /// </summary>
        public int ExitsCount
        {
            get 
            {
                int value = 0;
                foreach (A.IKQ item in this.list)
                {
                    A.RKQ state = item.WY;
                    if (state == A.RKQ.DL || state == A.RKQ.QL) value++;
                }
                return value;
            }
        }
        public bool IsReadOnly
        {
            get
            {
                return ((IList)this.list).IsReadOnly;
            }
        }

        public bool IsSynchronized
        {
            get
            {
                return ((ICollection)this.list).IsSynchronized;
            }
        }

        public object SyncRoot
        {
            get
            {
                return ((ICollection)this.list).SyncRoot;
            }
        }

        /// <summary>
        /// Wraps the list's enumerator so items come out typed as TI.
        /// </summary>
        IEnumerator<TI> IEnumerable<TI>.GetEnumerator()
        {
            return new TIEnumerator(this.list.GetEnumerator());
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)this.list).GetEnumerator();
        }

        [Serializable]
        public struct TIEnumerator : IEnumerator<TI>, IEnumerator, IDisposable
        {
            private IEnumerator<T> list;
            internal TIEnumerator(IEnumerator<T> list)
            {
                this.list = list;
            }

            public void Dispose()
            {
            }

            public bool MoveNext()
            {
                return this.list.MoveNext();
            }

            public TI Current
            {
                get 
                {
                    return this.list.Current;
                }
            }

            object IEnumerator.Current
            {
                get { return this.list.Current;  }
            }

            void IEnumerator.Reset()
            {
                this.list.Reset();
            }
        }
    }
}
