/*
 * Presents one file on local disk as a sync item. The nested BQW record reads the file's name
 * parts, size and timestamps once, at construction. VQW exposes those values through properties
 * that read from or write to the record held in QT. Content is read through YL, which opens the
 * path in TL for reading, and EL starts a transfer built from the same path; the other sync entry
 * points reject every call. The second namespace block holds small static helpers that cast
 * objects, allocate arrays, return array lengths as nuint, join strings, compare values, reset
 * structs to default or hold a single shared static field.
 */
using A;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Utility;

namespace A
{
	/// <summary>
	/// The methods shown either forward to the BQW record in QT or throw. The only other state is
	/// owner, source and context.
	/// </summary>
	internal class VQW : XKQ<VQW.BQW>, DAP, IXVONO, UXP, CXP, FXP, IKQ, WRN, WNP, RJP, LNP
	{
		internal class BQW : NKQ
		{
			public Size I;

			public long ot;

			public string ou;

			public string Z;

			public string DL;

			public string LL;

			public double ov;

			public long ow;

			public string WL;

			public QNP ox;

			public ZALRELIN.Device.MediaType oy;

			public ZALRELIN.Device.MediaCategoryType oz;

			public DateTime pa;

			public DateTime pb;

			public string QL;

			public string BL;

			public string VL;

			public int pc;

			public BQW()
			{
				NPW.I(ref I);
				WL = string.Empty;
				ox = QNP.Local;
				oy = (ZALRELIN.Device.MediaType)1;
				oz = (ZALRELIN.Device.MediaCategoryType)2;
			}

			/// <summary>
			/// Chaining to this() applies the defaults first, then overwrites them from the file.
			/// For "C:\media\clip.mp4" this gives ou "clip", Z "clip.mp4" and DL "mp4". ov and pc
			/// keep their zero defaults.
			/// </summary>
			public BQW(string filePath, long id)
				: this()
			{
				ot = id;
				ou = Path.GetFileNameWithoutExtension(filePath);
				LL = filePath;
				Z = Path.GetFileName(filePath);
				string extension = Path.GetExtension(filePath);
				// GetExtension returns the extension with its dot, so ".mp4" becomes "mp4". A path
				// with no extension gives an empty DL.
				DL = extension.TrimStart('.');
				// Size and both timestamps are taken once, here. Later changes to the file on disk
				// are not reflected in the record.
				FileInfo fileInfo = new FileInfo(filePath);
				ow = fileInfo.Length;
				pa = fileInfo.CreationTime;
				pb = fileInfo.LastWriteTime;
			}
		}

		/// <summary>
		/// Assigned only by the constructor.
		/// </summary>
		private WQW owner;

		private BNP source;

		/// <summary>
		/// Set only through the internal JU setter. Until then it is null.
		/// </summary>
		private UDW context;

		/// <summary>
		/// Throws on every call, as do KL, FL and UL below. Callers must not use these sync paths
		/// for this kind of item.
		/// </summary>
		public XJN LL(ZALRELIN.Device.SyncItemCompletedHandler handler, object state)
		{
			throw new NotSupportedException();
		}

		public XJN KL(KDN request, ZALRELIN.Device.SyncCompletedHandler completed, object state)
		{
			throw new NotSupportedException();
		}

		public XJN FL(GDN request, Size size, ZALRELIN.Device.SyncCompletedHandler completed, object state)
		{
			throw new NotSupportedException();
		}

		public XJN UL(KDN request, ZALRELIN.Device.SyncCompletedHandler completed, object state)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Wraps the current TL path in an XDN, passes it as a KDN to IDN.I together with the
		/// request, handler and state, and calls PL on the result before returning it. Changing TL
		/// beforehand changes which file is sent.
		/// </summary>
		public XJN EL(GDN request, ZALRELIN.Device.SyncCompletedHandler completed, object state)
		{
			YMN yMN = IDN.I((KDN)new XDN(TL), request, completed, state);
			yMN.PL();
			return yMN;
		}

