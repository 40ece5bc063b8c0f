using System.Collections;

namespace A
{
	/// <summary>
	/// Read-only view of a device's property bag (OXP.BH), keyed by string: keys, values,
	/// contains key (BL), contains value (VL), try-get (OL), lookup by key. IKeyedValueCollection
	/// holds the same shape under readable names.
	/// </summary>
	public interface XXP : ICollection, IEnumerable
	{
		ICollection Keys { get; }
		ICollection Values { get; }
		new IDictionaryEnumerator GetEnumerator();
		bool BL(string I);
		bool VL(object I);
		bool OL(string I, out object Z);
		object this[string I] { get; }
	}
}
