/*
 * Reads a string pool chunk from a little-endian binary stream and returns its strings by index.
 * KF wraps a Stream, reads little-endian 16- and 32-bit values, checks expected values and counts
 * the bytes it consumes. GF.I drives one KF through the chunk header, the offset tables, the
 * string bytes and the style words, in that order and without seeking. GF.I(int) then decodes one
 * stored string as UTF-16 or UTF-8, depending on a header flag. The small classes at the end wrap
 * array allocation, length, casts and concatenation, or hold a single static field.
 */
namespace A {
	public class GF {
		/// <summary>
		/// Byte offsets into stringData, one per string, each pointing at that string's length
		/// prefix.
		/// </summary>
		private int[] stringOffsets;
		private byte[] stringData;
		private int[] styleOffsets;
		private int[] styles;
		private bool isUtf8;
		private const int ChunkType = 1835009;
		private const int Utf8Flag = 256;

		private GF() {
		}

		/// <summary>
		/// The header fields must be read in this exact order, because each et() call takes the
		/// next four bytes. The count check is done in long so that large counts cannot overflow;
		/// for example, 10 strings, 0 styles and chunkSize 100 gives 40 ≤ 100 and passes.
		/// </summary>
		internal static GF I(KF reader) {
			reader.Z(ChunkType);
			int chunkSize = reader.et();
			int stringCount = reader.et();
			int styleCount = reader.et();
			int flags = reader.et();
			int stringsStart = reader.et();
			int stylesStart = reader.et();
			if (stringCount < 0 || styleCount < 0 || chunkSize < 0
				|| ((long)stringCount + (long)styleCount) * 4L > (long)chunkSize
				|| stylesStart < 0 || stylesStart > chunkSize
				|| stringsStart < 0 || stringsStart > (stylesStart != 0 ? stylesStart : chunkSize)) {
				throw new System.IO.IOException("Invalid string pool chunk header.");
			}
			GF pool = new GF();
			pool.isUtf8 = ((flags & Utf8Flag) != 0);
			pool.stringOffsets = reader.eu(stringCount);
			if (styleCount != 0) {
				pool.styleOffsets = reader.eu(styleCount);
			}
			// The string bytes end at stylesStart when styles exist, otherwise at the chunk end.
			// For example, chunkSize 200, stylesStart 0 and stringsStart 60 gives 140 bytes, which
			// must be a multiple of 4.
			int dataSize = (stylesStart != 0 ? stylesStart : chunkSize) - stringsStart;
			if (dataSize % 4 != 0) {
				throw new System.IO.IOException(FC.I(UF.I(2505), dataSize, UF.I(2357)));
			}
			pool.stringData = MC.I(dataSize);
			reader.Z(pool.stringData);
			if (stylesStart != 0) {
				int stylesSize = chunkSize - stylesStart;
				if (stylesSize % 4 != 0) {
					throw new System.IO.IOException(FC.I(UF.I(2584), stylesSize, UF.I(2357)));
				}
				// The style area is kept as raw 32-bit words, one per four bytes after
				// stylesStart.
				pool.styles = reader.eu(stylesSize / 4);
			}
			return pool;
		}

		/// <summary>
		/// Returns null for a negative or out-of-range index, or when no offsets were loaded. In
		/// UTF-16 the 16-bit prefix counts code units and is doubled into bytes; for example, the
		/// prefix 03 00 gives 6 bytes starting at offset+2.
		/// </summary>
		public string I(int index) {
			if (index < 0 || (this.stringOffsets == null || index >= (int)QU.I(this.stringOffsets))) {
				return null;
			}
			int offset = this.stringOffsets[index];
			int length;
			if (!this.isUtf8) {
				length = GF.ReadUInt16(this.stringData, offset) * 2;
				offset += 2;
			}
			else {
				// UTF-8 strings carry two length fields. Only the width of the first one is used,
				// to skip past it. The second gives the byte count, so the bytes 05 05 move the
				// offset by 2 and give length 5.
				offset += GF.ReadUtf8Length(this.stringData, offset)[1];
				int[] array = GF.ReadUtf8Length(this.stringData, offset);
				offset += array[1];
				length = array[0];
			}
			return this.DecodeString(offset, length);
		}

