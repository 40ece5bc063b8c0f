/*
 * Represents one contact group and turns its local change state into device requests. The nested
 * US holds the group's fields and converts them to and from ContactGroupNode. DX exposes those
 * fields through QT and, depending on WY, builds an add, remove or update IQ set task, or settles
 * the change locally when the id is zero. After an add, OnAddResponse adopts the id the device
 * returns. TP collects the manager's contacts that list this group's id.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device;
using ZALRELIN.Device.Android.Protocols.Packets;
// The contact CS is the contact model Contact (Contact.cs; its groups are its readable Groups).
using CS = A.Contact;

namespace A
{
	class DX : XKQ<DX.US>, FRP, IKQ, XJP, QRP, WRN
	{
		#region User Define

		public class US : NKQ
		{
			#region Members

			public int I = 0;
			public string fj;
			public string Z;
			public string DL;
			public string LL;
			public string WL;
			public string QL;
			public int fk = 0;
			public bool fl = false;

			#endregion

			#region Structor

			public US()
			{
				// A fresh Guid hash seeds each Random, so groups created in the same instant do
				// not share a seed; BL(node) and an add reply overwrite the value.
				Random random = new Random(Guid.NewGuid().GetHashCode());
				this.I = random.Next();
			}

			#endregion

			#region Methods

			public void BL(ContactGroupNode node)
			{
				this.I = node.id;
				this.fj = node.systemid;
				this.Z = node.name;
				this.DL = node.note;
				this.LL = node.accountname;
				this.WL = node.accounttype;
				this.QL = node.sourceid;
				this.fk = node.version;
				// Any nonzero dirty value maps to true.
				this.fl = (node.dirty == 0) ? false : true;
			}

			public ContactGroupNode BL(RKQ state)
			{
				ContactGroupNode node = new ContactGroupNode();

				node.id = this.I;

				// Added and Modified send every field, with dirty as 1 or 0; any other state, such
				// as Deleted, sends only the id.
				if (state == RKQ.Added || state == RKQ.Modified)
				{
					node.systemid = this.fj;
					node.name = this.Z;
					node.note = this.DL;
					node.accountname = this.LL;
					node.accounttype = this.WL;
					node.sourceid = this.QL;
					node.version = this.fk;
					node.dirty = this.fl ? 1 : 0;
				}

				return node;
			}

			#endregion
		}

		private GP manager;
		private int position = 0;

		#endregion

		#region Structor

		internal DX(GP manager)
		{
			this.manager = manager;
		}

		internal DX(GP manager, string name)
		{
			this.manager = manager;
			this.QT.Z = name;
		}

		internal DX(GP manager, ContactGroupNode node)
		{
			this.manager = manager;
			this.QT.BL(node);
		}

		#endregion

		public object RV()
		{
			// The copy is built from the name and then takes the id, position, account name and
			// type; its note, system id, source id, version and dirty flag come from a new US.
			DX copy = new DX(this.manager, this.IB);

			copy.NL = this.NL;
			copy.ZP = this.position;
			copy.MV = this.MV;
			copy.JV = this.JV;

			return copy;
		}

		public XJN LL(SyncItemCompletedHandler completed, object state)
		{
			JN task = JU(completed, state);

			if (task != null)
			{
				// A null task means JU settled the change locally, so nothing is started.
				task.PL(this.manager.JU.Client);
			}

			return task;
		}

		public JN JU(SyncItemCompletedHandler completed, object state)
		{
			switch (base.WY)
			{
				case RKQ.Added:
					return CreateTask(MediaAction.add, new IQResponseEventHandler(OnAddResponse), completed, state);
				case RKQ.Deleted:
					// With id 0 no remove request is sent: DH runs, and completed, if set, gets
					// Success with SRN.Delete at once.
					if (this.NL != 0)
					{
						return CreateTask(MediaAction.remove, null, completed, state);
					}
					else
					{
						this.DH();

						if (completed != null)
						{
							completed(this, new SyncItemCompletedEventArgs(state, this, PRN.Success, 0, string.Empty, SRN.Delete));
						}
					}

					break;
				case RKQ.Modified:
					if (this.NL != 0)
					{
						return CreateTask(MediaAction.update, null, completed, state);
					}
					else
					{
						// A modified group with id 0 only calls KG; completed is not invoked and
						// null is returned.
						base.KG();
					}

					break;

				default:
					break;
			}

			return null;
		}

		private JN CreateTask(MediaAction action, IQResponseEventHandler responseHandler, SyncItemCompletedHandler completed, object state)
		{
			// The node's content depends on WY, so a remove carries just the id.
			ContactGroupNode node = this.QT.BL(base.WY);

			IQPacket packet = new IQPacket(IQPacketType.set, new ContactGroupQuery(action, node));

			return new TN(this, packet, responseHandler, completed, state);
		}

		private void OnAddResponse(object sender, IQResponseEventArgs e)
		{
			if (e.State == IQResponseType.response)
			{
				ContactGroupResponse response = e.GetResponse<ContactGroupResponse>();

				if (response.items != null)
				{
					// The break means only the first returned node is read; when its oldid is
					// nonzero its id becomes NL and DH runs, so items [{id 42, oldid 7}] sets NL
					// to 42.
					foreach (ContactGroupNode node in response.items)
					{
						if (node.oldid != 0)
						{
							this.NL = node.id;
							this.DH();
						}

						break;
					}
				}
			}
		}

		public RRP[] TP
		{
			get
			{
				int groupId = this.NL;

				List<RRP> contacts = new List<RRP>();

				CS contact;
				foreach (RRP item in this.manager.EJ)
				{
					contact = (CS)item;

					foreach (QMP membership in contact.Groups)
					{
						// The inner break adds each contact once, even when several of its
						// memberships match.
						if (membership.EO == groupId)
						{
							contacts.Add(contact);
							break;
						}
					}
				}

				return contacts.ToArray();
			}
		}

		public int NL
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

		public string IB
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

		public string HP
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

		public string MV
		{
			get
			{
				return this.QT.LL;
			}

			set
			{
				this.QT.LL = value;
			}
		}

		public string JV
		{
			get
			{
				return this.QT.WL;
			}

			set
			{
				this.QT.WL = value;
			}
		}

		/// <summary>
		/// position lives on DX, not US, so it never goes into a ContactGroupNode.
		/// </summary>
		public int ZP
		{
			get
			{
				return position;
			}

			set
			{
				position = value;
			}
		}
	}
}
