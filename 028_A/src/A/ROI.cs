namespace A
{
	/// <summary>
	/// The work buffer HQI starts with: none.
	/// </summary>
	internal static class ROI
	{
		internal static System.IO.MemoryStream I
		{
			get { return null; }
		}
	}
}
