/*
 * Adds key lookup to a data item list: NAL returns the first item whose NL equals the key by
 * Object.Equals, and IAL matches a string key against TL ignoring case under the current culture.
 * Both return null when nothing matches.
 */
using System;
using System.Collections.Generic;


namespace A
{
	/// <summary>
	/// Item list that finds its items by key.
	/// </summary>
	internal class NAL<TItem, TData>
		: ZALRELIN.Device.DataItemList<TItem, TData>
		where TItem : class, IKQ, TData 
		where TData : class, RJP
	{
		public NAL()
			: base()
		{
		}

        public TData UQ(Object key)
        {
            foreach (var item in (IEnumerable<TData>)this)
            {
                if (Object.Equals(item.NL, key))
                    return item;
            }
            return null;
        }
	}

	internal class IAL<TItem, TData> : NAL<TItem, TData> 
		where TItem : class, IKQ, TData 
		where TData : class, RJP, CXP
	{
		public IAL()
			: base()
		{
		}

		/// <summary>
		/// A string argument binds to this overload, while keys of any other type still reach the
		/// inherited Object-based UQ.
		/// </summary>
		public TData UQ(string key)
		{
			foreach (var item in (IEnumerable<TData>)this)
			{
				if (string.Equals(item.TL, key, StringComparison.CurrentCultureIgnoreCase))
					return item;
			}
			return null;
		}
	}
}
