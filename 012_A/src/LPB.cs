namespace A
{
	using System;

	/// <summary>LPB's other half (SMN.cs holds the first): only what SMN.cs calls.</summary>
	public partial class LPB
	{
		/// <summary>
		/// A yes/no for the device's platform (DPB.LE, which SMN.cs's LE() hands on to). It was in
		/// the half that is not in the code, and nothing in the tree calls LE(), so what it decides
		/// is not known: it fails plainly.
		/// </summary>
		public virtual bool LE(HOB I)
		{
			throw new NotSupportedException("LPB.LE(HOB): in LPB's missing half; no caller shows what it decides");
		}
	}
}
