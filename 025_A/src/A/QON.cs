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
		/// Writes a message as the readable MessageStore.WriteSms and WriteMms build it, in record
		/// format 1: in its flags type 1 (the low nibble, which GPN reads for a text), encoding 64
		/// (the high nibble, the one AWN setter that takes a value in place), priority 3 (the fourth
		/// nibble, the setter left) and its status (the third nibble, which GPN reads: 5 read, 4
		/// unread, or 2 outbox, 6 sent, 7 draft, 12 failed); its number (CM) as the one recipient; a
		/// text in UTF-16 with its length in bytes and its time (the current one when it has none);
		/// an MMS its payload when it has one, and the current time.
		/// </summary>
		public bool LL(GPN item)
		{
			int flags = 0;
			AWN.SetLowNibble(ref flags, 1);
			AWN.SetHighNibble(ref flags, 64);
			AWN.SetFourthNibble(ref flags, 3);
			int status = item.PJ ? 5 : 4;
			switch (item.QJ)
			{
				case VTP.Pending:
					status = 2;
					break;
				case VTP.Sent:
					status = 6;
					break;
				case VTP.Draft:
					status = 7;
					break;
				case VTP.Fail:
					status = 12;
					break;
			}
			AWN.SetThirdNibble(ref flags, status);
			IntPtr names = string.IsNullOrEmpty(item.CM) ? IntPtr.Zero : NativeDataHelper.CreateStringArray(new string[] { item.CM });
			IntPtr data = IntPtr.Zero;
			try
			{
				if (kind == LTP.MMS)
				{
					UWN record = default(UWN);
					record.I = Marshal.SizeOf(typeof(UWN));
					record.Z = flags;
					record.aq = (byte)(names == IntPtr.Zero ? 0 : 1);
					record.ar = names;
					if (item.MMSData != null && item.MMSData.Length > 0)
					{
						record.DL = item.MMSData.Length;
						record.au = data = Marshal.AllocCoTaskMem(record.DL);
						Marshal.Copy(item.MMSData, 0, data, record.DL);
					}
					NativeDataHelper.SetCurrentTime(ref record.at);
					return Write(item, record);
				}
				FWN text = default(FWN);
				text.I = Marshal.SizeOf(typeof(FWN));
				text.Z = flags;
				text.am = (byte)(names == IntPtr.Zero ? 0 : 1);
				text.an = names;
				if (!string.IsNullOrEmpty(item.DJ))
				{
					text.DL = item.DJ.Length * 2;
					text.al = data = Marshal.StringToCoTaskMemUni(item.DJ);
				}
				if (item.WJ == DateTime.MinValue)
				{
					NativeDataHelper.SetCurrentTime(ref text.ao);
				}
				else
				{
					NativeDataHelper.ToSystemTime(item.WJ, ref text.ao);
				}
				return Write(item, text);
			}
			finally
			{
				if (data != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(data);
				}
				if (names != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(names);
				}
			}
		}

		/// <summary>
		/// Writes the record, copied into a buffer, on the message's id (the readable
		/// AliasNetworkAdapter.Write(StoreEntry, object)).
		/// </summary>
		private bool Write(GPN item, object record)
		{
			IntPtr buffer = Marshal.AllocCoTaskMem(Marshal.SizeOf(record));
			try
			{
				Marshal.StructureToPtr(record, buffer, false);
				return Run(item, DON.I, delegate(nint operation, ref OQN id) { return WQN.WriteItem(operation, ref id, 0, 1, buffer); });
			}
			finally
			{
				Marshal.FreeCoTaskMem(buffer);
			}
		}
	}
}
