/*
 * Tracks two storage areas, primary and secondary, as DSN objects, plus a third with an empty key
 * returned by BA. I(handler, state) starts RunSync, which opens a transfer handle and asks PBN for
 * each area's three counts by key. It then enumerates entries under the root to set each area's
 * location. The handle is closed on every exit from the try block. Only a run that finishes that
 * block raises SyncVersion and sets Completed. VA accepts subscribers and ignores them.
 */
using System;
using System.Runtime.InteropServices;
using ZALRELIN.Device;

using ZALRELIN_Device;
using DevicesUtilities;

namespace A
{
	internal class UPN : MTP, HIN
	{
		#region Private Fields

		private YMP session;
		private DSN secondaryStore;
		private DSN primaryStore;
		private DSN emptyStore;

		private EIN syncState; 
		private int syncVersion;


		#endregion

		#region Constructors

		public UPN(YMP session)
		{
			this.session = session;
			this.syncVersion = 0;

			this.primaryStore = new DSN(QNP.Memory, RSN.GetString(4638), ATP.Device);
			this.secondaryStore = new DSN(QNP.SDCard, RSN.GetString(4645), ATP.Device);
			this.emptyStore = new DSN(QNP.SDCard, string.Empty, ATP.Device);
		}

		#endregion

		#region ISyncHistory Members

		public XJN I(ZALRELIN.Device.SyncCompletedHandler handler, object state)
		{
			this.syncState = EIN.Running;
			YMN result = new YMN(new OMN(this.RunSync), null, handler, state);
			result.PL();

			return result;
		}


		private bool RunSync(YMN result, object state)
		{
			GON store = (this.session.JW as GON);
			IntPtr handle = store.PrepareForTransfer();
			
			try
			{
				PBN.DL(handle);

				long first = 0L, second = 0L;
				long third = 0L;

				// Counts are applied only when PBN.I returns a non-negative status, and a failed
				// query keeps the previous run's counts. The first two outputs are passed in
				// swapped order, so the output second becomes the DSN's first count.
				if (PBN.I(handle, this.primaryStore.VL, out first, out second, out third) >= 0)
				{
					this.primaryStore.SetCounts(second, first, third, ATP.Device);
				}

				if (PBN.I(handle, this.secondaryStore.VL, out first, out second, out third) >= 0)
				{
					this.secondaryStore.SetCounts(second, first, third, ATP.Device);
				}
				
				// An exception here is caught below and marks the run Failed, even though the
				// counts were already updated.
				this.ReadProperties(handle, RSN.GetString(4224));

				this.syncVersion++;
				this.syncState = EIN.Completed;
			}
			catch
			{
				this.syncState = EIN.Failed;
			}
			finally
			{
				store.CloseTransfer(handle);
			}

			return this.syncState == EIN.Completed;
		}

		private void ReadProperties(IntPtr handle, string root)
		{
			// Opens an enumeration of folder id 128 under root. A negative status skips the whole
			// read and leaves the locations unchanged.
			int folderId = 128;
			IntPtr enumerator = System.IntPtr.Zero;

			int status = PBN.I(handle, folderId, ref enumerator, root);

			NativeFileEntry property;
			IntPtr buffer;
			string displayName;
			int resultType;
			DBN header = default(DBN);

			if (status >= 0)
			{
				// One buffer sized for NativeFileEntry is reused for every entry. It is freed in
				// the finally block, where the enumerator is also closed through PBN.LL.
				buffer = Marshal.AllocCoTaskMem(Marshal.SizeOf(Type.GetTypeFromHandle(typeof(NativeFileEntry).TypeHandle)));
				try
				{
					// Stops at the first negative status from PBN.Z.
					while ((status = PBN.Z(enumerator, buffer)) >= 0)
					{
						property = (NativeFileEntry)Marshal.PtrToStructure(buffer, typeof(NativeFileEntry));
						// The RSN 4106 separator is inserted only when root differs from the RSN
						// 4224 root. At that root the entry name is appended directly.
						displayName = root + ((root == RSN.GetString(4224)) == false ? RSN.GetString(4106) : string.Empty) + property.Name;
						resultType = 2;

						header = default;
						// Each entry gets a fresh DBN header with its size field set, copied into
						// newly allocated memory for PBN.I to use. PBN.PL is called on that memory
						// only when PBN.I returns 0.
						header.I = Marshal.SizeOf(typeof(DBN));
						IntPtr headerPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(DBN)));
						Marshal.StructureToPtr(header, headerPtr, false);

						status = PBN.I(handle, resultType, null, displayName, headerPtr, IntPtr.Zero);

						// An entry whose Text1 equals an area's key, ignoring case, sets that
						// area's location to root plus name plus separator. When both keys could
						// match, the primary key is tested first.
						if (string.Equals(property.Text1, this.primaryStore.VL, StringComparison.CurrentCultureIgnoreCase))
						{
							this.primaryStore.WL = root + property.Name + RSN.GetString(4106);
						}
						else if (string.Equals(property.Text1, this.secondaryStore.VL, StringComparison.CurrentCultureIgnoreCase))
						{
							this.secondaryStore.WL = root + property.Name + RSN.GetString(4106);
						}

						if (status == 0)
						{
							header = (DBN)Marshal.PtrToStructure(headerPtr, typeof(DBN));
							PBN.PL(headerPtr);
						}
						PBN.OL(buffer);
					}
				}
				finally
				{
					Marshal.FreeCoTaskMem(buffer);
					status = PBN.LL(enumerator);
				}
			}
		}

		#endregion

		#region Public Properties

		public EIN SyncState
		{
			get
			{
				return this.syncState;
			}
		}

		public int SyncVersion
		{
			get
			{
				return this.syncVersion;
			}
		}

		public KIN DL
		{
			get
			{
				return KIN.Task;
			}
		}
		#endregion

		#region IAppcRecovery Members

		public JTP NQ
		{
			get
			{
				return this.primaryStore;
			}
		}

		public JTP QA
		{
			get
			{
				return this.secondaryStore;
			}
		}

		public JTP BA
		{
			get
			{
				return this.emptyStore;
			}
		}

		public event EventHandler VA
		{
			add
			{
			}
			remove
			{
			}
		}

		#endregion
	}

}
