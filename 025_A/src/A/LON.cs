using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DevicesUtilities;

namespace A
{
	/// <summary>
	/// One of the phone's data stores, opened on the phone's serial number through the data-access
	/// library (WQN.OpenCA, its kind as the callers number them: 1 contacts, 4 text messages, 5 MMS,
	/// as the readable MessageStore opens them) and closed when disposed (CloseCA); Open changes to
	/// the store of another kind. QL lists its folders, ny counts its items, DL receives a read's
	/// progress. As a contact store connection (WON) it adds (LL), changes (DL) and deletes (Delete)
	/// a contact from its native record (JVN.JU) and tells Written of each write; WL releases it
	/// unless BL keeps it open. A failed native call throws XON with its result. It passes what the
	/// readable twins (AliasNetworkAdapter, ItemStore, MessageStore) pass: version 1 to open a store,
	/// a folder's id to list its items on the store's handle, record format 1 to write an item; no
	/// file shows the library's operation modes or sort orders: 0 is passed.
	/// </summary>
	internal class LON : IDisposable, WON
	{
		protected nint session;
		private List<BON> folders = new List<BON>();
		private string serialNumber;
		private int kind;

		public LON(string serialNumber, int kind)
		{
			this.serialNumber = serialNumber;
			Open(kind);
		}

		/// <summary>
		/// Opens the store of the kind, closing the one open unless it is that kind.
		/// </summary>
		protected void Open(int kind)
		{
			if (kind != this.kind)
			{
				Dispose();
				this.kind = kind;
				int version = 1;
				Check(WQN.OpenCA(serialNumber, ref version, kind, out session));
			}
		}

		/// <summary>
		/// Progress of a read in percent; null reports nothing.
		/// </summary>
		public CVN DL { get; set; }

		/// <summary>
		/// The folders the last QL read.
		/// </summary>
		public List<BON> Folders
		{
			get { return folders; }
		}

		protected static void Check(int result)
		{
			if (result < 0)
			{
				throw new XON(result);
			}
		}

		protected void Report(int percentage)
		{
			CVN progress = DL;
			if (progress != null)
			{
				progress(percentage);
			}
		}

		/// <summary>
		/// Reads the store's folders, count of them from the first, into Folders.
		/// </summary>
		public void QL(int first, int count)
		{
			ReadTree(delegate(VQN root)
			{
				folders.Clear();
				List<VQN> children = Children(root);
				for (int index = first; index < children.Count && index < first + count; index++)
				{
					folders.Add(new BON(children[index].Z, children[index].DL));
				}
			});
		}

		/// <summary>
		/// The number of items in the store's folders, as the readable AliasNetworkAdapter counts
		/// them: the message stores (4, 5) leave their root folder's own items out.
		/// </summary>
		public int ny()
		{
			int count = 0;
			ReadTree(delegate(VQN root) { count = Count(root); });
			return count;
		}

		private int Count(VQN folder)
		{
			int count = 0;
			foreach (VQN child in Children(folder))
			{
				count += Count(child);
			}
			if (!((kind == 4 || kind == 5) && folder.Z == 0))
			{
				ReadIds(folder.Z, delegate(nint operation, PQN list) { count += list.Z; });
			}
			return count;
		}

		/// <summary>
		/// Hands the store's folder tree (its root folder) to use, then frees it.
		/// </summary>
		protected void ReadTree(Action<VQN> use)
		{
			VQN info = default(VQN);
			info.I = Marshal.SizeOf(typeof(VQN));
			Check(WQN.GetFolderInfo(session, ref info));
			try
			{
				use(info);
			}
			finally
			{
				WQN.FreeFolderInfoStructure(ref info);
			}
		}

		/// <summary>
		/// The subfolders of a folder of the tree.
		/// </summary>
		protected static List<VQN> Children(VQN folder)
		{
			List<VQN> children = new List<VQN>();
			int size = Marshal.SizeOf(typeof(VQN));
			for (int index = 0; index < folder.LL; index++)
			{
				children.Add((VQN)Marshal.PtrToStructure(folder.WL + index * size, typeof(VQN)));
			}
			return children;
		}

		/// <summary>
		/// Hands one folder's item id list, asked on the store's handle with the folder's id as the
		/// readable AliasNetworkAdapter asks it, to use within one operation, then frees it.
		/// </summary>
		protected void ReadIds(int folder, Action<nint, PQN> use)
		{
			PQN list = default(PQN);
			list.I = Marshal.SizeOf(typeof(PQN));
			Check(WQN.GetIDList(session, folder, 0, ref list));
			try
			{
				nint operation;
				Check(WQN.BeginOperation(session, 0, out operation));
				try
				{
					use(operation, list);
				}
				finally
				{
					WQN.EndOperation(operation);
				}
			}
			finally
			{
				WQN.FreeIdListStructure(ref list);
			}
		}

		/// <summary>
		/// Told of each write.
		/// </summary>
		public UVN Written { get; set; }

		/// <summary>
		/// Keeps the connection open after a write (WL releases it otherwise).
		/// </summary>
		public bool BL { get; set; }

		public void WL()
		{
			Dispose();
		}

		public bool LL(VON item)
		{
			return Write(item, DON.I);
		}

		bool WON.DL(VON item)
		{
			return Write(item, DON.DL);
		}

		public bool Delete(VON item)
		{
			return Run(item, DON.WL, delegate(nint operation, ref OQN id) { return WQN.DeleteItem(operation, ref id, 0); });
		}

		private bool Write(VON item, DON status)
		{
			JVN contact = item as JVN;
			if (contact == null)
			{
				throw new NotSupportedException("only a contact's native record (JVN.JU) is shown by a file");
			}
			EWN record = contact.JU();
			try
			{
				return Run(item, status, delegate(nint operation, ref OQN id) { return WQN.WriteItem(operation, ref id, 0, 1, ref record); });
			}
			finally
			{
				NativeDataHelper.FreeParameters(ref record);
			}
		}

		protected delegate int ItemCall(nint operation, ref OQN id);

		/// <summary>
		/// Runs one call on the item's id (its folder BZ, id IU and raw id bytes RU) within one
		/// operation, commits it, and tells Written with the id as the store gave it back.
		/// </summary>
		protected bool Run(VON item, DON status, ItemCall call)
		{
			byte[] raw = item.RU ?? new byte[0];
			OQN id = default(OQN);
			id.I = Marshal.SizeOf(typeof(OQN));
			id.Z = item.BZ;
			id.DL = item.IU;
			id.LL = raw.Length;
			id.bo = Marshal.AllocCoTaskMem(Math.Max(raw.Length, 1));
			Marshal.Copy(raw, 0, id.bo, raw.Length);
			IntPtr sent = id.bo;
			nint operation;
			Check(WQN.BeginOperation(session, 0, out operation));
			try
			{
				if (call(operation, ref id) < 0)
				{
					return false;
				}
				Check(WQN.CommitOperations(operation, session));
				UVN written = Written;
				if (written != null)
				{
					written(status, id);
				}
				return true;
			}
			finally
			{
				WQN.EndOperation(operation);
				Marshal.FreeCoTaskMem(sent);
			}
		}

		public virtual void Dispose()
		{
			if (session != 0)
			{
				WQN.CloseCA(session);
				session = 0;
			}
		}
	}
}
