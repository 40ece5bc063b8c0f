namespace A
{
	/// <summary>
	/// The hub's backup service (AAP, YMP.NL): the contract has no members and no file calls one
	/// through it, so it only belongs to its device.
	/// </summary>
	internal class NX : AAP
	{
		private readonly YMP device;

		public NX(YMP device)
		{
			this.device = device;
		}
	}
}
