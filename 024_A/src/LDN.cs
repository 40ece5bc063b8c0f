/*
 * Wraps a stream so that its bytes are read once, block by block, into a VUX cache, and every read
 * is then served from that cache. A BitArray records which blocks are loaded. Before each read, a
 * seekable source loads only the missing blocks of the requested range, while any other source
 * loads forward from the loaded count. Writes go to both the source and the cache, loading raises
 * throttled progress events, and two locks guard position and cache (syncLock) and the block bits
 * (the BitArray's SyncRoot).
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Threading;



namespace A
{
	public class LDN : Stream, PTW, TKN
	{
		private static readonly int BlockSize;

		private VUX cache;

		private bool ownsSource;

		private Stream source;

		private long position;

		private long length;

		private int loadedCount;

		private int lastPercent;

		private int lastTick;

		private BitArray loadedBlocks;

		private object syncLock = new object();

		private ProgressChangedEventHandler progressChanged;

		/// <summary>
		/// Add and remove swap the delegate with a compare-exchange loop. They retry when another
		/// thread replaced it between the read and the exchange, so no lock is taken.
		/// </summary>
		public event ProgressChangedEventHandler EL
		{
			add {
				ProgressChangedEventHandler current = progressChanged;
				ProgressChangedEventHandler previous;
				do {
					previous = current;
					current = Interlocked.CompareExchange(ref progressChanged, (ProgressChangedEventHandler)Delegate.Combine(previous, value), current);
				}
				while (current != previous);
			}
			remove {
				ProgressChangedEventHandler current = progressChanged;
				ProgressChangedEventHandler previous;
				do {
					previous = current;
					current = Interlocked.CompareExchange(ref progressChanged, (ProgressChangedEventHandler)Delegate.Remove(previous, value), current);
				}
				while (current != previous);
			}
		}

		public LDN(Stream stream)
			: this(stream, true)
		{
		}

		public LDN(Stream stream, bool ownsStream)
		{
			source = stream;
			ownsSource = ownsStream;
			length = stream.Length;
			cache = new VUX(stream.Length);
			// There is one bit per block, rounded up, so with a block size of 4096 a length of
			// 10000 needs 3 bits.
			loadedBlocks = new BitArray((int)((length + BlockSize - 1) / BlockSize));
		}

		static LDN()
		{
			BlockSize = VUX.BlockSize;
		}

		/// <summary>
		/// Streams that ZKN.I reports as cached or in-memory are returned unchanged. Otherwise an
		/// LDN from CLN.I is reused when it returns one, or a new wrapper is made.
		/// </summary>
		public static Stream IW(Stream stream, bool ownsStream)
		{
			HKN kind = ZKN.I(stream);
			if (kind == HKN.Cached || kind == HKN.Memory)
			{
				return stream;
			}
			LDN cachedStream = CLN.I(stream);
			if (cachedStream == null)
			{
				cachedStream = new LDN(stream, ownsStream);
			}
			return cachedStream;
		}

		public static Stream IW(Stream stream)
		{
			return LDN.IW(stream, true);
		}

		public static Stream IW(Stream stream, FileOptions options)
		{
			// Only no options, or random access without write-through, get the cache; RandomAccess
			// combined with WriteThrough returns the stream unwrapped.
			if (options == FileOptions.None || ((options & FileOptions.RandomAccess) == FileOptions.RandomAccess && (options & FileOptions.WriteThrough) == 0))
			{
				return LDN.IW(stream);
			}
			return stream;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Stream stream = source;
				// The source is flushed and closed only when it is owned, while the cache is
				// always disposed.
				if (stream != null && ownsSource)
				{
					try {
						if (stream.CanWrite) {
							Flush();
						}
					}
					finally {
						stream.Close();
					}
				}
				cache.Dispose();
			}
			base.Dispose(disposing);
		}

		internal static void IW()
		{
			throw new ObjectDisposedException(null, CDN.I(701));
		}

		private void CheckNotDisposed()
		{
			if (source == null) {
				LDN.IW();
			}
		}

		public HKN YL
		{
			get {
				return HKN.Cached;
			}
		}

		private bool IsBlockLoaded(int block)
		{
			object syncRoot = loadedBlocks.SyncRoot;
			Monitor.Enter((object)syncRoot);
			try
			{
				return loadedBlocks[block];
			}
			finally
			{
				Monitor.Exit((object)syncRoot);
			}
		}

		/// <summary>
		/// Returns the number of blocks filled, or -1 when the source yields nothing. A short final
		/// read still counts its partial block, so 5000 bytes with 4096-byte blocks gives 2.
		/// </summary>
		private int LoadBlocks(int firstBlock, int blockCount)
		{
			int loaded = blockCount;
			long offset = (long)BlockSize * (long)firstBlock;
			// A non-seekable source is not repositioned, so this depends on blocks being requested
			// in order, as LoadUpTo does.
			if (source.CanSeek) {
				source.Position = offset;
			}
			byte[] buffer = new byte[BlockSize * blockCount];
			int read = QDN.Z(source, buffer, 0, BlockSize * blockCount);
			if (read > 0) {
				loaded = (read + BlockSize - 1) / BlockSize;
			}
			else {
				return -1;
			}
			object lockObject = syncLock;
			Monitor.Enter((object)lockObject);
			// Read and SL already hold syncLock on this thread, and Monitor is reentrant, so this
			// nested Enter does not block.
			try {
				cache.Position = offset;
				cache.Write(buffer, 0, read);
			}
			finally {
				Monitor.Exit((object)lockObject);
			}
			object syncRoot = loadedBlocks.SyncRoot;
			Monitor.Enter((object)syncRoot);
			int block;
			try {
				for (block = firstBlock; block < firstBlock + loaded; block++) {
					loadedBlocks[block] = true;
				}
				if (loadedCount < loadedBlocks.Count) {
					loadedCount += loaded;
				}
			}
			finally {
				Monitor.Exit((object)syncRoot);
			}
			// BigMul keeps loadedCount*100 from overflowing int; 3 of 4 blocks gives 75. An event
			// fires only on a higher percent and more than 50 ms after the last one.
			int percent = (int)(Math.BigMul(loadedCount, 100) / loadedBlocks.Count);
			int tickCount = Environment.TickCount;
			if (percent > lastPercent && tickCount - lastTick > 50) {
				lastTick = tickCount;
				IW(new ProgressChangedEventArgs(percent, LLN.I));
			}
			return loaded;
		}

		/// <summary>
		/// Loads in runs of at most 256 blocks and stops at the first run that reads nothing, so
		/// 600 blocks become runs of 256, 256 and 88. Returns the number loaded.
		/// </summary>
		private int LoadRange(int firstBlock, int blockCount)
		{
			int result = 0;
			if (firstBlock >= 0 && blockCount > 0) {
				int chunkSize = 256;
				int done = 0;
				while (done < blockCount) {
					int size = chunkSize;
					if (done + chunkSize > blockCount) {
						size = blockCount - done;
					}
					int loaded = LoadBlocks(firstBlock + done, size);
					if (loaded <= 0) {
						break;
					}
					done += loaded;
					result += loaded;
				}
			}
			return result;
		}

		/// <summary>
		/// Walks the range and loads each contiguous run of unloaded blocks with one LoadRange
		/// call. With block 2 of 0..5 already loaded, it loads 0..1 on reaching block 2 and 3..5
		/// after the loop. The last block is clamped to the final block of the stream.
		/// </summary>
		private void LoadMissing(int firstBlock, int blockCount, int totalBlocks)
		{
			int gapStart = -1;
			int lastBlock = Math.Min(blockCount + firstBlock - 1, totalBlocks - 1);
			for (int i = firstBlock; i <= lastBlock; i++) {
				CheckNotDisposed();
				if (IsBlockLoaded(i)) {
					if (gapStart >= 0) {
						int gapLength = i - gapStart;
						LoadRange(gapStart, gapLength);
					}
					gapStart = -1;
				}
				else if (gapStart < 0) {
					gapStart = i;
				}
			}
			if (gapStart >= 0) {
				int loaded = LoadRange(gapStart, lastBlock - gapStart + 1);
			}
		}

		private void EnsureLoaded(long start, int count)
		{
			long end = start + count;
			if (end > length) {
				end = length;
			}
			int firstBlock = (int)(start / BlockSize);
			long firstOffset = (long)firstBlock * (long)BlockSize;
			// Counts from the block-aligned start. With 4096-byte blocks, start 5000 and count
			// 8000 give end 13000, first block 1 and 3 blocks, which cover bytes 4096 to 16383.
			int blockCount = (int)((end - firstOffset + BlockSize - 1) / BlockSize);
			int totalBlocks = loadedBlocks.Count;
			LoadMissing(firstBlock, blockCount, totalBlocks);
		}

		private void LoadUpTo(int lastBlock)
		{
			int count = loadedBlocks.Count;
			// Loading starts at loadedCount because a non-seekable source fills its blocks in
			// order, so the first unloaded block sits at the count already loaded.
			int blockCount = Math.Min(lastBlock - loadedCount + 1, count);
			LoadMissing(loadedCount, blockCount, count);
		}

		private void EnsureReadable(int count)
		{
			CheckNotDisposed();
			if (source.CanSeek) {
				EnsureLoaded(position, count);
			}
			else {
				long end = position + count;
				if (end > length) {
					end = length;
				}
				// This is the block that holds the end offset, which may be one past the last
				// block; LoadMissing clamps it.
				int lastBlock = (int)(end / BlockSize);
				LoadUpTo(lastBlock);
			}
		}

		/// <summary>
		/// Works like Read but copies into unmanaged memory through cache.I. The lock keeps the
		/// load, seek and read consistent with position.
		/// </summary>
		public int SL(IntPtr buffer, int count)
		{
			if (count > 0) {
				object lockObject = syncLock;
				Monitor.Enter((object)lockObject);
				try {
					EnsureReadable(count);
					cache.Seek(position, SeekOrigin.Begin);
					int read = cache.I(buffer, count);
					if (read > 0) {
						position += read;
					}
					return read;
				}
				finally {
					Monitor.Exit((object)lockObject);
				}
			}
			return 0;
		}

		/// <summary>
		/// Copies the unmanaged bytes into a managed array for the source and writes the cache
		/// straight from the pointer. It reports count as the number written.
		/// </summary>
		public int XL(IntPtr buffer, int count)
		{
			int result = count;
			if (count > 0) {
				byte[] data = new byte[count];
				System.Runtime.InteropServices.Marshal.Copy(buffer, data, 0, count);
				long offset = source.Seek(position, SeekOrigin.Begin);
				source.Write(data, 0, count);
				cache.Seek(position, SeekOrigin.Begin);
				cache.Z(buffer, count);
				position += result;
			}
			return result;
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			if (count == 0)
				return 0;

			if (offset >= 0 && offset < (int)buffer.LongLength) {
				object lockObject = syncLock;
				Monitor.Enter((object)lockObject);
				try {
					EnsureReadable(count);
					cache.Seek(position, SeekOrigin.Begin);
					int read = cache.Read(buffer, offset, count);
					if (read > 0) {
						position += read;
					}
					return read;
				}
				finally {
					Monitor.Exit((object)lockObject);
				}
			}
			return 0;
		}

		/// <summary>
		/// Both the source and the cache receive the bytes at the same position, and position then
		/// advances by count.
		/// </summary>
		public override void Write(byte[] buffer, int offset, int count)
		{
			CheckNotDisposed();
			if (count > 0) {
				long start = position;
				source.Seek(start, SeekOrigin.Begin);
				source.Write(buffer, offset, count);
				cache.Seek(start, SeekOrigin.Begin);
				cache.Write(buffer, offset, count);
				position += count;
			}
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			// CanSeek mirrors CanRead, so any readable source allows seeking within the cache.
			// Positions past the end are accepted, and negative ones throw.
			if (!CanSeek) {
				throw new NotSupportedException(CDN.I(760));
			}
			long current = position;
			long newPosition = current;
			switch (origin) {
			case SeekOrigin.Begin:
				newPosition = offset;
				break;
			case SeekOrigin.Current:
				newPosition += offset;
				break;
			case SeekOrigin.End:
				newPosition = length + offset;
				break;
			}
			if (newPosition < 0) {
				throw new IOException(CDN.I(547));
			}
			position = newPosition;
			return newPosition;
		}

		public override void SetLength(long value)
		{
			length = value;
			source.SetLength(value);
			cache.SetLength(value);
			// Rebuilding the bit array marks every block as unloaded for the new length.
			loadedBlocks = new BitArray((int)((length + BlockSize - 1) / BlockSize));
		}

		protected void IW(ProgressChangedEventArgs e)
		{
			lastPercent = e.ProgressPercentage;
			// Copies the delegate to a local so that a concurrent removal cannot null it between
			// the check and the call.
			ProgressChangedEventHandler handler = progressChanged;
			if (handler != null) {
				handler(this, e);
			}
		}

		public override bool CanRead
		{
			get {
				CheckNotDisposed();
				return source.CanRead;
			}
		}

		public override bool CanSeek => CanRead;

		public override bool CanWrite {
			get {
				CheckNotDisposed();
				return source.CanWrite;
			}
		}

		public override void Flush()
		{
			CheckNotDisposed();
			source.Flush();
		}

		public override long Length {
			get {
				CheckNotDisposed();
				// Reads the source length live, while range clamping uses the length field set at
				// construction or in SetLength.
				return source.Length;
			}
		}

		public override long Position {
			get {
				return position;
			}
			set {
				long newPosition = Seek(value, SeekOrigin.Begin);
			}
		}
	}
}
