using System.Collections;

namespace A
{
	/// <summary>The application folders of a device (QIP.FL): add one (Z) and read one by index.</summary>
	public interface BIP : ICollection, IEnumerable, DRN, CIN, HIN, FIN
	{
		VIP Z(string I, string Z, string DL, string LL);
		[System.Runtime.CompilerServices.IndexerName("DR")]
		VIP this[int I] { get; }
	}
}
