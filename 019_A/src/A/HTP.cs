using System;

namespace A
{
	/// <summary>A message read from a phone's message database (015 XLV, filled by 017 DAO from a message row).</summary>
	public class HTP
	{
		public int id;

		public string subject;

		public string text;

		public string number;

		public DateTime date;

		public bool isRead;

		public int flags;
	}
}
