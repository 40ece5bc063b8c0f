/*
 * Builds snapshots of media metadata. MediaInfo copies header values and tag strings either from a
 * YIR object or from another XJR, while ProgramCollection, ProgramInfo and the three stream
 * collections copy the program and stream lists beneath it. Each of these types has one
 * constructor that reads from list objects and one that copies another snapshot.
 * SelectDefaultStreams builds stream descriptions from the first program's first video, audio and
 * sub-picture streams. MediaConverter and MediaFactory use it when no descriptions are given.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace A
{
    public class MediaInfo : XJR, HIR
    {
        /// <summary>
        /// Passing an empty file name means the file-based tag fallback in the next constructor
        /// never runs on this path.
        /// </summary>
        public MediaInfo(YIR media)
            : this(media, string.Empty)
        {
        }
        public MediaInfo(YIR media, string fileName)
        {
            HIR iad;
            // A null media leaves every field at its default value.
            if (media != null)
            {
                FourCC = media.I();
                FileName = media.Z();
                Description = media.DL();
                Bitrate = media.WL();
                Length = media.LL();
                _nads = new ProgramCollection(media.QL());
                // Tags come from WER.I(media) when it yields an object. Only when it does not, and
                // a file name was given, are they read from the file through MGR, which also loads
                // the timestamp and thumbnail.
                iad = WER.I(media);

                if (iad != null)
                {
                    _stitle = iad.Z();
                    _sauthor = iad.I();
                    _scopyright = iad.DL();
                    _scomment = iad.LL();
                    _srating = iad.WL();
                    _created = iad.QL();
                    _updated = iad.BL();
                }
                else if (!string.IsNullOrEmpty(fileName))
                {
                    using (MGR asf = new MGR(fileName))
                    {
                        _stitle = asf.ln(LYR.I(5694));
                        _sauthor = asf.ln(LYR.I(5705));
                        _scomment = asf.ln(LYR.I(5718));
                        _scopyright = asf.ln(LYR.I(5745));
                        _created = asf.ln(LYR.I(5762));
                        _updated = asf.ln(LYR.I(5779));
                        _srating = asf.ln(LYR.I(5804));

                        QER.I(ref _timestamp);
                        string text;
                        // The text output is discarded, and only the returned bytes are kept as
                        // the thumbnail.
                        _thumbnail = asf.Z(LYR.I(5819), out text);
                    }
                }

            }

        }
        /// <summary>
        /// Copies values from another snapshot. _timestamp and _thumbnail are not copied and keep
        /// their defaults.
        /// </summary>
        public MediaInfo(XJR source)
        {
            if (source != null)
            {
                FourCC = source.FourCC;
                FileName = source.FileName;
                Description = source.Description;
                Bitrate = source.Bitrate;
                Length = source.Length;

                // The program list is rebuilt through ProgramCollection's copy constructor, so the
                // new object does not share the source's collections.
                _nads = new ProgramCollection(source.OL);

                _stitle = source.XL;
                _sauthor = source.NL;
                _scopyright = source.JL;
                _scomment = source.IL;
                _srating = source.TL;
                _created = source.AL;
                _updated = source.HL;
            }
        }

        /// <summary>
        /// Fills only a ref argument that is null, so a description the caller supplied is kept.
        /// Nothing changes when there is no program.
        /// </summary>
        public void SelectDefaultStreams(ref ETR video, ref ETR audio)
        {
            IJR iadStream = FirstProgram;
            if (iadStream != null)
            {
                HJR videoStream = FirstVideoStream;
                if (videoStream != null && video == null)
                {
                    video = new ETR();
                    video.I = Marshal.SizeOf(video);
                    video.Z = iadStream.ID;
                    // DL and LL start at -1. DL is then replaced by the video stream's Id, and LL
                    // stays -1 unless a sub-picture stream exists.
                    video.DL = -1;
                    video.LL = -1;
                    video.DL = videoStream.Id;
                    GJR subPicture = FirstSubPicStream;
                    if (subPicture != null)
                        video.LL = subPicture.Id;
                }
                ZJR audioStream = FirstAudioStream;
                if (audioStream != null && audio == null)
                {
                    // The audio description is built the same way, except that LL always stays -1.
                    audio = new ETR();
                    audio.I = Marshal.SizeOf(audio);
                    audio.Z = iadStream.ID;
                    audio.DL = -1;
                    audio.LL = -1;
                    audio.DL = audioStream.Id;
                }
            }
        }

        #region private field
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private uint id;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string fn;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string dc;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int abr;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double len;
        /// <summary>
        /// The First properties below read only index 0 of this list.
        /// </summary>
        private ProgramCollection _nads;
        private string _stitle;
        private string _sauthor;
        private string _scomment;
        private string _scopyright;
        private string _srating;
        private RTR _timestamp;
        private byte[] _thumbnail;
        private string _created;
        private string _updated;
        #endregion private field

        #region public field
        public uint FourCC
        {
            get
            {
                return id;
            }
            private set
            {
                id = value;
            }
        }
        public string FileName
        {
            get
            {
                return fn;
            }
            private set
            {
                fn = value;
            }
        }
        public string Description
        {
            get
            {
                return dc;
            }
            private set
            {
                dc = value;
            }
        }
        public int Bitrate
        {
            get
            {
                return abr;
            }
            private set
            {
                abr = value;
            }
        }
        public double Length
        {
            get
            {
                return len;
            }
            private set
            {
                len = value;
            }
        }
        public NJR OL
        {
            get
            {
                return _nads;
            }
        }
        public IJR FirstProgram
        {
            get
            {
                // Returns null for an empty program list instead of indexing into it.
                if (_nads.I > 0)
                    return _nads[0];
                return null;
            }
        }
        public HJR FirstVideoStream
        {
            get
            {
                // Looks only at the first program. The result can be null when the first listed
                // media type was not video, because the collection leaves such slots empty.
                if (_nads.I > 0)
                    if (_nads[0].VideoStreams.I > 0)
                        return _nads[0].VideoStreams[0];
                return null;
            }
        }
        public ZJR FirstAudioStream
        {
            get
            {
                if (_nads.I > 0)
                    if (_nads[0].AudioStreams.I > 0)
                        return _nads[0].AudioStreams[0];
                return null;
            }
        }
        public GJR FirstSubPicStream
        {
            get
            {
                // Also checks SubPicStreams for null before counting.
                if (_nads.I > 0)
                    if (_nads[0].SubPicStreams != null)
                        if (_nads[0].SubPicStreams.I > 0)
                            return _nads[0].SubPicStreams[0];
                return null;
            }
        }
        public string XL
        {
            get
            {
                return _stitle;
            }
        }
        public string NL
        {
            get
            {
                return _sauthor;
            }
        }
        public string IL
        {
            get
            {
                return _scomment;
            }
        }
        public string JL
        {
            get
            {
                return _scopyright;
            }
        }
        public string AL
        {
            get
            {
                return _created;
            }
        }
        public string TL
        {
            get
            {
                return _srating;
            }
        }
        public string HL
        {
            get
            {
                return _updated;
            }
        }
        #endregion public field
        public string I()
        {
            return _sauthor;
        }

        public string Z()
        {
            return _stitle;
        }

        public string DL()
        {
            return _scopyright;
        }

        public string LL()
        {
            return _scomment;
        }

        public string WL()
        {
            return _srating;
        }

        public string QL()
        {
            return _created;
        }

        public string BL()
        {
            return _updated;
        }
        /// <summary>
        /// Returns the timestamp, which only the file-based tag path sets.
        /// </summary>
        public RTR VL()
        {
            return _timestamp;
        }
    }
    public class ProgramCollection : NJR
    {
        public ProgramCollection(TIR list)
        {
            int count = list.I();
            // The array is sized once from the list count, with one ProgramInfo per entry in list
            // order.
            m_arads = new ProgramInfo[count];
            for (int i = 0; i < count; i++)
            {
                m_arads[i] = new ProgramInfo(list.Z(i));
            }
        }
        public ProgramCollection(NJR source)
        {
            int count = source.I;
            m_arads = new ProgramInfo[count];
            for (int i = 0; i < count; i++)
            {
                m_arads[i] = new ProgramInfo(source[i]);
            }
        }

        private ProgramInfo[] m_arads;
        public int I
        {
            get
            {
                return m_arads.Length;
            }
        }
        public IJR this[int index]
        {
            get
            {
                return m_arads[index];
            }
        }
    }
    public class ProgramInfo : IJR
    {
        /// <summary>
        /// Each of the three stream lists is fetched through an out parameter and wrapped. A null
        /// list yields an empty collection.
        /// </summary>
        public ProgramInfo(AIR program)
        {
            ID = program.Z();
            Length = program.DL();
            Bitrate = program.LL();
            JIR vsl;
            program.QL(out vsl);
            VideoStreams = new VideoStreamCollection(vsl);
            JIR asl;
            program.BL(out asl);
            AudioStreams = new AudioStreamCollection(asl);

            JIR ssl;
            program.VL(out ssl);
            SubPicStreams = new SubPicStreamCollection(ssl);
        }
        /// <summary>
        /// Copies the scalar values and rebuilds each stream collection through its copy
        /// constructor.
        /// </summary>
        public ProgramInfo(IJR source)
        {
            ID = source.ID;
            Length = source.Length;
            Bitrate = source.Bitrate;
            VideoStreams = new VideoStreamCollection(source.VideoStreams);
            AudioStreams = new AudioStreamCollection(source.AudioStreams);
            SubPicStreams = new SubPicStreamCollection(source.SubPicStreams);
        }
        #region private field
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int i;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double l;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int b;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private MJR v;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private JJR a;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AJR s;
        #endregion private field
        #region public field
        public int ID
        {
            get
            {
                return i;
            }
            private set
            {
                i = value;
            }
        }
        public double Length
        {
            get
            {
                return l;
            }
            private set
            {
                l = value;
            }
        }
        public int Bitrate
        {
            get
            {
                return b;
            }
            private set
            {
                b = value;
            }
        }
        public MJR VideoStreams
        {
            get
            {
                return v;
            }
            private set
            {
                v = value;
            }
        }
        public JJR AudioStreams
        {
            get
            {
                return a;
            }
            private set
            {
                a = value;
            }
        }
        public AJR SubPicStreams
        {
            get
            {
                return s;
            }
            private set
            {
                s = value;
            }
        }
        #endregion public field
    }
    public class VideoStreamCollection : MJR, RJR
    {
        #region private field
        private HJR[] arvs;
        #endregion private field

        #region public field
        public VideoStreamCollection(JIR list)
        {
            int count = 0;
            if (list != null)
                count = list.I();
            arvs = new HJR[count];
            for (int i = 0; i < count; i++)
            {
                XMR mt = list.Z(i);
                YHR mgt = mt.I();
                if (mgt != YHR.DL)
                    continue;
                IntPtr ptr = mt.PL();
                // The format block at PL() is copied into a DZR structure before the info object
                // is built.
                DZR bmpInfo = (DZR)Marshal.PtrToStructure(ptr, typeof(DZR));
                arvs[i] = new VideoStreamInfo(mt, bmpInfo);
            }
        }
        public VideoStreamCollection(MJR source)
        {
            int count = 0;

            // A null source gives an empty collection.
            if (source != null)
                count = source.I;
            arvs = new HJR[count];
            for (int i = 0; i < count; i++)
            {
                arvs[i] = new VideoStreamInfo(source[i]);
            }
        }
        public int I
        {
            get
            {
                return arvs.Length;
            }
        }
        /// <summary>
        /// The explicit RJR indexer returns the same array element, typed as TJR.
        /// </summary>
        TJR RJR.this[int index]
        {
            get
            {
                return arvs[index];
            }
        }
        public HJR this[int index]
        {
            get
            {
                return arvs[index];
            }
        }
        #endregion public field
    }
    public class AudioStreamCollection : JJR, RJR
    {
        #region private field
        private ZJR[] arss;
        #endregion private field

        #region public field
        /// <summary>
        /// Same layout as VideoStreamCollection, but only YHR.LL entries are filled, each from a
        /// CHR structure read at OL().
        /// </summary>
        public AudioStreamCollection(JIR list)
        {
            int count = 0;
            if (list != null)
                count = list.I();
            arss = new ZJR[count];
            for (int i = 0; i < count; i++)
            {
                XMR mt = list.Z(i);
                YHR mgt = mt.I();
                if (mgt != YHR.LL)
                    continue;
                IntPtr ptr = mt.OL();
                CHR waveformat = (CHR)Marshal.PtrToStructure(ptr, typeof(CHR));
                arss[i] = new AudioStreamInfo(mt, waveformat);
            }
        }
        public AudioStreamCollection(JJR source)
        {
            int count = 0;
            count = source.I;
            arss = new ZJR[count];
            for (int i = 0; i < count; i++)
            {
                arss[i] = new AudioStreamInfo(source[i]);
            }
        }
        public int I
        {
            get
            {
                return arss.Length;
            }
        }
        TJR RJR.this[int index]
        {
            get
            {
                return arss[index];
            }
        }
        public ZJR this[int index]
        {
            get
            {
                return arss[index];
            }
        }
        #endregion public field         
    }
    public class SubPicStreamCollection : AJR, RJR
    {
        #region private field
        private GJR[] arj;
        #endregion private field

        #region public field
        /// <summary>
        /// Every slot is filled. Entries for which TER.I returns an object are built from that
        /// object, and the rest from the media type itself.
        /// </summary>
        public SubPicStreamCollection(JIR list)
        {
            int count = 0;
            if (list != null)
                count = list.I();

            arj = new GJR[count];
            for (int i = 0; i < count; i++)
            {
                XMR mt = list.Z(i);

                EIR capStream = TER.I(mt);
                if (capStream != null)
                    arj[i] = new SubtitleStreamInfo(capStream);
                else
                    arj[i] = new SubtitleStreamInfo(mt);
            }
        }
        public SubPicStreamCollection(AJR source)
        {
            int count = 0;

            count = source.I;

            // Copies each entry through SubtitleStreamInfo, keeping the source's order and count.
            arj = new GJR[count];
            for (int i = 0; i < count; i++)
            {
                arj[i] = new SubtitleStreamInfo(source[i]);
            }
        }
        public int I
        {
            get
            {
                return arj.Length;
            }
        }
        TJR RJR.this[int index]
        {
            get
            {
                return arj[index];
            }
        }
        public GJR this[int index]
        {
            get
            {
                return arj[index];
            }
        }
        #endregion public field   

    }
}
