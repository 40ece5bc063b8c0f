namespace A
{
	/// <summary>
	/// The phone's values that the contact model reads (Contact.cs), written from its callers: the
	/// default icon, the local name of the phone's default portrait ("console:contact/portrait" in a
	/// reply to an update) and the icon name an update leaves unsent when the icon data did not
	/// change (Contact.WriteXml). No file gives its value: null, no icon of the contact's own, is a
	/// guess.
	/// </summary>
	internal static class Phone
	{
		internal const string DefaultIcon = null;
	}
}
