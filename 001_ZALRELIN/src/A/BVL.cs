using System;
using System.IO;

namespace A
{
	public class BVL : IDisposable
	{
		private RVL owner;
		private long handle;
		private string path;
		private VVL mode;
		internal static volatile int qd;

		public BVL(RVL I, string Z, VVL DL)
		{
			owner = I;
			mode = DL;
			path = Z;
		}

		~BVL()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				afd();
			}
		}

		public FQL I()
		{
			// A code from the WL, QL, XL, NL group logs, calls WL then DL on the owner and loops
			// once more; a second such code throws. If BL turns false after that reconnect, the
			// loop ends and that code, for example FQL.WL, is returned without an exception.
			bool retried = false;
			FQL result = FQL.I;
			// Exits without opening when the owner reports no connection, returning the last
			// result (throws when no attempt was made).
			while (((VOL)owner).BL)
			{
				handle = 0L;
				result = owner.Service.I(path, mode, out handle);
				if (result == FQL.I)
				{
					qd++;
					return result;
				}
				switch (result)
				{
					case FQL.OL:
						if (mode == VVL.LL)
						{
							throw new MOB(string.Format(KOL.I(41374), NKN.DL(path)));
						}
						throw new XOB(path);
					case FQL.LL:
						throw new JOB();
					case FQL.ZL:
						throw new ROB();
					case FQL.WL:
					case FQL.QL:
					case FQL.XL:
					case FQL.NL:
						break;
					default:
						if (mode == VVL.LL)
						{
							throw new NOB(string.Format(KOL.I(41427), path), (int)result);
						}
						throw new DeviceInfoException(string.Format(KOL.I(41482), path, (int)result), (int)result);
				}
				if (retried)
				{
					throw new DeviceInfoException(KOL.I(41339));
				}
				JKN.I(KOL.I(41272), MKN.Error);
				owner.WL();
				owner.DL();
				retried = true;
			}
			if (result == FQL.I)
			{
				throw new DeviceInfoException("The file could not be opened because there is no connection.");
			}
			return result;
		}

		public void afd()
		{
			// Resetting handle at the end turns a repeat call into a no-op, so qd drops once per
			// open.
			if (handle == 0L)
			{
				return;
			}
			qd--;
			FQL val = LL();
			// Reads the raw field rather than Service, whose getter may call DL before returning.
			YQL b_ = owner.b_;
			if (b_ != null)
			{
				if (((VOL)owner).BL)
				{
					b_.I(handle);
				}
			}
			handle = 0L;
		}

		public FQL Z()
		{
			return owner.Service.I(handle, EQL.Z);
		}

		public FQL DL()
		{
			return owner.Service.I(handle, EQL.DL);
		}

		public FQL LL()
		{
			return FQL.I;
		}

		public FQL I(byte[] I, int Z, int DL, out int LL)
		{
			return owner.Service.I(handle, I, Z, DL, out LL);
		}

		public FQL Z(byte[] I, int Z, int DL, out int LL)
		{
			return owner.Service.Z(handle, I, Z, DL, out LL);
		}

		public FQL I(long I)
		{
			return owner.Service.DL(handle, I);
		}

		public FQL I(SeekOrigin I, long Z)
		{
			return owner.Service.I(handle, I, Z);
		}

		public FQL I(out long I)
		{
			return owner.Service.I(handle, out I);
		}

		public long Length
		{
			get
			{
				// Saves the position, seeks to the end to read the length, then seeks back: at
				// position 100 in a 500-long file it returns 500 and leaves the position at 100.
				long position;
				FQL val = I(out position);
				I(SeekOrigin.End, 0L);
				long length;
				I(out length);
				I(SeekOrigin.Begin, position);
				return length;
			}
		}

		public bool IsOpen => handle != 0;

		public string Path => path;

		public VVL Mode => mode;
	}
}
