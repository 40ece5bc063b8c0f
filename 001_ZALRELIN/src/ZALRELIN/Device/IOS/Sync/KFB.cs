/*
 * Exposes a device file, opened through OEB on a WEB file system, as a Stream that can be limited
 * to a window starting at a byte offset and spanning a given length. The position field holds the
 * absolute device offset, while Position and Length are relative to windowStart. Read and Write
 * clamp counts to the window. Seek turns window offsets into device offsets and then reads
 * position back from the device, and Write grows Length when data goes past it.
 */
using System;
using System.IO;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.IOS.Protocols.ATCCommands;
using ZALRELIN.Device.IOS.Sync;
using ZALRELIN.Device.IOS.Utils;
using ZALRELIN.Device.Utils;
using ZALRELIN.Device.Utils.Extensions;
using ZALRELIN.Device.Utils.Serialization.PropertyList;
using ZALRELIN.Device.Utils.Utils;
namespace ZALRELIN.Device.IOS.Sync
{
	public class KFB: Stream
	{
		private WEB fileSystem;
		private OEB file;
		/// <summary>
		/// True when the constructor got a non-zero offset or length; windowed streams clamp reads
		/// and writes and ignore SetLength.
		/// </summary>
		private bool isWindowed;
		private bool IsOpen
		{
			get
			{
				return opened;
			}
		}
		public override bool CanRead
		{
			get
			{
				return opened && (file.I == PEB.AB || file.I == PEB.Z);
			}
		}
		public override bool CanSeek
		{
			get
			{
				return opened;
			}
		}
		public override bool CanWrite
		{
			get
			{
				return opened && (file.I != PEB.AB && file.I != PEB.Z);
			}
		}
		public override long Length
		{
			get
			{
				return streamLength;
			}
		}
		public override long Position
		{
			get
			{
				return position - windowStart;
			}
			set
			{
				if (value != Position)
				{
					Seek(value, System.IO.SeekOrigin.Begin);
				}
			}
		}
		private bool opened;
		private long windowStart;
		private long streamLength;
		private long fileSize;
		/// <summary>
		/// Absolute device offset, advanced by successful reads and writes and refreshed after a
		/// successful seek.
		/// </summary>
		private long position;
		public KFB(WEB fileSystem, string path, PEB mode):this(fileSystem,path,mode,0L,0L)
		{
		}
		/// <summary>
		/// Opens the file at once; if it does not open, Read, Write and Seek throw
		/// ObjectDisposedException. For offset 100 and length 50 on a 120-byte file, windowStart is
		/// 100 and Length is 50, while an offset of 500 would be cut to 120. For modes BB and CB
		/// the size is not read and stays 0, so a window offset becomes 0. If setup throws, the
		/// file is disposed before the exception is rethrown.
		/// </summary>
		public KFB(WEB fileSystem, string path, PEB mode, long offset, long length)
		{
			this.fileSystem = fileSystem;
			file = new OEB(fileSystem, path, mode);
			file.I ();
			this.opened = file.I;
			if (this.opened)
			{
				try
				{
					if (mode != PEB.BB && mode != PEB.CB)
					{
						this.fileSize = file.I;
					}
					isWindowed = (offset > 0L || length > 0L);
					if (isWindowed)
					{
						offset = System.Math.Min(offset, this.fileSize);
						windowStart = offset;
						streamLength = length;
						// Seeking to 0 from Begin moves the device to windowStart and sets
						// position.
						Seek(0L, System.IO.SeekOrigin.Begin);
						return;
					}
					windowStart = 0L;
					this.position = 0L;
					streamLength = this.fileSize;
				}
				catch (Exception)
				{
					file.Dispose();
					file = null;
					throw;
				}
			}
		}
		public override void Close()
		{
			base.Close();
			if (file != null)
			{
				file.Dispose();
			}
		}
		public override void Flush()
		{
			if (file.I)
			{
				file.BB();
			}
		}
		/// <summary>
		/// Throws when the device read fails. In a window, count is cut to the bytes left, and 0 is
		/// returned at the window end.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			if (!IsOpen)
			{
				throw new System.ObjectDisposedException(file.I);
			}
			if (isWindowed)
			{
				if (Position >= streamLength)
				{
					return 0;
				}
				// With Length 50 and Position 40, a request for 80 bytes becomes 10.
				count = (int)System.Math.Min((long)count, streamLength - Position);
			}
			int num;
			HDB result = file.I (buffer, offset, count, out num);
			if (result == HDB.I)
			{
				if (num > 0)
				{
					position += (long)num;
				}
			}
			else
			{
				throw new IOException(result.ToString());
			}
			return num;
		}
		public override void Write(byte[] buffer, int offset, int count)
		{
			if (!IsOpen)
			{
				throw new System.ObjectDisposedException(file.I);
			}
			if (isWindowed)
			{
				// A windowed write at the end is dropped without error, and one crossing the end
				// is cut to the bytes left.
				if (Position >= streamLength)
				{
					return;
				}
				count = (int)System.Math.Min((long)count, streamLength - Position);
			}
			int num;
			HDB result = file.Z (buffer, offset, count, out num);
			// A short write throws, so a write that returns has stored all of count.
			if (result != HDB.I || num < count)
			{
				throw new IOException();
			}
			if (result == HDB.I && num > 0)
			{
				position += (long)num;
				long end = position - windowStart;
				// Windowed counts are already clamped, so growth only happens on unwindowed
				// streams: with Length 10, writing 5 bytes at Position 8 makes Length 13.
				if (end > streamLength)
				{
					streamLength = end;
				}
			}
		}
		public override long Seek(long offset, System.IO.SeekOrigin origin)
		{
			if (!IsOpen)
			{
				throw new System.ObjectDisposedException(file.I);
			}
			if (isWindowed)
			{
				switch (origin)
				{
				case System.IO.SeekOrigin.Begin:
					offset += windowStart;
					break;
				case System.IO.SeekOrigin.Current:
					// A relative offset means the same for the window and the device, so it passes
					// through unchanged.
					break;
				// This case clamps into [0, streamLength] and then seeks the device from the window
				// start. For length 100: -30 gives 70, +10 gives 100, and -150 gives 0.
				case System.IO.SeekOrigin.End:
				{
					long num = System.Math.Min (streamLength, streamLength + offset);
					num = System.Math.Max (0L, num);
					offset = num + windowStart;
					origin = System.IO.SeekOrigin.Begin;
					break;
				}
				}
			}
			// If the device seek or the position query fails, position keeps its old value and the
			// old Position is returned without an exception.
			if (file.I (origin, offset) == HDB.I)
			{
				long current;
				if (file.I (out current) == HDB.I)
				{
					position = current;
				}
			}
			return Position;
		}
		public override void SetLength(long value)
		{
			if (!isWindowed)
			{
				file.I(value);
				streamLength = value;
			}
		}
	}
}
