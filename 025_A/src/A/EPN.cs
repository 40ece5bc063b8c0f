/*
 * Represents one entry that owns a history (HPN) and a record (YPN) holding its index, counts,
 * names and contacts. KPN creates a default entry with index 0 and an empty name. Sync requests
 * through YR are handed to the history, which creates a GPN item and starts that item's run. The
 * contact array is built lazily from the names whenever JJ or VQ is read while it is null or
 * empty.
 */
using System;
using ZALRELIN.Device;

using ZALRELIN_Device;
using DevicesUtilities;

namespace A
{
	internal partial class EPN : XKQ<EPN.YPN>, FAP, IKQ, XJP, WRN
	{
		public class YPN : NKQ
		{
			#region Public Fields

			public int I;

			public int Z;
			public int DL;

			public string lt;
			public DateTime lu;

			public bool lv;

			public string[] lw;

			public BTP[] lx;

			#endregion

			#region Constructors

			public YPN()
			{
				// Starts with ten null slots. Both EPN constructors replace this array, so JU
				// sizes the contacts from the names the constructor supplied.
				this.lw = new string[10];
			}

			#endregion
		}

		private KPN owner;

		private HPN history;

		private bool isDefault;

		#region Constructors

		/// <summary>
		/// The names array is stored by reference, so later changes the caller makes to it show
		/// through MJ and CM.
		/// </summary>
		internal EPN(KPN owner, int index, string[] names, DateTime modified)
		{
			this.owner = owner;
			this.history = new HPN(this);
			this.QT.I = index;
			this.QT.lw = names;
			this.QT.lu = modified;
		}

		internal EPN(KPN owner, int index, string name)
			: this(owner, index, name, false)
		{
		}

		/// <summary>
		/// Builds a single-name entry whose only name is what CM returns. KPN uses this form with
		/// an empty name and isDefault true.
		/// </summary>
		internal EPN(KPN owner, int index, string name, bool isDefault)
		{
			this.owner = owner;
			this.isDefault = isDefault;
			this.history = new HPN(this);
			this.QT.I = index;
			this.QT.lw = new string[1];
			this.QT.lw[0] = name;
		}

		#endregion

		#region ISyncProvider Members

		public DTP YR(string name, string alias, LTP kind, ZALRELIN.Device.SyncCompletedHandler handler, out XJN result)
		{
			// Name and alias must both be non-empty. Otherwise result is null and no item is
			// created.
			if (string.IsNullOrEmpty(name) == false && string.IsNullOrEmpty(alias) == false)
			{
				// The item's run is started before the item is returned. result is the handle from
				// GPN.JU, called with no state.
				GPN item = this.history.Z(kind, name, alias);
				result = item.JU(handler, null);
				return item;
			}
			else
			{
				result = null;
			}

			return null;
		}

		public XJN LL(ZALRELIN.Device.SyncItemCompletedHandler handler, object state)
		{
			return null;
		}

		/// <summary>
		/// Fills the entry's contacts (JJ, VQ) from its numbers, as 003's conversation and 005's thread
		/// fill theirs: each number with no name, since no contact list of the phone is read here.
		/// </summary>
		internal void JU()
		{
			BTP[] contacts = new BTP[this.QT.lw.Length];
			for (nuint index = 0; index < BTPArrayLength.Of(contacts); index++)
			{
				BTPReset.Clear(ref contacts[index]);
				contacts[index].I = this.QT.lw[index];
			}
			this.QT.lx = contacts;
		}

		public XJN I(ZALRELIN.Device.SyncCompletedHandler handler, object state)
		{
			return null;
		}
		#endregion

		#region Public Properties
		public bool IsDefault
		{
			get
			{
				return this.isDefault;
			}
		}

		internal KPN Owner
		{
			get
			{
				return this.owner;
			}
		}

		public bool RJ
		{
			get
			{
				return this.QT.lv;
			}
		}

		public string VQ
		{
			get
			{
				// After JU with names present, lx has one element per name. With an empty names
				// array JU yields an empty array, VQ falls through to string.Empty, and the next
				// read builds the contacts again.
				if (this.QT.lx == null || this.QT.lx.Length == 0)
				{
					this.JU();
				}

				if (this.QT.lx != null)
				{
					if (this.QT.lx.Length > 0)
					{
						return this.QT.lx[0].Z;
					}
				}

				return string.Empty;
			}
		}
		public BTP[] JJ
		{
			get
			{
				if (this.QT.lx == null || this.QT.lx.Length == 0)
				{
					this.JU();
				}

				return this.QT.lx;
			}
		}

		#endregion

		#region Internal Properties

		public int NL
		{
			get
			{
				return this.QT.I;
			}
			internal set
			{
				this.QT.I = value;
			}
		}

		EAP FAP.IG
		{
			get
			{
				return this.history;
			}
		}

		public HPN IG
		{
			get
			{
				return this.history;
			}
		}

		public int NJ
		{
			get
			{
				return this.QT.DL;
			}
		}

		public int XJ
		{
			get
			{
				return this.QT.Z;
			}
		}
		public string[] MJ
		{
			get
			{
				return this.QT.lw;
			}
		}
		public string CM
		{
			get
			{
				// Returns the first name, or string.Empty when the names array has no elements.
				if (this.QT.lw.Length > 0)
				{
					return this.QT.lw[0];
				}
				return string.Empty;
			}
		}

		public string IJ
		{
			get
			{
				return this.QT.lt;
			}
			internal set
			{
				this.QT.lt = value;
			}
		}

		public DateTime WJ
		{
			get
			{
				return this.QT.lu;
			}
			internal set
			{
				this.QT.lu = value;
			}
		}

		#endregion
	}
}
