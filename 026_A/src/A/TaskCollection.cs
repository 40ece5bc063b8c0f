/*
 * A generic list that stores items as TBase but adds and removes them as TItem, where TItem must
 * derive from TBase. AddItem, RemoveItem and RemoveAt wrap each list change in the virtual
 * OnAdding/OnAdded and OnRemoving/OnRemoved hooks. The IList Add and Remove cast to TItem and
 * forward to those methods. Clear removes one item at a time through RemoveAt so the hooks run for
 * every item. The constructor that takes a collection, Insert and the indexer setter change the
 * list without calling any hook. The class takes no locks itself; SyncRoot exposes the inner
 * list's lock object for callers.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace A
{

    // where TItem : TBase - 类只能基于TBase
    internal class TaskCollection<TItem,TBase> : IList<TBase>, ICollection
        where TItem : TBase
    {
        /// <summary>
        /// Subclasses read this list directly, for example in the indexer of DownloadTaskManager.
        /// </summary>
        protected List<TBase> items;



        #region 构造函数
        public TaskCollection(IEnumerable<TBase> collection)
        {
            // The sequence is copied into a new list, and no Adding or Added hooks run for these
            // items.
            this.items = new List<TBase>(collection);
        }


        public TaskCollection()
        {
            this.items = new List<TBase>();
        }



        #endregion 构造函数


        public int IndexOf(TBase item)
        {
            return this.items.IndexOf(item);
        }

        public void Insert(int index, TBase item)
        {
            // Insert does not run OnAdding or OnAdded, so subclasses are not told about items
            // placed this way.
            this.items.Insert(index, item);
        }
        TBase IList<TBase>.this[int index]
        {
            get
            {
                return this.items[index];
            }
            set
            {
                // Replacing an item also skips all hooks, so neither the old item nor the new one
                // is reported.
                this.items[index] = value;
            }
        }




        #region "-" Clear
        /// <summary>
        /// Clear the entire collection of items.
        /// </summary>
        public void Clear()
        {
            // Going from the end keeps the remaining indexes valid; with Count 3, RemoveAt runs
            // for 2, 1 and 0.
            for (int i = this.items.Count - 1; i >= 0; i--)
            {
                this.RemoveAt(i);
            }
        }



        #endregion


        public bool Contains(TBase item)
        {
            return this.items.Contains(item);
        }



        #region "-" Sorting
        /// <summary>
        /// SortMethod the list using the given comparer.
        /// </summary>
        public void Sort(IComparer<TBase> comparer)
        {

            this.items.Sort(comparer);
        }

        /// <summary>
        /// SortMethod the list using a ComparisonT delegate.
        /// </summary>
        public void Sort(Comparison<TBase> matchFunction)
        {
            this.items.Sort(matchFunction);
        }

        #endregion

        #region "-" Adding
        /// <summary>
        /// 添加一个新的对象任务到队列中去
        /// </summary>
        /// <param name="item">需要添加的对象任务</param>
        public void AddItem(TItem item)
        {
            // If OnAdding throws, the item is never added and OnAdded does not run.
            this.OnAdding(item); // 触发
            this.items.Add(item);
            this.OnAdded(item);
        }

        public void Add(TBase item)
        {
            // The cast throws InvalidCastException when the item is not a TItem; null passes the
            // cast.
            this.AddItem((TItem)item);
        }

        #endregion
        #region "-" Removing
        /// <summary>
        /// 从当前的对象任务队列中移除某个指定的对象
        /// </summary>
        /// <param name="item">需要移除的对象</param>
        public bool RemoveItem(TItem item)
        {
            // Both hooks run even when the item is not in the list; in that case deleted is false.
            this.OnRemoving(item);
            bool deleted = this.items.Remove(item);

            this.OnRemoved(item);

            return deleted;
        }

        public bool Remove(TBase item)
        {
            return this.RemoveItem((TItem)item);
        }

        /// <summary>
        /// 从当前的对象任务队列中移除某个指定的对象
        /// </summary>
        /// <param name="index">需要移除的对象所在的索引</param>
        public void RemoveAt(int index)
        {
            // An invalid index throws here, before any hook runs.
            TItem obj = (TItem)this.items[index];
            this.OnRemoving(obj); // trigger event
            this.items.RemoveAt(index);

            this.OnRemoved(obj);
        }
        #endregion

        #region "-" Event
        public virtual void OnAdding(TItem item)
        {
        }

        public virtual void OnRemoving(TItem item)
        {
        }

        public virtual void OnAdded(TItem item)
        {
        }

        public virtual void OnRemoved(TItem item)
        {
        }
        #endregion

        #region "-" ICollection
        public void CopyTo(Array array, int index)
        {
            ((ICollection)this.items).CopyTo(array, index);
        }

        public void CopyTo(TBase[] array, int index)
        {
            this.items.CopyTo(array, index);
            ((ICollection)this.items).CopyTo(array, index);
        }

        public int Count
        {
            get
            {
                return this.items.Count;
            }
        }

        /// <summary>
        /// List&lt;T&gt; reports false here, so callers must lock SyncRoot themselves.
        /// </summary>
        public bool IsSynchronized
        {
            get
            {
                return ((ICollection)items).IsSynchronized;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                // A List<T> is never read-only, so this returns false.
                return ((IList)this.items).IsReadOnly;
            }
        }

        public object SyncRoot
        {
            get
            {
                // This is the same object for the whole life of the list, which lets
                // DownloadTaskManager lock on it across calls.
                return ((ICollection)items).SyncRoot;
            }
        }

        /// <summary>
        /// The List enumerator throws InvalidOperationException if the list changes during
        /// enumeration.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        IEnumerator<TBase> IEnumerable<TBase>.GetEnumerator()
        {
            return this.items.GetEnumerator();
        }
        #endregion "-" ICollection
    }
}
