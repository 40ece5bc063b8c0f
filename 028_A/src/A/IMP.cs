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
			get
			{
				if (!string.IsNullOrEmpty(this.fullName))
				{
					return this.fullName;
				}
				return string.Join(" ", Array.FindAll(this.parts, part => !string.IsNullOrEmpty(part)));
			}
			set { this.fullName = value; }
		}

		// 025's contact record (JVN) keeps its name here, part by part as the phone gives them
		// (given I, middle Z, family DL), and its full name when one is set (BL, composed otherwise).
		private string fullName;

		public IMP()
		{
			this.parts = new string[3];
		}

		public string I
		{
			get { return this.parts[0]; }
			set { this.parts[0] = value; }
		}

		public string Z
		{
			get { return this.parts[1]; }
			set { this.parts[1] = value; }
		}

		public string DL
		{
			get { return this.parts[2]; }
			set { this.parts[2] = value; }
		}
	}
}
