using System.Collections;

namespace A
{
	/// <summary>
	/// The tracks of a playlist: add a track by id (Z), find (DN), contains, remove, and whether a
	/// track id is in it (LN). ICookieCollection holds the same shape under readable names.
	/// </summary>
	public interface CJP : ICollection, IEnumerable
	{
		KJP Z(object I);
		KJP DN(object I);
		bool CI(KJP I);
		void Clear();
		bool UI(KJP I);
		void RemoveAt(int index);
		bool LN(object I);
		[System.Runtime.CompilerServices.IndexerName("DR")]
		KJP this[int I] { get; }
	}
}
