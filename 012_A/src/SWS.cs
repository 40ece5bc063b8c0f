namespace A
{
	/// <summary>An entry of the PWS catalogue as LPB reads it: QL the maker, LL the model, BL the
	/// alias, WL the driver version.</summary>
	public sealed class SWS
	{
		public string QL { get; }

		public string LL { get; }

		public string BL { get; }

		public string WL { get; }
	}
}
