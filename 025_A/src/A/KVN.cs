using System;

namespace A
{
	/// <summary>
	/// The phone's contacts as a contact (JVN) reaches them: JU opens a connection to the contact
	/// store (LON of kind 1 on the phone's serial number, released after each write). No file shows
	/// the phone's contact group list (BO) or what is reloaded after a contact is added without a
	/// raw record (Reload): both fail plainly.
	/// </summary>
	internal class KVN
	{
		private const int ContactStore = 1;
		private readonly string serialNumber;

		public KVN(string serialNumber)
		{
			this.serialNumber = serialNumber;
		}

		public WON JU
		{
			get { return new LON(serialNumber, ContactStore); }
		}

		public XRP BO
		{
			get { throw new NotSupportedException("no file holds the phone's contact group list"); }
		}

		public void Reload()
		{
			throw new NotSupportedException("no file shows what is reloaded after a contact is added without a raw record");
		}
	}
}