		public string Z(int index) {
			string text = this.I(index);
			if (text == null) {
				return text;
			}
			return YF.I(text);
		}

		/// <summary>
		/// Any exception, such as offset plus length running past stringData, returns UC.I instead
		/// of propagating.
		/// </summary>
		private string DecodeString(int offset, int length) {
			try {
				byte[] array = MC.I(length);
				System.Array.Copy(this.stringData, offset, array, 0, length);
				return ((!this.isUtf8) ? System.Text.Encoding.Unicode : System.Text.Encoding.UTF8).GetString(array);
			}
			catch (System.Exception)  {
				return UC.I;
			}
		}

		/// <summary>
		/// Little-endian: the bytes 0x34, 0x12 give 0x1234.
		/// </summary>
		private static int ReadUInt16(byte[] data, int offset) {
			return ((int)(data[offset + 1]) & 255) << 8 | ((int)(data[offset]) & 255);
		}

		/// <summary>
		/// Returns a pair of [value, bytes used]. When the high bit is set, the low 7 bits of the
		/// first byte form the high part: 0x81 0x02 gives (1&lt;&lt;8)|2 = 258 with width 2, while
		/// 0x7F gives 127 with width 1.
		/// </summary>
		private static int[] ReadUtf8Length(byte[] data, int offset) {
			int value = ((int)(data[offset]));
			bool twoBytes = (value & 128) != 0;
			value &= 127;
			if (!twoBytes) {
				int[] array = NU.I(2);
				array[0] = value;
				array[1] = 1;
				return array;
			}
			int[] array2 = NU.I(2);
			array2[0] = (value << 8 | ((int)(data[offset + 1]) & 255));
			array2[1] = 2;
			return array2;
		}
	}

	public sealed class YF
	{
		public YF()
		{
		}

		public static string I(string text)
		{
			// The second Replace runs on the output of the first, so the order of the two matters.
			return text.Replace(UF.I(2661), UF.I(2664)).Replace(UF.I(2176), UF.I(2179));
		}
	}

	public class EF<TFirst, TSecond>
	{
		public TFirst I;
		public TSecond de;
		public EF(TFirst first, TSecond second)
		{
			this.I = first;
			this.de = second;
		}
	}

	public class KF
	{
		private const int IntSize = 4;
		/// <summary>
		/// Reset to zero by Z(Stream), then advanced by the reads that update it.
		/// </summary>
		private int position;
		private System.IO.Stream stream;

		internal KF(System.IO.Stream stream)
		{
			this.Z(stream);
		}

		/// <summary>
		/// Does nothing when no stream is bound. Otherwise it closes the stream, ignores an
		/// IOException from Close, and rebinds to XC.I with position reset.
		/// </summary>
		internal void Z()
		{
			if (this.stream != null)
			{
				try
				{
					this.stream.Close();
				}
				catch (System.IO.IOException)
				{
				}
				this.Z(XC.I);
			}
		}

		/// <summary>
		/// The error message is formatted with the expected value first and the actual value
		/// second. The short and int overloads below do the same.
		/// </summary>
		public virtual void I(byte expected)
		{
			byte b = this.er();
			if (b != expected)
			{
				string format = UF.I(2675);
				object[] array = IU.I(2);
				array[0] = expected;
				array[1] = b;
				throw new System.IO.IOException(string.Format(format, array));
			}
		}

		public void Z(short expected)
		{
			short num = this.es();
			if (num != expected)
			{
				string format = UF.I(2675);
				object[] array = IU.I(2);
				array[0] = expected;
				array[1] = num;
				throw new System.IO.IOException(string.Format(format, array));
			}
		}

		public void Z(int expected)
		{
			int num = this.et();
			if (num != expected)
			{
				string format = UF.I(2675);
				object[] array = IU.I(2);
				array[0] = expected;
				array[1] = num;
				throw new System.IO.IOException(string.Format(format, array));
			}
		}

