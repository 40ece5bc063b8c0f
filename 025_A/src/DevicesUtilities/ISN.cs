/*
 * Turns a resource stream into a byte array. After three skipped bytes it reads one flag byte
 * whose complemented bits select DES decryption (bit 2) and deflate inflation (bit 8), applied in
 * that order. Both steps write into static MemoryStreams shared by every call, so Decode holds
 * s_syncRoot around DecodeCore. RSN's static constructor calls Decode(long, Stream) to load its
 * string data.
 */
using System;
using System.Reflection;
using System.IO;
using System.Globalization;
using System.Threading;
using System.IO.Compression;
using System.Security.Cryptography;
using A;

namespace DevicesUtilities
{
	class ISN
	{
		/// <summary>
		/// Lock taken by Decode so that one thread at a time writes the shared buffers.
		/// </summary>
		private static readonly object s_syncRoot;
		private static readonly int s_decryptCapacity;
		private static readonly int s_inflateCapacity;
		private static readonly System.IO.MemoryStream s_decryptBuffer;
		private static readonly System.IO.MemoryStream s_inflateBuffer;

		static ISN()
		{
			s_decryptCapacity=Int32.MaxValue;
			s_inflateCapacity=Int32.MinValue;
		
			s_decryptBuffer = new MemoryStream(0);
			s_inflateBuffer = new MemoryStream(0);

			s_syncRoot = new object();
		}

		#region Implementation details

		/// <summary>
		/// Reads the 16 hex digits after "PublicKeyToken=" and reverses the bytes into text order.
		/// Returns ByteBufferHolder.Value when the token is absent or "null", and null on a parse failure.
		/// </summary>
		private static byte[] GetPublicKeyToken(Assembly assembly)
		{
			try
			{
				string text = assembly.FullName;
				int index = text.IndexOf("PublicKeyToken=");
				if (index < 0)
				{
					index = text.IndexOf("publickeytoken=");
				}
				if (index < 0)
				{
					return ByteBufferHolder.Value;
				}
				// 15 is the length of "PublicKeyToken=", so index now points at the token's first
				// character.
				index += 15;
				if (text[index] == 'n' || text[index] == 'N')
				{
					return ByteBufferHolder.Value;
				}
				string value = text.Substring(index, 16);
				long token = long.Parse(value, NumberStyles.HexNumber);
				byte[] bytes = BitConverter.GetBytes(token);
				Array.Reverse(bytes);
				return bytes;
			}
			catch
			{
			}
			return null;
		}
		#endregion
		#region Protectable Operations
		internal static byte[] Decode(Stream input)
		{
			byte[] array;
			object key;
			Monitor.Enter(key = ISN.s_syncRoot);
			try
			{
				array = ISN.DecodeCore(97, input);
			}
			finally
			{
				Monitor.Exit(key);
			}
			return array;
		}

		/// <summary>
		/// Forwards to the locked Decode; on HostProtectionException it calls DecodeCore directly,
		/// without taking s_syncRoot.
		/// </summary>
		internal static byte[] Decode(long format, Stream input)
		{
			try
			{
				return ISN.Decode(input);
			}
			catch (System.Security.HostProtectionException)
			{
				return ISN.DecodeCore(97, input);
			}
		}
		