		/// <summary>
		/// Ignores both mode and options and always opens an existing file for reading.
		/// FileShare.Read lets other readers in but blocks writers. If the path no longer exists,
		/// File.Open throws FileNotFoundException. The caller owns the returned stream and must
		/// dispose it.
		/// </summary>
		public Stream YL(AKN mode, FileOptions options)
		{
			return File.Open(TL, FileMode.Open, FileAccess.Read, FileShare.Read);
		}

		public Size UN => QT.I;

		public double FN => QT.ov;

		public string ZL => QT.WL;

		/// <summary>
		/// These setters write straight into the record, so every holder of the same QT sees the
		/// change.
		/// </summary>
		public string LI
		{
			get
			{
				return QT.BL;
			}
			set
			{
				QT.BL = value;
			}
		}

		public string WI
		{
			get
			{
				return QT.QL;
			}
			set
			{
				QT.QL = value;
			}
		}

		public string QI
		{
			get
			{
				return QT.VL;
			}
			set
			{
				QT.VL = value;
			}
		}

		public int BI
		{
			get
			{
				return QT.pc;
			}
			set
			{
				QT.pc = value;
			}
		}

		public string DW
		{
			get
			{
				return QT.ou;
			}
			set
			{
				QT.ou = value;
			}
		}

		/// <summary>
		/// Holds the file name taken at construction. Assigning TL later does not update AL, HL,
		/// DW, WW, QW or BW.
		/// </summary>
		public string AL => QT.Z;

		/// <summary>
		/// The setter changes only the path used by YL and EL. The name parts, size and timestamps
		/// are not recomputed.
		/// </summary>
		public string TL
		{
			get
			{
				return QT.LL;
			}
			set
			{
				QT.LL = value;
			}
		}

		public string HL => QT.DL;

		public long WW => QT.ow;

		public DateTime QW => QT.pa;

		public DateTime BW => QT.pb;

		public QNP JL => QT.ox;

		public ZALRELIN.Device.MediaType LW => QT.oy;

		public BNP GL => source;

		public ZALRELIN.Device.MediaCategoryType DI => QT.oz;

		public long NL => QT.ot;

		/// <summary>
		/// The explicit RJP implementation returns the same id as NL, boxed as object.
		/// </summary>
		object RJP.NL => QT.ot;

		/// <summary>
		/// Reads through context, so it throws NullReferenceException while context is still null.
		/// </summary>
		public CDW JU => context.JU;

		public UDW JU
		{
			get
			{
				return context;
			}
			internal set
			{
				context = value;
			}
		}

