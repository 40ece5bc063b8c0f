/*
 * Copies a source stream into a destination in a loop for a YMN job and reports percentage
 * progress through base.IW. The total comes from the source length. If reading it throws, a
 * provisional total is used and grown as the copy approaches it. The result is true only when the
 * copied count matches the final total.
 */
using System;
using System.IO;


using ZALRELIN;

namespace A
{
	public class BDN : YMN
	{
		protected Stream bl;

		protected Stream Z;

		private int bufferSize;

		private long totalLength;

		private long copiedLength;

		public long VV => totalLength;

		public long YV => copiedLength;

		public BDN(Stream source, Stream destination, int bufferSize)
			: this(source, destination, bufferSize, null, LLN.I)
		{
		}

		public BDN(Stream source, Stream destination, int bufferSize, ZALRELIN.Device.SyncCompletedHandler completed, object state)
			: base(completed, state)
		{
			bl = source;
			Z = destination;
			this.bufferSize = bufferSize;
		}

		protected override bool I(object state)
		{
			bool lengthUnknown = false;
			totalLength = 20971520L;
			try
			{
				if (bl.CanSeek)
				{
					totalLength = bl.Length - bl.Position;
				}
				else
				{
					totalLength = bl.Length;
				}
			}
			catch (Exception ex)
			{
				lengthUnknown = true;
				JKN.Z(CDN.I(307), ex);
			}
			copiedLength = 0L;
			if (totalLength > 0)
			{
				int read;
				int lastPercent = 0;
				// The buffer shrinks to the data size but not below 4096, so 81920 with a total of
				// 1000 becomes 4096. Sizes of 1024 or less rise to 1024.
				if ((long)bufferSize > totalLength)
				{
					bufferSize = (int)Math.Max(4096L, totalLength);
				}
				else if (bufferSize <= 1024)
				{
					bufferSize = 1024;
				}
				byte[] buffer = new byte[bufferSize];
				while (!base.ZL && (read = bl.Read(buffer, 0, buffer.Length)) > 0)
				{
					Z.Write(buffer, 0, read);
					copiedLength += read;
					int percent = (int)(copiedLength * 100L / totalLength);
					// With the provisional total of 20971520, copying 18874368 bytes gives 90%, so
					// the total grows to 41943040 and the percent is recomputed as 45.
					if (lengthUnknown && percent >= 90)
					{
						totalLength += 20971520L;
						percent = (int)(copiedLength * 100L / totalLength);
					}
					if (percent > lastPercent)
					{
						if (!base.ZL)
						{
							base.IW(percent, bl);
						}
						lastPercent = percent;
					}
				}
				if (lengthUnknown && !base.ZL && base.Succeeded)
				{
					totalLength = copiedLength;
					if (lastPercent < 100)
					{
						lastPercent = 100;
						base.IW(lastPercent, bl);
					}
				}
				if (!base.ZL)
				{
					Z.Flush();
				}
			}
			return copiedLength == totalLength;
		}
	}
}