		/// <summary>
		/// Expects three ignored bytes and a flag byte. When decrypting, these are followed by an
		/// 8-byte IV, an 8-byte key and ciphertext to the end of the stream.
		/// </summary>
		internal static byte[] DecodeCore(long format, Stream input)
		{
			Stream stream = input;
			MemoryStream memoryStream = MemoryStreamHolder.Value;
			for (int i = 1; i < 4; i++)
			{
				input.ReadByte();
			}
			ushort flags = (ushort)input.ReadByte();
			// The stored byte is complemented: 0xF5 becomes ...0A, setting bits 2 and 8, while
			// 0xFD sets only bit 2. At end of stream, ReadByte's -1 turns into 0 here, so neither
			// step runs.
			flags = (ushort)~(int)flags;
			if ((flags & 2) != 0)
			{
				DESCryptoServiceProvider desProvider = new DESCryptoServiceProvider();
				byte[] iv = new byte[8];
				input.Read(iv, 0, 8);
				desProvider.IV = iv;
				byte[] key = new byte[8];
				input.Read(key, 0, 8);
				bool isEmptyKey = true;
				byte[] array = key;
				for (int i = 0; i < array.Length; i++)
				{
					byte b = array[i];
					if (b != 0)
					{
						isEmptyKey = false;
						break;
					}
				}
				// With an all-zero key field, the key comes from the executing assembly's public
				// key token.
				if (isEmptyKey)
				{
					key = ISN.GetPublicKeyToken(Assembly.GetExecutingAssembly());
				}
				desProvider.Key = key;
				if (ISN.s_decryptBuffer == null)
				{
					if (ISN.s_decryptCapacity == Int32.MaxValue)
					{
						ISN.s_decryptBuffer.Capacity = (int)input.Length;
					}
					else
					{
						ISN.s_decryptBuffer.Capacity = ISN.s_decryptCapacity;
					}
				}
				ISN.s_decryptBuffer.Position = 0L;
				ICryptoTransform cryptoTransform = desProvider.CreateDecryptor();
				int inputBlockSize = cryptoTransform.InputBlockSize;
				byte[] outputBlock = new byte[cryptoTransform.OutputBlockSize];
				byte[] inputBlock = new byte[cryptoTransform.InputBlockSize];
				int position = (int)input.Position;
				// Full blocks go through TransformBlock while more than one block remains, so the
				// last block always reaches TransformFinalBlock, which strips the padding. For
				// example, with data from offset 20 in a 44-byte stream, blocks at 20 and 28 are
				// transformed and the 8 bytes at 36 are final.
				while (position + inputBlockSize < input.Length)
				{
					input.Read(inputBlock, 0, inputBlockSize);
					int written = cryptoTransform.TransformBlock(inputBlock, 0, inputBlockSize, outputBlock, 0);
					ISN.s_decryptBuffer.Write(outputBlock, 0, written);
					position += inputBlockSize;
				}
				input.Read(inputBlock, 0, (int)(input.Length - (long)position));
				byte[] finalBlock = cryptoTransform.TransformFinalBlock(inputBlock, 0, (int)(input.Length - (long)position));
				ISN.s_decryptBuffer.Write(finalBlock, 0, finalBlock.Length);
				// Rewound so that inflation, if bit 8 is set, reads the decrypted bytes from the
				// start.
				stream = ISN.s_decryptBuffer;
				stream.Position = 0L;
				memoryStream = ISN.s_decryptBuffer;
			}
			if ((flags & 8) != 0)
			{
				if (ISN.s_inflateBuffer == null)
				{
					if (ISN.s_inflateCapacity == Int32.MinValue)
					{
						ISN.s_inflateBuffer.Capacity = (int)stream.Length * 2;
					}
					else
					{
						ISN.s_inflateBuffer.Capacity = ISN.s_inflateCapacity;
					}
				}
				ISN.s_inflateBuffer.Position = 0L;
				// Reads from stream: the decrypted buffer if bit 2 was set, otherwise the raw
				// input at its current position.
				DeflateStream deflateStream = new DeflateStream(stream, CompressionMode.Decompress);
				int chunkSize = 1000;
				byte[] chunk = new byte[chunkSize];
				int read;
				do
				{
					read = deflateStream.Read(chunk, 0, chunkSize);
					if (read > 0)
					{
						ISN.s_inflateBuffer.Write(chunk, 0, read);
					}
				}
				while (read >= chunkSize);
				memoryStream = ISN.s_inflateBuffer;
			}
			// With neither flag set, memoryStream is still MemoryStreamHolder.Value; only when
			// that is null are the rest of input's bytes read out directly.
			if (memoryStream != null)
			{
				return memoryStream.ToArray();
			}
			byte[] remaining = new byte[checked((int)(input.Length - input.Position))];
			input.Read(remaining, 0, remaining.Length);
			return remaining;
		}
		#endregion
	}
}
