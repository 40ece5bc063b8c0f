/*
 * Builds the media library. RunSync clears the categories, opens a transfer handle and walks
 * folders from the root through ScanFolder, which gives each folder a category kind and adds the
 * files whose extensions are in the static list. Runs are serialized by a lock on the instance,
 * and the handle is closed whether the walk succeeds or throws. SyncVersion rises after every run,
 * whether it succeeded or failed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using ZALRELIN.Device;

using ZALRELIN_Device;
using DevicesUtilities;

namespace A
{
	internal class WSN : UJP, BJP, DRN, CIN, HIN, FIN, XNP
	{
		#region Private Fields

		/// <summary>
		/// Filled once by the static constructor and read by HasKnownExtension and JW. Only the
		/// file's extension is normalized before the exact comparison, never these entries.
		/// </summary>
		private static string[] extensions;

		private EIN syncState;
		private int syncVersion;

		private QSN categories;
		private GON store;

		#endregion

		#region Constructors

		public WSN(GON store)
		{
			this.store = store;
			this.categories = new QSN(this);
			this.syncState = EIN.None;
		}

		#endregion

		static WSN()
		{
			extensions = new string[14];

			extensions[0] = RSN.GetString(4735);
			extensions[1] = RSN.GetString(4742);
			extensions[2] = RSN.GetString(4749);
			extensions[3] = RSN.GetString(4756);
			extensions[4] = RSN.GetString(4756);
			extensions[5] = RSN.GetString(4765);
			extensions[6] = RSN.GetString(4772);
			extensions[7] = RSN.GetString(4779);
			extensions[8] = RSN.GetString(4786);
			extensions[9] = RSN.GetString(4793);
			extensions[10] = RSN.GetString(4800);
			extensions[11] = RSN.GetString(4807);
			extensions[12] = RSN.GetString(4814);
			extensions[13] = RSN.GetString(4821);
		}

		#region ISyncProvider Members

		public XJN I(ZALRELIN.Device.SyncCompletedHandler handler, object state)
		{
			// This form uses level 50 and no filter.
			return this.I(50, null, handler, state);
		}

		// FIN and DRN name the load LL; this service's load is I, and it reports no single items.
		XJN FIN.LL(ZALRELIN.Device.SyncCompletedHandler completed, object state)
		{
			return this.I(completed, state);
		}

		XJN DRN.LL(ZALRELIN.Device.SyncCompletedHandler completed, ZALRELIN.Device.SyncItemCompletedHandler itemCompleted, object state)
		{
			return this.I(completed, state);
		}

		public XJN I(int level, VJP filter, ZALRELIN.Device.SyncCompletedHandler handler, object state)
		{
			this.syncState = EIN.Running;

			YMN result = new YMN(new OMN(this.RunSync), null, handler, state);
			result.PL();

			return result;
		}

		#endregion

		#region Private Methods

		private bool RunSync(YMN result, object state)
		{
			// Locking on the instance serializes runs, so a second run waits instead of clearing
			// the categories in the middle of a walk.
			lock (this)
			{
				string root = RSN.GetString(4224);

				// Categories are cleared before the handle is checked, so a failed open leaves the
				// list empty.
				this.categories.ListClear();

				IntPtr handle = this.store.PrepareForTransfer();

				try
				{
					if (handle != IntPtr.Zero)
					{
						this.ScanFolder(root, handle);
						this.syncState = EIN.Completed;
					}
					else
					{
						this.syncState = EIN.Failed;
					}
				}
				catch (Exception ex)
				{
					this.syncState = EIN.Failed;
					System.Diagnostics.Trace.WriteLine(ex.Message);
					System.Diagnostics.Trace.WriteLine(ex.StackTrace);
				}
				finally
				{
					this.store.CloseTransfer(handle);
				}


				// Raised after every run, failed or not, while the state reads Completed only when
				// the walk finished.
				this.syncVersion++;
			}

			return this.syncState == EIN.Completed;
		}

		internal void ScanFolder(string path, IntPtr handle)
		{
			ZMP[] folders = this.store.GL(path, handle);

			foreach (ZMP folder in folders)
			{
				string displayName = folder.Z;
				HNP kind = this.GetCategoryKind(displayName);

				LAP category;
				// All Recording folders share one category, created from the first one found. Its
				// location is that folder's path cut back to three parts when the path has more
				// than three: parts a, b, c, d become the root plus a, b and c joined by the
				// separator. Its name is what Path.GetFileName returns for that location.
				if (kind == HNP.Recording)
				{
					category = this.categories.JU();
					if (category == null)
					{
						string location = displayName;
						string[] parts = location.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
						if (parts.Length > 3)
						{
							location = RSN.GetString(4224) + string.Join(RSN.GetString(4106), parts, 0, 3);
						}
						category = this.categories.JU(Path.GetFileName(location), location, kind);
					}
				}
				else
				{
					category = this.categories.JU(folder, kind);
				}

				ZMP[] items = this.store.ZL(displayName, handle);

				foreach (ZMP item in items)
				{
					// An item is added only when BL is false, bit 0 of LL is set, its size DL is
					// above zero and its extension is known. Each is added through the category's
					// IG.JU with the store, and then DH runs on it.
					if (item.BL == false)
					{
						if (((int)item.LL & 1) == 1 && item.DL > 0L)
						{
							if (WSN.HasKnownExtension(item.I))
							{
								System.Diagnostics.Trace.WriteLine(RSN.GetString(4652) + item.Z);
								DAP added = ((MediaFolder)category).IG.JU(item, this.store);
								((IKQ)added).DH();
							}
						}
					}
				}

				// A category holding items gets DH and an empty one gets KG. For the shared
				// Recording category this runs again at every Recording folder.
				if (((ICollection)category.IG).Count > 0)
				{
					((IKQ)category).DH();
				}
				else
				{
					((IKQ)category).KG();
				}

				// Recurses by folder.Z, the same value used for ZL and for the category name, so
				// categories are added in depth-first order.
				this.ScanFolder(folder.Z, handle);
			}
		}

		internal static bool HasKnownExtension(string fileName)
		{
			// Leading dots are trimmed from the file's extension and the result is lower-cased,
			// then compared exactly with each list entry. Entries therefore match only when
			// written in lower case without a dot.
			string ext = Path.GetExtension(fileName);
			Predicate<string> predicate = delegate(string candidate)
			{
				return (candidate == ext.TrimStart('.').ToLower());
			};

			return Array.Exists(extensions, predicate);
		}

		/// <summary>
		/// The tests run in order: a name ending with the RSN 4425 suffix is a Library, and
		/// otherwise a name containing the 4681 or 4712 marker is a Recording. Anything else is a
		/// Folder, so a name passing both the first and a later test is a Library.
		/// </summary>
		private HNP GetCategoryKind(string name)
		{
			if (name.EndsWith(RSN.GetString(4425)))
			{
				return HNP.Library;
			}

			string marker = RSN.GetString(4681);
			if (name.Contains(marker))
			{
				return HNP.Recording;
			}

			marker = RSN.GetString(4712);
			if (name.Contains(marker))
			{
				return HNP.Recording;
			}

			return HNP.Folder;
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

		public QAP HZ
		{
			get
			{
				return this.categories;
			}
		}

		/// <summary>
		/// Sums the item counts across all categories. Every category must be a MediaFolder or the cast
		/// throws.
		/// </summary>
		public int EN
		{
			get
			{
				int total = 0;

				foreach (LAP item in (IEnumerable<LAP>)this.categories)
				{
					MediaFolder category = (MediaFolder)item;

					total += category.IG.Count;
				}

				return total;
			}
		}

		public UIN WL
		{
			get
			{
				return UIN.None;
			}
		}

		public KIN DL
		{
			get
			{
				return KIN.Task;
			}
		}

		/// <summary>
		/// Returns the shared static array itself, so a caller writing into it changes what
		/// HasKnownExtension accepts.
		/// </summary>
		public string[] JW
		{
			get
			{
				return extensions;
			}
		}

		public JXP AW
		{
			get
			{
				return null;
			}
		}

		public NNP TW
		{
			get
			{
				return NNP.MediaSync;
			}
		}

		public GON EQ
		{
			get
			{
				return this.store;
			}
		}

		#endregion

		#region Internal Properties

		public HJP JU
		{
			get
			{
				return null;
			}
		}

		#endregion
	}

}
