/*
 * Counts content on the phone for a sync run. I(handler, state) marks the state Running and starts
 * RunSync through a YMN result. RunSync reads three folder counts with LON readers on the session
 * path and resets the three kind counters. It then walks the storage tree through I(string) and
 * JU, which add every matched file to a kind counter. The five spare counters and XL are created
 * empty, and no code in this class changes them afterwards. SyncVersion rises only after a
 * completed run.
 */
using System;
using ZALRELIN.Device;

using ZALRELIN_Device;
using DevicesUtilities;

namespace A
{
	internal class FPN : NTP, HIN
	{
		#region Private Fields

		private YMP session;

		private GON store;

		private EIN syncState;


		/// <summary>
		/// Rises by one per completed RunSync. A failed run leaves it unchanged.
		/// </summary>
		private int syncVersion;

		private CPN firstFolderCounter;
		private CPN secondFolderCounter;
		private CPN thirdFolderCounter;
		private CPN firstKindCounter;
		private CPN secondKindCounter;
		private CPN thirdKindCounter;
		private CPN spareCounter1;
		private CPN spareCounter2;
		private CPN spareCounter3;
		private CPN spareCounter4;
		private CPN spareCounter5;
		public CPN XL;


		#endregion

		#region Constructors

		internal FPN(YMP session)
		{
			this.session = session;
			this.store = (session.JW as GON);

			this.firstFolderCounter = new CPN();
			this.secondFolderCounter = new CPN();
			this.thirdFolderCounter = new CPN();
			this.firstKindCounter = new CPN();
			this.thirdKindCounter = new CPN();
			this.secondKindCounter = new CPN();
			this.spareCounter1 = new CPN();
			this.spareCounter3 = new CPN();
			this.spareCounter2 = new CPN();
			this.spareCounter4 = new CPN();
			this.spareCounter5 = new CPN();
			this.XL = new CPN();
		}

		#endregion

		#region ISyncHistory Members

		#region Private Methods

		public XJN I(ZALRELIN.Device.SyncCompletedHandler handler, object state)
		{
			// Set to Running before PL starts the run, so readers see Running until RunSync sets
			// Completed or Failed.
			this.syncState = EIN.Running;
			YMN result = new YMN(new OMN(this.RunSync), null, handler, state);
			result.PL();

			return result;
		}

		private bool RunSync(YMN result, object state)
		{
			try
			{
				string path = this.session.VW.DB.PY;

				using (LON firstReader = new LON(path, 1))
				{
					// The reader opened with id 1 fills the first folder counter. Readers with ids
					// 4 and 5 fill the second and third counters in turn.
					this.firstFolderCounter.Z = firstReader.ny();
				}

				{
					int count = 0;
					{
						LON secondReader = new LON(path, 4);
						try
						{
							count += secondReader.ny();
						}
						finally
						{
							if ((secondReader != null))
							{
								((System.IDisposable)(secondReader)).Dispose();
							}
						}

						this.secondFolderCounter.Z = count;
					}

					using (LON thirdReader = new LON(path, 5))
					{
						this.thirdFolderCounter.Z = thirdReader.ny(); 
					}

					// The kind counters start afresh, their counts and their size totals alike.
					this.firstKindCounter = new CPN();
					this.secondKindCounter = new CPN();
					this.thirdKindCounter = new CPN();

					// Any exception from the walk reaches the catch below and marks the run
					// Failed. A zero handle returns normally, so the run is still marked Completed
					// on the next line.
					this.I(RSN.GetString(4224));

					this.syncState = EIN.Completed;
					this.syncVersion++;
				}
			}
			catch
			{
				// The version is not raised here. Folder counters assigned before the exception
				// keep their new values.
				this.syncState = EIN.Failed;
			}

			return this.syncState == EIN.Completed;
		}

		/// <summary>
		/// The handle is released even when the walk throws or the handle is zero. Exceptions are
		/// traced and rethrown, so the run fails, and a zero handle leaves syncState unchanged.
		/// </summary>
		public void I(string path)
		{
			IntPtr handle = store.PrepareForTransfer();

			try
			{
				if (handle != IntPtr.Zero)
				{
					this.JU(path, handle);
					this.syncState = EIN.Completed;
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.Message);
				System.Diagnostics.Trace.WriteLine(ex.StackTrace);
				throw;
			}
			finally
			{
				store.CloseTransfer(handle);
			}
		}

		/// <summary>
		/// Recursive walk: for each folder listed under path, counts that folder's items and then
		/// descends into it by its Z. The counters therefore cover the whole tree below path, and
		/// the recursion is as deep as the folder tree.
		/// </summary>
		internal void JU(string path, IntPtr handle)
		{
			ZMP folder;

			ZMP[] folders = store.GL(path, handle);

			for (int i = 0; i < folders.Length; i++)
			{
				folder = folders[i];

				ZMP[] items;

				items = store.ZL(folder.Z, handle);

				for (int j = 0; j < items.Length; j++)
				{

					ZMP item; 
					item = items[j];

					// Only items with bit 0 of LL set are counted, and each goes to the first kind
					// test it passes. An item that passes both LPN.JU and WSN.HasKnownExtension is
					// added to the first kind counter only.
					if (((int)item.LL & 0x001) == 0x001)
					{
						if (LPN.JU(item.I))
						{
							this.firstKindCounter.QL();
							this.firstKindCounter.QL(item.DL);
						}
						else if (KON.IsAllowedMediaType(item.I))
						{
							this.secondKindCounter.QL();
							this.secondKindCounter.QL(item.DL);
						}
						else if (WSN.HasKnownExtension(item.I))
						{
							this.thirdKindCounter.QL();
							this.thirdKindCounter.QL(item.DL);
						}
					}

				}

				// Descends using the folder's Z, the same value ZL was given to list this folder's
				// items.
				this.JU(folder.Z, handle);
			}
		}

				#endregion

				#region Public Properties

				public ITP CJ
				{
					get
					{
						return this.spareCounter1;
					}
				}

				public ITP EJ
				{
					get
					{
						return this.firstFolderCounter;
					}
				}

				/// <summary>
				/// DA, HI and UJ expose the kind counters, and RunSync replaces those objects. A
				/// reference taken before a run keeps the old counts.
				/// </summary>
				public ITP DA
				{
					get
					{
						return this.thirdKindCounter;
					}
				}

				public ITP HI
				{
					get
					{
						return this.secondKindCounter;
					}
				}

				public ITP UJ
				{
					get
					{
						return this.firstKindCounter;
					}
				}

				public ITP KJ
				{
					get
					{
						return this.secondFolderCounter;
					}
				}

				public ITP FJ
				{
					get
					{
						return this.thirdFolderCounter;
					}
				}

				public ITP LA
				{
					get
					{
						return this.spareCounter2;
					}
				}

				public ITP KQ
				{
					get
					{
						return this.spareCounter3;
					}
				}

				public ITP DX
				{
					get
					{
						return this.spareCounter5;
					}
				}

				public ITP KS
				{
					get
					{
						return this.spareCounter4;
					}
				}

				public ITP WA
				{
					get
					{
						return this.XL;
					}
				}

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

		#endregion
			}

	}
