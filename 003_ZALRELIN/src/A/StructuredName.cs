namespace A
{
	/// <summary>
	/// A contact's structured name (Contact.ContactNodeItem.StructName), written from its callers in
	/// Contact.cs: a value type (the record's field is used without being created, and the record's
	/// shallow Clone copies it whole) holding the name parts the contact reads and writes. FullName,
	/// the contact's full name (RRP.ZV, by which the hub's messages and call log name a number), is
	/// the display name: the phone sends only that ("name", which Parse puts in DisplayName), so a
	/// full name kept apart would stay empty for every contact read from the phone (a guess: no file
	/// shows how the two relate).
	/// </summary>
	internal struct StructuredName
	{
		public string GivenName;
		public string MiddleName;
		public string FamilyName;
		public string DisplayName;
		public string Prefix;
		public string Suffix;

		public string FullName
		{
			get { return DisplayName; }
			set { DisplayName = value; }
		}
	}
}
