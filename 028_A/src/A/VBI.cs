namespace A
{
	/// <summary>
	/// The contacts SDI gives when the phone sends nothing: none.
	/// </summary>
	internal static class VBI
	{
		internal static ZALRELIN.Device.WinPhone.Serialization.ContactRecord[] I
		{
			get { return null; }
		}
	}
}
