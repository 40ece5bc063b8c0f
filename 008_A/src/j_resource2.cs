/*
 * Wraps COM IStream and .NET Stream objects in each other's shape, gives file-like entries backed
 * by streams, and supplies string marshalers for COM interop. ZAW and UAW each keep their own
 * position over a shared inner stream. Before each read or write they seek the inner stream to
 * that position under a lock, so several views can share one stream and one lock object. STW
 * exposes a Stream as an IStream; LTW and WTW hand out STW-over-UAW views of their stream, and XTW
 * and NTW make non-owning child entries over theirs. The marshalers pick two-byte or four-byte
 * characters by platform and record each native block they allocate, so cleanup can free it and
 * StringBuilder arguments get the native text back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Threading;
using A;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;

namespace A
{
	/// <summary>
	/// Presents an inner IStream as an IStream with its own position, so several ZAW instances can
	/// share one inner stream. Read, Write, CopyTo and Clone re-seek the inner stream to this
	/// view's position under syncRoot before using it, because the inner seek pointer is shared by
	/// every view.
	/// </summary>
	public class ZAW : NAW, QTW, IStream
	{
		/// <summary>
		/// A null syncRoot gets a private lock object. Passing the same object to several wrappers
		/// of one inner stream is what serializes their seek-then-access steps. ownsStream decides
		/// whether disposal hands the inner stream to XJW.I.
		/// </summary>
		public ZAW(IStream stream, object syncRoot, bool ownsStream)
		{
			syncRoot = ((syncRoot == null) ? new object() : syncRoot);
			this.innerStream = stream;
			this.syncRoot = syncRoot;
			this.position = 0L;
			this.ownsStream = ownsStream;
		}

		/// <summary>
		/// The field is set to BHW.I before XJW.I runs, so the object no longer refers to the
		/// stream being handed off. When the stream is not owned, the reference is simply replaced.
		/// </summary>
		protected override void I(bool disposing)
		{
			if (this.ownsStream)
			{
				IStream stream = this.innerStream;
				if (stream != null)
				{
					this.innerStream = BHW.I;
					XJW.I(stream);
				}
			}
			this.innerStream = BHW.I;
			base.I(disposing);
		}

		/// <summary>
		/// The clone is taken after seeking the inner stream to this view's position, so it starts
		/// where this view would read next. The value returned by the seek is not used.
		/// </summary>
		public void Clone(out IStream ppstm)
		{
			object lockObject = this.syncRoot;
			Monitor.Enter(lockObject);
			try
			{
				long num = YAW.I(this.innerStream, this.position, SeekOrigin.Begin);
				this.innerStream.Clone(out ppstm);
			}
			finally
			{
				Monitor.Exit(lockObject);
			}
		}

		/// <summary>
		/// Commit, LockRegion, Revert, Stat and UnlockRegion forward straight to the inner stream,
		/// without taking syncRoot and without using this view's position.
		/// </summary>
		public void Commit(int grfCommitFlags)
		{
			this.innerStream.Commit(grfCommitFlags);
		}

		/// <summary>
		/// Copies from this view's position, then reads the inner pointer back with a seek of 0
		/// from Current. This view therefore advances by however many bytes the inner copy
		/// consumed.
		/// </summary>
		public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
		{
			object lockObject = this.syncRoot;
			Monitor.Enter(lockObject);
			try
			{
				long num = YAW.I(this.innerStream, this.position, SeekOrigin.Begin);
				this.innerStream.CopyTo(pstm, cb, pcbRead, pcbWritten);
				this.position = YAW.I(this.innerStream, 0L, SeekOrigin.Current);
			}
			finally
			{
				Monitor.Exit(lockObject);
			}
		}

		public void LockRegion(long libOffset, long cb, int dwLockType)
		{
			this.innerStream.LockRegion(libOffset, cb, dwLockType);
		}

		public unsafe void Read(byte[] pv, int cb, IntPtr pcbRead)
		{
			// Reads at this view's position, which moves by the bytes read.
			int num = 0;
			object lockObject = this.syncRoot;
			Monitor.Enter(lockObject);
			try
			{
				YAW.I(this.innerStream, this.position, SeekOrigin.Begin);
				// The inner count goes to the local num rather than to the caller's pcbRead,
				// because the position must advance by it even when the caller passes no count
				// pointer.
				this.innerStream.Read(pv, cb, (IntPtr)(&num));
				this.position += (long)num;
			}
			finally
			{
				Monitor.Exit(lockObject);
			}
			// The count is written only for a non-null pointer, and only after the lock has been
			// released.
			if (OHW.I(pcbRead, IntPtr.Zero))
			{
				*(int*)PHW.I(pcbRead) = num;
			}
		}

		/// <summary>
		/// Mirrors Read: seek to this view's position, write, advance by the byte count the inner
		/// stream reports, then report that count if pcbWritten is non-null.
		/// </summary>
		public unsafe void Write(byte[] pv, int cb, IntPtr pcbWritten)
		{
			int num = 0;
			object lockObject = this.syncRoot;
			Monitor.Enter(lockObject);
			try
			{
				YAW.I(this.innerStream, this.position, SeekOrigin.Begin);
				this.innerStream.Write(pv, cb, (IntPtr)(&num));
				this.position += (long)num;
			}
			finally
			{
				Monitor.Exit(lockObject);
			}
			if (OHW.I(pcbWritten, IntPtr.Zero))
			{
				*(int*)PHW.I(pcbWritten) = num;
			}
		}

		public void Revert()
		{
			this.innerStream.Revert();
		}

		/// <summary>
		/// Begin and Current only change the stored position and leave the inner stream alone:
		/// position 10 with Current and -4 gives 6. End needs the inner stream's length, so it
		/// seeks the inner stream under the lock and keeps the offset that comes back. Origins of 3
		/// or more change nothing and leave plibNewPosition unwritten.
		/// </summary>
		public unsafe void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
		{
			if (dwOrigin < 3)
			{
				// The COM origin values 0, 1 and 2 line up with SeekOrigin Begin, Current and End,
				// so a cast is enough.
				SeekOrigin seekOrigin = (SeekOrigin)dwOrigin;
				switch (seekOrigin)
				{
				case SeekOrigin.Begin:
					this.position = dlibMove;
					break;
				case SeekOrigin.Current:
				{
					long num = this.position;
					this.position = num + dlibMove;
					break;
				}
				case SeekOrigin.End:
				{
					object lockObject = this.syncRoot;
					Monitor.Enter(lockObject);
					try
					{
						this.position = YAW.I(this.innerStream, dlibMove, SeekOrigin.End);
					}
					finally
					{
						Monitor.Exit(lockObject);
					}
					break;
				}
				}
				if (OHW.I(plibNewPosition, IntPtr.Zero))
				{
					*(long*)PHW.I(plibNewPosition) = this.position;
				}
			}
		}

		/// <summary>
		/// After resizing, a position past the new end is pulled back to it. Shrinking from 100 to
		/// 40 bytes with position 70 leaves position 40.
		/// </summary>
		public void SetSize(long libNewSize)
		{
			object lockObject = this.syncRoot;
			Monitor.Enter(lockObject);
			try
			{
				this.innerStream.SetSize(libNewSize);
				if (libNewSize < this.position)
				{
					this.position = libNewSize;
				}
			}
			finally
			{
				Monitor.Exit(lockObject);
			}
		}

		public void Stat(out STATSTG pstatstg, int grfStatFlag)
		{
			this.innerStream.Stat(out pstatstg, grfStatFlag);
		}

		public void UnlockRegion(long libOffset, long cb, int dwLockType)
		{
			this.innerStream.UnlockRegion(libOffset, cb, dwLockType);
		}

		public int XL(IntPtr buffer, int count)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Seeks the inner stream directly, bypassing this view's stored position and not updating
		/// it, so a later Read still starts from the stored position.
		/// </summary>
		public long NL(long offset, SeekOrigin origin)
		{
			return YAW.I(this.innerStream, offset, origin);
		}

		public long IL(QTW target, long count, ref long copied)
		{
			throw new NotImplementedException();
		}

		public QTW JL()
		{
			throw new NotImplementedException();
		}

		private IStream innerStream;

		private readonly object syncRoot;

		/// <summary>
		/// This view's own offset into the inner stream. The inner stream's seek pointer only holds
		/// this value while syncRoot is held during an operation.
		/// </summary>
		private long position = 0L;

		private bool ownsStream;
	}

	/// <summary>
	/// Stream counterpart of ZAW: a Stream with its own Position over a shared base Stream. Each
	/// Read and Write seeks the base stream to that position under syncRoot first.
	/// </summary>
	public class UAW : Stream, TKN
	{
		/// <summary>
		/// As in ZAW, a null syncRoot is replaced by a private lock object, and views meant to
		/// share a base stream should share one lock.
		/// </summary>
		public UAW(Stream stream, object syncRoot)
		{
			syncRoot = ((syncRoot == null) ? new object() : syncRoot);
			this.baseStream = stream;
			this.syncRoot = syncRoot;
			this.position = 0L;
		}

		/// <summary>
		/// Disposal only swaps the base stream reference for SHW.I. It never closes the base
		/// stream, which stays available to other views.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				object obj = this.syncRoot;
				Monitor.Enter(obj);
				try
				{
					Stream stream = this.baseStream;
					if (stream != null)
					{
						this.baseStream = SHW.I;
					}
				}
				finally
				{
					Monitor.Exit(obj);
				}
			}
			base.Dispose(disposing);
		}

		public override bool CanRead
		{
			get
			{
				return this.baseStream.CanRead;
			}
		}

		public override bool CanSeek
		{
			get
			{
				return this.baseStream.CanSeek;
			}
		}

		public override bool CanWrite
		{
			get
			{
				return this.baseStream.CanWrite;
			}
		}

		public override void Flush()
		{
			this.baseStream.Flush();
		}

		public override long Length
		{
			get
			{
				return this.baseStream.Length;
			}
		}

		/// <summary>
		/// Position is only the stored offset. Setting it does not seek the base stream; that
		/// happens on the next Read or Write.
		/// </summary>
		public override long Position
		{
			get
			{
				return this.position;
			}
			set
			{
				this.position = value;
			}
		}

		/// <summary>
		/// Position advances only by a positive count, so a read at end of stream that returns 0
		/// leaves it unchanged.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			object obj = this.syncRoot;
			Monitor.Enter(obj);
			int result;
			try
			{
				long num = this.baseStream.Seek(this.position, SeekOrigin.Begin);
				int num2 = this.baseStream.Read(buffer, offset, count);
				if (num2 > 0)
				{
					this.position += (long)num2;
				}
				result = num2;
			}
			finally
			{
				Monitor.Exit(obj);
			}
			return result;
		}

		/// <summary>
		/// Begin and Current are computed locally. End asks the base stream to seek and adopts its
		/// result, so it relies on the base stream being seekable. With Length 50, offset -10 from
		/// End gives position 40.
		/// </summary>
		public override long Seek(long offset, SeekOrigin origin)
		{
			object obj = this.syncRoot;
			Monitor.Enter(obj);
			try
			{
				switch (origin)
				{
				case SeekOrigin.Begin:
					this.position = offset;
					break;
				case SeekOrigin.Current:
				{
					long num = this.position;
					this.position = num + offset;
					break;
				}
				case SeekOrigin.End:
					this.position = this.baseStream.Seek(offset, origin);
					break;
				}
			}
			finally
			{
				Monitor.Exit(obj);
			}
			return this.position;
		}

		/// <summary>
		/// Same clamp as ZAW.SetSize: a position beyond the new length is moved back to the new
		/// length.
		/// </summary>
		public override void SetLength(long value)
		{
			object obj = this.syncRoot;
			Monitor.Enter(obj);
			try
			{
				this.baseStream.SetLength(value);
				if (value < this.position)
				{
					this.position = value;
				}
			}
			finally
			{
				Monitor.Exit(obj);
			}
		}

		/// <summary>
		/// Position advances by the requested count because Stream.Write reports no count. A count
		/// of zero leaves it unchanged.
		/// </summary>
		public override void Write(byte[] buffer, int offset, int count)
		{
			object obj = this.syncRoot;
			Monitor.Enter(obj);
			try
			{
				long num = this.baseStream.Seek(this.position, SeekOrigin.Begin);
				this.baseStream.Write(buffer, offset, count);
				if (count > 0)
				{
					this.position += (long)count;
				}
			}
			finally
			{
				Monitor.Exit(obj);
			}
		}

		/// <summary>
		/// YL and EL pass the base stream to ZKN, so they describe the base stream rather than this
		/// view.
		/// </summary>
		public HKN YL
		{
			get
			{
				return ZKN.I(this.baseStream);
			}
		}

		public event ProgressChangedEventHandler EL
		{
			add
			{
				ZKN.I(this.baseStream, value);
			}
			remove
			{
				ZKN.Z(this.baseStream, value);
			}
		}

		private Stream baseStream;

		private object syncRoot;

		private long position;
	}

	/// <summary>
	/// Describes a file-system entry through a FileSystemInfo (at) and the path it was created with
	/// (fullPath). Subclasses change size, existence and PL to reflect a stream instead of the
	/// file.
	/// </summary>
	public class DTW : NAW, GAW
	{
		/// <summary>
		/// A null path still yields a FileInfo, built from the RTW.I(827) string, while fullPath
		/// keeps the null.
		/// </summary>
		public DTW(string path)
		{
			this.fullPath = path;
			this.at = new FileInfo((path == null) ? RTW.I(827) : path);
		}

		/// <summary>
		/// fullPath is taken from info.FullName only when info is non-null.
		/// </summary>
		public DTW(FileSystemInfo info)
		{
			if (info != null)
			{
				this.fullPath = info.FullName;
			}
			this.at = info;
		}

		public virtual string AL
		{
			get
			{
				return this.at.Name;
			}
		}

		/// <summary>
		/// Returns the path as supplied at construction rather than at.FullName, so it may be
		/// relative or null.
		/// </summary>
		public virtual string TL
		{
			get
			{
				return this.fullPath;
			}
		}

		public virtual string HL
		{
			get
			{
				return this.at.Extension;
			}
		}

		/// <summary>
		/// Only a FileInfo has a length. For a DirectoryInfo or any other FileSystemInfo the size
		/// is reported as -1.
		/// </summary>
		public virtual long VL
		{
			get
			{
				FileInfo fileInfo = XHW.I(this.at);
				if (fileInfo != null)
				{
					return fileInfo.Length;
				}
				return -1L;
			}
		}

		public virtual bool OL
		{
			get
			{
				return this.at.Exists;
			}
		}

		public virtual DateTime ZL
		{
			get
			{
				return this.at.CreationTime;
			}
		}

		public virtual DateTime GL
		{
			get
			{
				return this.at.LastWriteTime;
			}
		}

		/// <summary>
		/// False for plain entries; every stream-backed subclass here returns true.
		/// </summary>
		public virtual bool PL
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Protected so XTW and NTW can combine at.FullName with a child name.
		/// </summary>
		protected FileSystemInfo at;

		private string fullPath;
	}

	/// <summary>
	/// An entry whose content is the supplied Stream rather than the file at path. Each LL call
	/// hands out a fresh IStream view over that stream.
	/// </summary>
	public class LTW : DTW, EAW, IDisposable
	{
		public LTW(Stream stream, string path, bool ownsStream) : base(path)
		{
			this.stream = stream;
			this.ownsStream = ownsStream;
		}

		/// <summary>
		/// The reference is swapped for SHW.I before the old stream is closed, and the stream is
		/// closed only when this entry owns it.
		/// </summary>
		protected override void I(bool disposing)
		{
			Stream stream = this.stream;
			if (stream != null)
			{
				this.stream = SHW.I;
				if (this.ownsStream)
				{
					stream.Close();
				}
			}
		}

		/// <summary>
		/// Each view is an STW over a new UAW that starts at position 0 and shares this entry's
		/// syncRoot, so views keep separate offsets. The STW owns the UAW, and disposing the UAW
		/// leaves the underlying stream open. mode is not used.
		/// </summary>
		public IStream LL(int mode)
		{
			return new STW(new UAW(this.stream, this.syncRoot), true);
		}

		/// <summary>
		/// Size comes from the stream's Length, not from the file system.
		/// </summary>
		public override long VL
		{
			get
			{
				return this.stream.Length;
			}
		}

		/// <summary>
		/// Existence means a readable stream is present, whether or not any file exists at path.
		/// </summary>
		public override bool OL
		{
			get
			{
				return this.stream != null && this.stream.CanRead;
			}
		}

		public override bool PL
		{
			get
			{
				return true;
			}
		}

		private readonly object syncRoot = new object();

		private Stream stream;

		private bool ownsStream;
	}

	/// <summary>
	/// Same layout as LTW, with BL as the view factory. VL reports -1 when no stream is set.
	/// </summary>
	public class WTW : DTW, FAW, IDisposable
	{
		public WTW(Stream stream, string path, bool ownsStream) : base(path)
		{
			this.stream = stream;
			this.ownsStream = ownsStream;
		}

		protected override void I(bool disposing)
		{
			Stream stream = this.stream;
			if (stream != null)
			{
				this.stream = SHW.I;
				if (this.ownsStream)
				{
					stream.Close();
				}
			}
		}

		/// <summary>
		/// Each call returns an independent view at position 0 that shares this entry's lock; mode
		/// is not used.
		/// </summary>
		public IStream BL(int mode)
		{
			return new STW(new UAW(this.stream, this.syncRoot), true);
		}

		public override long VL
		{
			get
			{
				Stream stream = this.stream;
				if (stream != null)
				{
					return this.stream.Length;
				}
				return -1L;
			}
		}

		public override bool OL
		{
			get
			{
				return this.stream != null && this.stream.CanRead;
			}
		}

		public override bool PL
		{
			get
			{
				return true;
			}
		}

		private readonly object syncRoot = new object();

		private Stream stream;

		private bool ownsStream;
	}

	/// <summary>
	/// Adapts a .NET Stream (bb) to IStream and QTW. Unlike ZAW and UAW it keeps no position of its
	/// own: each call works at bb's current position under a private lock. When bb also implements
	/// PTW, the IntPtr overloads of SL and XL go through it directly.
	/// </summary>
	public class STW : NAW, QTW, IStream, TKN
	{
		public STW(Stream stream) : this(stream, false)
		{
		}

		/// <summary>
		/// nativeStream is bb viewed as PTW, or null when bb does not implement it.
		/// </summary>
		public STW(Stream stream, bool ownsStream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException(RTW.I(838));
			}
			this.bb = stream;
			this.nativeStream = MHW.I(stream);
			this.ownsStream = ownsStream;
		}

		/// <summary>
		/// Opens the file read-only, and the wrapper owns the resulting FileStream.
		/// </summary>
		public STW(string path) : this(File.OpenRead(path), true)
		{
		}

		/// <summary>
		/// Both references are replaced before closing, and the stream is closed only when this
		/// wrapper owns it.
		/// </summary>
		protected override void I(bool disposing)
		{
			this.nativeStream = RHW.I;
			Stream stream = this.bb;
			this.bb = SHW.I;
			if (this.ownsStream)
			{
				if (stream != null)
				{
					stream.Close();
				}
			}
		}

		/// <summary>
		/// BL creates or truncates the file and IW opens it for reading; both return a wrapper that
		/// owns the file stream.
		/// </summary>
		public static STW BL(string path)
		{
			return new STW(File.Create(path), true);
		}

		public static STW IW(string path)
		{
			return new STW(File.OpenRead(path), true);
		}

		/// <summary>
		/// Null-tolerant seek through QTW: a null stream gives 0 instead of throwing.
		/// </summary>
		public static long IW(QTW stream, long offset, SeekOrigin origin)
		{
			if (stream != null)
			{
				return stream.NL(offset, origin);
			}
			return 0L;
		}

		public void Clone(out IStream ppstm)
		{
			ppstm = null;
			throw new NotImplementedException();
		}

		public void Commit(int grfCommitFlags)
		{
			object obj = this.syncRoot;
			Monitor.Enter(obj);
			try
			{
				this.bb.Flush();
			}
			finally
			{
				Monitor.Exit(obj);
			}
		}

		/// <summary>
		/// Copies in chunks of at most 4096 bytes until cb bytes are done or a read returns 0. For
		/// cb = 10000 the chunks are 4096, 4096 and 1808. The total read is reported as both
		/// counts, since pstm's own written count is not requested.
		/// </summary>
		public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
		{
			object obj = this.syncRoot;
			Monitor.Enter(obj);
			try
			{
				int num = 4096;
				byte[] buffer = QHW.I(num);
				long num2 = 0L;
				while (num2 < cb)
				{
					int num3 = num;
					if (num2 + (long)num3 > cb)
					{
						num3 = (int)(cb - num2);
					}
					// SL takes syncRoot again; Monitor lets the thread that already holds it enter
					// again.
					int num4 = this.SL(buffer, num3);
					if (num4 == 0)
					{
						break;
					}
					IntPtr intPtr = IntPtr.Zero;
					pstm.Write(buffer, num4, intPtr);
					num2 += (long)num4;
				}
				if (OHW.I(pcbRead, IntPtr.Zero))
				{
					// These counts are written as 64-bit values, unlike the 32-bit counts reported
					// by Read and Write.
					Marshal.WriteInt64(pcbRead, num2);
				}
				if (OHW.I(pcbWritten, IntPtr.Zero))
				{
					Marshal.WriteInt64(pcbWritten, num2);
				}
			}
			finally
			{
				Monitor.Exit(obj);
			}
		}

		public Stream IW()
		{
			return this.bb;
		}

		public void LockRegion(long libOffset, long cb, int dwLockType)
		{
		}

		/// <summary>
		/// Reads into the start of buffer at bb's current position. The count reaches the caller
		/// only through a non-null pcbRead.
		/// </summary>
		public unsafe void Read(byte[] buffer, int length, IntPtr pcbRead)
		{
			object obj = this.syncRoot;
			Monitor.Enter(obj);
			try
			{
				int num = this.bb.Read(buffer, 0, length);
				if (OHW.I(pcbRead, IntPtr.Zero))
				{
					*(int*)PHW.I(pcbRead) = num;
				}
			}
			finally
			{
				Monitor.Exit(obj);
			}
		}

		/// <summary>
		/// Managed-buffer read used by CopyTo; it returns bb's count, which is 0 at end of stream.
		/// </summary>
		public int SL(byte[] buffer, int count)
		{
			object lockObject = this.syncRoot;
			int result;
			Monitor.Enter(lockObject);
			try
			{
				result = this.bb.Read(buffer, 0, count);
			}
			finally
			{
				Monitor.Exit(lockObject);
			}
			return result;
		}

		public void Revert()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Origins of 3 or more do nothing. The others map directly onto SeekOrigin, and bb's new
		/// absolute position is reported.
		/// </summary>
		public unsafe void Seek(long offset, int origin, IntPtr plibNewPosition)
		{
			if (origin < 3)
			{
				object obj = this.syncRoot;
				Monitor.Enter(obj);
				try
				{
					long num = this.bb.Seek(offset, (SeekOrigin)origin);
					if (OHW.I(plibNewPosition, IntPtr.Zero))
					{
						*(long*)PHW.I(plibNewPosition) = num;
					}
				}
				finally
				{
					Monitor.Exit(obj);
				}
			}
		}

		public void SetSize(long value)
		{
			object lockObject = this.syncRoot;
			Monitor.Enter(lockObject);
			try
			{
				this.bb.SetLength(value);
			}
			finally
			{
				Monitor.Exit(lockObject);
			}
		}

		/// <summary>
		/// Starts from a zeroed STATSTG and fills only type, size and supported locks, so no name
		/// is set and grfStatFlag has no effect.
		/// </summary>
		public void Stat(out STATSTG pstatstg, int grfStatFlag)
		{
			IHW.I(out pstatstg);
			pstatstg.type = 2;
			pstatstg.cbSize = this.bb.Length;
			pstatstg.grfLocksSupported = 2;
		}

		public void UnlockRegion(long libOffset, long cb, int dwLockType)
		{
		}

		/// <summary>
		/// Reports length as the written count, since Stream.Write either writes every byte or
		/// throws.
		/// </summary>
		public unsafe void Write(byte[] buffer, int length, IntPtr pcbWritten)
		{
			object obj = this.syncRoot;
			Monitor.Enter(obj);
			try
			{
				this.bb.Write(buffer, 0, length);
				if (OHW.I(pcbWritten, IntPtr.Zero))
				{
					*(int*)PHW.I(pcbWritten) = length;
				}
			}
			finally
			{
				Monitor.Exit(obj);
			}
		}

		/// <summary>
		/// Without a PTW, reads into a temporary array and copies only the num bytes actually read
		/// to buffer, so buffer must hold at least count bytes.
		/// </summary>
		public int SL(IntPtr buffer, int count)
		{
			object lockObject = this.syncRoot;
			int result;
			Monitor.Enter(lockObject);
			try
			{
				if (this.nativeStream != null)
				{
					result = this.nativeStream.SL(buffer, count);
				}
				else
				{
					byte[] array = QHW.I(count);
					int num = this.bb.Read(array, 0, count);
					Marshal.Copy(array, 0, buffer, num);
					result = num;
				}
			}
			finally
			{
				Monitor.Exit(lockObject);
			}
			return result;
		}

		/// <summary>
		/// Without a PTW, copies count bytes from buffer into a temporary array, writes them to bb
		/// and reports count.
		/// </summary>
		public int XL(IntPtr buffer, int count)
		{
			object lockObject = this.syncRoot;
			int result;
			Monitor.Enter(lockObject);
			try
			{
				if (this.nativeStream != null)
				{
					result = this.nativeStream.XL(buffer, count);
				}
				else
				{
					byte[] array = QHW.I(count);
					Marshal.Copy(buffer, array, 0, count);
					this.bb.Write(array, 0, count);
					result = count;
				}
			}
			finally
			{
				Monitor.Exit(lockObject);
			}
			return result;
		}

		/// <summary>
		/// Origins past End are not treated as seeks; bb's current position is returned unchanged.
		/// </summary>
		public long NL(long offset, SeekOrigin origin)
		{
			if (origin > SeekOrigin.End)
			{
				return this.bb.Position;
			}
			object lockObject = this.syncRoot;
			long result;
			Monitor.Enter(lockObject);
			try
			{
				result = this.bb.Seek(offset, origin);
			}
			finally
			{
				Monitor.Exit(lockObject);
			}
			return result;
		}

		public QTW JL()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// As in UAW, progress information comes from ZKN for the wrapped stream.
		/// </summary>
		public HKN YL
		{
			get
			{
				return ZKN.I(this.bb);
			}
		}

		public event ProgressChangedEventHandler EL
		{
			add
			{
				ZKN.I(this.bb, value);
			}
			remove
			{
				ZKN.Z(this.bb, value);
			}
		}

		protected Stream bb;

		private readonly object syncRoot = new object();

		/// <summary>
		/// bb viewed as PTW, or null when bb lacks it; replaced by RHW.I on disposal.
		/// </summary>
		private PTW nativeStream;

		private bool ownsStream;
	}
}
namespace System.Runtime.InteropServices
{
	/// <summary>
	/// Chooses its worker once, at construction: four-byte BSTRs on Unix and macOS, two-byte BSTRs
	/// elsewhere. Every call is then forwarded to that worker.
	/// </summary>
	public sealed class BSTRMarshaler : ICustomMarshaler
	{
		public BSTRMarshaler(string cookie)
		{
			PlatformID platform = Environment.OSVersion.Platform;
			if (platform == PlatformID.Unix || platform == PlatformID.MacOSX)
			{
				this.inner = UCS4BSTRMarshaler.GetInstance(cookie);
			}
			else
			{
				this.inner = UCS2BSTRMarshaler.GetInstance(cookie);
			}
		}

		public IntPtr MarshalManagedToNative(object managedObj)
		{
			return this.inner.MarshalManagedToNative(managedObj);
		}

		public object MarshalNativeToManaged(IntPtr pNativeData)
		{
			return this.inner.MarshalNativeToManaged(pNativeData);
		}

		public void CleanUpNativeData(IntPtr pNativeData)
		{
			this.inner.CleanUpNativeData(pNativeData);
		}

		public void CleanUpManagedData(object managedObj)
		{
			this.inner.CleanUpManagedData(managedObj);
		}

		public int GetNativeDataSize()
		{
			return this.inner.GetNativeDataSize();
		}

		/// <summary>
		/// Lazily creates one shared instance. The first caller's cookie is the one used, and later
		/// cookies are ignored.
		/// </summary>
		public static ICustomMarshaler GetInstance(string cookie)
		{
			if (BSTRMarshaler.instance == null)
			{
				BSTRMarshaler.instance = new BSTRMarshaler(cookie);
			}
			return BSTRMarshaler.instance;
		}

		private static ICustomMarshaler instance;

		private ICustomMarshaler inner;
	}

	/// <summary>
	/// Two-byte BSTR marshaling built on Marshal.StringToBSTR, PtrToStringBSTR and FreeBSTR.
	/// </summary>
	internal sealed class UCS2BSTRMarshaler : ICustomMarshaler
	{
		public UCS2BSTRMarshaler(string cookie)
		{
		}

		/// <summary>
		/// A string or a StringBuilder's contents become a BSTR. Null, and any object that is
		/// neither type, marshals to IntPtr.Zero.
		/// </summary>
		public IntPtr MarshalManagedToNative(object managedObj)
		{
			if (managedObj == null)
			{
				return IntPtr.Zero;
			}
			string text = JHW.I(managedObj);
			StringBuilder stringBuilder = AHW.I(managedObj);
			if (stringBuilder != null)
			{
				text = stringBuilder.ToString();
			}
			if (text != null)
			{
				return Marshal.StringToBSTR(text);
			}
			return IntPtr.Zero;
		}

		public object MarshalNativeToManaged(IntPtr pNativeData)
		{
			if (OHW.I(pNativeData, IntPtr.Zero))
			{
				return Marshal.PtrToStringBSTR(pNativeData);
			}
			return null;
		}

		public void CleanUpNativeData(IntPtr pNativeData)
		{
			if (OHW.I(pNativeData, IntPtr.Zero))
			{
				Marshal.FreeBSTR(pNativeData);
			}
		}

		public void CleanUpManagedData(object managedObj)
		{
		}

		/// <summary>
		/// Returns -1, as no fixed native size applies.
		/// </summary>
		public int GetNativeDataSize()
		{
			return -1;
		}

		public static ICustomMarshaler GetInstance(string cookie)
		{
			if (UCS2BSTRMarshaler.instance == null)
			{
				UCS2BSTRMarshaler.instance = new UCS2BSTRMarshaler(cookie);
			}
			return UCS2BSTRMarshaler.instance;
		}

		private static ICustomMarshaler instance;
	}

	/// <summary>
	/// Null-terminated two-byte strings in CoTaskMem, built by CopyToNative. UCS4Marshaler reuses
	/// CopyToNative with four-byte settings and its own map.
	/// </summary>
	internal sealed class UCS2Marshaler : ICustomMarshaler
	{
		public UCS2Marshaler(string cookie)
		{
		}

		public IntPtr MarshalManagedToNative(object managedObj)
		{
			return UCS2Marshaler.CopyToNative(managedObj, Encoding.Unicode, 2, UCS2Marshaler.stringBuilders);
		}

		/// <summary>
		/// Strings and StringBuilders are copied to a null-terminated block of charSize-byte
		/// characters (a builder's block holds its capacity, for the native side to fill); the
		/// block is recorded in builders so CleanUpNativeData frees it and the builder gets the
		/// native result back.
		/// </summary>
		internal static IntPtr CopyToNative(object managedObj, Encoding encoding, int charSize, Dictionary<IntPtr, object> builders)
		{
			string text = JHW.I(managedObj);
			StringBuilder stringBuilder = AHW.I(managedObj);
			int chars = (text == null) ? 0 : text.Length;
			if (stringBuilder != null)
			{
				text = stringBuilder.ToString();
				// A builder's block is sized to the larger of its capacity and its length, so the
				// native side has room to write. Capacity 16 holding "ab" gives chars 16.
				chars = Math.Max(stringBuilder.Capacity, text.Length);
			}
			if (text == null)
			{
				return IntPtr.Zero;
			}
			// The extra character stays zero as the terminator. "abc" with charSize 2 gives 8
			// bytes: 6 of text and 2 of zero. The capacity-16 builder above gives (16+1)*2 = 34
			// bytes.
			byte[] array = QHW.I((chars + 1) * charSize);
			encoding.GetBytes(text, 0, text.Length, array, 0);
			IntPtr intPtr = Marshal.AllocCoTaskMem(array.Length);
			Marshal.Copy(array, 0, intPtr, array.Length);
			// Every block is recorded, plain strings included, so CleanUpNativeData will free it.
			// The entry also lets MarshalNativeToManaged find a StringBuilder to refill.
			builders[intPtr] = managedObj;
			return intPtr;
		}

		/// <summary>
		/// Scans two-byte units up to the terminator, making num a byte length: 3 characters give
		/// 6. If the pointer came from CopyToNative with a StringBuilder, that builder's contents
		/// are replaced by the native text.
		/// </summary>
		public unsafe object MarshalNativeToManaged(IntPtr pNativeData)
		{
			if (OHW.I(pNativeData, IntPtr.Zero))
			{
				ushort* ptr = (ushort*)PHW.I(pNativeData);
				while (*ptr != 0)
				{
					ptr++;
				}
				int num = (int)((long)((IntPtr)ptr) - (long)((IntPtr)PHW.I(pNativeData)));
				string text = new string((sbyte*)PHW.I(pNativeData), 0, num, Encoding.Unicode);
				object obj;
				if (UCS2Marshaler.stringBuilders.TryGetValue(pNativeData, out obj) && AHW.I(obj) != null)
				{
					StringBuilder stringBuilder = THW.I(obj);
					stringBuilder.Length = 0;
					stringBuilder.Append(text);
				}
				return text;
			}
			return null;
		}

		/// <summary>
		/// Frees only blocks this marshaler allocated and recorded; any other pointer is left
		/// alone.
		/// </summary>
		public void CleanUpNativeData(IntPtr pNativeData)
		{
			if (OHW.I(pNativeData, IntPtr.Zero) && UCS2Marshaler.stringBuilders.ContainsKey(pNativeData))
			{
				UCS2Marshaler.stringBuilders.Remove(pNativeData);
				Marshal.FreeCoTaskMem(pNativeData);
			}
		}

		public void CleanUpManagedData(object managedObj)
		{
		}

		public int GetNativeDataSize()
		{
			return -1;
		}

		public static ICustomMarshaler GetInstance(string cookie)
		{
			if (UCS2Marshaler.instance == null)
			{
				UCS2Marshaler.instance = new UCS2Marshaler(cookie);
			}
			return UCS2Marshaler.instance;
		}

		private static ICustomMarshaler instance;

		private static Dictionary<IntPtr, object> stringBuilders = new Dictionary<IntPtr, object>();
	}

	internal sealed class UCS4BSTRMarshaler : ICustomMarshaler
	{
		public UCS4BSTRMarshaler(string cookie)
		{
		}

		public IntPtr MarshalManagedToNative(object managedObj)
		{
			// A BSTR of four-byte characters: the byte count in the four bytes before the data, a
			// null terminator after it. The pointer handed out is the data's, four bytes into the
			// block, as MarshalNativeToManaged and CleanUpNativeData expect.
			string text = JHW.I(managedObj);
			StringBuilder stringBuilder = AHW.I(managedObj);
			if (stringBuilder != null)
			{
				text = stringBuilder.ToString();
			}
			if (text == null)
			{
				return IntPtr.Zero;
			}
			byte[] bytes = Encoding.UTF32.GetBytes(text);
			// The prefix holds the byte count, not the character count. "ab" encodes to 8 bytes,
			// so the block is 4 + 8 + 4 = 16 bytes, and the trailing four zero bytes are the
			// terminator.
			byte[] array = QHW.I(4 + bytes.Length + 4);
			BitConverter.GetBytes(bytes.Length).CopyTo(array, 0);
			bytes.CopyTo(array, 4);
			IntPtr intPtr = Marshal.AllocCoTaskMem(array.Length);
			Marshal.Copy(array, 0, intPtr, array.Length);
			IntPtr data = IntPtr.Add(intPtr, 4);
			// The map key is the data pointer, which is the value callers pass back to the other
			// methods.
			UCS4BSTRMarshaler.stringBuilders[data] = managedObj;
			return data;
		}

		/// <summary>
		/// Reads the byte count stored just before the data. A count of 0, meaning an empty string,
		/// gives null rather than an empty string.
		/// </summary>
		public unsafe object MarshalNativeToManaged(IntPtr pNativeData)
		{
			if (OHW.I(pNativeData, IntPtr.Zero))
			{
				uint* ptr = (uint*)PHW.I(pNativeData);
				int num = (int)(*(ptr - 1));
				if (num > 0)
				{
					string text = new string((sbyte*)PHW.I(pNativeData), 0, num, Encoding.UTF32);
					object obj;
					if (UCS4BSTRMarshaler.stringBuilders.TryGetValue(pNativeData, out obj) && AHW.I(obj) != null)
					{
						StringBuilder stringBuilder = THW.I(obj);
						stringBuilder.Length = 0;
						stringBuilder.Append(text);
					}
					return text;
				}
			}
			return null;
		}

		/// <summary>
		/// Steps back four bytes to the start of the allocation before freeing it. Unlike the UCS2
		/// and UCS4 marshalers, it frees any non-zero pointer, whether or not it was recorded.
		/// </summary>
		public unsafe void CleanUpNativeData(IntPtr pNativeData)
		{
			if (OHW.I(pNativeData, IntPtr.Zero))
			{
				UCS4BSTRMarshaler.stringBuilders.Remove(pNativeData);
				Marshal.FreeCoTaskMem(LHW.I((void*)((byte*)PHW.I(pNativeData) - 4)));
			}
		}

		public void CleanUpManagedData(object managedObj)
		{
		}

		public int GetNativeDataSize()
		{
			return -1;
		}

		public static ICustomMarshaler GetInstance(string cookie)
		{
			if (UCS4BSTRMarshaler.instance == null)
			{
				UCS4BSTRMarshaler.instance = new UCS4BSTRMarshaler(cookie);
			}
			return UCS4BSTRMarshaler.instance;
		}

		private static ICustomMarshaler instance;

		private static Dictionary<IntPtr, object> stringBuilders = new Dictionary<IntPtr, object>();
	}

	/// <summary>
	/// Null-terminated four-byte strings, sharing CopyToNative with UCS2Marshaler but keeping its
	/// own map of allocated blocks.
	/// </summary>
	internal sealed class UCS4Marshaler : ICustomMarshaler
	{
		public UCS4Marshaler(string cookie)
		{
		}

		public IntPtr MarshalManagedToNative(object managedObj)
		{
			return UCS2Marshaler.CopyToNative(managedObj, Encoding.UTF32, 4, UCS4Marshaler.stringBuilders);
		}

		/// <summary>
		/// Same scan as UCS2Marshaler but over four-byte units, so num is in bytes: 3 characters
		/// give 12.
		/// </summary>
		public unsafe object MarshalNativeToManaged(IntPtr pNativeData)
		{
			if (OHW.I(pNativeData, IntPtr.Zero))
			{
				uint* ptr = (uint*)PHW.I(pNativeData);
				while (*ptr != 0U)
				{
					ptr++;
				}
				int num = (int)((long)((IntPtr)ptr) - (long)((IntPtr)PHW.I(pNativeData)));
				string text = new string((sbyte*)PHW.I(pNativeData), 0, num, Encoding.UTF32);
				object obj;
				if (UCS4Marshaler.stringBuilders.TryGetValue(pNativeData, out obj) && AHW.I(obj) != null)
				{
					StringBuilder stringBuilder = THW.I(obj);
					stringBuilder.Length = 0;
					stringBuilder.Append(text);
				}
				return text;
			}
			return null;
		}

		/// <summary>
		/// Frees only pointers it recorded. Remove must succeed before the block is freed.
		/// </summary>
		public void CleanUpNativeData(IntPtr pNativeData)
		{
			if (OHW.I(pNativeData, IntPtr.Zero) && UCS4Marshaler.stringBuilders.ContainsKey(pNativeData) && UCS4Marshaler.stringBuilders.Remove(pNativeData))
			{
				Marshal.FreeCoTaskMem(pNativeData);
			}
		}

		public void CleanUpManagedData(object managedObj)
		{
		}

		public int GetNativeDataSize()
		{
			return -1;
		}

		public static ICustomMarshaler GetInstance(string cookie)
		{
			if (UCS4Marshaler.instance == null)
			{
				UCS4Marshaler.instance = new UCS4Marshaler(cookie);
			}
			return UCS4Marshaler.instance;
		}

		private static ICustomMarshaler instance;

		private static Dictionary<IntPtr, object> stringBuilders = new Dictionary<IntPtr, object>();
	}

	/// <summary>
	/// Same platform switch as BSTRMarshaler, choosing null-terminated four-byte strings on Unix
	/// and macOS and two-byte strings elsewhere.
	/// </summary>
	public sealed class WSTRMarshaler : ICustomMarshaler
	{
		public WSTRMarshaler(string cookie)
		{
			switch (Environment.OSVersion.Platform)
			{
			case PlatformID.Unix:
			case PlatformID.MacOSX:
				this.inner = UCS4Marshaler.GetInstance(cookie);
				break;
			default:
				this.inner = UCS2Marshaler.GetInstance(cookie);
				break;
			}
		}

		public IntPtr MarshalManagedToNative(object managedObj)
		{
			return this.inner.MarshalManagedToNative(managedObj);
		}

		public object MarshalNativeToManaged(IntPtr pNativeData)
		{
			return this.inner.MarshalNativeToManaged(pNativeData);
		}

		public void CleanUpNativeData(IntPtr pNativeData)
		{
			this.inner.CleanUpNativeData(pNativeData);
		}

		public void CleanUpManagedData(object managedObj)
		{
			this.inner.CleanUpManagedData(managedObj);
		}

		public int GetNativeDataSize()
		{
			return this.inner.GetNativeDataSize();
		}

		public static ICustomMarshaler GetInstance(string cookie)
		{
			if (WSTRMarshaler.instance == null)
			{
				WSTRMarshaler.instance = new WSTRMarshaler(cookie);
			}
			return WSTRMarshaler.instance;
		}

		private static ICustomMarshaler instance;

		private ICustomMarshaler inner;
	}
}
namespace A
{
	/// <summary>
	/// Container entry over a COM IStream. QL returns a non-owning child entry over the same
	/// stream, whose path is at.FullName combined with name.
	/// </summary>
	public class XTW : DTW, CAW
	{
		public XTW(IStream stream, string path, bool ownsStream) : base(path)
		{
			this.stream = stream;
			this.ownsStream = ownsStream;
		}

		/// <summary>
		/// The reference is cleared whenever one is set, but it is handed to XJW.I only when this
		/// entry owns it.
		/// </summary>
		protected override void I(bool disposing)
		{
			IStream stream = this.stream;
			if (stream != null)
			{
				this.stream = BHW.I;
				if (this.ownsStream)
				{
					XJW.I(stream);
				}
			}
		}

		public FAW QL(string name)
		{
			return new HAW(this.stream, Path.Combine(this.at.FullName, name), false);
		}

		public override bool PL
		{
			get
			{
				return true;
			}
		}

		private IStream stream;

		private bool ownsStream;

		private readonly object syncRoot = new object();
	}

	/// <summary>
	/// Stream-based counterpart of XTW: children are WTW entries that share this stream without
	/// owning it, so disposing a child leaves the stream open.
	/// </summary>
	public class NTW : DTW, CAW
	{
		public NTW(Stream stream, string path, bool ownsStream) : base(path)
		{
			this.stream = stream;
			this.ownsStream = ownsStream;
		}

		protected override void I(bool disposing)
		{
			Stream stream = this.stream;
			if (stream != null)
			{
				this.stream = SHW.I;
				if (this.ownsStream)
				{
					stream.Dispose();
				}
			}
		}

		public FAW QL(string name)
		{
			return new WTW(this.stream, Path.Combine(this.at.FullName, name), false);
		}

		public override bool PL
		{
			get
			{
				return true;
			}
		}

		private readonly object syncRoot = new object();

		private Stream stream;

		private bool ownsStream;
	}

	internal sealed class AHW
	{
		internal static StringBuilder I(object value)
		{
			return value as StringBuilder;
		}
	}

	internal sealed class ATW
	{
		internal static string I(string first, string second)
		{
			return first + second;
		}
	}

	internal sealed class CTW
	{
		internal static Type[] I(int length)
		{
			return new Type[length];
		}
	}

	internal sealed class DHW
	{
		internal static GAW I(object value)
		{
			return value as GAW;
		}
	}

	internal sealed class ETW
	{
		internal static char[] I(int length)
		{
			return new char[length];
		}
	}

	internal sealed class FTW
	{
		internal static bool I(Guid first, Guid second)
		{
			return first == second;
		}
	}

	internal sealed class GHW
	{
		internal static RuntimeTypeHandle I()
		{
			return typeof(uint).TypeHandle;
		}
	}

	internal sealed class GTW
	{
		internal static RuntimeTypeHandle I()
		{
			return typeof(IntPtr).TypeHandle;
		}
	}

	internal sealed class HHW
	{
		internal static RuntimeTypeHandle I()
		{
			return typeof(ushort).TypeHandle;
		}
	}

	internal sealed class HTW
	{
		internal static System.Timers.Timer I(object value)
		{
			return (System.Timers.Timer)value;
		}
	}

	internal sealed class IHW
	{
		internal static void I(out STATSTG value)
		{
			value = default(STATSTG);
		}
	}

	internal sealed class JHW
	{
		internal static string I(object value)
		{
			return value as string;
		}
	}

	internal sealed class JTW
	{
		internal static IDisposable I(object value)
		{
			return value as IDisposable;
		}
	}

	internal sealed class LHW
	{
		internal static unsafe IntPtr I(void* pointer)
		{
			return (IntPtr)pointer;
		}
	}

	internal sealed class MHW
	{
		internal static PTW I(object value)
		{
			return value as PTW;
		}
	}

	internal sealed class MTW
	{
		internal static Syromex.COM.IComObjectAlive I(object value)
		{
			return value as Syromex.COM.IComObjectAlive;
		}
	}

	internal sealed class NHW
	{
		internal static UIntPtr I(byte[] array)
		{
			return new UIntPtr((uint)array.Length);
		}
	}

	/// <summary>
	/// Pointer inequality; callers use it against IntPtr.Zero as a non-null test before writing
	/// through or freeing a pointer.
	/// </summary>
	internal sealed class OHW
	{
		internal static bool I(IntPtr first, IntPtr second)
		{
			return first != second;
		}
	}

	internal sealed class PHW
	{
		internal static unsafe void* I(IntPtr pointer)
		{
			return (void*)pointer;
		}
	}

	internal sealed class QHW
	{
		internal static byte[] I(int length)
		{
			return new byte[length];
		}
	}

	internal sealed class THW
	{
		internal static StringBuilder I(object value)
		{
			return (StringBuilder)value;
		}
	}

	internal sealed class TTW
	{
		internal static EventHandler I(object value)
		{
			return (EventHandler)value;
		}
	}

	internal sealed class UTW
	{
		internal static object[] I(int length)
		{
			return new object[length];
		}
	}

	internal sealed class VHW
	{
		internal static FileInfo I(object value)
		{
			return (FileInfo)value;
		}
	}

	internal sealed class XHW
	{
		internal static FileInfo I(object value)
		{
			return value as FileInfo;
		}
	}

	internal sealed class YTW
	{
		internal static UIntPtr I(string[] array)
		{
			return new UIntPtr((uint)array.Length);
		}
	}

	internal sealed class ZTW
	{
		internal static bool I(Guid first, Guid second)
		{
			return first != second;
		}
	}

	/// <summary>
	/// Dual COM interface. PreserveSig keeps IsAlive's HRESULT as its int return value instead of
	/// turning failures into exceptions.
	/// </summary>
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	[Guid("3C4C4614-EE1D-4db9-BC2D-A09746667975")]
	public interface AJW
	{
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DispId(1)]
		[return: MarshalAs(UnmanagedType.Error)]
		int IsAlive();

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DispId(2)]
		void Dispose();
	}

	internal enum BAW
	{
		I,
		Z,
		DL,
		LL,
		WL
	}

	/// <summary>
	/// Shared IStream value, null, that ZAW and XTW store when they drop their stream on disposal.
	/// </summary>
	internal sealed class BHW
	{
		internal static IStream I = null;
	}

	public enum BTW
	{
		I,
		Z,
		DL
	}

	/// <summary>
	/// XTW and NTW implement this to create child entries from a name.
	/// </summary>
	[Guid("4009D7F1-AC15-4ABA-8D55-1EE661E5B6FE")]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface CAW
	{
		FAW QL(string name);
	}
}
