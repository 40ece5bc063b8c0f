/*
 * Copies a COM IStream into a Stream in fixed-size blocks, deciding the expected total before the
 * loop starts. When the length query throws, the total is an estimate that grows while copying and
 * is replaced by the real count at the end. base.ZL is checked before each read and before each
 * progress report, so it stops the copy early.
 */
using System;
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using ZALRELIN.Device;

namespace A
{
    /// <summary>
    /// Background task that copies a COM stream into a .NET stream and reports progress in whole
    /// percent. The completed handler given to the constructor is called with its state at the end.
    /// </summary>
    public class DCX : YMN
    {
        protected IStream b;
        protected Stream c;
        private Int32 blockSize;
        private Int64 totalLength;
        private Int64 copiedLength;

        public DCX(IStream stream, Stream destination, Int32 bufferSize) : this(stream, destination, bufferSize, null, LLN.I) { }

        public DCX(IStream stream, Stream destination, Int32 bufferSize, IAsyncTaskCompletedEventHandler completed, Object state)
            : base(completed == null ? null : new SyncCompletedHandler(completed), state)
        {
            b = stream;
            c = destination;
            blockSize = bufferSize;
        }

        protected override Boolean I(Object state)
        {
            Boolean lengthUnknown = false;

            // A 20 MiB (20 << 20 = 20,971,520 bytes) estimate, kept only when the length query
            // below throws, which also sets lengthUnknown.
            totalLength = 20 << 20;
            try
            {
                // When UFX.DL is true the total is UFX.I minus UFX.Z; otherwise it is UFX.I alone.
                if (UFX.DL(b))
                    totalLength = UFX.I(b) - UFX.Z(b);
                else
                    totalLength = UFX.I(b);
            }
            catch (Exception ex)
            {
                lengthUnknown = true;
                JKN.Z(CDN.I(307), ex);
            }

            copiedLength = 0;
            // A total of zero or less skips the copy, and the result is then true only for exactly
            // 0.
            if (totalLength > 0)
            {
                Int32 read, lastPercent = 0;

                // The buffer shrinks to the total but not below 4096 bytes; for example 1000 bytes
                // to copy with a 65536-byte buffer gives a 4096-byte buffer.
                if (blockSize > totalLength)
                    blockSize = Math.Max(4096, (Int32)totalLength);

                Byte[] buffer = WLN.I(blockSize);
                while (!base.ZL
                    && (read = UFX.I(b, buffer, 0, (Int32)QLN.I(buffer))) > 0)
                {
                    c.Write(buffer, 0, read);

                    copiedLength += read;
                    Int32 percent = (Int32)(copiedLength * 100 / totalLength);

                    // With an estimated total, reaching 90% adds another 20 MiB. For example, 19
                    // MiB of 20 MiB is 95%, which becomes 19 of 40, or 47%, and is not reported
                    // because it is below lastPercent.
                    if (lengthUnknown
                        && percent >= 90)
                    {
                        totalLength += 20 << 20;
                        percent = (Int32)(copiedLength * 100 / totalLength);
                    }

                    // Only a rise in the whole percent is reported, so each percent value is sent
                    // at most once.
                    if (percent > lastPercent)
                    {
                        if (!base.ZL)
                            base.IW(percent, b);
                        lastPercent = percent;
                    }

                    // For a known total the loop stops once that many bytes are written, even if
                    // the stream has more.
                    if (!lengthUnknown
                        && copiedLength >= totalLength)
                        break;
                }

                // After a completed copy of unknown size, the real count becomes the total and a
                // final 100% is sent, which also makes the result true.
                if (lengthUnknown
                    && !base.ZL
                    && base.Succeeded)
                {
                    totalLength = copiedLength;
                    if (lastPercent < 100)
                    {
                        lastPercent = 100;
                        base.IW(lastPercent, b);
                    }
                }
            }

            // True only when the copied count equals the total.
            return copiedLength == totalLength;
        }

        /// <summary>
        /// VV and YV expose the total and copied byte counts as held in the fields.
        /// </summary>
        public Int64 VV { get { return totalLength; } }
        public Int64 YV { get { return copiedLength; } }
    }
}
