/*
 * Declares a non-generic collection of GJP entries, each added from a port and cookie object,
 * found by key or port.
 */
using System.Collections;

namespace A
{
	public interface ICookieCollection:ICollection,IEnumerable
	{
		GJP Add(object port, object cookie);
		GJP Find(object key);

		bool Contains(GJP item);
		new void Clear();

		bool Remove(GJP item);
		new void RemoveAt(int index);

		bool ContainsPort(object port);
		[System.Runtime.CompilerServices.IndexerName("Item")]
		GJP this[int index]
		{get;}
	}
};
