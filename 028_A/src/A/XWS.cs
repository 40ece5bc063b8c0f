namespace A
{
	/// <summary>
	/// One entry of the role data: its folder (I) and the file it names (LL), whose extension QWI
	/// tests against the media types.
	/// </summary>
	internal sealed class XWS
	{
		public string I { get; set; }

		public string LL { get; set; }
	}
}
