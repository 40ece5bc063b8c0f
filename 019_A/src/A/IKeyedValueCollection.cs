/*
 * Declares a read-only collection of values keyed by string, with separate key and value views and
 * a dictionary-style enumerator.
 */
using System.Collections;

namespace A
{
	public interface IKeyedValueCollection:ICollection
	{
		ICollection Keys{get;}
		ICollection Values{get;}	

		new IDictionaryEnumerator GetEnumerator();
		bool ContainsKey(string key);
		bool ContainsValue(object value);
		bool TryGetValue(string key, out object value);
		[System.Runtime.CompilerServices.IndexerName("Item")]	object this[string key]{get;}
	}
};
