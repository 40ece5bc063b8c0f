/*
 * Drives a media conversion through COM objects: MediaConverter creates a graph object when
 * constructed, queues inputs through AddSource, and Run wires each source's default video and
 * audio streams into encoders and renderers before starting the graph. Engine callbacks reach
 * OnEngineEvent, which turns them into Progress events. The nested settings objects are created
 * lazily and supply the profile, flags and subtitle file that Run reads. MediaSource and
 * MediaFactory share one lazily created static graph pointer in MediaFactory to open media, create
 * sources and create views. When the caller passes no stream descriptions, they pick default
 * streams through MediaInfo. Disposal releases the COM references each object holds.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using PD = System.ComponentModel;

namespace A
{
    public class MediaConverter : SNR
	{
		/// <summary>
		/// Raw interface pointer from RIR.I in the constructor. The Graph property wraps it again
		/// on each access, and OL releases it after every other reference.
		/// </summary>
		private IntPtr m_ptr;
		/// <summary>
		/// m_flt wraps m_ptr, while m_fltc and m_mc are taken from it in the constructor. OL
		/// releases all three separately.
		/// </summary>
		private XNR m_flt;
		private TNR m_fltc;
		private NNR m_mc;
		private RangeSelector m_select;
		private EncodeSettings m_rc;
		private SubtitleSettings m_sub;
		private string m_fn;
		/// <summary>
		/// When set, Run hands this stream to m_mc instead of the output directory.
		/// ReleaseOutputStream passes it to XJW.I and clears it.
		/// </summary>
		private CAW m_ws;
		private WJR m_bGFinished;
		/// <summary>
		/// Created once in the constructor and handed to graph.WL on every Run, so each run reports
		/// through the same OnEngineEvent callback.
		/// </summary>
		private JNR m_evt;
		/// <summary>
		/// Total length summed from the sources in Run, or 180.0 when no source gives a positive
		/// length. OnEngineEvent divides by it to get the percentage.
		/// </summary>
		private double m_length;
		/// <summary>
		/// Backing value of Interval, 200 by default.
		/// </summary>
		private int m_sv;
		/// <summary>
		/// m_sn holds the last reported percentage and m_rt the last reported time. Run resets
		/// both, so progress within a run only moves forward.
		/// </summary>
		private int m_sn;
		private long m_rt;
		private List<SourceEntry> m_Rcrvs;

		public MediaConverter()
		{
			m_sv = 200;
			m_rt = -1;
			m_Rcrvs = new List<SourceEntry>();
			// A nonzero result aborts construction with MIR carrying that code, before any wrapper
			// is created from m_ptr.
			int hr = RIR.I(VRR.FL, null, 1, VRR.VW, out m_ptr);
			if (hr != 0)
				throw new MIR(LYR.I(5631), hr);
			m_flt = (XNR)Marshal.GetObjectForIUnknown(m_ptr);
			m_fltc = m_flt.DW();
			m_mc = m_flt.LW();
			m_evt = new JNR(OnEngineEvent);
		}
		/// <summary>
		/// Releases the objects taken from m_flt before m_flt itself, then the output stream, then
		/// the raw pointer. Each field ends cleared, so a repeated call finds nulls and releases
		/// nothing more.
		/// </summary>
		protected override void OL(bool disposing)
		{
			if (m_fltc != null)
				Marshal.ReleaseComObject(m_fltc);
			if (m_mc != null)
				Marshal.ReleaseComObject(m_mc);
			XNR flt = m_flt;
			if (flt != null)
			{
				m_flt = null;
				Marshal.FinalReleaseComObject(flt);
			}
			ReleaseOutputStream();

            IntPtr ptr = m_ptr;
            if (ptr != IntPtr.Zero)
            {
                m_ptr = IntPtr.Zero;
                Marshal.Release(ptr);
            }
			m_flt = null;
			m_fltc = null;
			m_mc = null;
			base.OL(disposing);
		}
		/// <summary>
		/// Sources are only queued here. Nothing is opened until Run walks m_Rcrvs in insertion
		/// order.
		/// </summary>
		public void AddSource(string fileName, FAR format, GTR info)
		{
			m_Rcrvs.Add(new SourceEntry(fileName, null, format, info));
		}
		/// <summary>
		/// SourceEntry turns the null file name into an empty string.
		/// </summary>
		public void AddSource(EAW stream, FAR format, GTR info)
		{
			m_Rcrvs.Add(new SourceEntry(null, stream, format, info));
		}
		private void ReleaseOutputStream()
		{
			if (m_ws != null)
			{
				XJW.I(m_ws);
				m_ws = null;
			}
		}

        /// <summary>
        /// Maps engine notifications to ConvertEventArgs and raises Progress. It returns 1 to the
        /// engine when a handler set Cancel, and 0 otherwise.
        /// </summary>
        private int OnEngineEvent(ANR code, long time, IntPtr param1, IntPtr param2)
		{
			LJR ev;
			int pos = m_sn;
			switch (code)
			{
				case ANR.PL:
					// Example: with m_length 180.0 and time 900000000, pos is 900000000 / 100000.0
					// / 180.0 = 50. With time 9000000 it is 0.5, truncated to 0.
					pos = (int)(time / 100000.0 / m_length);
					// Reports only when both the time and the percentage advance. Repeats and
					// backward steps return 0 without an event.
					if (time > m_rt && pos > m_sn)
					{
						m_rt = time;
						m_sn = pos;
						// The clamp comes after m_sn is stored, so m_sn keeps the unclamped value
						// while the event always carries 0 to 100.
						pos = Math.Max(0, Math.Min(100, pos));
						ev = LJR.Z;
					}
					else
						return 0;
					break;
				case ANR.VL:
					ev = LJR.DL;
					break;
                // These three codes share one event kind.
                case ANR.Z:
                case ANR.DL:
                case ANR.SL:
                    ev = LJR.QL;
                    break;
				case ANR.XL:
					ev = LJR.PL;
					break;
				case ANR.LL:
					ev = LJR.SL;
					break;
				case ANR.WL:
					ev = LJR.XL;
					break;
				// ANR.OL and any unlisted code are swallowed without raising Progress.
				case ANR.OL:
				default:
					return 0;
			}
			ConvertEventArgs args = new ConvertEventArgs(ev, pos);
			OnProgress(args);
			return args.Cancel ? 1 : 0;
		}

		/// <summary>
		/// Copies the delegate into a local first, so a handler removed between the null check and
		/// the call cannot cause a null invocation.
		/// </summary>
		private void OnProgress(ConvertEventArgs args)
		{
            WJR eh = m_bGFinished;
			if (eh != null)
                eh(this, args);
		}

		/// <summary>
		/// Builds and runs the conversion graph from the sources added so far. m_rc is created
		/// through Settings when it has not been read yet.
		/// </summary>
		private int Run()
		{
			// Graph wraps the same m_ptr that m_flt was built from.
			XNR graph = Graph;
			graph.Z();
			graph.LL(NTR.Z);
			m_fltc.I(YTR.Z);
			graph.WL(m_evt, IntPtr.Zero);
			int streamCount = -1;
			int videoIndex = -1;
			int audioIndex = -1;
			// Reading Settings creates m_rc on first use, so the profile defaults come from
			// EncodeSettings when nothing was set. The profile's fr and Z fields start out as the
			// no-video and no-audio flags.
			NHR profile = Settings.m_profile;
			bool noVideo = profile.fr;
			bool noAudio = profile.Z;
			m_length = 0.0;
			// Each source's default streams are attached with consecutive indices, video before
			// audio. Two sources that both have video and audio get indices 0, 1, 2 and 3.
			foreach (SourceEntry entry in m_Rcrvs)
			{
				IntPtr pUnknown = IntPtr.Zero;
				// A stream source gets an extra IUnknown reference here, which is released at the
				// end of the loop body.
				if (entry.i_so != null)
					pUnknown = Marshal.GetIUnknownForObject(entry.i_so);
				IntPtr source = m_fltc.Z(entry.i_fn, entry.i_so, entry.i_sw, entry.i_ci);
				YIR media = m_fltc.WL(source);
				if (media != null)
				{
					MediaInfo info = new MediaInfo(media);
					ETR videoStream = null;
					ETR audioStream = null;
					info.SelectDefaultStreams(ref videoStream, ref audioStream);
					Marshal.FinalReleaseComObject(media);
					// Once one source lacks a video or audio stream, the matching flag stays set
					// for all later sources and for the rest of Run.
					if (videoStream == null)
						noVideo = true;
					if (!noVideo)
					{
						videoIndex = ++streamCount;
						m_fltc.SL(source, videoStream.DL, false, videoIndex);
					}
					if (audioStream == null)
						noAudio = true;
					if (!noAudio)
					{
						audioIndex = ++streamCount;
						m_fltc.SL(source, audioStream.DL, false, audioIndex);
					}
					// Only positive lengths are summed, so a source reporting zero or a negative
					// length adds nothing.
					double sourceLength = info.Length;
					if (sourceLength > 0.0)
						m_length += sourceLength;
				}
				if (pUnknown != IntPtr.Zero)
				{
					// Release returns the remaining count. At zero or below, the entry's stream is
					// handed to XJW.I.
					int refer = Marshal.Release(pUnknown);
					if (refer <= 0)
						XJW.I(entry.i_so);
				}
			}
			// The 180.0 fallback keeps the division in OnEngineEvent off a zero length.
			if (m_length <= 0.0)
				m_length = 180.0;
			graph.NL();
			m_mc.I(m_rc.Flags);
			// When an output name is set, a stream in m_ws takes priority over the name's
			// directory. The bare file name is passed afterwards either way.
			if (!string.IsNullOrEmpty(m_fn))
			{
				if (m_ws != null)
					m_mc.VL(m_ws);
				else
					m_mc.BL(Path.GetDirectoryName(m_fn));
				m_mc.OL(Path.GetFileName(m_fn));
			}
			if (!noVideo)
			{
				// If no source added a video index, because none yielded media, a fresh index is
				// allocated.
				if (videoIndex < 0)
					videoIndex = ++streamCount;
				// Marks this call as video only: the no-video flag is false and the no-audio flag
				// true. The audio call below does the reverse.
				profile.fr = noVideo;
				profile.Z = true;
				m_mc.LL(videoIndex, ref profile, IntPtr.Zero);
				// Only these two values set an aspect ratio, 16:9 or 4:3. Any other value leaves
				// it untouched.
				switch (profile.I.ff)
				{
					case UAR.LL:
						m_mc.WL(0, 16, 9);
						break;
					case UAR.WL:
						m_mc.WL(0, 4, 3);
						break;
				}
			}
			if (!noAudio)
			{
				if (audioIndex < 0)
					audioIndex = ++streamCount;
				profile.fr = true;
				profile.Z = noAudio;
				m_mc.LL(audioIndex, ref profile, IntPtr.Zero);
			}
			graph.SL();
			if (!noVideo)
			{
				// Each encoder is configured from the graph's config object for its index. Its
				// output and a renderer are then plugged back into the graph at that same index.
				IGR videoEncoder = new IGR();
				NMR videoConfig = graph.ZL(videoIndex);
				videoEncoder.I(videoConfig);
				if (!JEN.LL && videoConfig != null)
					Marshal.ReleaseComObject(videoConfig);
				YRR videoSettings = videoEncoder.lh();
				videoSettings.I(profile.I.fc, profile.I.Z);
				videoSettings.DL(profile.I.fg);
				videoSettings.WL(profile.I.ff);
				// The Subtitle property creates m_sub when needed, so the lines inside can read
				// m_sub. A subtitle is attached only when the named file exists.
				if (File.Exists(Subtitle.m_FFileName))
				{
					KRR subtitles = videoEncoder.li();
					ERR subtitle = subtitles.Z(m_sub.m_FFileName, new JAW(m_sub.m_FFileName));
					subtitle.DL(m_sub.m_sn);
				}
				NMR videoOutput = videoEncoder.I();
				graph.OL(videoIndex, videoOutput);
				if (!JEN.LL && videoOutput != null)
					Marshal.ReleaseComObject(videoOutput);
				RMR videoRenderer = graph.GL(videoIndex);
				graph.PL(videoIndex, videoRenderer);
				if (!JEN.LL && videoRenderer != null)
					Marshal.ReleaseComObject(videoRenderer);
			}
			if (!noAudio)
			{
				BNR audioEncoder = new BNR();
				NMR audioConfig = graph.ZL(audioIndex);
				audioEncoder.I(audioConfig);
				if (!JEN.LL && audioConfig != null)
					Marshal.ReleaseComObject(audioConfig);
				ORR audioSettings = audioEncoder.DL();
				audioSettings.I(profile.fq.fn);
				audioSettings.DL(profile.fq.Z);
				NMR audioOutput = audioEncoder.Z();
				graph.OL(audioIndex, audioOutput);
				if (!JEN.LL && audioOutput != null)
					Marshal.ReleaseComObject(audioOutput);
				RMR audioRenderer = graph.GL(audioIndex);
				graph.PL(audioIndex, audioRenderer);
				if (!JEN.LL && audioRenderer != null)
					Marshal.ReleaseComObject(audioRenderer);
			}
			graph.VL();
			// Clears the last progress time and percentage so that the new run reports from the start.
			m_rt = -1;
			m_sn = 0;
			// The graph's result code is returned unchanged to Start and Reset.
			return graph.JL();
		}
		
		public int Start(double offset, double length)
		{
            // !(length > 0.0) is true for zero, negative and NaN lengths, and all of these call
            // Seek(0.0) before Run.
            if (!(length > 0.0))
            {
                Seek(0.0);
            }
            return Run();
		}
		public int Reset()
		{
			Seek(0.0);
			return Run();
		}
		/// <summary>
		/// The Direct methods act on the graph already built by Run without rebuilding it, and
		/// return its result code.
		/// </summary>
		public int DirectStart()
		{
			return Graph.AL();
		}
		public int DirectPause()
		{
			return Graph.TL();
		}
		public int DirectStop()
		{
			return Graph.HL();
		}

        /// <summary>
        /// Wraps m_ptr on each access rather than returning the cached m_flt.
        /// </summary>
        private XNR Graph
        {
            get
            {
                return (XNR)Marshal.GetObjectForIUnknown(m_ptr);
            }
        }

        public void Seek(double position)
        {
        }

        public String OutputFileName
		{
			get
			{
				return m_fn;
			}
			set
			{
				// Null is stored as an empty string, so Run's IsNullOrEmpty check treats both
				// alike.
				if (value == null)
					value = string.Empty;
				if (value != m_fn)
				{
					m_fn = value;
				}
			}
		}
		public CAW OutputStream
		{
			get
			{
				return m_ws;
			}
			set
			{
				if (value != m_ws)
				{
					m_ws = value;
				}
			}
		}
        /// <summary>
        /// Created lazily around m_mc and cached, so every caller shares one selector.
        /// </summary>
        public RangeSelector Selection
		{
			get
			{
				if (m_select == null)
					m_select = new RangeSelector(m_mc);
				return m_select;
			}
		}
        /// <summary>
        /// Created lazily around m_flt. Run reads the same instance, so values the caller sets here
        /// are the ones Run uses.
        /// </summary>
        public EncodeSettings Settings
		{
			get
			{
				if (m_rc == null)
					m_rc = new EncodeSettings(m_flt);
				return m_rc;
			}
		}
        public SubtitleSettings Subtitle
		{
			get
			{
				if (m_sub == null)
					m_sub = new SubtitleSettings();
				return m_sub;
			}
		}
		public int Interval
		{
			get { return m_sv; }
			set { m_sv = value; }
		}

		/// <summary>
		/// Custom accessors keep handlers in m_bGFinished, which OnProgress invokes.
		/// </summary>
		public event WJR Progress
        {
            add
            {
                m_bGFinished = (WJR)Delegate.Combine(m_bGFinished, value);
            }
            remove
            {
                m_bGFinished = (WJR)Delegate.Remove(m_bGFinished, value);
            }
        }
		#region public class
		public class RangeSelector
		{
			private NNR m_ms;
			private KTR m_mode;
			private uint m_t;

            internal RangeSelector(NNR output)
			{
				m_ms = output;
			}

			/// <summary>
			/// Stores the mode and value, but only KTR.DL and KTR.Z are forwarded to m_ms. Any
			/// other mode is just remembered.
			/// </summary>
			public void Set(KTR mode, uint value)
			{
				m_mode = mode;
				m_t = value;
				switch (mode)
				{
					case KTR.DL:
						m_ms.PL(value);
                        break;
                    case KTR.Z:
                        m_ms.SL(value);
						break;
				}
			}

			public void SetTime(uint milliseconds)
			{
				Set(KTR.Z, milliseconds);
			}

			public void SetTime(double seconds)
			{
				// Seconds are scaled to milliseconds and truncated, so 1.2345 becomes 1234.
				uint t = (uint)(seconds * 1000);
				Set(KTR.Z, t);
			}

			public void SetIndex(uint index)
			{
				Set(KTR.DL, index);
			}

			public KTR ReplayMode
			{
				get
				{
					return m_mode;
				}
			}
			public uint Value
			{
				get
				{
					return m_t;
				}
			}
			/// <summary>
			/// Count and the indexer query m_ms on every access and are not cached.
			/// </summary>
			public int Count
			{
				get
				{
					return m_ms.XL();
				}
			}
			public string this[int index]
			{
				get
				{
					return m_ms.NL(index);
				}
			}
		}
        public class EncodeSettings
		{
			private XNR m_flt;
			internal NHR m_profile;

			internal EncodeSettings(XNR graph)
			{
				m_flt = graph;
				// FYR.I fills the profile that Run later reads through m_profile.
				FYR.I(ref m_profile);
			}
			public uint Flags
			{
				get
				{
					return m_profile.fs;
				}
				set
				{
					m_profile.fs = value;
				}
			}
			public bool IsPlaySubtitle
			{
				get
				{
					return m_profile.I.fm.ez;
				}
				// The getter reads only the video side, but the setter writes the value to both
				// the video and audio sub-fields.
				set
				{
					m_profile.I.fm.ez = value;
					m_profile.fq.fp.ez = value;
				}
			}
			public NHR Profile
			{
				get
				{
					return m_profile;
				}
				set
				{
					m_profile = value;
				}
			}
			public long n_Length
			{
				get
				{
					return -1;
				}
			}
		}
        public class SourceEntry
        {
            public SourceEntry(string fileName, EAW stream, FAR format, GTR info)
            {
                // The file name is never null here, which lets Run pass it on without a check.
                i_fn = (fileName == null ? string.Empty : fileName);
                i_so = stream;
                i_sw = format;
                i_ci = info;
            }

            public string i_fn;
            public EAW i_so;
            public FAR i_sw;
            public GTR i_ci;
        }
        public class SubtitleSettings
		{
			/// <summary>
			/// Run checks m_FFileName with File.Exists and passes m_sn to the created subtitle
			/// entry.
			/// </summary>
			public string m_FFileName;
			public int m_sn;
			internal MHR m_subMedia;

			public SubtitleSettings()
			{
                CYR.I(ref m_subMedia);
			}

			public MHR Media
			{
				get
				{
					return m_subMedia;
				}
				set
				{
					m_subMedia = value;
				}
			}
		}
		#endregion public class
	}

    /// <summary>
    /// A handler that sets Cancel makes OnEngineEvent return 1 to the engine.
    /// </summary>
    public class ConvertEventArgs : PD.CancelEventArgs
    {
        private LJR m_ec;
        private int m_pos;

        public ConvertEventArgs(LJR code, int position)
        {
            m_ec = code;
            m_pos = position;
        }
        public LJR Event
        {
            get
            {
                return m_ec;
            }
        }
        public int Position
        {
            get
            {
                return m_pos;
            }
        }
    }


    public class MediaSource : SNR, OJR, BJR, VJR
    {
        private XIR m_source;

		public MediaSource(string fileName, EHR format, ETR video, ETR audio, FAR options)
		{
            m_source = MediaFactory.CreateSource(fileName, format, video, audio, options);
		}
        public MediaSource(System.Runtime.InteropServices.ComTypes.IStream stream, string fileName, EHR format, ETR video, ETR audio, FAR options)
        {
            // The IStream is wrapped in a TAW together with the file name before it reaches
            // MediaFactory.
            m_source = MediaFactory.CreateSource(fileName, new TAW(stream, fileName, true), format, video, audio, options);
        }
		public MediaSource(string fileName, EAW stream, EHR format, ETR video, ETR audio, FAR options)
		{
            m_source = MediaFactory.CreateSource(fileName, stream, format, video, audio, options);
		}
        /// <summary>
        /// The shorter constructors pass EHR.I and null stream descriptions, leaving the factory to
        /// pick the default streams.
        /// </summary>
        public MediaSource(string fileName, EAW stream, FAR options)
            : this(fileName, stream, EHR.I, null, null, options)
        {
            
        }
        public MediaSource(string fileName, FAR options)
            : this(fileName, EHR.I, null, null, options)
        {

        }
		/// <summary>
		/// Releases the wrapped source once and clears the field, so a second call does nothing.
		/// </summary>
		protected override void OL(bool disposing)
		{
            XIR xr = m_source;
            if (xr != null)
            {
                m_source = null;
                
                Marshal.ReleaseComObject(xr);
            }

			base.OL(disposing);
		}
		public NMR PL
		{
			get
			{
                NMR nr;
                // Returns null instead of throwing when the call gives a nonzero code. SL does the
                // same.
                int id = m_source.I(out nr);

				if (id == 0)
					return nr;
				return null;

			}
		}
		public NMR SL
		{
			get
			{
                NMR nr;
                int id = m_source.Z(out nr);
				if (id == 0)
					return nr;

				return null;
			}
		}
        public XIR AW
        {
            get
            {
                return m_source;
            }
        }

    }

    public static class MediaFactory
    {
        /// <summary>
        /// Shared by every method, created on first use by GetGraph and kept until ReleaseGraph.
        /// </summary>
        private static IntPtr s_graph;

        static MediaFactory()
        {
        }

        #region public static method
        /// <summary>
        /// After this, the next GetGraph call creates a new object.
        /// </summary>
        public static void ReleaseGraph()
        {
            if (s_graph != IntPtr.Zero)
            {
                Marshal.Release(s_graph);
                s_graph = IntPtr.Zero;
            }
        }
        #endregion public static method

        #region private static method
        private static NIR GetGraph()
        {
            if (s_graph == IntPtr.Zero)
            {
                // A nonzero code is raised as an exception through ThrowExceptionForHR.
                int code = RIR.I(VRR.EL, null, 1, VRR.BW, out s_graph);
                if (code != 0)
                    Marshal.ThrowExceptionForHR(code);
            }

            return (NIR)Marshal.GetObjectForIUnknown(s_graph);
        }
        #endregion private static method

        #region public static method

        public static XIR CreateSource(string fileName, EHR format, ETR video, ETR audio, FAR options)
        {
            return CreateSource(fileName, null, format, video, audio, options);
        }

        /// <summary>
        /// Only missing video or audio descriptions are filled by probing the media, and any passed
        /// in are kept. The stream reference taken at the start is released in finally even when
        /// creation throws.
        /// </summary>
        public static XIR CreateSource(string fileName, EAW stream, EHR format, ETR video, ETR audio, FAR options)
        {
            NIR flt = GetGraph();
            IntPtr pUnknown = IntPtr.Zero;
            // Decided before the try, so the finally block hands stream to XJW.I only for a COM
            // object whose count drops to zero.
            bool unkRef = stream != null && Marshal.IsComObject(stream);
            try
            {
                if (stream != null)
                    pUnknown = Marshal.GetIUnknownForObject(stream);

                if (video == null || audio == null)
                {
                    YIR iarMedia = flt.Z(fileName, stream, options);
                    if (iarMedia != null)
                    {
                        MediaInfo reader = new MediaInfo(iarMedia);
                        reader.SelectDefaultStreams(ref video, ref audio);
                        Marshal.FinalReleaseComObject(iarMedia);
                    }
                }
                
                return flt.I(fileName, stream, video, audio, options);
            }
            finally
            {
                if (pUnknown != IntPtr.Zero)
                {
                    int refer = Marshal.Release(pUnknown);
                    if (refer <= 0)
                    {
                        if (unkRef)
                            XJW.I(stream);
                    }
                }
            }
        }

        public static YIR OpenMedia(string fileName, EHR format, FAR options)
        {
            return OpenMedia(fileName, null, format, options);
        }

        public static YIR OpenMedia(System.Runtime.InteropServices.ComTypes.IStream stream, string fileName, EHR format, FAR options)
        {
            return OpenMedia(fileName, new TAW(stream, fileName, true), format, options);
        }

        public static YIR OpenMedia(string fileName, EAW stream, EHR format, FAR options)
        {
            NIR flt = GetGraph();
            if (stream != null)
            {
                if (!Marshal.IsComObject(stream))
                {
                    //デバイスがフィルタグラフに追加された時点で参照カウンタを加算する
                    Marshal.GetIUnknownForObject(stream);
                }
            }

            // Unlike CreateSource, this method releases no reference of its own.
            YIR iarMedia = flt.DL(fileName, stream, options);
            return iarMedia;
        }

        public static ONR CreateView(string fileName, ETR video, FAR options, double rate, bool enabled)
        {
            return CreateView(fileName, null, video, options, rate, enabled);
        }

        public static ONR CreateView(string fileName, EAW stream, ETR video, FAR options, double rate, bool enabled)
        {
            NIR flt = GetGraph();
            IntPtr pUnknown = IntPtr.Zero;
            try
            {
                if (stream != null)
                    pUnknown = Marshal.GetIUnknownForObject(stream);
                if (video == null)
                {
                    // The probe passes a fresh ETR for audio, so SelectDefaultStreams fills only
                    // the video description. Media with no video stream returns DER.I without
                    // creating a view.
                    YIR iarMedia = flt.Z(fileName, stream, options);
                    if (iarMedia != null)
                    {
                        MediaInfo reader = new MediaInfo(iarMedia);
                        ETR mt = new ETR();
                        reader.SelectDefaultStreams(ref video, ref mt);
                        Marshal.FinalReleaseComObject(iarMedia);

                        if (reader.FirstVideoStream == null)
                            return DER.I;
                    }
                }

                HMR iv = flt.LL(fileName, stream, video, options, rate, enabled);
                return PNR.I(iv);
            }
            finally
            {
                if (pUnknown != IntPtr.Zero)
                {
                    int refer = Marshal.Release(pUnknown);
                    // Unlike CreateSource, this hands stream to XJW.I whenever the count reaches
                    // zero, without checking that it is a COM object.
                    if (refer <= 0)
                        XJW.I(stream);
                }
            }
        }
        #endregion public static method
    }
}
