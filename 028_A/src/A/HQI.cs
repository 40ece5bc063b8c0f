/*
 * Turns a resource stream into a byte array. Z reads a four-byte header. It bit-inverts the last
 * header byte to get flags, then may DES-decrypt the remaining bytes and then inflate them. Both
 * stages write into static MemoryStream buffers that every call shares, so I(Stream) holds the
 * syncRoot lock around Z. The I(long, Stream) overload tries that locked path, and when it throws
 * HostProtectionException it calls Z without the lock.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Threading;
namespace A
{
	internal class HQI
	{
		private static readonly object syncRoot;
		private static readonly int decryptCapacity;
		private static readonly int inflateCapacity;
		private static readonly MemoryStream decryptBuffer;
		private static readonly MemoryStream inflateBuffer;
		private static readonly byte reserved;
		/// <summary>
		/// The two capacity fields act as markers that Z checks. int.MaxValue sizes the decrypt
		/// buffer from the input length, and int.MinValue sizes the inflate buffer at twice the
		/// source length.
		/// </summary>
		static HQI()
		{
			HQI.decryptBuffer = ROI.I;
			HQI.inflateBuffer = ROI.I;
			HQI.decryptCapacity = 2147483647;
			HQI.inflateCapacity = -2147483648;
			HQI.decryptBuffer = new MemoryStream(0);
			HQI.inflateBuffer = new MemoryStream(0);
			HQI.syncRoot = new object();
		}
		public HQI()
		{
		}
		/// <summary>
		/// Returns the text of FullName before its first comma, or the whole FullName when it has
		/// no comma.
		/// </summary>
		private static string GetAssemblyName(Assembly assembly)
		{
			string fullName = assembly.FullName;
			int commaIndex = fullName.IndexOf(',');
			if (commaIndex >= 0)
			{
				fullName = fullName.Substring(0, commaIndex);
			}
			return fullName;
		}
		/// <summary>
		/// Parses the 16 hex digits after "PublicKeyToken=" (15 characters, matched in either of
		/// two casings) as a long, then reverses BitConverter's bytes so that on a little-endian
		/// machine they follow the text order: "0123456789abcdef" gives 01 23 45 67 89 ab cd ef. A
		/// missing marker or a token starting with 'n' returns MOI.I, and any parse or range
		/// failure returns null.
		/// </summary>
		private static byte[] GetPublicKeyToken(Assembly assembly)
		{
			try
			{
				string fullName = assembly.FullName;
				int tokenIndex = fullName.IndexOf("PublicKeyToken=");
				if (tokenIndex < 0)
				{
					tokenIndex = fullName.IndexOf("publickeytoken=");
				}
				if (tokenIndex < 0)
				{
					return MOI.I;
				}
				tokenIndex += 15;
				if (fullName[tokenIndex] == 'n' || fullName[tokenIndex] == 'N')
				{
					return MOI.I;
				}
				string tokenText = fullName.Substring(tokenIndex, 16);
				long tokenValue = long.Parse(tokenText, NumberStyles.HexNumber);
				byte[] bytes = BitConverter.GetBytes(tokenValue);
				Array.Reverse(bytes);
				return bytes;
			}
			catch
			{
			}
			return null;
		}
		internal static byte[] I(Stream stream)
		{
			byte[] result;
			object lockObject;
			Monitor.Enter(lockObject = HQI.syncRoot);
			try
			{
				result = HQI.Z(97L, stream);
			}
			finally
			{
				Monitor.Exit(lockObject);
			}
			return result;
		}
		internal static byte[] I(long seed, Stream stream)
		{
			try
			{
				return HQI.I(stream);
			}
			catch (HostProtectionException)
			{
			}
			return HQI.Z(97L, stream);
		}
		internal static byte[] Z(long seed, Stream input)
		{
			Stream source = input;
			MemoryStream output = ROI.I;
			for (int headerIndex = 1; headerIndex < 4; headerIndex++)
			{
				input.ReadByte();
			}
			// The first three header bytes are skipped and the fourth is complemented, so a header
			// byte 0xF5 yields flags with bit 2 and bit 8 set, meaning decrypt and then inflate.
			ushort flags = (ushort)input.ReadByte();
			flags = (ushort)~flags;
			if ((flags & 2) != 0)
			{
				// An 8-byte IV and then an 8-byte key follow the header; a key of all zero bytes
				// is replaced by the executing assembly's public key token.
				DESCryptoServiceProvider des = new DESCryptoServiceProvider();
				byte[] iv = DVI.I(8);
				input.Read(iv, 0, 8);
				des.IV = iv;
				byte[] key = DVI.I(8);
				input.Read(key, 0, 8);
				bool keyIsEmpty = true;
				byte[] keyBytes = key;
				for (int j = 0; j < FBI.I(keyBytes); j++)
				{
					byte b = keyBytes[j];
					if (b != 0)
					{
						keyIsEmpty = false;
						break;
					}
				}
				if (keyIsEmpty)
				{
					key = HQI.GetPublicKeyToken(Assembly.GetExecutingAssembly());
				}
				des.Key = key;
				if (HQI.decryptBuffer == null)
				{
					if (HQI.decryptCapacity == 2147483647)
					{
						HQI.decryptBuffer.Capacity = (int)input.Length;
					}
					else
					{
						HQI.decryptBuffer.Capacity = HQI.decryptCapacity;
					}
				}
				HQI.decryptBuffer.Position = 0L;
				ICryptoTransform cryptoTransform = des.CreateDecryptor();
				int inputBlockSize = cryptoTransform.InputBlockSize;
				int outputBlockSize = cryptoTransform.OutputBlockSize;
				byte[] outputBlock = DVI.I(cryptoTransform.OutputBlockSize);
				byte[] inputBlock = DVI.I(cryptoTransform.InputBlockSize);
				int position;
				// The loop stops before a block that would reach the end, so the last block always
				// goes through TransformFinalBlock. With Length 60, a start of 20 and 8-byte
				// blocks, it transforms blocks at 20, 28, 36 and 44, and passes the final 8 bytes
				// at 52.
				for (position = (int)input.Position; position + inputBlockSize < input.Length; position += inputBlockSize)
				{
					input.Read(inputBlock, 0, inputBlockSize);
					int count = cryptoTransform.TransformBlock(inputBlock, 0, inputBlockSize, outputBlock, 0);
					HQI.decryptBuffer.Write(outputBlock, 0, count);
				}
				input.Read(inputBlock, 0, (int)(input.Length - (long)position));
				byte[] finalBlock = cryptoTransform.TransformFinalBlock(inputBlock, 0, (int)(input.Length - (long)position));
				HQI.decryptBuffer.Write(finalBlock, 0, (int)FBI.I(finalBlock));
				source = HQI.decryptBuffer;
				source.Position = 0L;
				output = HQI.decryptBuffer;
			}
			// Inflates from the rewound decrypt buffer, or straight from the input after its
			// header when the decrypt flag is clear, reading 1000-byte chunks until one read
			// returns fewer.
			if ((flags & 8) != 0)
			{
				if (HQI.inflateBuffer == null)
				{
					if (HQI.inflateCapacity == -2147483648)
					{
						HQI.inflateBuffer.Capacity = (int)source.Length * 2;
					}
					else
					{
						HQI.inflateBuffer.Capacity = HQI.inflateCapacity;
					}
				}
				HQI.inflateBuffer.Position = 0L;
				DeflateStream deflateStream = new DeflateStream(source, CompressionMode.Decompress);
				int chunkSize = 1000;
				byte[] chunk = DVI.I(chunkSize);
				int read;
				do
				{
					read = deflateStream.Read(chunk, 0, chunkSize);
					if (read > 0)
					{
						HQI.inflateBuffer.Write(chunk, 0, read);
					}
				}
				while (read >= chunkSize);
				output = HQI.inflateBuffer;
			}
			// With neither flag set, output keeps its initial ROI.I value; when that is null, the
			// bytes after the header are read and returned as they are.
			if (output != null)
			{
				return output.ToArray();
			}
			byte[] remaining = DVI.I((int)(input.Length - input.Position));
			input.Read(remaining, 0, (int)FBI.I(remaining));
			return remaining;
		}
	}
}
