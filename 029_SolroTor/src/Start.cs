/*
 * Plain property bags for the output video and audio format and for the output file's tags. None
 * of the setters check ranges. The clip code reads width, height, frame rate, zoom and
 * interpolation, plus sample rate and channels, through the target-props interfaces these classes
 * implement. WsApiTargetFileInfo copies its tag strings into a header structure.
 */
using System.Diagnostics;

using Utility.ComUtility;
using WsMultimedia;

namespace SolroTor
{
    /// <summary>
    /// Output video settings, stored exactly as assigned.
    /// </summary>
    public class WsApiTargetVideoProps : IWsApiTargetVideoProps
    {
        /// <summary>
        /// Codec code held as a 32-bit value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        uint _fourCC;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int _width;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int _height;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        double _frameRate;

        /// <summary>
        /// Average bitrate, peak bitrate and a flag for variable bitrate. No units or limits are
        /// applied here.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int _bitrate;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int _maxBitrate;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool _vbr;

        /// <summary>
        /// Zoom and interpolation modes that a clip's resize stage takes when scaling frames to
        /// Width by Height.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ZoomMode _zoomMode;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        InterpolationMode _interMode;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        uint _compression;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int _bitsDepth;

        /// <summary>
        /// MPEG-2 format, norm and aspect flags, stored without validation.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        WsMPEG2VIDEOINFO_Flags _mpegFlags;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        WsMPEG2VIDEOINFO_NormFlags _mpegNorm;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        WsMPEG2VIDEOINFO_AspectFlags _mpegAspect;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool _fieldEncode;

        public WsApiTargetVideoProps()
        {
        }

        public uint FourCC { get { return _fourCC; } set { _fourCC = value; } }
        public int Width { get { return _width; } set { _width = value; } }
        public int Height { get { return _height; } set { _height = value; } }
        public double FrameRate { get { return _frameRate; } set { _frameRate = value; } }

        public int Bitrate { get { return _bitrate; } set { _bitrate = value; } }
        public int MaxBitrate { get { return _maxBitrate; } set { _maxBitrate = value; } }
        public bool UseVBR { get { return _vbr; } set { _vbr = value; } }

        public ZoomMode ZoomMode { get { return _zoomMode; } set { _zoomMode = value; } }
        public InterpolationMode InterpolationMode { get { return _interMode; } set { _interMode = value; } }

        public uint Compression { get { return _compression; } set { _compression = value; } }
        public int BitsDepth { get { return _bitsDepth; } set { _bitsDepth = value; } }

        public WsMPEG2VIDEOINFO_Flags MpegFormat { get { return _mpegFlags; } set { _mpegFlags = value; } }
        public WsMPEG2VIDEOINFO_NormFlags Norm { get { return _mpegNorm; } set { _mpegNorm = value; } }
        public WsMPEG2VIDEOINFO_AspectFlags Aspect { get { return _mpegAspect; } set { _mpegAspect = value; } }

        public bool FieldEnc { get { return _fieldEncode; } set { _fieldEncode = value; } }
    }

    /// <summary>
    /// Output audio settings. SampleRate and Channels are what a clip's resample stage is set to.
    /// </summary>
    public class WsApiTargetAudioProps : IWsApiTargetAudioProps
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        uint _fourCC;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int _sampleRate;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int _channels;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int _bitrate;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool _vbr;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int _maxBitrate;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int _bitsPerSample;

        public WsApiTargetAudioProps()
        {
        }

        public uint FourCC { get { return _fourCC; } set { _fourCC = value; } }
        public int SampleRate { get { return _sampleRate; } set { _sampleRate = value; } }
        public int Channels { get { return _channels; } set { _channels = value; } }
        public int Bitrate { get { return _bitrate; } set { _bitrate = value; } }
        public bool UseVBR { get { return _vbr; } set { _vbr = value; } }
        public int MaxBitrate { get { return _maxBitrate; } set { _maxBitrate = value; } }
        public int BitsPerSample { get { return _bitsPerSample; } set { _bitsPerSample = value; } }
    }

    /// <summary>
    /// Tag strings written into the output file's header by CopyTo.
    /// </summary>
    public class WsApiTargetFileInfo : IWsApiTargetFileInfo
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string _artist;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string _title;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string _trackNumber;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string _album;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string _year;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string _genre;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string _publisher;

        public WsApiTargetFileInfo()
        {
        }

        /// <summary>
        /// Copies each tag into the matching BSTR field of the header, passed by reference; Year
        /// goes into the date field. How null or empty strings are handled is left to
        /// Utils.SetBstr.
        /// </summary>
        public void CopyTo(ref WMHeaderInfo info)
        {
            Utils.SetBstr(Album, ref info.bstrAlbumTitle);
            Utils.SetBstr(Artist, ref info.bstrArtist);
            Utils.SetBstr(Year, ref info.bstrDate);
            Utils.SetBstr(Genre, ref info.bstrGenre);
            Utils.SetBstr(Publisher, ref info.bstrPublisherName);
            Utils.SetBstr(Title, ref info.bstrTitle);
            Utils.SetBstr(TrackNumber, ref info.bstrTrackNumber);
        }

        public string Artist { get { return _artist; } set { _artist = value; } }
        public string Title { get { return _title; } set { _title = value; } }
        public string TrackNumber { get { return _trackNumber; } set { _trackNumber = value; } }
        public string Album { get { return _album; } set { _album = value; } }
        public string Year { get { return _year; } set { _year = value; } }
        public string Genre { get { return _genre; } set { _genre = value; } }
        public string Publisher { get { return _publisher; } set { _publisher = value; } }
	}
}
