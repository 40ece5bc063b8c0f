using System.Collections;

namespace A
{
	/// <summary>
	/// The photos of an album folder: add a photo to a parent (Z), find (DN), contains, remove,
	/// and whether an id is in it (LN). ICookieCollection holds the same shape under readable
	/// names.
	/// </summary>
	public interface ZJP : ICollection, IEnumerable
	{
		GJP Z(object I, object Z);
		GJP DN(object I);
		bool CI(GJP I);
		void Clear();
		bool UI(GJP I);
		void RemoveAt(int index);
		bool LN(object I);
		[System.Runtime.CompilerServices.IndexerName("DR")]
		GJP this[int I] { get; }
	}
}
