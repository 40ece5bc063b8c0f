namespace A
{
	using System.Collections.Generic;
	using ZALRELIN.Device;

	class CXW : AAL<UXW, FRP>, XRP
	{
		LXW device;

		public CXW(LXW device)
		{
			this.device = device;
		}

		#region AAL<UXW,FRP> Methods

		/// <summary>
		/// Each group record becomes a UXW, and DH marks it unchanged once it is added.
		/// </summary>
		protected override bool SA(YMN session, object state)
		{
			ZALRELIN.Device.WinPhone.Serialization.ContactGroupRecord[] groupRecords
				= this.device.JU.JW.DW<ZALRELIN.Device.WinPhone.Serialization.ContactGroupRecord>();
			foreach (ZALRELIN.Device.WinPhone.Serialization.ContactGroupRecord record in groupRecords)
			{
				UXW group = new UXW(this.device, record);
				ListAdd(group);
				group.DH();
			}
			return true;
		}

		protected override bool PA(YMN session, object state)
		{
			return true;
		}

		#endregion

		#region XRP Members

		public FRP Z()
		{
			UXW group = new UXW(device);
			// Ids come from this repository's own lastId counter, first raised to the highest id
			// already in the list (loaded groups keep the ids they were read with).
			foreach (FRP one in (IEnumerable<FRP>)this)
				if (one.NL > lastId) lastId = one.NL;
			group.NL = ++lastId;
			Add(group);
			return group;
		}

		public FRP Z(string name)
		{
			FRP group = Z();
			group.IB = name;
			return group;
		}

		public FRP UQ(int id)
		{
			foreach (FRP group in (IEnumerable<FRP>)this)
			{
				if (group.NL == id)
				{
					return group;
				}
			}
			return null;
		}

		public FRP UQ(string name)
		{
			foreach (FRP group in (IEnumerable<FRP>)this)
			{
				// Names are compared as the contacts compare their entry names (==).
				if (group.IB == name)
				{
					return group;
				}
			}
			return null;
		}

		void XRP.RemoveAt(int index)
		{
			this.RemoveAt(index);
		}

		FRP XRP.this[int index]
		{
			get
			{
				return this[index];
			}
		}

		#endregion

		int lastId;
	}
}
