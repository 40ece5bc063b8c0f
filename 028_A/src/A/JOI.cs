namespace A
{
	/// <summary>
	/// A phone linked over USB whose sync brings the role data that WmRapiConnection waits for
	/// (its constructor reads the interface node's GUID and numbers, PL tells it apart). Nothing
	/// subclasses it, so a Windows Phone is reached only through WinPhoneConnector.CreateConnection.
	/// </summary>
	internal abstract class JOI : NDB
	{
		protected JOI(DPB device) : base(device)
		{
		}
	}
}
