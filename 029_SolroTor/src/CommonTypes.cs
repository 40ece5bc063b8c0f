/*
 * Holds a composition overlay record (image, alignment, bounds, opacity and timing) and a frame
 * grabber that pulls single samples from a video source. The grabber is gated by Enable and
 * Disable. GetImage waits briefly for the ready flag and marks itself busy while it reads. Disable
 * waits for the busy flag to clear before turning the ready flag off. Both types free what they
 * hold when disposed.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

using Utility.ComUtility;
using WsMultimedia;

namespace SolroTor
{
    public class WsApiCompositionOverlay : ReferenceObject, IWsApiCompositionOverlay
    {
        IntPtr _buffer;
        IntPtr _auxBuffer;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        WsApiImage _image;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ImageAlignment _align;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        WsApiRect _bounds;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int _opacity;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        long _startTime;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        long _duration;

        /// <summary>
        /// Bounds start out empty, through RectUtility, rather than as a zeroed default.
        /// </summary>
        public WsApiCompositionOverlay()
        {
            WsApiRect bounds = default(WsApiRect);
            RectUtility.SetEmpty(ref bounds);
            Bounds = bounds;
        }

        protected override void OnDisposing(bool disposing)
        {
            FreeBuffers();
            base.OnDisposing(disposing);
        }

        /// <summary>
        /// Each buffer is freed only if set and is zeroed afterwards, so a second call does
        /// nothing.
        /// </summary>
        private void FreeBuffers()
        {
            if (_buffer != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(_buffer);
                _buffer = IntPtr.Zero;
            }
            if (_auxBuffer != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(_auxBuffer);
                _auxBuffer = IntPtr.Zero;
            }
        }

        /// <summary>
        /// True only when there is an image of positive width and height and opacity above zero. A
        /// 0x480 image or opacity 0 both give false.
        /// </summary>
        public bool IsVisible()
        {
            bool visible;
            if (Image != null && Image.Width > 0 && Image.Height > 0)
                visible = Opacity > 0;
            else
                visible = false;
            return visible;
        }

        public WsApiImage Image { get { return _image; } set { _image = value; } }
        public ImageAlignment Align { get { return _align; } set { _align = value; } }
        public WsApiRect Bounds { get { return _bounds; } set { _bounds = value; } }
        public int Opacity { get { return _opacity; } set { _opacity = value; } }
        public long StartTime { get { return _startTime; } set { _startTime = value; } }
        public long Duration { get { return _duration; } set { _duration = value; } }
	}

	public class WsApiFrameGrabber : ReferenceObject, IWsApiFrameGrabber
	{
        WsWMVSampleReader _reader;
        /// <summary>
        /// _ready is set by Enable and Disable and polled by GetImage, which is why it is volatile.
        /// _busy is true only while GetImage is reading a sample.
        /// </summary>
        volatile bool _ready;
        bool _busy;

        public WsApiFrameGrabber()
        {
        }

        protected override void OnDisposing(bool disposing)
        {
            if (_reader != null)
            {
                _reader.Dispose();
                _reader = null;
            }
            base.OnDisposing(disposing);
        }

        public void Enable()
        {
            _ready = true;
        }

        /// <summary>
        /// Sleeps 1 ms at a time until a read in progress ends, then clears the ready flag so later
        /// GetImage calls time out.
        /// </summary>
        public void Disable()
        {
            while (_busy)
            {
                Thread.Sleep(1);
            }
            _ready = false;
        }

        /// <summary>
        /// Replaces any earlier reader, disposing it first.
        /// </summary>
        public void SetSource(IWsWMVVideoSource source)
        {
            if (_reader != null)
                _reader.Dispose();
            _reader = new WsWMVSampleReader(source);
        }

        /// <summary>
        /// Reads one sample and throws it away, moving the reader forward by one sample.
        /// </summary>
        public void Skip()
        {
            if (_reader != null)
                _reader.ReadSample();
        }

        public WsApiImage GetImage(int width, int height)
        {
            WsApiImage image = null;
            if (_reader == null)
                return image;

            // Waits up to about 100 ms of tick count for Enable and returns null on timeout.
            // Subtracting int tick counts still gives the right gap when the counter wraps.
            int start = Environment.TickCount;
            while (!_ready)
            {
                Thread.Sleep(1);
                int now = Environment.TickCount;
                if (now - start > 100)
                    return image;
            }

            if (_ready)
            {
                _busy = true;
                try
                {
                    IWsMediaSample sample = _reader.ReadSample();
                    // A null or zero-sized sample yields null. When both requested sizes are
                    // positive, the CreateImage path is used; otherwise the sample is converted as
                    // is.
                    if (sample != null && sample.GetWidth() > 0 && sample.GetHeight() > 0)
                    {
                        if (width > 0 && height > 0)
                            image = CreateImage(sample, width, height);
                        else
                            image = WsApiSampleImage.FromSample(sample);
                    }
                }
                finally
                {
                    _busy = false;
                }
            }
            return image;
        }

        private WsApiImage CreateImage(IWsMediaSample sample, int width, int height)
        {
            WsApiSampleImage image = WsApiSampleImage.FromSample(sample);
            return image;
        }

        /// <summary>
        /// The reader exposed as a video source. Null until SetSource is called.
        /// </summary>
        public IWsWMVVideoSource Source { get { return _reader; } }
	}
}
