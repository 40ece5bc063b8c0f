namespace A
{
	/// <summary>The contact labels of a device (WRP.UT): add a label (Z) and read one by index.</summary>
	public interface BRP
	{
		VRP Z(int I, string Z, string DL, PRP LL, ORP WL);
		[System.Runtime.CompilerServices.IndexerName("DR")]
		VRP this[int I] { get; }
	}
}
