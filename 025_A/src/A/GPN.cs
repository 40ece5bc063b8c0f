/*
 * Represents one message item backed by a ZPN record. Two constructors build items from native SMS
 * (FWN) or MMS (UWN) records plus a location (OQN), copying names, time, state and location bytes
 * out of unmanaged memory. The EPN constructors create new items with a random id. JU or the WRN
 * run then writes the item through a QON writer into a folder found by name, and QJ moves from
 * Fail to Pending once the write finishes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using ZALRELIN.Device;

using ZALRELIN_Device;
using DevicesUtilities;

namespace A
{
	internal class GPN : XKQ<GPN.ZPN>, DTP, VON, UAP, IKQ, XJP, WRN
	{
		public class ZPN : NKQ
		{
			#region Public Fields

			public int I;

			public string lh;

			public string Z;

			public LTP li;
			public DateTime lj;

			public VTP lk;
			public string DL;

			public int ll;

			public bool lm = false;

			public bool ln;

			public int lo;

			public byte[] lp;

			#endregion

			#region Constructors

			public ZPN()
			{

			}

			#endregion
		}

		private EPN store;

		#region Private Fields

		/// <summary>
		/// Holds the MMS payload that the UWN constructor copies out of native memory. It is hidden
		/// from the debugger view.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private byte[] mmsData = null;

		#endregion

		#region Constructors

		internal GPN(UWN record, OQN location)
		{
			// populate the display name and parse name array
			this.AppendNames(record.ar, (int)record.aq);
			// The payload length comes from record.DL and the bytes from record.au. A DL of zero
			// gives an empty array.
			this.MMSData = new byte[record.DL];
			Marshal.Copy(record.au, MMSData, 0, record.DL);
			this.WJ = NativeDataHelper.ToDateTime(record.at);
			// The third nibble of record.Z sets QJ to Pending for 2 or 9, Sent for 6, Draft for 7
			// and Fail for 12. Values 4 and 5 only set PJ to false or true and leave QJ at its
			// default, and any other value changes neither.
			switch (AWN.GetThirdNibble(record.Z))
			{
				case 2:
				case 9:
					this.QJ = VTP.Pending;
					break;
				case 4:
					this.PJ = false;
					break;
				case 5:
					this.PJ = true;
					break;
				case 6:
					this.QJ = VTP.Sent;
					break;
				case 7:
					this.QJ = VTP.Draft;
					break;
				case 12:
					this.QJ = VTP.Fail;
					break;
			}

			this.LJ = LTP.MMS;
			// IU writes the same field as NL, so the item id becomes location.DL. RU receives
			// location.LL bytes copied from location.bo.
			this.BZ = location.Z;
			this.IU = location.DL;
			this.RU = new byte[location.LL];
			Marshal.Copy(location.bo, this.RU, 0, location.LL);

		}

		public GPN(FWN record, OQN location)
		{
			// populate the display name and parse name array
			this.AppendNames(record.an, (int)record.am);

			// The alias is read only when DL is positive, the low nibble of record.Z is 1 and
			// record.al is non-null. DL counts bytes and is halved into UTF-16 characters, so a DL
			// of 10 reads 5 characters.
			if (record.DL > 0)
			{
				if (AWN.GetLowNibble(record.Z) == 1)
				{
					if (record.al != IntPtr.Zero)
					{
						string alias = Marshal.PtrToStringUni(record.al, record.DL / 2);
						
						this.DJ = alias;
					}
				}
			}

			this.WJ = NativeDataHelper.ToDateTime(record.ao);
			// Same state mapping as the MMS constructor, with 2 and 9 written as separate cases.
			switch (AWN.GetThirdNibble(record.Z))
			{
				case 2:
					this.QJ = VTP.Pending;
					break;
				case 4:
					this.PJ = false;
					break;
				case 5:
					this.PJ = true;
					break;
				case 6:
					this.QJ = VTP.Sent;
					break;
				case 7:
					this.QJ = VTP.Draft;
					break;
				case 9:
					this.QJ = VTP.Pending;
					break;
				case 12:
					this.QJ = VTP.Fail;
					break;
			}

			this.LJ = LTP.SMS;
			this.BZ = location.Z;
			this.IU = location.DL;
			this.RU = new byte[location.LL];
			Marshal.Copy(location.bo, this.RU, 0, location.LL);

		}

		internal GPN(EPN owner)
		{
			this.store = owner;
			// The id is a non-negative random int whose generator is seeded from a new Guid's
			// hash, so items created in quick succession get different seeds. VJ takes the owner's
			// index.
			this.QT.I = new Random(System.Guid.NewGuid().GetHashCode()).Next();
			this.QT.ll = owner.NL;
		}

		internal GPN(EPN owner, string name, string alias, LTP kind)
		{
			this.store = owner;
			this.QT.I = new Random(System.Guid.NewGuid().GetHashCode()).Next();
			this.QT.Z = name;
			this.QT.lh = alias;
			this.QT.li = kind;
			this.QT.ll = owner.NL;
		}

		/// <summary>
		/// Reads count HWN structures laid out one after another at names. Each entry's string s is
		/// appended followed by the RSN 4610 separator, so two entries A and B give A, separator,
		/// B, separator. A null pointer yields an empty name.
		/// </summary>
		private unsafe void AppendNames(IntPtr names, int count)
		{
			if (names != System.IntPtr.Zero)
			{
				System.Text.StringBuilder builder = new System.Text.StringBuilder();

				HWN* entry = (HWN*)(void*)names;

				for (int i = 0; i < count; i++)
				{
					builder.Append(Marshal.PtrToStringAuto(entry->s));
					builder.Append(RSN.GetString(4610));
					entry++;
				}

				this.CM = builder.ToString();
			}
			else
			{
				this.CM = string.Empty;
			}
		}

		/// <summary>
		/// Codes 1 and 4 give InBox, 2 gives Draft, 3 Pending and 5 Sent. Any other code also falls
		/// back to InBox.
		/// </summary>
		internal static VTP JU(int code)
		{
			switch (code)
			{
				case 1:
				case 4:
					return VTP.InBox;
				case 2:
					return VTP.Draft;
				case 3:
					return VTP.Pending;
				case 5:
					return VTP.Sent;
				default:
					return VTP.InBox;
			}
		}

		internal XJN JU(ZALRELIN.Device.SyncCompletedHandler handler, object state)
		{
			YMN result = new YMN(new OMN(this.RunSync), null, handler, state);
			result.PL();
			return result;
		}

		// WRN names the item's sync LL; it is the same run as JU, reported to an item handler.
		XJN WRN.LL(ZALRELIN.Device.SyncItemCompletedHandler handler, object state)
		{
			MWN result = new MWN(SRN.None, new OMN(this.RunSync), null, handler, state);
			result.PL();
			return result;
		}

		/// <summary>
		/// Progress is reported at 0, 20 and 100 through KMN.IW. QJ is set to Fail first, so a run
		/// stopped by an exception leaves the item marked failed. Only a run that reaches the end
		/// sets Pending and returns true.
		/// </summary>
		private bool RunSync(YMN result, object state)
		{
			((KMN)result).IW(0);

			this.QJ = VTP.Fail;

			List<BON> folders;
			// The reader is opened with id 4 on the owning KPN's session path and disposed in the
			// finally block even if QL throws. folders is read only after QL(0, 20) has returned.
			LON reader = new LON(this.store.Owner.JU.VW.DB.PY, 4);
			try
			{
				reader.QL(0, 20);
				folders = reader.Folders;
			}
			finally
			{
				if (reader != null)
				{
					((IDisposable)reader).Dispose();
				}
			}
			// BZ takes the id of the first folder whose name equals the RSN 4613 string. If no
			// folder matches, BZ keeps its earlier value.
			foreach (BON folder in folders)
			{
				if ((folder.Name == RSN.GetString(4613)))
				{
					this.BZ = folder.Id;
					break;
				}
			}
			((KMN)result).IW(20);

			// The writer is built from the owning KPN's session and this item's kind LJ, and it is
			// disposed once this single item is written.
			using (QON writer = new QON(this.store.Owner.JU, this.LJ))
			{
				writer.LL(this);
			}

			this.DH();

			((KMN)result).IW(100);
			this.QJ = VTP.Pending;
			return true;
		}

		#endregion


		#region Public Properties

		public QTP XG
		{
			get
			{
				return null;
			}
		}

		internal byte[] MMSData
		{
			get
			{
				return this.mmsData;
			}
			set
			{
				this.mmsData = value;
			}
		}
		public string DJ
		{
			get
			{
				return this.QT.lh;
			}
			set
			{
				this.QT.lh = value;
			}
		}

		public string BJ
		{
			get
			{
				return this.QT.DL;
			}
			set
			{
				this.QT.DL = value;
			}
		}

		public int NL
		{
			get
			{
				return this.QT.I;
			}
		}

		public bool OJ
		{
			get
			{
				return this.QT.lm;
			}
			set
			{
				this.QT.lm = value;
			}
		}

		public string CM
		{
			get
			{
				return this.QT.Z;
			}
			set
			{
				this.QT.Z = value;
			}
		}


		public bool PJ
		{
			get
			{
				return this.QT.ln;
			}
			set
			{
				this.QT.ln = value;
			}
		}
		public VTP QJ
		{
			get
			{
				return this.QT.lk;
			}
			set
			{
				this.QT.lk = value;
			}
		}


		public LTP LJ
		{
			get
			{
				return this.QT.li;
			}
			set
			{
				this.QT.li = value;
			}
		}

		public int VJ
		{
			get
			{
				return this.QT.ll;
			}
		}


		#endregion

		public DateTime WJ
		{
			get
			{
				return this.QT.lj;
			}
			set
			{
				this.QT.lj = value;
			}
		}

		/// <summary>
		/// IU reads and writes the same field as NL, the item id.
		/// </summary>
		public int IU
		{
			get
			{
				return this.QT.I;
			}
			set
			{
				this.QT.I = value;
			}
		}

		public int BZ
		{
			get
			{
				return this.QT.lo;
			}
			set
			{
				this.QT.lo = value;
			}
		}

		public byte[] RU
		{
			get
			{
				return this.QT.lp;
			}
			set
			{
				this.QT.lp = value;
			}
		}

		/// <summary>
		/// Always reads as empty and discards any value written to it.
		/// </summary>
		public string UM
		{
			get
			{
				return string.Empty;
			}
			set
			{
			}
		}
	}
}
