namespace A
{
	/// <summary>
	/// The address of one of the phone's lists (SDI): the phone's address goes into the {0}
	/// placeholder of the path, and the query follows, as WinPhoneConnector builds its device-info
	/// address.
	/// </summary>
	internal static class OBI
	{
		internal static string I(string path, string query, string address)
		{
			return string.Format(path + query, address);
		}
	}
}
