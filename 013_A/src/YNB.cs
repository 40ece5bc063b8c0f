/*
 * Decodes a packed resource stream into bytes, with small helpers for casts, concatenation, array
 * lengths and shared static values. DecodeCore skips three bytes, reads and inverts a flag byte,
 * then optionally DES-decrypts and optionally inflates the data. With neither flag it returns
 * DefaultMemoryStream.Value's contents, or the remaining bytes when that is null. The decrypted
 * and inflated data land in two static MemoryStreams reused by every call, and Decode holds
 * syncRoot around DecodeCore for that reason.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Threading;

using AIS = NetHelper.HttpParameter;

namespace A
{
	internal class ResourceDecoder
	{
		private static readonly object syncRoot = new object();

		private static readonly MemoryStream decryptedStream;

		private static readonly MemoryStream inflatedStream;

		static ResourceDecoder()
		{
			decryptedStream = new MemoryStream(0);
			inflatedStream = new MemoryStream(0);
		}

		/// <summary>
		/// Parses the 16 hex digits after the PublicKeyToken marker into 8 bytes in written order:
		/// "0123456789abcdef" gives 01 23 … ef once BitConverter's little-endian output is
		/// reversed. A "null" token returns DefaultBytes.Value, and any exception returns null.
		/// </summary>
		private static byte[] GetPublicKeyToken(Assembly assembly)
		{
			try
			{
				string text = assembly.FullName;
				int num = text.IndexOf("PublicKeyToken=");
				if (num < 0)
				{
					num = text.IndexOf("publickeytoken=");
				}
				if (num < 0)
				{
					return DefaultBytes.Value;
				}
				num += 15;
				if (text[num] == 'n' || text[num] == 'N')
				{
					return DefaultBytes.Value;
				}
				string s = text.Substring(num, 16);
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

		internal static byte[] Decode(Stream stream)
		{
			object obj;
			Monitor.Enter(obj = syncRoot);
			byte[] result;
			try
			{
				result = DecodeCore(97L, stream);
			}
			finally
			{
				Monitor.Exit(obj);
			}
			return result;
		}

		/// <summary>
		/// The marker argument is ignored. If locking throws HostProtectionException, DecodeCore
		/// runs without the lock.
		/// </summary>
		internal static byte[] Decode(long marker, Stream stream)
		{
			try
			{
				return Decode(stream);
			}
			catch (HostProtectionException)
			{
				return DecodeCore(97L, stream);
			}
		}

		internal static byte[] DecodeCore(long marker, Stream input)
		{
			Stream stream = input;
			MemoryStream memoryStream = DefaultMemoryStream.Value;
			int num;
			for (num = 1; num < 4; num++)
			{
				input.ReadByte();
			}
			ushort flags = (ushort)input.ReadByte();
			// The flag byte is stored inverted. Stored 0xF5 becomes 0xFF0A, so bits 2 and 8 are
			// both set and the data is decrypted and then inflated.
			flags = (ushort)(~(uint)flags);
			if (((int)flags & 2) != 0)
			{
				DESCryptoServiceProvider dESCryptoServiceProvider = new DESCryptoServiceProvider();
				byte[] iv = ByteArrayFactory.Create(8);
				input.Read(iv, 0, 8);
				dESCryptoServiceProvider.IV = iv;
				byte[] key = ByteArrayFactory.Create(8);
				input.Read(key, 0, 8);
				bool isEmptyKey = true;
				byte[] keyBytes = key;
				for (int i = 0; i < DriverByteArrayLength.Of(keyBytes); i++)
				{
					byte b = keyBytes[i];
					if (b != 0)
					{
						isEmptyKey = false;
						break;
					}
				}
				// When the eight key bytes read from the stream are all zero, the key comes from
				// the executing assembly's public key token instead.
				if (isEmptyKey)
				{
					key = GetPublicKeyToken(Assembly.GetExecutingAssembly());
				}
				dESCryptoServiceProvider.Key = key;
				decryptedStream.Position = 0L;
				ICryptoTransform cryptoTransform = dESCryptoServiceProvider.CreateDecryptor();
				int inputBlockSize = cryptoTransform.InputBlockSize;
				byte[] outputBlock = ByteArrayFactory.Create(cryptoTransform.OutputBlockSize);
				byte[] inputBlock = ByteArrayFactory.Create(cryptoTransform.InputBlockSize);
				int position = (int)input.Position;
				// Whole blocks are fed while more than one block remains, leaving the last one for
				// TransformFinalBlock to remove padding. With 24 bytes left and 8-byte blocks, two
				// blocks go here and the final 8 go below.
				while ((long)(position + inputBlockSize) < input.Length)
				{
					input.Read(inputBlock, 0, inputBlockSize);
					int written = cryptoTransform.TransformBlock(inputBlock, 0, inputBlockSize, outputBlock, 0);
					decryptedStream.Write(outputBlock, 0, written);

					position += inputBlockSize;
				}

				input.Read(inputBlock, 0, (int)(input.Length - position));

				byte[] finalBlock = cryptoTransform.TransformFinalBlock(inputBlock, 0, (int)(input.Length - position));
				decryptedStream.Write(finalBlock, 0, DriverByteArrayLength.Of(finalBlock));
				// Inflation then reads the decrypted buffer; without decryption it reads the input
				// directly.
				stream = decryptedStream;
				stream.Position = 0L;
				memoryStream = decryptedStream;
			}
			if (((int)flags & 8) != 0)
			{
				inflatedStream.Position = 0L;
				DeflateStream deflateStream = new DeflateStream(stream, CompressionMode.Decompress);
				int bufferSize = 1000;
				byte[] buffer = ByteArrayFactory.Create(bufferSize);
				int read;
				// Copies in 1000-byte chunks and stops at the first read returning fewer than 1000
				// bytes.
				do
				{
					read = deflateStream.Read(buffer, 0, bufferSize);
					if (read > 0)
					{
						inflatedStream.Write(buffer, 0, read);
					}
				}
				while (read >= bufferSize);
				memoryStream = inflatedStream;
			}
			if (memoryStream != null)
			{
				return memoryStream.ToArray();
			}
			// The checked cast throws OverflowException if more than int.MaxValue bytes remain.
			byte[] rest = ByteArrayFactory.Create((int)checked(unchecked(input.Length - input.Position)));
			input.Read(rest, 0, DriverByteArrayLength.Of(rest));
			return rest;
		}
	}
	/// <summary>
	/// A direct cast, so a non-object value throws InvalidCastException, unlike JArrayCast, which
	/// yields null.
	/// </summary>
	internal sealed class JObjectCast
	{
		internal static global::Newtonsoft.Json.Linq.JObject From(object value)
		{
			return (global::Newtonsoft.Json.Linq.JObject)value;
		}
	}
	internal sealed class StringPair
	{
		internal static string Concat(string first, string second)
		{
			return first + second;
		}
	}
	internal sealed class DriverStringArrayLength
	{
		internal static int Of(string[] array)
		{
			return array.Length;
		}
	}
	internal sealed class JArrayCast
	{
		internal static global::Newtonsoft.Json.Linq.JArray From(object value)
		{
			return value as global::Newtonsoft.Json.Linq.JArray;
		}
	}
	internal sealed class ParameterArrayFactory
	{
		internal static AIS[] Create(int length)
		{
			return new AIS[length];
		}
	}
	internal sealed class DriverByteArrayLength
	{
		internal static int Of(byte[] array)
		{
			return array.Length;
		}
	}
	internal sealed class StringTriple
	{
		internal static string Concat(string first, string second, string third)
		{
			return first + second + third;
		}
	}
	/// <summary>
	/// Static defaults read by DecodeCore, GetPublicKeyToken and DriverUploadTask.ExportDriver; no
	/// code here assigns them.
	/// </summary>
	internal sealed class DefaultMemoryStream
	{
		internal static MemoryStream Value;
	}
	internal sealed class DefaultBytes
	{
		internal static byte[] Value;
	}
	internal sealed class DefaultState
	{
		internal static object Value;
	}
}
