namespace A
{
	using System;
	using System.Linq;

	/// <summary>
	/// The half of the contact that KXW.cs calls and does not hold, written as its twin in 028
	/// (VLI) does it: JU() hooks every property list to the contact's change handler, and the full
	/// name is composed from its parts when the record holds none.
	/// </summary>
	partial class KXW
	{
		/// <summary>
		/// A change in any property list reaches the contact through JU(sender, e).
		/// </summary>
		private void JU()
		{
			PKQ[] lists = new PKQ[] { groups, emails, phoneNumbers, imAddresses, sips, addresses, organizations, websites, nickNames, notes, dates };
			foreach (PKQ list in lists)
			{
				list.DataChanged += new TKQ(this.JU);
			}
		}

		/// <summary>
		/// The stored full name when there is one; otherwise prefix, given, middle and family names
		/// and suffix, those that are set, with a space between.
		/// </summary>
		private static string ComposeName(string fullName, string givenName, string middleName, string familyName, string prefix, string suffix)
		{
			if (!string.IsNullOrEmpty(fullName))
			{
				return fullName;
			}
			string[] parts = new string[] { prefix, givenName, middleName, familyName, suffix };
			return string.Join(" ", parts.Where(part => !string.IsNullOrEmpty(part)).ToArray());
		}
	}
}
