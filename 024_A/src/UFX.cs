/*
 * UFX copies COM IStreams into .NET streams or files, either directly with a read/write loop or by
 * building a DCX or LCX background task. The validating overloads run their checks in a fixed
 * order before any copy work begins, so the exception type depends on which check fails first.
 * Several overloads supply the default buffer size a.
 */
using System;
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using ZALRELIN.Device;

namespace A
{
    [YYN]
    public static partial class UFX
    {
        /// <summary>
        /// Default buffer size, 0x14000 = 81920 bytes.
        /// </summary>
        public const Int32 a = 0x14000;

        [YYN]
        public static
        Boolean cf(IStream stream)
        {
            // cf, cg and DL make the same comparison against VLN.I, so all three agree for any
            // stream.
            return stream != VLN.I;
        }

        [YYN]
        public static
        Boolean cg(IStream stream)
        {
            return stream != VLN.I;
        }

        [YYN]
        public static
        Boolean DL(IStream stream)
        {
            return stream != VLN.I;
        }

        [YYN]
        public static void I(IStream stream, Stream destination)
        {
            I(stream, destination, a);
        }

        [YYN]
        public static void I(IStream stream, String path, Int32 bufferSize)
        {
            // File.Create creates or truncates the file, and the using block closes it even if the
            // copy throws.
            using (Stream file = File.Create(path))
                I(stream, file);
        }

        [YYN]
        public static void I(IStream stream, Stream destination, Int32 bufferSize)
        {
            // A non-positive buffer is reported first, then a null destination, then an unusable
            // stream. A destination that can neither read nor write counts as disposed before the
            // write check runs.
            if (bufferSize <= 0)
                throw new ArgumentOutOfRangeException(CDN.I(1), CDN.I(22));
            if (destination == null)
                throw new ArgumentNullException(CDN.I(87));
            if (!cf(stream) && !cg(stream))
                throw new ObjectDisposedException(CDN.I(110), CDN.I(123));
            if (!destination.CanRead && !destination.CanWrite)
                throw new ObjectDisposedException(CDN.I(87), CDN.I(123));
            if (!cf(stream))
                throw new NotSupportedException(CDN.I(150));
            if (!destination.CanWrite)
                throw new NotSupportedException(CDN.I(213));

            Copy(stream, destination, bufferSize);
        }

        private static void Copy(IStream source, Stream destination, Int32 bufferSize)
        {
            Byte[] buffer = WLN.I(bufferSize);
            Int32 read;

            // Copying ends only when a read returns 0; a short read does not stop it.
            while ((read = UFX.I(source, buffer, 0, bufferSize)) > 0)
            {
                destination.Write(buffer, 0, read);
            }
        }

        /// <summary>
        /// Same as cj with the default buffer size.
        /// </summary>
        [YYN]
        public static YMN ch(IStream stream, Stream destination)
        {
            return cj(stream, destination, a);
        }

        [YYN]
        public static YMN ci(IStream stream, String path, Int32 bufferSize)
        {
            // No completion handler; LLN.I is the state.
            return I(stream, path, bufferSize, null, LLN.I);
        }

        [YYN]
        public static YMN I(IStream stream, String path, Int32 bufferSize, IAsyncTaskCompletedEventHandler completed, Object state)
        {
            if (bufferSize <= 0)
                throw new ArgumentOutOfRangeException(CDN.I(1), CDN.I(22));
            if (path == null)
                throw new ArgumentNullException(CDN.I(276));
            if (!cf(stream) && !cg(stream))
                throw new ObjectDisposedException(CDN.I(110), CDN.I(123));
            if (!cf(stream))
                throw new NotSupportedException(CDN.I(150));

            // Only path is checked here; the file is created inside LCX.I when the task runs.
            LCX monitor = new LCX(stream, path, bufferSize, completed, state);
            return monitor;
        }

        [YYN]
        public static YMN I(IStream stream, Stream destination, IAsyncTaskCompletedEventHandler completed, Object state)
        {
            // Uses the default buffer size a.
            return I(stream, destination, a, completed, state);
        }

        [YYN]
        public static YMN cj(IStream stream, Stream destination, Int32 bufferSize)
        {
            // Passes no completion handler and LLN.I as the state.
            return I(stream, destination, a, null, LLN.I);
        }

        [YYN]
        public static YMN I(IStream stream, Stream destination, Int32 bufferSize, IAsyncTaskCompletedEventHandler completed, Object state)
        {
            // Same checks, in the same order, as the synchronous copy overload.
            if (bufferSize <= 0)
                throw new ArgumentOutOfRangeException(CDN.I(1), CDN.I(22));
            if (destination == null)
                throw new ArgumentNullException(CDN.I(87));
            if (!cf(stream) && !cg(stream))
                throw new ObjectDisposedException(CDN.I(110), CDN.I(123));
            if (!destination.CanRead && !destination.CanWrite)
                throw new ObjectDisposedException(CDN.I(87), CDN.I(123));
            if (!cf(stream))
                throw new NotSupportedException(CDN.I(150));
            if (!destination.CanWrite)
                throw new NotSupportedException(CDN.I(213));

            // DCX may later shrink the buffer to the stream's total length.
            DCX monitor = new DCX(stream, destination, bufferSize, completed, state);
            return monitor;
        }
    }
}
