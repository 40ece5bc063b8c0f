/*
 * Wraps one contact account reply: the name and type stay editable, while the sync value and kind
 * are fixed at construction.
 */
using System;
using ZALRELIN.Device.Android.Protocols.Packets;

namespace A
{
	class LX : CRP
	{
		#region Members

		protected string I;
		protected string Z;
		protected int fm;
		protected URP fo;

		#endregion

		#region Structor

		public LX(ContactAccountResponse.AccountNode account)
		{
			this.I = account.name;
			this.Z = account.type;

			// A name containing IJ.I(2307) marks the account Special; a null or empty name is
			// Standard.
			if (!string.IsNullOrEmpty(account.name) && account.name.Contains(IJ.I(2307)))
			{
				this.fo = URP.Special;
			}
			else
			{
				this.fo = URP.Standard;
			}

			this.fm = account.sync;
		}

		#endregion

		public virtual object RV()
		{
			LX copy = (LX)MemberwiseClone();

			return copy;
		}

		public string IB
		{
			get
			{
				return this.I;
			}

			set
			{
				this.I = value;
			}
		}

		public string GP
		{
			get
			{
				return this.Z;
			}

			set
			{
				this.Z = value;
			}
		}

		public int JU
		{
			get
			{
				return this.fm;
			}
		}

		public URP YP
		{
			get
			{
				return this.fo;
			}
		}

		/// <summary>
		/// EP always reads true, and its setter discards the value.
		/// </summary>
		public bool EP
		{
			get
			{
				return true;
			}

			set
			{
			}
		}
	}
}
