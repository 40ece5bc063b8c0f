using System.Collections;

namespace A
{
	/// <summary>
	/// The playlists of a device's music (ONP.DX): add by title (Z), find by id (UQ), contains,
	/// remove. IModuleCollection holds the same shape under readable names.
	/// </summary>
	public interface YJP : ICollection, IEnumerable, DRN, CIN, HIN, FIN
	{
		EJP Z(string I);
		EJP UQ(object I);
		bool CI(EJP I);
		void Clear();
		bool UI(EJP I);
		void RemoveAt(int index);
		[System.Runtime.CompilerServices.IndexerName("DR")]
		EJP this[int I] { get; }
	}
}
