/*
 * Static stream helpers: blocking copies with argument checks, factories that build BDN or VDN
 * copy jobs, a UTF-8 detector, SHA-1 and MD5 hashing, and chunked read and write loops capped at
 * 65536 bytes per call. The copy overloads default to an 81920-byte buffer and validate their
 * arguments before any data moves.
 */
using System;
using System.IO;
using System.Security.Cryptography;



namespace A
{
	[YYN]
	public static class QDN
	{
		public const int bi = 81920;

		public const int bj = 65536;

		public const int bk = 268435456;

		[YYN]
		public static void I(Stream source, Stream destination)
		{
			QDN.I(source, destination, 81920);
		}

		[YYN]
		public static void I(Stream source, string path)
		{
			QDN.I(source, path, 81920);
		}

		[YYN]
		public static void I(Stream source, string path, int bufferSize)
		{
			// The created file is disposed even if the copy throws.
			Stream stream = File.Create(path);
			try
			{
				QDN.I(source, stream, bufferSize);
			}
			finally
			{
				stream?.Dispose();
			}
		}

		[YYN]
		public static void I(Stream source, Stream destination, int bufferSize)
		{
			// The checks run in this order: buffer size, null destination, a source or destination
			// that can neither read nor write, then missing read or write support.
			if (bufferSize <= 0)
			{
				throw new ArgumentOutOfRangeException(CDN.I(1), CDN.I(22));
			}
			if (destination == null)
			{
				throw new ArgumentNullException(CDN.I(87));
			}
			if (!source.CanRead && !source.CanWrite)
			{
				throw new ObjectDisposedException(CDN.I(110), CDN.I(123));
			}
			if (!destination.CanRead && !destination.CanWrite)
			{
				throw new ObjectDisposedException(CDN.I(87), CDN.I(123));
			}
			if (!source.CanRead)
			{
				throw new NotSupportedException(CDN.I(150));
			}
			if (!destination.CanWrite)
			{
				throw new NotSupportedException(CDN.I(213));
			}
			QDN.Z(source, destination, bufferSize);
		}

		private static void Z(Stream source, Stream destination, int bufferSize)
		{
			int read;
			byte[] buffer = new byte[bufferSize];
			while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
			{
				destination.Write(buffer, 0, read);
			}
		}

		[YYN]
		public static YMN cs(Stream source, Stream destination)
		{
			return cu(source, destination, 81920);
		}

		[YYN]
		public static YMN ct(Stream source, string path, int bufferSize)
		{
			return QDN.I(source, path, bufferSize, null, LLN.I);
		}

		[YYN]
		public static YMN I(Stream source, string path, int bufferSize, ZALRELIN.Device.SyncCompletedHandler completed, object state)
		{
			if (bufferSize <= 0)
			{
				throw new ArgumentOutOfRangeException(CDN.I(1), CDN.I(22));
			}
			if (path == null)
			{
				throw new ArgumentNullException(CDN.I(276));
			}
			if (!source.CanRead && !source.CanWrite)
			{
				throw new ObjectDisposedException(CDN.I(110), CDN.I(123));
			}
			if (!source.CanRead)
			{
				throw new NotSupportedException(CDN.I(150));
			}
			VDN copyJob = new VDN(source, new HDN(path), bufferSize, completed, state);
			return copyJob;
		}

		[YYN]
		public static YMN I(Stream source, Stream destination, ZALRELIN.Device.SyncCompletedHandler completed, object state)
		{
			return QDN.I(source, destination, 81920, completed, state);
		}

		[YYN]
		public static YMN cu(Stream source, Stream destination, int bufferSize)
		{
			return QDN.I(source, destination, bufferSize, null, LLN.I);
		}

		[YYN]
		public static YMN I(Stream source, Stream destination, int bufferSize, ZALRELIN.Device.SyncCompletedHandler completed, object state)
		{
			if (bufferSize <= 0)
			{
				throw new ArgumentOutOfRangeException(CDN.I(1), CDN.I(22));
			}
			if (destination == null)
			{
				throw new ArgumentNullException(CDN.I(87));
			}
			if (!source.CanRead && !source.CanWrite)
			{
				throw new ObjectDisposedException(CDN.I(110), CDN.I(123));
			}
			if (!destination.CanRead && !destination.CanWrite)
			{
				throw new ObjectDisposedException(CDN.I(87), CDN.I(123));
			}
			if (!source.CanRead)
			{
				throw new NotSupportedException(CDN.I(150));
			}
			if (!destination.CanWrite)
			{
				throw new NotSupportedException(CDN.I(213));
			}
			BDN copyJob = new BDN(source, destination, bufferSize, completed, state);
			return copyJob;
		}

