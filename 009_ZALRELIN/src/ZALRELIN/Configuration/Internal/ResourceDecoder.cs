/*
 * Turns an embedded resource stream into plain bytes. A flag byte in the stream's header picks DES
 * decryption, Deflate decompression, both in that order, or neither. The two static MemoryStreams
 * are reused across calls, so the public Decode runs DecodeCore under SyncRoot. A zero key in the
 * stream is replaced by the executing assembly's public key token.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace ZALRELIN.Configuration.Internal
{
	internal class ResourceDecoder
	{
		/// <summary>
		/// Serializes access to the shared static streams used by DecodeCore.
		/// </summary>
		private static readonly object SyncRoot = new object();

		/// <summary>
		/// Holds the decrypted bytes and is cleared at the start of each decryption.
		/// </summary>
		private static readonly MemoryStream DecryptedStream = new MemoryStream(0);

		/// <summary>
		/// Holds the inflated bytes and is cleared at the start of each decompression.
		/// </summary>
		private static readonly MemoryStream InflatedStream = new MemoryStream(0);

		private static readonly int DecryptedCapacity = int.MaxValue;

		private static readonly int InflatedCapacity = int.MinValue;

		public ResourceDecoder()
		{
		}

		private static string GetShortName(Assembly assembly)
		{
			string name = assembly.FullName;
			int separator = name.IndexOf(',');
			if (separator >= 0)
			{
				name = name.Substring(0, separator);
			}
			return name;
		}

		/// <summary>
		/// Returns the public key token as bytes in the order they appear in the text. A token of
		/// "null" gives KeyHolder.Value, and any parsing exception gives null.
		/// </summary>
		private static byte[] GetPublicKeyToken(Assembly assembly)
		{
			try
			{
				string name = assembly.FullName;
				int index = name.IndexOf("PublicKeyToken=");
				if (index < 0)
				{
					index = name.IndexOf("publickeytoken=");
				}
				if (index < 0)
				{
					return KeyHolder.Value;
				}
				// 15 is the length of "PublicKeyToken=", so index now points at the token's first
				// character.
				index += 15;
				if (name[index] == 'n' || name[index] == 'N')
				{
					return KeyHolder.Value;
				}
				string tokenText = name.Substring(index, 16);
				// The 16 hex digits parse into one long, and the bytes of BitConverter's
				// little-endian output are reversed so they follow the textual order.
				long token = long.Parse(tokenText, System.Globalization.NumberStyles.HexNumber);
				byte[] tokenBytes = BitConverter.GetBytes(token);
				Array.Reverse(tokenBytes);
				return tokenBytes;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// The lock keeps concurrent callers from clearing the shared streams while another decode
		/// is using them.
		/// </summary>
		internal static byte[] Decode(Stream stream)
		{
			lock (SyncRoot)
			{
				return DecodeCore(97L, stream);
			}
		}

		/// <summary>
		/// If the locked path throws HostProtectionException, decoding is retried without taking
		/// the lock.
		/// </summary>
		internal static byte[] Decode(long marker, Stream stream)
		{
			try
			{
				return Decode(stream);
			}
			catch (System.Security.HostProtectionException)
			{
				return DecodeCore(97L, stream);
			}
		}

		/// <summary>
		/// Header layout is three ignored bytes, one flag byte, and then, when decrypting, an
		/// 8-byte IV and an 8-byte key. If no flag applies, StreamHolder.Value is the default
		/// result.
		/// </summary>
		internal static byte[] DecodeCore(long marker, Stream input)
		{
			Stream source = input;
			MemoryStream result = StreamHolder.Value;
			for (int index = 1; index < 4; index++)
			{
				input.ReadByte();
			}
			// The flag byte is inverted. For example, 0xF5 becomes 0x0A, which sets both bit 2
			// (decrypt) and bit 8 (inflate). At end of stream ReadByte gives -1, which inverts to
			// 0, so neither flag is set.
			ushort flags = (ushort)input.ReadByte();
			flags = (ushort)~flags;

			if ((flags & 2) != 0)
			{
				System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();
				byte[] iv = ByteArrayFactory.Create(8);
				input.Read(iv, 0, 8);
				des.IV = iv;
				byte[] key = ByteArrayFactory.Create(8);
				input.Read(key, 0, 8);
				// An all-zero key means the assembly's public key token is used as the key
				// instead.
				bool keyIsEmpty = true;
				byte[] keyBytes = key;
				for (int i = 0; i < (int)ByteArrayLength.Get(keyBytes); i++)
				{
					byte current = keyBytes[i];
					if (current != 0)
					{
						keyIsEmpty = false;
						break;
					}
				}
				if (keyIsEmpty)
				{
					key = GetPublicKeyToken(Assembly.GetExecutingAssembly());
				}
				des.Key = key;
				if (DecryptedStream == null)
				{
					if (DecryptedCapacity == int.MaxValue)
					{
						DecryptedStream.Capacity = (int)input.Length;
					}
					else
					{
						DecryptedStream.Capacity = DecryptedCapacity;
					}
				}
				// Clearing the reused stream stops bytes left over from an earlier decode from
				// leaking into this result.
				DecryptedStream.SetLength(0L);
				DecryptedStream.Position = 0L;
				System.Security.Cryptography.ICryptoTransform decryptor = des.CreateDecryptor();
				int inputBlockSize = decryptor.InputBlockSize;
				int outputBlockSize = decryptor.OutputBlockSize;
				byte[] outputBlock = ByteArrayFactory.Create(decryptor.OutputBlockSize);
				byte[] inputBlock = ByteArrayFactory.Create(decryptor.InputBlockSize);
				// Full blocks are decrypted only while another block remains after them, so the
				// last block always goes to TransformFinalBlock, which removes the padding. For
				// example, with data at positions 20 to 60 and 8-byte blocks, the loop handles
				// offsets 20 to 51 and the final call gets bytes 52 to 59.
				int position = (int)input.Position;
				while (position + inputBlockSize < input.Length)
				{
					input.Read(inputBlock, 0, inputBlockSize);
					int written = decryptor.TransformBlock(inputBlock, 0, inputBlockSize, outputBlock, 0);
					DecryptedStream.Write(outputBlock, 0, written);
					position += inputBlockSize;
				}
				input.Read(inputBlock, 0, (int)(input.Length - position));
				byte[] finalBlock = decryptor.TransformFinalBlock(inputBlock, 0, (int)(input.Length - position));
				DecryptedStream.Write(finalBlock, 0, (int)ByteArrayLength.Get(finalBlock));
				// Rewinding lets the inflate step read the decrypted bytes from their start.
				source = DecryptedStream;
				source.Position = 0L;
				result = DecryptedStream;
			}
			// Inflates the decrypted bytes if decryption ran, otherwise the raw input at its
			// current position.
			if ((flags & 8) != 0)
			{
				if (InflatedStream == null)
				{
					if (InflatedCapacity == int.MinValue)
					{
						InflatedStream.Capacity = (int)source.Length * 2;
					}
					else
					{
						InflatedStream.Capacity = InflatedCapacity;
					}
				}
				InflatedStream.SetLength(0L);
				InflatedStream.Position = 0L;
				System.IO.Compression.DeflateStream inflater = new System.IO.Compression.DeflateStream(source, System.IO.Compression.CompressionMode.Decompress);
				int bufferSize = 1000;
				byte[] buffer = ByteArrayFactory.Create(bufferSize);
				int read;
				// Reads 1000-byte chunks and stops at the first read that returns fewer than 1000
				// bytes.
				do
				{
					read = inflater.Read(buffer, 0, bufferSize);
					if (read > 0)
					{
						InflatedStream.Write(buffer, 0, read);
					}
				}
				while (read >= bufferSize);
				result = InflatedStream;
			}
			// ToArray gives the caller its own copy, so the next decode can reuse the shared
			// stream.
			if (result != null)
			{
				return result.ToArray();
			}
			// With no result stream, the bytes remaining after the header are returned as they
			// are.
			byte[] remaining = ByteArrayFactory.Create((int)(input.Length - input.Position));
			input.Read(remaining, 0, (int)ByteArrayLength.Get(remaining));
			return remaining;
		}
	}
}
