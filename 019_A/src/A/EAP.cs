using System.Collections;

namespace A
{
	/// <summary>A list of messages (DTP): find by id, add, remove.</summary>
	public interface EAP : ICollection, IEnumerable, DRN, CIN, HIN, FIN
	{
		DTP UQ(int I);
		DTP Z(LTP I, string Z, string DL);
		void Clear();
		bool UI(DTP I);
		void RemoveAt(int index);
		[System.Runtime.CompilerServices.IndexerName("DR")]
		DTP this[int I] { get; }
	}
}
