namespace Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal
{
	/// <summary>
	/// Order of the name parts PersonName.Format puts out: Automatic (the default) decides from the
	/// parts and the current culture, EastAsian puts the family name first.
	/// </summary>
	public enum NameOrder
	{
		Automatic = 0,
		EastAsian = 1
	}
}
