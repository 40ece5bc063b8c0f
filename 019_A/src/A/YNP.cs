using System.Collections;

namespace A
{
	/// <summary>
	/// The applications of a device (ZNP.OA): add by path (Z), check a package file (ZW), find by
	/// name (UQ), remove.
	/// </summary>
	public interface YNP : ICollection, IEnumerable, DRN, CIN, HIN, FIN
	{
		ENP Z(string I);
		bool ZW(KDN I);
		ENP UQ(string I);
		void Clear();
		bool UI(ENP I);
		void RemoveAt(int index);
		[System.Runtime.CompilerServices.IndexerName("DR")]
		ENP this[int I] { get; }
	}
}