		internal byte er()
		{
			int num = this.stream.ReadByte();
			if (num == -1)
			{
				throw new System.IO.IOException(UF.I(2742));
			}
			return (byte)num;
		}

		/// <summary>
		/// Returns false at end of stream and leaves value at 0. The bytes 0xFE 0xFF combine as
		/// 0x00FE | (short)0xFF00, which gives -2.
		/// </summary>
		internal bool Z(out short value)
		{
			int num = 0;
			short result = (short)num;
			value = (short)num;
			int shift = 0;
			for (int i = 0; i < 2; i++)
			{
				int b = this.stream.ReadByte();
				if (b == -1)
				{
					return false;
				}
				this.position++;
				shift = i * 8;
				result |= (short)(b << shift);
			}
			value = result;
			return true;
		}

		internal short es()
		{
			short result;
			bool flag = this.Z(out result);
			if (!flag)
			{
				throw new System.IO.IOException(UF.I(2773));
			}
			return result;
		}

		/// <summary>
		/// Little-endian: the bytes 01 00 00 00 give 1. It throws if the stream ends within the
		/// four bytes.
		/// </summary>
		internal int et()
		{
			int num = 0;
			int shift = 0;
			for (int i = 0; i < 4; i++)
			{
				int b = this.stream.ReadByte();
				if (b == -1)
				{
					throw new System.IO.IOException(UF.I(2804));
				}
				this.position++;
				shift = i * 8;
				num |= b << shift;
			}
			return num;
		}

		/// <summary>
		/// A negative count fails at array allocation.
		/// </summary>
		internal int[] eu(int count)
		{
			int[] array = NU.I(count);
			for (int i = 0; i < count; i++)
			{
				array[i] = this.et();
			}
			return array;
		}

		internal void Z(System.IO.Stream stream)
		{
			this.stream = stream;
			this.position = 0;
		}

		internal void DL()
		{
			this.DL(IntSize);
		}

		/// <summary>
		/// Skips bytes one at a time. position grows by the bytes actually skipped even when a
		/// short stream then causes the throw.
		/// </summary>
		internal void DL(int count)
		{
			int num = 0;
			for (int i = 0; i < count; i++)
			{
				int b = this.stream.ReadByte();
				if (b == -1)
				{
					break;
				}
				num++;
			}
			this.position += num;
			if (count != num)
			{
				throw new System.IO.IOException();
			}
		}

		public void Z(byte[] buffer)
		{
			this.DL(buffer, 0, (int)CC.I(buffer));
		}

		/// <summary>
		/// A single Read call. position grows by the count it returns, and the method throws when
		/// that count is zero or less.
		/// </summary>
		public void DL(byte[] buffer, int offset, int count)
		{
			if (count < 0)
			{
				throw new System.IndexOutOfRangeException();
			}
			int num = this.stream.Read(buffer, offset, count);
			if (num <= 0)
			{
				throw new System.IO.IOException();
			}
			this.position += num;
		}

