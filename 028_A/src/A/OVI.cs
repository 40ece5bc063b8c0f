namespace A
{
	/// <summary>
	/// The driver-node view of a device (CLI reads its interface node's description as the
	/// display name); null when the device is no driver node.
	/// </summary>
	internal static class OVI
	{
		internal static DPB I(TOB device)
		{
			return device as DPB;
		}
	}
}
