using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DevicesUtilities;

namespace A
{
	/// <summary>
	/// The phone's message store for one kind of message, as the readable MessageStore.SetType opens
	/// it: the texts are store 4, the MMS store 5, another kind names no store (0). DL(first, count)
	/// reads that many messages from the first as items, an MMS from its record with a payload (UWN),
	/// any other kind from its record with a text (FWN), reporting its progress in the first half (0
	/// to 50); DL(kind) opens the store of the kind read next. A record is read in format 1 and freed
	/// on the store with 1, as the readable MessageStore reads and frees it.
	/// </summary>
	internal class QON : LON
	{
		private LTP kind;

		public QON(YMP device, LTP kind)
			: base(device.VW.DB.PY, Store(kind))
		{
			this.kind = kind;
		}

		private static int Store(LTP kind)
		{
			return kind == LTP.SMS ? 4 : kind == LTP.MMS ? 5 : 0;
		}

		public QON(KPN library, LTP kind)
			: this(library.JU, kind)
		{
		}

		public new void DL(LTP kind)
		{
			Open(Store(kind));
			this.kind = kind;
		}

		public new List<GPN> DL(int first, int count)
		{
			List<GPN> items = new List<GPN>();
			ReadIds(delegate(nint operation, PQN list)
			{
				int size = Marshal.SizeOf(typeof(OQN));
				int last = Math.Min(list.Z, first + count);
				for (int index = first; index < last; index++)
				{
					OQN id = (OQN)Marshal.PtrToStructure(list.DL + index * size, typeof(OQN));
					items.Add(Read(operation, id));
					Report((index - first + 1) * 50 / (last - first));
				}
			});
			return items;
		}

		private GPN Read(nint operation, OQN id)
		{
			if (kind == LTP.MMS)
			{
				UWN record = default(UWN);
				record.I = Marshal.SizeOf(typeof(UWN));
				Check(WQN.ReadItem(operation, ref id, 0, 1, ref record));
				try
				{
					return new GPN(record, id);
				}
				finally
				{
					WQN.FreeItemData(session, 1, ref record);
				}
			}
			else
			{
				FWN record = default(FWN);
				record.I = Marshal.SizeOf(typeof(FWN));
				Check(WQN.ReadItem(operation, ref id, 0, 1, ref record));
				try
				{
					return new GPN(record, id);
				}
				finally
				{
					WQN.FreeItemData(session, 1, ref record);
				}
			}
		}

		/// <summary>
		/// Writing a message: no file shows how its native record is built from the item.
		/// </summary>
		public bool LL(GPN item)
		{
			throw new NotSupportedException("how a message is written to the phone's store (its UWN/FWN record built from the item) is shown by no file");
		}
	}
}
