/*
 * Reads and writes call history in two SQLite layouts: QLV uses a table named call with ROWID keys
 * and Unix-second dates, and BLV uses ZCALLRECORD rows keyed by Z_PK. Each store builds its
 * database from a fixed list of statements when the file is missing, empty or reported corrupt. LL
 * then applies one item's added, modified or deleted state, and DL reads rows back as HSP values
 * through VLV.ToState. SQL and other text come from RLV.I, which cuts length-prefixed UTF-16
 * strings out of a byte block that ILV produces from an embedded resource by optional DES
 * decryption and Deflate inflation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using ZALRELIN.Serialization;
using ERX = ZALRELIN.Serialization.NSArray;
using FRX = ZALRELIN.Serialization.NSDictionary;

namespace A
{
	internal class ILV
	{
		static ILV()
		{
			// Z reads these sentinels: int.MaxValue asks for a decrypted buffer sized to the input
			// length, and int.MinValue asks for an inflated buffer twice the decrypted length.
			ILV.DecryptedCapacity = int.MaxValue;
			ILV.InflatedCapacity = int.MinValue;
			ILV.DecryptedBuffer = new MemoryStream(0);
			ILV.InflatedBuffer = new MemoryStream(0);
			ILV.SyncRoot = new object();
		}

		public ILV()
		{
		}

		/// <summary>
		/// Reads the 16 hex digits after the token marker in the assembly's full name, parses them
		/// as a long, and reverses the bytes that BitConverter gives. On a little-endian machine,
		/// digits 0011223344556677 become bytes 00 11 22 33 44 55 66 77. If there is no token, or
		/// its value starts with n, it returns BWV.I; any exception gives null.
		/// </summary>
		private static byte[] GetPublicKeyToken(Assembly assembly)
		{
			try
			{
				string fullName = assembly.FullName;
				int num = fullName.IndexOf("PublicKeyToken=");
				if (num < 0)
				{
					num = fullName.IndexOf("publickeytoken=");
				}
				if (num < 0)
				{
					return BWV.I;
				}
				// 15 is the length of "PublicKeyToken=", so num now points at the first hex digit.
				num += 15;
				if (fullName[num] == 'n' || fullName[num] == 'N')
				{
					return BWV.I;
				}
				string s = fullName.Substring(num, 16);
				long value = long.Parse(s, NumberStyles.HexNumber);
				byte[] bytes = BitConverter.GetBytes(value);
				Array.Reverse(bytes);
				return bytes;
			}
			catch
			{
			}
			return null;
		}

		internal static byte[] I(Stream input)
		{
			object obj = ILV.SyncRoot;
			byte[] result;
			lock (obj)
			{
				result = ILV.Z(97L, input);
			}
			return result;
		}

		/// <summary>
		/// The seed argument is not used here; if the locked path throws HostProtectionException, Z
		/// is called directly without taking SyncRoot.
		/// </summary>
		internal static byte[] I(long seed, Stream input)
		{
			byte[] result;
			try
			{
				result = ILV.I(input);
			}
			catch (HostProtectionException)
			{
				result = ILV.Z(97L, input);
			}
			return result;
		}

		/// <summary>
		/// The input layout is three skipped bytes, then a flag byte that is bit-complemented. Bit
		/// 2 means an 8-byte DES IV and an 8-byte key follow, with ciphertext to the end; an
		/// all-zero key is replaced by the assembly's public key token. Bit 8 means the result (or
		/// the raw input) is Deflate data. Example: a flag byte 0xF5 complements to 0xFF0A, which
		/// sets both bit 2 and bit 8.
		/// </summary>
		internal static byte[] Z(long seed, Stream input)
		{
			Stream stream = input;
			MemoryStream memoryStream = null;
			for (int i = 1; i < 4; i++)
			{
				input.ReadByte();
			}
			ushort num = (ushort)input.ReadByte();
			num = (ushort)~num;
			if ((num & 2) != 0)
			{
				DESCryptoServiceProvider descryptoServiceProvider = new DESCryptoServiceProvider();
				byte[] array = new byte[8];
				int num2 = input.Read(array, 0, 8);
				descryptoServiceProvider.IV = array;
				byte[] array2;
				int num3 = input.Read(array2 = new byte[8], 0, 8);
				bool flag = true;
				foreach (byte b in array2)
				{
					if (b != 0)
					{
						flag = false;
						break;
					}
				}
				if (flag)
				{
					array2 = ILV.GetPublicKeyToken(Assembly.GetExecutingAssembly());
				}
				descryptoServiceProvider.Key = array2;
				if (ILV.DecryptedBuffer == null)
				{
					if (ILV.DecryptedCapacity == 2147483647)
					{
						ILV.DecryptedBuffer.Capacity = (int)input.Length;
					}
					else
					{
						ILV.DecryptedBuffer.Capacity = ILV.DecryptedCapacity;
					}
				}
				ILV.DecryptedBuffer.Position = 0L;
				ICryptoTransform cryptoTransform = descryptoServiceProvider.CreateDecryptor();
				int inputBlockSize = cryptoTransform.InputBlockSize;
				int num4 = cryptoTransform.OutputBlockSize;
				byte[] array3 = new byte[cryptoTransform.OutputBlockSize];
				byte[] array4 = new byte[cryptoTransform.InputBlockSize];
				int position;
				// Whole blocks are transformed while at least one byte remains beyond them, which
				// keeps the last block for TransformFinalBlock so it can strip the padding.
				// Example: with data from position 20 to length 44, blocks start at 20 and 28, and
				// 36 to 44 is the final block.
				for (position = (int)input.Position; position + inputBlockSize < input.Length; position += inputBlockSize)
				{
					input.Read(array4, 0, inputBlockSize);
					int count = cryptoTransform.TransformBlock(array4, 0, inputBlockSize, array3, 0);
					ILV.DecryptedBuffer.Write(array3, 0, count);
				}
				input.Read(array4, 0, (int)(input.Length - (long)position));
				byte[] array5 = cryptoTransform.TransformFinalBlock(array4, 0, (int)(input.Length - (long)position));
				ILV.DecryptedBuffer.Write(array5, 0, array5.Length);
				// The decrypted buffer is rewound so the inflation step reads it from its start;
				// without encryption, stream is still the input, positioned just after the header.
				stream = ILV.DecryptedBuffer;
				stream.Position = 0L;
				memoryStream = ILV.DecryptedBuffer;
			}
			if ((num & 8) != 0)
			{
				if (ILV.InflatedBuffer == null)
				{
					if (ILV.InflatedCapacity == -2147483648)
					{
						ILV.InflatedBuffer.Capacity = (int)stream.Length * 2;
					}
					else
					{
						ILV.InflatedBuffer.Capacity = ILV.InflatedCapacity;
					}
				}
				ILV.InflatedBuffer.Position = 0L;
				DeflateStream deflateStream = new DeflateStream(stream, CompressionMode.Decompress);
				int num7 = 1000;
				byte[] array6 = new byte[num7];
				int num8;
				// Reads 1000-byte chunks and stops after the first read that returns fewer than
				// 1000 bytes.
				do
				{
					num8 = deflateStream.Read(array6, 0, num7);
					if (num8 > 0)
					{
						ILV.InflatedBuffer.Write(array6, 0, num8);
					}
				}
				while (num8 >= num7);
				memoryStream = ILV.InflatedBuffer;
			}
			byte[] result;
			// The result copies whichever shared buffer was written last; with neither flag set,
			// it is the input's remaining bytes after the 4-byte header.
			if (memoryStream != null)
			{
				result = memoryStream.ToArray();
			}
			else
			{
				byte[] array7 = new byte[input.Length - input.Position];
				input.Read(array7, 0, array7.Length);
				result = array7;
			}
			return result;
		}

		private static readonly object SyncRoot;

		private static readonly int DecryptedCapacity;

		private static readonly int InflatedCapacity;

		/// <summary>
		/// Reused by every call; each use rewinds it to position 0 before writing.
		/// </summary>
		private static readonly MemoryStream DecryptedBuffer;

		private static readonly MemoryStream InflatedBuffer;
	}
	/// <summary>
	/// Call-table store: rows map through VLV, keys are ROWID values, and LL records the last added
	/// row in lastRowId.
	/// </summary>
	public class QLV : WLV, DLV, IDisposable
	{
		public QLV(Version version, string path, bool create) : base(version, path)
		{
			if (create)
			{
				this.EnsureDatabase();
			}
		}

		/// <summary>
		/// EnsureDatabase runs these 13 statements in order on a freshly created file.
		/// </summary>
		static QLV()
		{
			string[] array = new string[13];

			array[0] = RLV.I(6869);
			array[1] = RLV.I(7385);
			array[2] = RLV.I(7462);
			array[3] = RLV.I(7834);
			array[4] = RLV.I(8410);
			array[5] = RLV.I(8986);
			array[6] = RLV.I(9520);
			array[7] = RLV.I(10084);
			array[8] = RLV.I(10498);
			array[9] = RLV.I(10650);
			array[10] = RLV.I(11550);
			array[11] = RLV.I(12474);
			array[12] = RLV.I(12638);
			QLV.CreateStatements = array;
		}

		/// <summary>
		/// Here connectionString is used as a file path. An existing file is probed with one query
		/// only while the connection is not open. A Corrupt result closes the connection and
		/// deletes the file so it is rebuilt below; other SQLite errors are only logged and the
		/// file is kept. Creation errors are logged and not rethrown.
		/// </summary>
		private void EnsureDatabase()
		{
			FileInfo file = new FileInfo(this.connectionString);
			bool flag = !file.Exists || file.Length == 0L;
			if (!flag && this.database.Connection.State != ConnectionState.Open)
			{
				try
				{
					int num = this.database.ExecuteInt(RLV.I(6442), new SQLiteParameter[0]);
				}
				catch (SQLiteException ex)
				{
					JKN.I(string.Format(RLV.I(6479), this.connectionString), ex);
					if (ex.ResultCode == SQLiteErrorCode.Corrupt)
					{
						flag = true;
						if (this.database.Connection.State != ConnectionState.Closed)
						{
							this.database.Connection.Close();
						}
						file.Delete();
					}
				}
			}
			if (flag)
			{
				try
				{
					if (!file.Directory.Exists)
					{
						file.Directory.Create();
					}
					SQLiteConnection.CreateFile(this.connectionString);
					int num2 = this.database.ExecuteBatch(QLV.CreateStatements, new SQLiteParameter[0]);
				}
				catch (Exception ex2)
				{
					JKN.I(ex2);
				}
			}
		}

		private int GetMaxRowId()
		{
			return this.database.ExecuteInt(RLV.I(6649), new SQLiteParameter[0]);
		}

		public int Z()
		{
			return this.database.ExecuteInt(RLV.I(6704), new SQLiteParameter[0]);
		}

		private int DeleteCallLog(FIP item)
		{
			SQLiteHelper x = this.database;
			string sql = RLV.I(6755);
			SQLiteParameter[] array = new SQLiteParameter[1];
			array[0] = new SQLiteParameter(RLV.I(6820), ((NJP)item).NL);
			return x.ExecuteNonQuery(sql, array);
		}

		private int GetLastInsertRowId()
		{
			return (int)this.database.ExecuteDefaultLong();
		}

		/// <summary>
		/// Deleted items are removed by their NL key. Modified items hand Update a row built from
		/// the old state QY and one from the new state QT. Added items get id set to one above
		/// GetMaxRowId (41 gives 42), and the row's ROWID, taken from the state's I, is written
		/// back to NL. Any other state returns 0.
		/// </summary>
		public int LL(FIP item, string info)
		{
			int num = 0;
			RKQ state = ((IKQ)item).WY;
			if (state != RKQ.Deleted)
			{
				switch (state)
				{
				case RKQ.Modified:
				{
					VLV vlv = new VLV(item, LWV.I(((IKQ)item).QY), info);
					VLV vlv2 = new VLV(item, LWV.I(((IKQ)item).QT), info);
					num = this.Update(RLV.I(6827), (IKQ)item, vlv, vlv2);
					break;
				}
				case RKQ.Added:
				{
					VLV vlv3 = new VLV(item, LWV.I(((IKQ)item).QT), info);
					vlv3.id = this.GetMaxRowId() + 1;
					num = this.Update(RLV.I(6827), (IKQ)item, vlv3);
					((NJP)item).NL = vlv3.ROWID;
					if (num > 0)
					{
						this.lastRowId = vlv3.ROWID;
					}
					break;
				}
				}
			}
			else
			{
				num = this.DeleteCallLog(item);
			}
			return num;
		}

		/// <summary>Reads every call of the call table.</summary>
		public IList<HSP> DL()
		{
			List<HSP> calls = new List<HSP>();
			// ROWID is named explicitly because SQLite's select * leaves out the hidden rowid
			// column, and VLV.ROWID is filled from it.
			foreach (VLV row in this.database.ExecuteList<VLV>("select ROWID,* from call"))
			{
				calls.Add(row.ToState());
			}
			return calls;
		}

		public int WL()
		{
			return this.database.ExecuteNonQuery(RLV.I(6836));
		}

		/// <summary>
		/// Does nothing for this layout; BLV's QL is where bookkeeping after writes happens.
		/// </summary>
		public void QL()
		{
		}

		private int lastRowId;

		private static readonly string[] CreateStatements;
	}
	/// <summary>
	/// ZCALLRECORD store: rows map through OLV, and keys are Z_PK values numbered from the current
	/// maximum.
	/// </summary>
	public class BLV : WLV, DLV, IDisposable
	{
		public BLV(Version version, string path, bool create) : base(version, path)
		{
			if (create)
			{
				this.EnsureDatabase();
			}
		}

		static BLV()
		{
			string[] array = new string[8];

			array[0] = RLV.I(14762);
			array[1] = RLV.I(15156);
			array[2] = RLV.I(16102);
			array[3] = RLV.I(16223);
			array[4] = RLV.I(16407);
			array[5] = RLV.I(16494);
			array[6] = RLV.I(16700);
			array[7] = RLV.I(16886);
			BLV.CreateStatements = array;
		}

		/// <summary>
		/// Same probe, delete and rebuild steps as QLV. After the eight table statements run, it
		/// also writes one property-list blob: a dictionary of three integers, a string, a one-item
		/// array and a nested dictionary of two base64-decoded byte values, saved as XML plist
		/// bytes.
		/// </summary>
		private void EnsureDatabase()
		{
			FileInfo file = new FileInfo(this.connectionString);
			bool flag = !file.Exists || file.Length == 0L;
			if (!flag)
			{
				if (this.database.Connection.State != ConnectionState.Open)
				{
					try
					{
						int num = this.database.ExecuteInt(RLV.I(12876), new SQLiteParameter[0]);
					}
					catch (SQLiteException ex)
					{
						JKN.I(string.Format(RLV.I(6479), this.connectionString), ex);
						if (ex.ResultCode == SQLiteErrorCode.Corrupt)
						{
							flag = true;
							if (this.database.Connection.State != ConnectionState.Closed)
							{
								this.database.Connection.Close();
							}
							file.Delete();
						}
					}
				}
			}
			if (flag)
			{
				try
				{
					if (!file.Directory.Exists)
					{
						file.Directory.Create();
					}
					SQLiteConnection.CreateFile(this.connectionString);
					int num2 = this.database.ExecuteBatch(BLV.CreateStatements, new SQLiteParameter[0]);
					FRX frx = new FRX();
					frx.Add(RLV.I(12927), 641);
					frx.Add(RLV.I(12986), 2);
					frx.Add(RLV.I(13023), 3);
					frx.Add(RLV.I(13088), RLV.I(13111));
					ERX erx = new ERX();
					erx.Add(RLV.I(13124));
					FRX frx2 = new FRX();
					frx2.Add(RLV.I(13129), Convert.FromBase64String(RLV.I(13162)));
					frx2.Add(RLV.I(13251), Convert.FromBase64String(RLV.I(13272)));
					frx.Add(RLV.I(13361), erx);
					frx.Add(RLV.I(13422), frx2);
					// The plist is serialized into memory so its bytes can be bound as the single
					// SQL parameter.
					MemoryStream plistStream = new MemoryStream();
					new NSPropertyList(frx).Save(plistStream, NSPropertyListFormat.Xml);
					byte[] pList = plistStream.ToArray();
					int num3 = this.database.ExecuteNonQuery(RLV.I(13473), new SQLiteParameter[]
					{
						new SQLiteParameter(RLV.I(13699), pList)
					});
				}
				catch (Exception ex2)
				{
					JKN.I(ex2);
				}
			}
		}

		/// <summary>
		/// Meant to run after a series of LL calls. It stores lastRowId, which is 0 if no Added
		/// item succeeded on this instance, and then makes sure timer record 1 exists; both counts
		/// are discarded.
		/// </summary>
		public void QL()
		{
			int num = this.UpdateMaxPrimaryKey(this.lastRowId);
			num = this.EnsureTimerRecord(1);
		}

		public int Z()
		{
			return this.database.ExecuteInt(RLV.I(14098), new SQLiteParameter[0]);
		}

		private int GetMaxPrimaryKey()
		{
			return this.database.ExecuteInt(RLV.I(14163), new SQLiteParameter[0]);
		}

		private int UpdateMaxPrimaryKey(int id)
		{
			SQLiteHelper x = this.database;
			string sql = RLV.I(14230);
			SQLiteParameter[] array = new SQLiteParameter[1];
			array[0] = new SQLiteParameter(RLV.I(6820), id);
			return x.ExecuteNonQuery(sql, array);
		}

		/// <summary>
		/// Runs one statement bound to id, then reads a value for that id. If the value differs
		/// from id, it inserts a PLV row with the fixed timer values below. It returns the
		/// affected-row count of the last statement run.
		/// </summary>
		private int EnsureTimerRecord(int id)
		{
			int num = this.database.ExecuteNonQuery(RLV.I(14349), new SQLiteParameter[]
			{
				new SQLiteParameter(RLV.I(6820), id)
			});
			if (this.database.ExecuteInt(RLV.I(14481), new SQLiteParameter[]
			{
				new SQLiteParameter(RLV.I(6820), id)
			}) != id)
			{
				PLV plv = new PLV();
				plv.Z_PK = id;
				plv.Z_ENT = 1;
				plv.Z_OPT = 1;
				plv.ZTIMER_ALL = 0f;
				plv.ZTIMER_INCOMING = 26573f;
				plv.ZTIMER_LAST = 0f;
				plv.ZTIMER_LIFETIME = 66218f;
				plv.ZTIMER_OUTGOING = 7500f;
				num = this.database.Update(RLV.I(14580), RKQ.Added, plv);
			}
			return num;
		}

		private int DeleteCallLog(FIP item)
		{
			SQLiteHelper x = this.database;
			string sql = RLV.I(14615);
			SQLiteParameter[] array = new SQLiteParameter[1];
			array[0] = new SQLiteParameter(RLV.I(6820), ((NJP)item).NL);
			return x.ExecuteNonQuery(sql, array);
		}

		/// <summary>
		/// Same flow as QLV.LL, except an added row's Z_PK is assigned as GetMaxPrimaryKey() + 1
		/// and that value is written back. Example: a maximum of 9 gives Z_PK 10, NL 10 and
		/// lastRowId 10.
		/// </summary>
		public int LL(FIP item, string info)
		{
			int num = 0;
			RKQ state = ((IKQ)item).WY;
			if (state != RKQ.Deleted)
			{
				switch (state)
				{
				case RKQ.Modified:
				{
					OLV olv = new OLV(item, LWV.I(((IKQ)item).QY), info);
					OLV olv2 = new OLV(item, LWV.I(((IKQ)item).QT), info);
					num = this.Update(RLV.I(14692), (IKQ)item, olv, olv2);
					break;
				}
				case RKQ.Added:
				{
					OLV olv3 = new OLV(item, LWV.I(((IKQ)item).QT), info);
					olv3.Z_PK = this.GetMaxPrimaryKey() + 1;
					num = this.Update(RLV.I(14692), (IKQ)item, olv3);
					((NJP)item).NL = olv3.Z_PK;
					if (num > 0)
					{
						this.lastRowId = olv3.Z_PK;
					}
					break;
				}
				}
			}
			else
			{
				num = this.DeleteCallLog(item);
			}
			return num;
		}

		/// <summary>Reads every call record of the call history store.</summary>
		public IList<HSP> DL()
		{
			List<HSP> calls = new List<HSP>();
			foreach (OLV row in this.database.ExecuteList<OLV>("select * from ZCALLRECORD"))
			{
				calls.Add(row.ToState());
			}
			return calls;
		}

		public int WL()
		{
			return this.database.ExecuteNonQuery(RLV.I(14715));
		}

		private int lastRowId;

		private static readonly string[] CreateStatements;
	}
	/// <summary>
	/// Row that EnsureTimerRecord inserts; Z_PK is the record id it checks for.
	/// </summary>
	internal class PLV
	{
		public PLV()
		{
		}

		public int Z_PK;

		public int Z_ENT;

		public int Z_OPT;

		public float ZTIMER_ALL;

		public float ZTIMER_INCOMING;

		public float ZTIMER_LAST;

		public float ZTIMER_LIFETIME;

		public float ZTIMER_OUTGOING;
	}
	public class SLV : TTP
	{
		public SLV()
		{
		}

		/// <summary>
		/// A non-empty name is passed through KEN.LL and cut to 100 characters. The extension is
		/// NKN.QL(name) with leading dots removed. An empty contentType is derived from that
		/// extension, and a default media type is derived from the content type.
		/// </summary>
		public void BL(string displayText, string name, string contentType, ZALRELIN.Device.MediaType type)
		{
			if (!string.IsNullOrEmpty(name))
			{
				name = KEN.LL(name);
				if (name.Length > 100)
				{
					name = name.Substring(0, 100);
				}
			}
			string path = NKN.QL(name);
			string extension = path.TrimStart(new char[]
			{
				'.'
			});
			if (string.IsNullOrEmpty(contentType))
			{
				contentType = YKN.Z(extension);
			}
			if (type == default(ZALRELIN.Device.MediaType))
			{
				type = GKN.Z(contentType);
			}
			// Guid.ToString() gives lowercase hex with dashes, so the id is that text in upper
			// case.
			this.I = Guid.NewGuid().ToString().ToUpper();
			this.text = displayText;
			this.fileName = name;
			this.mediaType = type;
			this.mimeType = contentType;
			this.@extension = extension;
		}

		/// <summary>
		/// Both display text and file name come from NKN.I of the KEN.Z result. The creation and
		/// modification times share one DateTime.Now value, and the size starts at 0.
		/// </summary>
		public void BL(string filePath)
		{
			string text = KEN.Z(filePath, ' ');
			this.I = Guid.NewGuid().ToString().ToUpper();
			this.text = NKN.I(text);
			this.fileName = NKN.I(text);
			this.path = filePath;
			string extension = NKN.QL(text).TrimStart(new char[]
			{
				'.'
			});
			this.@extension = extension;
			this.mimeType = YKN.Z(extension);
			this.mediaType = GKN.Z(this.mimeType);
			DateTime dateTime = this.createTime = DateTime.Now;
			this.modifiedTime = dateTime;
			this.fileSize = 0L;
		}

		public string I;

		public string Z;

		public bool ah;

		public string DL;

		public string LL;
	}
	public class XLV : HTP
	{
		public XLV()
		{
		}

		public int I;

		public int Z;

		public int DL;

		public string ai;

		public DateTime aj;

		public DateTime ak;

		public byte[] al;

		public byte[] am;
	}
	public class NLV : ZTP
	{
		public NLV()
		{
		}

		public string I;

		public bool an;

		public string Z;

		public string DL;

		public string LL;

		public string WL;

		public string QL;

		/// <summary>
		/// Starts empty, so a new instance never holds a null list.
		/// </summary>
		public List<int> ao = new List<int>();
	}
	internal sealed class ZLV
	{
		internal static SQLiteParameter[] I;
	}
	internal sealed class ALV
	{
		internal static bool I(DateTime left, DateTime right)
		{
			return left > right;
		}
	}
	internal sealed class BWV
	{
		internal static byte[] I;
	}
	internal sealed class CLV
	{
		internal static UIntPtr I(int[] values)
		{
			return new UIntPtr((uint)values.Length);
		}
	}
	internal sealed class DWV
	{
		internal static NJP I(object value)
		{
			return value as NJP;
		}
	}
	internal sealed class ELV
	{
		internal static string[] I(int length)
		{
			return new string[length];
		}
	}
	internal sealed class FLV
	{
		internal static UIntPtr I(string[] values)
		{
			return new UIntPtr((uint)values.Length);
		}
	}
	internal sealed class GLV
	{
		internal static DataRow I(object value)
		{
			return (DataRow)value;
		}
	}
	internal sealed class HLV
	{
		internal static bool I(DateTime left, DateTime right)
		{
			return left <= right;
		}
	}
	internal sealed class JLV
	{
		internal static bool I(DateTime left, DateTime right)
		{
			return left == right;
		}
	}
	internal sealed class KLV
	{
		internal static bool I(string left, string right)
		{
			return left == right;
		}
	}
	internal sealed class LWV
	{
		internal static HSP I(object value)
		{
			return (HSP)value;
		}
	}
	internal sealed class MLV
	{
		internal static byte[] I(int length)
		{
			return new byte[length];
		}
	}
	internal sealed class QWV
	{
		internal static UIntPtr I(byte[] values)
		{
			return new UIntPtr((uint)values.Length);
		}
	}
	internal class RLV
	{
		public RLV()
		{
		}

		/// <summary>
		/// The top bits of the first byte choose the prefix size. 0x is a 1-byte length of 0 to
		/// 127, 10 is a 14-bit length in 2 bytes, and 11 is a 30-bit length in 4 bytes. The length
		/// counts bytes of UTF-16LE text. Example: prefix 0x80 0x0A gives 10 bytes, which is 5
		/// characters. A length below 1 returns an empty string, and results are interned.
		/// </summary>
		internal static string I(int offset)
		{
			int num = 0;
			if ((RLV.StringData[offset] & 128) == 0)
			{
				num = (int)RLV.StringData[offset];
				offset++;
			}
			else if ((RLV.StringData[offset] & 64) == 0)
			{
				num = ((int)(RLV.StringData[offset] & 127) << 8);
				num |= (int)RLV.StringData[offset + 1];
				offset += 2;
			}
			else
			{
				num = ((int)(RLV.StringData[offset] & 63) << 24);
				num |= (int)RLV.StringData[offset + 1] << 16;
				num |= (int)RLV.StringData[offset + 2] << 8;
				num |= (int)RLV.StringData[offset + 3];
				offset += 4;
			}
			if (num < 1)
			{
				return string.Empty;
			}
			return string.Intern(Encoding.Unicode.GetString(RLV.StringData, offset, num));
		}

		/// <summary>
		/// Loads StringData once from an embedded resource, whose name is stored in base64, through
		/// ILV's locked entry point.
		/// </summary>
		static RLV()
		{
			if (RLV.StringData == null)
			{
				string s = "SU9TRGF0YWJhc2Uk";
				byte[] bytes = Convert.FromBase64String(s);
				s = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
				Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(s);
				RLV.StringData = ILV.I(97L, manifestResourceStream);
			}
		}

		internal static readonly byte[] StringData;
	}
	internal sealed class TLV
	{
		internal static SQLiteParameter[] I(int length)
		{
			return new SQLiteParameter[length];
		}
	}
	internal sealed class ULV
	{
		internal static char[] I(int length)
		{
			return new char[length];
		}
	}
	internal sealed class YLV
	{
		internal static IDisposable I(object value)
		{
			return value as IDisposable;
		}
	}
	public interface DLV : IDisposable
	{
		bool Exists
		{
			get;
		}

		int Z();

		IList<HSP> DL();

		int LL(FIP I, string Z);

		int WL();

		void QL();
	}
	internal interface LLV : IKQ, XJP
	{
		int NL
		{
			get;
			set;
		}
	}
	internal class OLV
	{
		public OLV()
		{
		}

		/// <summary>
		/// A call record row from a call log item's state; info is the ISO country code the rows
		/// are tagged with.
		/// </summary>
		public OLV(FIP item, HSP state, string info)
		{
			// Z_ENT 2, Z_OPT 1 and ZCALLTYPE 1 are the same for every row. ZDATE keeps the
			// DateTime as it is, unlike VLV's Unix seconds. Example: CalllogOutMissing gives
			// ZORIGINATED 1 and ZANSWERED 0.
			this.Z_PK = state.I;
			this.Z_ENT = 2;
			this.Z_OPT = 1;
			this.ZADDRESS = state.a;
			this.ZDATE = state.b;
			this.ZDURATION = (long)state.c.TotalSeconds;
			this.ZORIGINATED = (state.d == CIP.CalllogOut || state.d == CIP.CalllogOutMissing) ? 1 : 0;
			this.ZANSWERED = (state.d == CIP.CalllogIn || state.d == CIP.CalllogOut) ? 1 : 0;
			this.ZCALLTYPE = 1;
			this.ZNAME = state.f;
			this.ZREAD = state.g ? 1 : 0;
			this.ZISO_COUNTRY_CODE = info;
			// A new id is made on each construction, so the old-state and new-state rows of one
			// modification carry different ids.
			this.ZUNIQUE_ID = Guid.NewGuid().ToString().ToUpper();
		}

		internal HSP ToState()
		{
			// Reverses the constructor's mapping. ZORIGINATED 1 with ZANSWERED 0 reads back as
			// CalllogOutMissing; a call kind outside the four that are tested was stored as 0 and
			// 0 and reads back as CalllogInMissing.
			return VLV.ToState(this.Z_PK, this.ZADDRESS, this.ZDATE, this.ZDURATION, this.ZORIGINATED != 0, this.ZANSWERED != 0, this.ZNAME, this.ZREAD != 0);
		}

		public int Z_PK;

		public int Z_ENT;

		public int Z_OPT;

		public int ZANSWERED;

		public int ZCALLTYPE;

		public int ZDISCONNECTED_CAUSE;

		public int ZFACE_TIME_DATA;

		public int ZNUMBER_AVAILABILITY;

		public int ZORIGINATED;

		public int ZREAD;

		public DateTime ZDATE;

		public long ZDURATION;

		public string ZADDRESS;

		public string ZDEVICE_ID;

		public string ZISO_COUNTRY_CODE;

		public string ZLOCATION;

		public string ZNAME;

		public string ZUNIQUE_ID;

		public int ZCALL_CATEGORY;

		public int ZHANDLE_TYPE;

		public string ZSERVICE_PROVIDER;
	}
	public interface UDV : IDisposable
	{
		string ConnectionString
		{
			get;
		}

		Version Version
		{
			get;
		}

		IList<UMP> GetCalendars();

		IList<LJP> GetEvents();

		IList<QJP> GetReminders();

		bool Clear();

		bool Import(IIP I, RIP Z);
	}
	internal class VLV
	{
		public VLV()
		{
		}

		/// <summary>
		/// A call table row from a call log item's state: flags 5 is an outgoing call and 4 an
		/// incoming one, answered 0 a missed one, the date in Unix seconds; info is the country code.
		/// </summary>
		public VLV(FIP item, HSP state, string info)
		{
			this.ROWID = state.I;
			this.address = state.a;
			// ToUniversalTime treats Local and Unspecified values as local time. A UTC time 86,400
			// seconds after UnixEpoch stores 86400.
			this.date = (long)(state.b.ToUniversalTime() - UnixEpoch).TotalSeconds;
			this.duration = (long)state.c.TotalSeconds;
			this.flags = (state.d == CIP.CalllogOut || state.d == CIP.CalllogOutMissing) ? 5 : 4;
			this.answered = (state.d == CIP.CalllogIn || state.d == CIP.CalllogOut) ? 1 : 0;
			this.name = state.f;
			this.read = state.g ? 1 : 0;
			this.country_code = info;
		}

		internal HSP ToState()
		{
			// Only bit 1 of flags is tested, so 5 reads as outgoing and 4 as incoming; the date
			// returns as local time.
			return VLV.ToState(this.ROWID, this.address, UnixEpoch.AddSeconds(this.date).ToLocalTime(), this.duration, (this.flags & 1) != 0, this.answered != 0, this.name, this.read != 0);
		}

		internal static HSP ToState(int id, string address, DateTime date, long duration, bool outgoing, bool answered, string name, bool read)
		{
			HSP state = new HSP();
			state.I = id;
			state.a = address;
			state.b = date;
			state.c = TimeSpan.FromSeconds(duration);
			// outgoing false and answered false give CalllogInMissing; outgoing true and answered
			// true give CalllogOut.
			state.d = outgoing ? (answered ? CIP.CalllogOut : CIP.CalllogOutMissing) : (answered ? CIP.CalllogIn : CIP.CalllogInMissing);
			state.f = name;
			state.g = read;
			return state;
		}

		/// <summary>
		/// The Utc kind makes AddSeconds produce a UTC value that ToLocalTime converts correctly.
		/// </summary>
		private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public int ROWID;

		public string address;

		public long date;

		public long duration;

		public int flags;

		/// <summary>
		/// QLV.LL sets this for added rows, separately from ROWID.
		/// </summary>
		public int id;

		public string name;

		public string country_code;

		public string network_code;

		public int read;

		public int assisted;

		public byte[] face_time_data;

		public string originalAddress;

		public int answered;
	}
	internal sealed class WWV
	{
		internal static MemoryStream I;
	}
}
