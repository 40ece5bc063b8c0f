/*
 * Gives path-level access to a device through a YQL service that I() builds from the base's QL
 * value. Each read of Service takes the syncRoot lock and may call WL and DL first, so queries,
 * listings, deletes and time setters can reconnect; b_ returns the field without that step. aff
 * turns one FRX record into an IVL, and the listing, recursive delete and copy helpers call it
 * once per entry. PVL streams a device path into a GDN target and SVL streams a KDN source onto a
 * device path; BL overloads queue them on downloadTasks or uploadTasks, on which the disposing LL
 * calls I.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;

namespace A
{
	public class RVL : VOL
	{
		public class OVL : YMN
		{
			private RVL owner;

			public RVL YV => owner;

			public OVL(RVL I, ZALRELIN.Device.SyncCompletedHandler Z, object DL)
				: base(Z, DL)
			{
				this.owner = I;
			}
		}

		private class PVL : OVL
		{
			private string devicePath;

			protected GDN target;

			public PVL(RVL I, string Z, GDN DL, ZALRELIN.Device.SyncCompletedHandler LL, object WL)
				: base(I, LL, WL)
			{
				devicePath = Z;
				target = DL;
			}

			/// <summary>
			/// If BL is false it calls DL once, and if BL is still false it returns false without
			/// touching target. Otherwise it opens devicePath with VVL.Z and target with
			/// SequentialScan and passes both, device stream first, to QDN.I. A false result or an
			/// exception reaches the finally, which calls IL on the GUX that MIL.I returns for
			/// target when its SL is true.
			/// </summary>
			protected override bool I(object I)
			{
				bool flag = false;
				if (!((VOL)YV).BL)
				{
					bool num = YV.DL();
				}
				if (((VOL)YV).BL)
				{
					try
					{
						using (UVL right = YV.QL(devicePath))
						{
							using (Stream left = target.ZL(FileOptions.SequentialScan))
							{
								YMN val = QDN.I((Stream)right, left, 524288);
								flag = base.NB(val);
							}
						}
					}
					finally
					{
						if (!flag)
						{
							GUX val2 = MIL.I((GDN)target);
							if (val2 != null && ((YUX)val2).SL)
							{
								((FUX)val2).IL();
							}
						}
					}
				}
				return flag;
			}
		}

		private class SVL : OVL
		{
			protected KDN source;

			private string devicePath;

			public SVL(RVL I, string Z, KDN DL, ZALRELIN.Device.SyncCompletedHandler LL, object WL)
				: base(I, LL, WL)
			{
				source = DL;
				devicePath = Z;
			}

			/// <summary>
			/// Same shape as PVL with the direction reversed: source is opened and passed first,
			/// and devicePath is opened with BL (VVL.LL) only after SL receives a string derived
			/// from it.
			/// </summary>
			protected override bool I(object I)
			{
				bool flag = false;
				if (!((VOL)((OVL)this).YV).BL)
				{
					bool num = ((OVL)this).YV.DL();
				}
				if (((VOL)((OVL)this).YV).BL)
				{
					try
					{
						using (Stream left = source.HL(FileOptions.SequentialScan))
						{
							string text = NKN.DL(devicePath).Replace(KOL.I(4761), KOL.I(41916));
							if (!string.IsNullOrEmpty(text))
							{
								((OVL)this).YV.SL(text);
							}
							using (UVL right = ((OVL)this).YV.BL(devicePath))
							{
								int num2 = 1048576;
								long jL = ((EUX)source).JL;
								if (jL > 0L)
								{
									// Derives the value from JL/20 in 4096 steps, kept between
									// 1048576 and 2097152: JL 10485760 gives 524288, raised to
									// 1048576; JL 104857600 gives 5242880, capped at 2097152; a JL
									// of zero or less keeps 1048576.
									num2 = Math.Max(num2, Math.Min(2097152, (int)(jL / 20 / 4096) * 4096));
								}
								YMN val = QDN.I(left, (Stream)right, num2);
								flag = base.NB((XJN)val, 1.0);
							}
						}
					}
					finally
					{
						// This finally also runs on exceptions, so a failed or aborted push
						// removes devicePath through afi, and afi's result is ignored.
						if (!flag)
						{
							RemoveTarget(devicePath);
						}
					}
				}
				return flag;
			}

			private void RemoveTarget(string I)
			{
				bool num = ((OVL)this).YV.afi(I);
			}
		}

		/// <summary>
		/// Built by the non-wrapping branch of QL(string, string, bool, ...): it passes null as the
		/// base's source and keeps the path in sourcePath.
		/// </summary>
		private class XVL : SVL
		{
			private string sourcePath;

			public XVL(RVL I, string Z, string DL, ZALRELIN.Device.SyncCompletedHandler LL, object WL)
				: base(I, Z, (KDN)null, LL, WL)
			{
				sourcePath = DL;
			}
		}

		public class IVL
		{
			public MVL I;

			public long qq;

			public string qr;

			public string Z;

			public string DL;

			public DateTime qs;

			public DateTime qt;

			public DateTime qu;

			public IVL(string I)
			{
				qr = I;
				Z = NKN.I(I);
			}
		}

		public enum NVL
		{
			I,
			Z
		}

		/// <summary>
		/// BL(string, GDN, ...) queues PVL jobs here, while the KDN and bool overloads queue on
		/// uploadTasks.
		/// </summary>
		private readonly TJN uploadTasks = (TJN)new PAN();

		private readonly TJN downloadTasks = (TJN)new PAN();

		public static readonly string qe = KOL.I(41889);

		private static Dictionary<string, int> fileTypeMap;

		private YQL service;

		private IntPtr handle;

		private object syncRoot = new object();

		internal YQL b_ => service;

		/// <summary>
		/// Under the lock, WL runs when the base's QL exists and its LL is false, then DL runs when
		/// BL is false; the field is returned whatever those calls did.
		/// </summary>
		public YQL Service
		{
			get
			{
				object obj = syncRoot;
				Monitor.Enter(obj);
				try
				{
					if (((VOL)this).QL != null && !((VOL)this).QL.LL)
					{
						WL();
					}
					if (!((VOL)this).BL)
					{
						bool num = DL();
					}
					return service;
				}
				finally
				{
					Monitor.Exit(obj);
				}
			}
		}

		[Obsolete]
		public IntPtr Handle => GetHandle();

		public RVL(JVL I)
			: this(I, qe)
		{
		}

		public RVL(JVL I, string Z)
			: base(I, Z)
		{
		}

		protected override void LL(bool I)
		{
			if (I)
			{
				WL();
				downloadTasks.I();
				uploadTasks.I();
			}
			base.LL(I);
		}

		protected override void Z()
		{
			FreeHandle();
			base.Z();
		}

		/// <summary>
		/// Allocates a Normal GCHandle over Service at most once and caches its IntPtr; FreeHandle,
		/// called from Z() before base.Z(), frees it and resets the field so a later call allocates
		/// again.
		/// </summary>
		private IntPtr GetHandle()
		{
			object obj = syncRoot;
			Monitor.Enter(obj);
			try
			{
				if (handle == IntPtr.Zero)
				{
					handle = GCHandle.ToIntPtr(GCHandle.Alloc(Service, GCHandleType.Normal));
				}
				return handle;
			}
			finally
			{
				Monitor.Exit(obj);
			}
		}

		private void FreeHandle()
		{
			object obj = syncRoot;
			Monitor.Enter(obj);
			try
			{
				if (handle != IntPtr.Zero)
				{
					GCHandle.FromIntPtr(handle).Free();
					handle = IntPtr.Zero;
				}
			}
			finally
			{
				Monitor.Exit(obj);
			}
		}

		protected override void I()
		{
			service = new YQL(((VOL)this).QL);
		}

		public UVL QL(string I, VVL Z)
		{
			return new UVL(this, I, Z);
		}

		public UVL BL(string I, VVL Z, long DL, long LL)
		{
			return new UVL(this, I, Z, DL, LL);
		}

		/// <summary>
		/// QL maps to VVL.Z, BL to VVL.LL, VL to VVL.DL, and any other AKN to VVL.I.
		/// </summary>
		public UVL QL(string I, AKN Z, FileOptions DL)
		{
			VVL Z2 = VVL.I;
			switch (Z)
			{
				case AKN.QL:
					Z2 = VVL.Z;
					break;
				case AKN.BL:
					Z2 = VVL.LL;
					break;
				case AKN.VL:
					Z2 = VVL.DL;
					break;
			}

			return QL(I, Z2);
		}

		public UVL QL(string I)
		{
			return QL(I, VVL.Z);
		}

		public UVL BL(string I)
		{
			return QL(I, VVL.LL);
		}

		/// <summary>
		/// Copies only when afl finds Z: opens Z with VVL.Z, gives SL a string derived from DL,
		/// opens DL with VVL.LL and reports through I.NB. On success DL receives Z's qt via
		/// QL(string, DateTime).
		/// </summary>
		public bool QL(GJN I, string Z, string DL)
		{
			bool result = false;
			IVL iVL = afl(Z);
			if (iVL != null)
			{
				using (UVL left = QL(Z))
				{
					string text = NKN.DL(DL).Replace(KOL.I(4761), KOL.I(41569));
					if (!string.IsNullOrEmpty(text))
					{
						SL(text);
					}
					using (UVL right = BL(DL))
					{
						result = I.NB((XJN)QDN.I((Stream)left, (Stream)right));
					}
				}
				if (result)
				{
					bool flag = QL(DL, iVL.qt);
				}
			}
			return result;
		}

		/// <summary>
		/// Returns null unless Service.I gives FQL.I, so callers cannot tell a missing path from a
		/// failed query.
		/// </summary>
		public IVL aff(string I)
		{
			FRX Z;
			FQL val = Service.I(I, out Z);
			if (val == FQL.I)
			{
				IVL iVL = new IVL(I);
				string text = Z.OL(KOL.I(41572), string.Empty);
				if (!string.IsNullOrEmpty(text))
				{
					// long.Parse throws FormatException on a non-empty, non-numeric value; the
					// time fields below use TryParse instead.
					iVL.qq = long.Parse(text);
				}
				string text2 = Z.OL(KOL.I(41587), string.Empty);
				if (!string.IsNullOrEmpty(text2) && text2 != null)
				{
					// Built once, by the first call that sees a type string; an unmapped string
					// leaves iVL.I unchanged, and only case 5 reads a further key into DL.
					if (fileTypeMap == null)
					{
						fileTypeMap = new Dictionary<string, int>(8)
						{
							{
								KOL.I(41602),
								0
							},
							{
								KOL.I(41617),
								1
							},
							{
								KOL.I(41632),
								2
							},
							{
								KOL.I(41647),
								3
							},
							{
								KOL.I(41662),
								4
							},
							{
								KOL.I(41677),
								5
							},
							{
								KOL.I(41692),
								6
							},
							{
								KOL.I(41705),
								7
							}
						};
					}
					if (fileTypeMap.TryGetValue(text2, out var value))
					{
						switch (value)
						{
							case 0:
								iVL.I = MVL.DL;
								break;
							case 1:
								iVL.I = MVL.Z;
								break;
							case 2:
								iVL.I = MVL.LL;
								break;
							case 3:
								iVL.I = MVL.WL;
								break;
							case 4:
								iVL.I = MVL.QL;
								break;
							case 5:
								iVL.I = MVL.BL;
								iVL.DL = Z.OL(KOL.I(41722), string.Empty);
								break;
							case 6:
								iVL.I = MVL.VL;
								break;
							case 7:
								iVL.I = MVL.OL;
								break;
						}
					}
				}
				string text3 = Z.OL(KOL.I(41743), string.Empty);
				if (long.TryParse(text3, out var result))
				{
					// Nanoseconds become seconds before GYN.DL, so 2500000000 gives 2.5; a value
					// that fails TryParse leaves the field at default(DateTime).
					double num = (double)result / 1E+09;
					iVL.qs = GYN.DL(num);
				}
				string text4 = Z.OL(KOL.I(41768), string.Empty);
				if (long.TryParse(text4, out result))
				{
					double num = (double)result / 1E+09;
					iVL.qt = GYN.DL(num);
				}
				string text5 = Z.OL(KOL.I(41785), string.Empty);
				if (long.TryParse(text5, out result))
				{
					double num = (double)result / 1E+09;
					iVL.qu = GYN.DL(num);
				}
				return iVL;
			}
			return null;
		}

		public IVL afl(string I)
		{
			return aff(I);
		}

		public long afg(string I)
		{
			if (!string.IsNullOrEmpty(I))
			{
				IVL iVL = afl(I);
				if (iVL != null)
				{
					return iVL.qq;
				}
			}
			return -1L;
		}

		public DateTime afh(string I)
		{
			if (!string.IsNullOrEmpty(I))
			{
				IVL iVL = afl(I);
				if (iVL != null)
				{
					return iVL.qt;
				}
			}
			DateTime result = default(DateTime);
			QNL.I(ref result);
			return result;
		}

		public bool QL(string I, DateTime Z)
		{
			// Inverse of aff's conversion: GYN.VL's seconds are scaled to nanoseconds and
			// truncated by the cast, so 2.5 becomes 2500000000.
			long Z2 = (long)(GYN.VL(Z) * 1E+09);
			return Service.Z(I, Z2) == FQL.I;
		}

		public bool QL(string I, double Z)
		{
			long Z2 = (long)(Z * 1E+09);
			return Service.Z(I, Z2) == FQL.I;
		}

		public bool afi(string I)
		{
			if (Service.I(I) == FQL.I)
			{
				return true;
			}
			return false;
		}

		public bool afm(string I)
		{
			// The path itself is removed only when everything below it was; otherwise false is
			// returned and the path stays.
			bool flag = DeleteContents(I);
			if (flag)
			{
				flag = (Service.I(I) == FQL.I);
			}
			return flag;
		}

		/// <summary>
		/// Removes MVL.Z entries directly, then recurses into each MVL.DL entry and removes it only
		/// after its own contents. Since &amp;= still evaluates its right side, one failure does
		/// not stop the remaining removals; it only makes the result false.
		/// </summary>
		private bool DeleteContents(string I)
		{
			bool result = true;
			string[] array = QL(I, MVL.Z);

			foreach (var item in array)
			{
				result &= (Service.I(item) == FQL.I);

			};

			string[] array2 = afj(I);

			foreach (var item in array2)
			{
				if (DeleteContents(item))
				{
					result &= (Service.I(item) == FQL.I);
				}
				else
				{
					result = false;
				}

			};

			return result;
		}

		public bool OL(string I)
		{
			if (!string.IsNullOrEmpty(I))
			{
				bool retried = false;
				while (true)
				{
					FQL val2 = Service.I(I, out var Z2);
					// False when the status is OL or VL or Z2 equals JSL.I. After a second WL or
					// QL the answer is returned as is, and since neither code is OL or VL, it then
					// depends on Z2 alone.
					bool result = val2 != FQL.OL && val2 != FQL.VL && Z2 != JSL.I;

					switch (val2)
					{
						// Retryable codes reconnect and ask again, once.
						case FQL.WL:
						case FQL.QL:
							if (retried)
							{
								return result;
							}
							retried = true;
							WL();
							DL();
							break;
						default:
							return result;
					}
					
				}
			}
			return false;
		}

		public bool PL(string I)
		{
			bool result = false;
			if (!string.IsNullOrEmpty(I))
			{
				FQL val = Service.I(I, out var Z);
				result = (val != FQL.OL && val != FQL.VL && Z != JSL.I);
			}
			return result;
		}

		public bool SL(string I)
		{
			return Service.Z(I) == FQL.I;
		}

		public bool QL(string I, string Z)
		{
			return Service.Z(I, Z) == FQL.I;
		}

		public string[] afj(string I)
		{
			return QL(I, MVL.DL);
		}

		public string[] afn(string I)
		{
			return QL(I, MVL.Z);
		}

		public string[] afo(string I)
		{
			List<string> list = new List<string>();
			string[] array = afn(I);
			if (array != null && array.Length > 0)
			{
				list.AddRange(array);
			}
			string[] array2 = afj(I);
			if (array2 != null && array2.Length > 0)
			{
				string[] array3 = array2;
				foreach (string I2 in array3)
				{
					string[] array4 = afo(I2);
					if (array4 != null && array4.Length > 0)
					{
						list.AddRange(array4);
					}
				}
			}
			return list.ToArray();
		}

		public string[] QL(string I, MVL Z)
		{
			if (string.IsNullOrEmpty(I))
			{
				I = KOL.I(41569);
			}
			List<string> list = new List<string>();
			FQL val = Service.I(I, out var Z2);
			if (val == FQL.I)
			{
				string[] array = Z2;

				foreach (var item in array)
				{
					string text = item;

					if (!string.IsNullOrEmpty(text))
					{
						if (XXL.I(text, KOL.I(41802)))
						{
							if (XXL.I(text, KOL.I(41805)))
							{
								string text2 = KEN.DL(I, text);
								IVL iVL = afl(text2);
								if (iVL != null && (iVL.I & Z) != 0)
								{
									list.Add(text2);
								}
							}
						}
					}
				};
			}
			else
			{
				JKN.I(string.Format(KOL.I(41810), I, (int)val), MKN.Error);
			}
			return list.ToArray();
		}

		public IVL[] QL(GJN I, string Z, MVL DL, bool LL)
		{
			return QL(I, Z, DL, string.Empty, LL);
		}

		/// <summary>
		/// Like QL(string, MVL), but it returns IVL records with qr set to the joined path, skips
		/// the name LL when LL is not empty, and with WL true puts each MVL.DL entry's children
		/// right after it. The recursion passes an empty LL, so the skip applies only at the top
		/// level.
		/// </summary>
		public IVL[] QL(GJN I, string Z, MVL DL, string LL, bool WL)
		{
			if (string.IsNullOrEmpty(Z))
			{
				Z = KOL.I(41569);
			}
			List<IVL> list = new List<IVL>();
			FQL val = Service.I(Z, out var Z2);
			if (val == FQL.I)
			{
				string[] array = Z2;

				foreach (var item in array)
				{
					string text = item;

					if (!string.IsNullOrEmpty(text))
					{
						if (XXL.I(text, KOL.I(41802)))
						{
							if (XXL.I(text, KOL.I(41805)))
							{
								if (string.IsNullOrEmpty(LL) || !string.Equals(text, LL))
								{
									string text2 = KEN.DL(Z, text);
									IVL iVL = afl(text2);
									if (iVL != null && (iVL.I & DL) != 0)
									{
										iVL.qr = text2;
										list.Add(iVL);
										if (WL && iVL.I == MVL.DL)
										{
											IVL[] array2 = QL(I, text2, DL, string.Empty, WL);
											if (array2 != null && array2.Length > 0)
											{
												list.AddRange(array2);
											}
										}
									}
								}
							}
						}
					}
				};
			}
			else
			{
				JKN.I(string.Format(KOL.I(41810), Z, (int)val), MKN.Error);
			}
			return list.ToArray();
		}

		public void QL(YMN I)
		{
			bool flag = downloadTasks.LL((AJN)I);
		}

		public void BL(YMN I)
		{
			bool flag = downloadTasks.LL((AJN)I);
		}

		public CRX afk(string I)
		{
			using (Stream s = QL(I))
			{
				return CRX.I(s);
			}
		}

		/// <summary>
		/// Unlike the GDN overloads, this QL queues through BL, while the BL below only builds the
		/// job through QL.
		/// </summary>
		public YMN QL(string I, string Z, ZALRELIN.Device.SyncCompletedHandler DL, object LL)
		{
			return BL(I, (GDN)new HDN(Z), DL, LL);
		}

		public YMN BL(string I, string Z, ZALRELIN.Device.SyncCompletedHandler DL, object LL)
		{
			return QL(I, (GDN)new HDN(Z), DL, LL);
		}

		public YMN QL(string I, GDN Z, ZALRELIN.Device.SyncCompletedHandler DL, object LL)
		{
			return new PVL(this, I, Z, DL, LL);
		}

		public YMN BL(string I, GDN Z, ZALRELIN.Device.SyncCompletedHandler DL, object LL)
		{
			YMN ymn = QL(I, Z, DL, LL);
			bool flag = downloadTasks.LL((AJN)ymn);
			return ymn;
		}

		public YMN VL(string I, string Z, ZALRELIN.Device.SyncCompletedHandler DL, object LL)
		{
			return BL(I, (KDN)new XDN(Z), DL, LL);
		}

		public YMN QL(string I, KDN Z, ZALRELIN.Device.SyncCompletedHandler DL, object LL)
		{
			return new SVL(this, I, Z, DL, LL);
		}

		public YMN BL(string I, KDN Z, ZALRELIN.Device.SyncCompletedHandler DL, object LL)
		{
			YMN ymn = QL(I, Z, DL, LL);
			bool num = uploadTasks.LL((AJN)ymn);
			return ymn;
		}

		public XJN QL(string I, string Z, bool DL, ZALRELIN.Device.SyncCompletedHandler LL, object WL)
		{
			if (DL)
			{
				return BL(Z, XDN.BW(QL(I, VVL.Z), true), LL, WL);
			}
			XVL xVL = new XVL(this, Z, I, LL, WL);
			bool flag = uploadTasks.LL((AJN)xVL);
			return xVL;
		}
	}
}