		/// <summary>
		/// Returns true only when the stream is well-formed UTF-8 built from 2- or 3-byte sequences
		/// and holds at least one non-ASCII byte, so pure ASCII returns false. The starting
		/// position is restored in the finally block.
		/// </summary>
		[YYN]
		public static bool I(Stream stream)
		{
			bool isAscii = true;
			long position = stream.Position;
			try
			{
				stream.Position = 0L;
				int pending = 0;
				byte[] buffer = new byte[1];
				int index = 0;
				while ((long)index < stream.Length)
				{
					int read = stream.Read(buffer, 0, 1);
					byte value = buffer[0];
					if ((value & 0x80) == 128)
					{
						isAscii = false;
					}
					if (pending == 0)
					{
						if ((value & 0x80) != 0)
						{
							// A lead byte of 192–223 expects one continuation byte. After the
							// two-bit shift the next bit is zero, so the loop leaves pending at 1.
							// Bytes 224–239 expect two continuation bytes, and any other high-bit
							// lead byte fails.
							if (QDN.I(value, 192, 223))
							{
								pending = 1;
								value = (byte)(value << 2);
								while ((value & 0x80) == 128)
								{
									value = (byte)(value << 1);
									pending++;
								}
							}
							else
							{
								if (!QDN.I(value, 224, 239))
								{
									return false;
								}
								pending = 2;
							}
						}
					}
					else
					{
						// Each continuation byte must be 128–191; for the bytes 226, 130, 172,
						// pending goes 2, 1, 0.
						if (!QDN.I(value, 128, 191))
						{
							return false;
						}
						pending--;
					}
					index++;
				}
				// A sequence cut off by the end of the stream fails.
				if (pending != 0)
				{
					return false;
				}
				return !isAscii;
			}
			finally
			{
				stream.Position = position;
			}
		}

		private static bool I(byte value, byte min, byte max)
		{
			if (value >= min)
			{
				return value <= max;
			}
			return false;
		}

		/// <summary>
		/// Both hash helpers read from the stream's current position to its end.
		/// </summary>
		[YYN]
		public static byte[] cv(Stream stream)
		{
			SHA1Managed sha1 = new SHA1Managed();
			try
			{
				byte[] result = sha1.ComputeHash(stream);
				return result;
			}
			finally
			{
				sha1?.Dispose();
			}
		}

		[YYN]
		public static string I(Stream stream, bool upperCase)
		{
			byte[] hash = cv(stream);
			return SEN.I(hash, upperCase);
		}

		[YYN]
		public static byte[] Z(Stream stream)
		{
			MD5 md5 = MD5.Create();
			try
			{
				byte[] result = md5.ComputeHash(stream);
				return result;
			}
			finally
			{
				md5?.Dispose();
			}
		}

		[YYN]
		public static string Z(Stream stream, bool upperCase)
		{
			byte[] hash = QDN.Z(stream);
			return SEN.I(hash, upperCase);
		}

		/// <summary>
		/// Returns null when nothing is read, the buffer itself on a full read, or a trimmed copy
		/// on a short read. For example, count 10 with 4 bytes available gives a 4-byte array.
		/// </summary>
		[YYN]
		public static byte[] I(Stream stream, int count)
		{
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException(CDN.I(922));
			}
			byte[] buffer = new byte[count];
			int read = QDN.Z(stream, buffer, 0, count);
			if (read <= 0)
			{
				return null;
			}
			if (read == count)
			{
				return buffer;
			}
			byte[] result = new byte[read];
			Array.Copy(buffer, result, read);
			return result;
		}

		[YYN]
		public static int Z(Stream stream, byte[] buffer, int offset, int count)
		{
			// Reads at most 65536 bytes per call until count is reached or a read returns 0. If
			// each call fills its request, 200000 bytes come as 65536, 65536, 65536 and 3392. A
			// null stream returns -1.
			int chunkSize = count;
			if (count > 65536)
			{
				chunkSize = 65536;
			}
			int total = 0;
			if (stream != null)
			{
				int read;
				while ((read = stream.Read(buffer, offset + total, Math.Min(chunkSize, count - total))) > 0)
				{
					total += read;
					if (total >= count)
					{
						break;
					}
				}
			}
			else
			{
				total = -1;
			}
			return total;
		}

		[YYN]
		public static int DL(Stream stream, byte[] buffer, int offset, int count)
		{
			// A count over 268435456 returns -1 before anything is written. A null stream writes
			// nothing and returns 0, and a negative offset is treated as 0.
			int chunkSize = count;
			if (count > 268435456)
			{
				return -1;
			}
			if (count > 65536)
			{
				chunkSize = 65536;
			}
			int total = 0;
			if (stream != null)
			{
				int start = Math.Max(offset, 0);
				int size;
				while ((size = Math.Min(chunkSize, count - total)) > 0)
				{
					stream.Write(buffer, start + total, size);
					total += size;
					if (total >= count)
					{
						break;
					}
				}
			}
			return total;
		}
	}
}