		/// <summary>
		/// Reads up to length UTF-16 units and stops at a zero unit. Because length is decremented
		/// in the condition, the remaining units are exactly those not read. For example, length 8
		/// with "ab" then 0 reads 3 units, leaves length 5 and skips 10 bytes, for 16 bytes in
		/// total. When no zero unit is read, length ends at -1 and nothing is skipped.
		/// </summary>
		public string Z(int length, bool skipPadding)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(16);
			while (length-- != 0)
			{
				short num = this.es();
				if (num == 0)
				{
					break;
				}
				stringBuilder.Append((char)num);
			}
			if (skipPadding && length > 0)
			{
				this.DL(length * 2);
			}
			return stringBuilder.ToString();
		}
	}

	public class FF
	{
		public const int di = 1;

		public const int Z = 3;

		public const int DL = 16;

		public const int LL = 31;

		public FF()
		{
		}

		/// <summary>
		/// Type 1 gives UF.I(2835) joined with data. Types 16 through 31, the bounds named by the
		/// constants DL and LL, give data in decimal. Every other type gives null.
		/// </summary>
		public static string I(int type, int data)
		{
			if (type == 1)
			{
				return TC.I(UF.I(2835), data);
			}
			if (type >= 16 && type <= 31)
			{
				return data.ToString();
			}
			return null;
		}
	}

    internal sealed class AC
	{
		/// <summary>
		/// Each class from here to ZC wraps a single allocation, length read, cast or concatenation
		/// behind a static method.
		/// </summary>
		internal static nuint I(CK[] I)
		{
			return (nuint)I.Length;
		}
	}

    internal sealed class BU
	{
		internal static bool[] I(int I)
		{
			return new bool[I];
		}
	}

    internal sealed class CC
	{
		internal static nuint I(byte[] I)
		{
			return (nuint)I.Length;
		}
	}

    internal sealed class DU
	{
		internal static EF<int, PF>[] I(int I)
		{
			return new EF<int, PF>[I];
		}
	}

    internal sealed class EC
	{
		internal static string I(string I, string Z, string DL)
		{
			return I + Z + DL;
		}
	}

    internal sealed class FC
	{
		internal static string I(object I, object Z, object DL)
		{
			return string.Concat(I, Z, DL);
		}
	}

    internal sealed class HC
	{
		internal static char[] I(int I)
		{
			return new char[I];
		}
	}

    internal sealed class IC
	{
		internal static nuint I(string[] I)
		{
			return (nuint)I.Length;
		}
	}

    internal sealed class IU
	{
		internal static object[] I(int I)
		{
			return new object[I];
		}
	}

    internal sealed class LU
	{
		internal static PF I(object I)
		{
			return (PF)I;
		}
	}

    internal sealed class MC
	{
		internal static byte[] I(int I)
		{
			return new byte[I];
		}
	}

    internal sealed class NC
	{
		internal static string[] I(int I)
		{
			return new string[I];
		}
	}

    internal sealed class NU
	{
		internal static int[] I(int I)
		{
			return new int[I];
		}
	}

    internal sealed class OC
	{
		internal static SF I(object I)
		{
			return I as SF;
		}
	}

    internal sealed class PC
	{
		internal static string I(string I, string Z)
		{
			return I + Z;
		}
	}

    internal sealed class QU
	{
		internal static nuint I(int[] I)
		{
			return (nuint)I.Length;
		}
	}

    internal sealed class TC
	{
		internal static string I(object I, object Z)
		{
			return string.Concat(I, Z);
		}
	}

    internal sealed class VU
	{
		internal static CK[] I(int I)
		{
			return new CK[I];
		}
	}

    internal sealed class WC
	{
		internal static QF I(object I)
		{
			return I as QF;
		}
	}

    internal sealed class YC
	{
		internal static string I(string[] I)
		{
			return string.Concat(I);
		}
	}

    internal sealed class ZC
	{
		internal static FK I(object I)
		{
			return (FK)I;
		}
	}

    // Named GC before: in namespace A that name hid System.GC from every file of the namespace.
    internal sealed class ZGC
	{
		internal static DF I;
	}

    internal sealed class JC
	{
		internal static CK I;
	}

    internal sealed class LC
	{
		internal static System.Collections.Generic.Dictionary<string, byte[]> I;
	}

    internal sealed class PU
	{
		internal static int[] I;
	}

    internal sealed class QC
	{
		internal static System.Collections.Generic.Dictionary<TK.AK, string> I;
	}

    internal sealed class RC
	{
		internal static System.IO.MemoryStream I;
	}

    internal sealed class RU
	{
		internal static byte[] I;
	}

    internal sealed class SC
	{
		internal static LF I;
	}

    internal sealed class SU
	{
		internal static KF I;
	}

    internal sealed class UC
	{
		/// <summary>
		/// GF.DecodeString returns this value when decoding fails.
		/// </summary>
		internal static string I;
	}

    internal sealed class VC
	{
		internal static KK I;
	}

    internal sealed class WU
	{
		internal static EK I;
	}

    internal sealed class XC
	{
		/// <summary>
		/// KF.Z() rebinds to this stream after closing its own.
		/// </summary>
		internal static System.IO.Stream I;
	}

    internal sealed class XU
	{
		internal static GF I;
	}
}