		/// <summary>
		/// The int id widens to long in the record. The file is read immediately, so a missing file
		/// makes FileInfo.Length throw FileNotFoundException.
		/// </summary>
		public VQW(WQW owner, int id, string filePath)
		{
			this.owner = owner;
			QT = new BQW(filePath, id);
		}
	}
}
namespace A
{
	internal sealed class ABW
	{
		/// <summary>
		/// Returns the array length as nuint. A null array throws NullReferenceException. The other
		/// length helpers behave the same way.
		/// </summary>
		internal static nuint I(ICL[] I)
		{
			return (nuint)I.Length;
		}
	}
	internal sealed class AOW
	{
		/// <summary>
		/// A direct cast, which throws InvalidCastException when the object has another type. A
		/// null argument passes through as null.
		/// </summary>
		internal static PLW I(object I)
		{
			return (PLW)I;
		}
	}
	internal sealed class AVW
	{
		internal static LDW I(object I)
		{
			return (LDW)I;
		}
	}
	internal sealed class BBW
	{
		internal static RFL[] I(int I)
		{
			return new RFL[I];
		}
	}
	internal sealed class BOW
	{
		internal static System.Net.Cookie I(object I)
		{
			return (System.Net.Cookie)I;
		}
	}
	internal sealed class BPW
	{
		internal static BTP[] I(int I)
		{
			return new BTP[I];
		}
	}
	internal sealed class BVW
	{
		internal static MCL I(object I)
		{
			return (MCL)I;
		}
	}
	internal sealed class CBW
	{
		internal static SQLiteParameter[] I(int I)
		{
			return new SQLiteParameter[I];
		}
	}
	internal sealed class COW
	{
		internal static VWW I(object I)
		{
			return (VWW)I;
		}
	}
	internal sealed class CQW
	{
		internal static nuint I(byte[] I)
		{
			return (nuint)I.Length;
		}
	}
	internal sealed class CVW
	{
		internal static System.Net.HttpWebRequest I(object I)
		{
			return (System.Net.HttpWebRequest)I;
		}
	}
	internal sealed class DBW
	{
		internal static nuint I(RFL[] I)
		{
			return (nuint)I.Length;
		}
	}
	internal sealed class DOW
	{
		/// <summary>
		/// A single static field, so every caller in the process shares one value.
		/// </summary>
		internal static System.Net.HttpWebResponse I;
	}
	internal sealed class DPW
	{
		internal static System.Drawing.Image I;
	}
	internal sealed class DVW
	{
		internal static string[] I(int I)
		{
			return new string[I];
		}
	}
	internal sealed class EBW
	{
		internal static HIP I(object I)
		{
			// Uses as, so a value of the wrong type yields null instead of throwing. PBW, TBW,
			// TQW, VBW and ZVW work the same way.
			return I as HIP;
		}
	}
	internal sealed class EOW
	{
		internal static ALW I(object I)
		{
			return (ALW)I;
		}
	}
	internal sealed class EQW
	{
		/// <summary>
		/// The + operator treats null operands as empty strings, so ("a", null, "b", "c") gives
		/// "abc".
		/// </summary>
		internal static string I(string I, string Z, string DL, string LL)
		{
			return I + Z + DL + LL;
		}
	}
	internal sealed class EVW
	{
		internal static SQLiteParameter[] I;
	}
	internal sealed class FBW
	{
		internal static WCL I(object I)
		{
			return (WCL)I;
		}
	}
	internal sealed class FOW
	{
		internal static GAP I(object I)
		{
			return (GAP)I;
		}
	}
	internal sealed class FQW
	{
		internal static RFL I(object I)
		{
			return (RFL)I;
		}
	}
	internal sealed class FVW
	{
		/// <summary>
		/// string.Concat turns each object into text and treats null as empty, so (5, "x") gives
		/// "5x".
		/// </summary>
		internal static string I(object I, object Z)
		{
			return string.Concat(I, Z);
		}
	}
	internal sealed class GBW
	{
		internal static nuint I(NCL[] I)
		{
			return (nuint)I.Length;
		}
	}
	internal sealed class GOW
	{
		internal static CLW I(object I)
		{
			return (CLW)I;
		}
	}
	internal sealed class GQW
	{
		internal static nuint I(FileInfo[] I)
		{
			return (nuint)I.Length;
		}
	}
	internal sealed class GVW
	{
		internal static DataRow I(object I)
		{
			return (DataRow)I;
		}
	}
	internal sealed class HBW
	{
		internal static EFL I(object I)
		{
			return (EFL)I;
		}
	}
	internal sealed class HOW
	{
		internal static System.Collections.Generic.List<string> I;
	}
	internal sealed class HVW
	{
		internal static QDW I(object I)
		{
			return (QDW)I;
		}
	}
	/// <summary>
	/// The delegate signature for handlers that receive an FDW argument.
	/// </summary>
	public delegate void KDW(object sender, FDW e);
	internal sealed class IBW
	{
		internal static byte[] I;
	}
	internal sealed class IOW
	{
		internal static EventHandler I;
	}
	internal sealed class IPW
	{
		internal static MemoryStream I;
	}
	internal sealed class IVW
	{
		internal static KUL I(object I)
		{
			return (KUL)I;
		}
	}
	internal sealed class JBW
	{
		internal static nuint I(SCL[] I)
		{
			return (nuint)I.Length;
		}
	}
	internal sealed class JOW
	{
		internal static QLW I(object I)
		{
			return (QLW)I;
		}
	}
	internal sealed class JQW
	{
		internal static System.Xml.XmlNode I(object I)
		{
			return (System.Xml.XmlNode)I;
		}
	}
	internal sealed class JVW
	{
		internal static FUL I(object I)
		{
			return (FUL)I;
		}
	}
	internal sealed class KBW
	{
		internal static UFL I(object I)
		{
			return (UFL)I;
		}
	}
	internal sealed class KQW
	{
		internal static string I;
	}
	internal sealed class KOW
	{
		internal static ZLW I(object I)
		{
			return (ZLW)I;
		}
	}
	internal sealed class KVW
	{
		internal static char[] I(int I)
		{
			return new char[I];
		}
	}
	internal sealed class LBW
	{
		internal static StreamWriter I;
	}
	internal sealed class LOW
	{
		internal static System.Net.HttpWebResponse I(object I)
		{
			return (System.Net.HttpWebResponse)I;
		}
	}
	internal sealed class LPW
	{
		internal static nuint I(ZALRELIN.Device.BlackBerry.SmsRecord[] I)
		{
			return (nuint)I.Length;
		}
	}
	internal sealed class LVW
	{
		/// <summary>
		/// DateTime comparisons use Ticks only and ignore Kind, so a local time and a UTC time with
		/// the same tick count count as equal. NBW and SBW work the same way.
		/// </summary>
		internal static bool I(DateTime I, DateTime Z)
		{
			return I != Z;
		}
	}
	internal sealed class MBW
	{
		internal static System.Text.StringBuilder I;
	}
	internal sealed class MOW
	{
		internal static ZALRELIN.Device.SyncCompletedHandler I(object I)
		{
			return (ZALRELIN.Device.SyncCompletedHandler)I;
		}
	}
	internal sealed class MQW
	{
		internal static nuint I(string[] I)
		{
			return (nuint)I.Length;
		}
	}
	internal sealed class MVW
	{
		internal static DDW I(object I)
		{
			return (DDW)I;
		}
	}
	internal sealed class NBW
	{
		internal static bool I(DateTime I, DateTime Z)
		{
			return I < Z;
		}
	}
	internal sealed class NOW
	{
		internal static ZipEntry I(object I)
		{
			return (ZipEntry)I;
		}
	}
	internal sealed class NPW
	{
		/// <summary>
		/// Resets the Size to 0 by 0. The BQW default constructor uses this to clear I.
		/// </summary>
		internal static void I(ref Size I)
		{
			I = default(Size);
		}
	}
	internal sealed class NVW
	{
		internal static YUL I(object I)
		{
			return (YUL)I;
		}
	}
	internal sealed class OBW
	{
		internal static MFL I(object I)
		{
			return (MFL)I;
		}
	}
	internal sealed class OOW
	{
		internal static BinaryWriter I;
	}
	internal sealed class OPW
	{
		internal static FileInfo I;
	}
	internal sealed class OVW
	{
		internal static XJN I;
	}
	internal sealed class PBW
	{
		internal static MFL I(object I)
		{
			return I as MFL;
		}
	}
	internal sealed class POW
	{
		internal static BinaryReader I;
	}
	internal sealed class PPW
	{
		internal static ZALRELIN.Device.BlackBerry.BB10SmsAttachRecord I;
	}
	internal sealed class PVW
	{
		internal static HUL I(object I)
		{
			return (HUL)I;
		}
	}
	internal sealed class QBW
	{
		internal static Stream I;
	}
	internal sealed class QOW
	{
		internal static System.Collections.Specialized.NameValueCollection I;
	}
	internal sealed class QPW
	{
		internal static ZALRELIN.Device.BlackBerry.BB10SmsAttachRecord[] I(int I)
		{
			return new ZALRELIN.Device.BlackBerry.BB10SmsAttachRecord[I];
		}
	}
	internal sealed class QVW
	{
		internal static UIP I(object I)
		{
			return (UIP)I;
		}
	}
	internal sealed class RBW
	{
		internal static RFL I;
	}
	internal sealed class ROW
	{
		internal static EventHandler I(object I)
		{
			return (EventHandler)I;
		}
	}
	internal sealed class RVW
	{
		internal static UUL I(object I)
		{
			return (UUL)I;
		}
	}
	internal sealed class SOW
	{
		internal static System.Net.CookieCollection I;
	}
	internal sealed class SBW
	{
		internal static bool I(DateTime I, DateTime Z)
		{
			return I == Z;
		}
	}
	internal sealed class SPW
	{
		internal static WQW I;
	}
	internal sealed class SVW
	{
		internal static ZUL I(object I)
		{
			return (ZUL)I;
		}
	}
	internal sealed class TBW
	{
		internal static XIP I(object I)
		{
			return I as XIP;
		}
	}
	internal sealed class TOW
	{
		internal static VLW I(object I)
		{
			return (VLW)I;
		}
	}
	internal sealed class TQW
	{
		internal static IDisposable I(object I)
		{
			return I as IDisposable;
		}
	}
	internal sealed class TVW
	{
		internal static WDW I(object I)
		{
			return (WDW)I;
		}
	}
	internal sealed class UBW
	{
		internal static XCL[] I(int I)
		{
			return new XCL[I];
		}
	}
	internal sealed class UOW
	{
		internal static nuint I(ZALRELIN.Device.BlackBerry.BB10SmsAttachRecord[] I)
		{
			return (nuint)I.Length;
		}
	}
	internal sealed class UQW
	{
		internal static string I(string I, string Z, string DL)
		{
			return I + Z + DL;
		}
	}
	internal sealed class UVW
	{
		internal static System.Net.IWebProxy I;
	}
	internal sealed class VBW
	{
		internal static RFL I(object I)
		{
			return I as RFL;
		}
	}
	internal sealed class VOW
	{
		internal static string I(string[] I)
		{
			// Joins every element in order and treats null elements as empty.
			return string.Concat(I);
		}
	}
	internal sealed class VPW
	{
		/// <summary>
		/// Resets the BTP value to its default through the ref parameter.
		/// </summary>
		internal static void I(ref BTP I)
		{
			I = default(BTP);
		}
	}
	internal sealed class VVW
	{
		internal static List<ZALRELIN.Device.BlackBerry.CalllogItem> I;
	}
	internal sealed class WBW
	{
		internal static XFL I(object I)
		{
			return (XFL)I;
		}
	}
	internal sealed class WOW
	{
		internal static System.Xml.XmlDocument I;
	}
	internal sealed class WPW
	{
		internal static ZALRELIN.Device.BlackBerry.SmsRecord I;
	}
	internal sealed class WVW
	{
		internal static object[] I(int I)
		{
			return new object[I];
		}
	}
	/// <summary>
	/// The callback signature carrying an NFL archive, one of its RFL entries and a text message.
	/// </summary>
	public delegate void XFL(NFL archive, RFL entry, string message);
	internal sealed class XBW
	{
		internal static string I(object I, object Z, object DL)
		{
			return string.Concat(I, Z, DL);
		}
	}
	internal sealed class XOW
	{
		internal static System.ComponentModel.ProgressChangedEventHandler I(object I)
		{
			return (System.ComponentModel.ProgressChangedEventHandler)I;
		}
	}
	internal sealed class XPW
	{
		internal static WQW I(object I)
		{
			return (WQW)I;
		}
	}
	internal sealed class XVW
	{
		internal static ZUL I;
	}
	internal sealed class YBW
	{
		internal static nuint I(XCL[] I)
		{
			return (nuint)I.Length;
		}
	}
	internal sealed class YOW
	{
		/// <summary>
		/// Equal only when all 128 bits of both Guids match.
		/// </summary>
		internal static bool I(Guid I, Guid Z)
		{
			return I == Z;
		}
	}
	internal sealed class YQW
	{
		/// <summary>
		/// A negative length makes the array allocation throw OverflowException. A length of zero
		/// returns an empty array. The other array helpers behave the same way.
		/// </summary>
		internal static byte[] I(int I)
		{
			return new byte[I];
		}
	}
	internal sealed class YVW
	{
		internal static SQLiteHelper I;
	}
	internal sealed class ZBW
	{
		internal static CFL I(object I)
		{
			return (CFL)I;
		}
	}
	internal sealed class ZOW
	{
		internal static ELW I(object I)
		{
			return (ELW)I;
		}
	}
	internal sealed class ZQW
	{
		internal static string I(object I)
		{
			// Throws InvalidCastException for any non-string value. Null passes through unchanged.
			return (string)I;
		}
	}
	internal sealed class ZVW
	{
		/// <summary>
		/// Returns the DBNull instance for database nulls and null for everything else, so callers
		/// can test a column value for database null with a null check.
		/// </summary>
		internal static DBNull I(object I)
		{
			return I as DBNull;
		}
	}
}
