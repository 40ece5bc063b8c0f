using System;

namespace A
{
	/// <summary>
	/// A contact's name from its parts, for VLI's full name when the record has none: the given,
	/// middle and family names that are set, in that order, with a space between.
	/// </summary>
	internal class IMP
	{
		private readonly string[] parts;

		public IMP(string fullName, string givenName, string middleName, string familyName)
		{
			this.parts = new string[] { givenName, middleName, familyName };
		}

		public string BL
		{
			get { return string.Join(" ", Array.FindAll(this.parts, part => !string.IsNullOrEmpty(part))); }
		}
	}
}
