using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DevicesUtilities;

namespace A
{
	/// <summary>
	/// The phone's message store for one kind of message, as the readable MessageStore.SetType opens
	/// it: the texts are store 4, the MMS store 5, another kind names no store (0). DL(start, range)
	/// reads the messages of every folder of the store as items, an MMS from its record with a
	/// payload (UWN), any other kind from its record with a text (FWN), into the one list it keeps
	/// across calls and returns (MessageStore.GetMessages), reporting its progress over the range
	/// from the start, halved; DL(kind) opens the store of the kind read next. A record is read in
	/// format 1 and freed on the store with 1, as the readable MessageStore reads and frees it.
	/// </summary>
	internal class QON : LON
	{
		private LTP kind;
		private List<GPN> items = new List<GPN>();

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

		public new List<GPN> DL(int start, int range)
		{
			ReadTree(delegate(VQN root) { Load(root, start, range); });
			return items;
		}

		/// <summary>
		/// Reads each subfolder over an even part of what the folder's own share leaves of the range,
		/// then the folder's own messages, reporting (index * range / count + start) / 2 as they come,
		/// as the readable AliasNetworkAdapter.LoadFolder and ReadFolder do.
		/// </summary>
		private void Load(VQN folder, int start, int range)
		{
			List<VQN> children = Children(folder);
			int remaining = range - range / (children.Count + 1);
			for (int index = 0; index < children.Count; index++)
			{
				int part = remaining / (children.Count - index);
				remaining -= part;
				Load(children[index], start, part);
				start += part;
			}
			ReadIds(folder.Z, delegate(nint operation, PQN list)
			{
				int size = Marshal.SizeOf(typeof(OQN));
				int last = 0;
				for (int index = 0; index < list.Z; index++)
				{
					OQN id = (OQN)Marshal.PtrToStructure(list.DL + index * size, typeof(OQN));
					items.Add(Read(operation, id));
					int progress = (index * range / list.Z + start) / 2;
					if (progress != last)
					{
						Report(progress);
						last = progress;
					}
				}
			});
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
