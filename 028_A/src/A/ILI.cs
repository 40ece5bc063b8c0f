using System;
using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// The phone's contact accounts (XDI.CT): held in memory only, so the list starts empty and
	/// a sync leaves it as it is.
	/// </summary>
	internal class ILI : KUN<CRP>, NRP
	{
		private XDI owner;

		public ILI (XDI owner)
		{
			this.owner = owner;
		}

		protected override bool SA (YMN request, object state)
		{
			return true;
		}

		protected override bool PA (YMN request, object state)
		{
			return true;
		}

		public CRP Z ()
		{
			Account account = new Account ();
			this.Add (account);
			return account;
		}

		public CRP Z (string name)
		{
			Account account = (Account)this.Z ();
			account.IB = name;
			return account;
		}

		/// <summary>
		/// Case-insensitive; the first account with the name or null.
		/// </summary>
		public CRP UQ (string name)
		{
			foreach (CRP account in this) {
				if (string.Compare (account.IB, name, true) == 0) {
					return account;
				}
			}
			return null;
		}

		CRP NRP.this[int index] {
			get { return this[index]; }
		}

		private class Account : CRP
		{
			public string IB { get; set; }

			public string GP { get; set; }

			public URP YP { get; set; }

			public bool EP { get; set; }
		}
	}
}
