/*
 * Keeps a project's list of media clips and, for each clip, opens the source file on demand, picks
 * a video and an audio stream, and builds a resize, frame-rate and resample chain that matches the
 * project's output format. The collection only creates and stores clips that are bound to its
 * project. Inside a clip, OpenSource opens the reader and chooses the streams. LoadPlayInfo builds
 * on OpenSource to create the target file and the processing stages. FreeContext tears down the
 * target file and stages but keeps the reader and the chosen streams. AddTo puts the clip on a
 * timeline with a callback, so the timeline calls LoadPlayInfo on acquire and FreeContext once
 * both media types are released.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;

using Utility.ComUtility;
using WsMultimedia;

namespace SolroTor
{
	/// <summary>
	/// Ordered list of clips that all share the project given here. RemoveAt and Clear only drop
	/// entries from the list; they do not dispose them.
	/// </summary>
	public class WsAdvancedMediaCollection : IWsAdvancedMediaCollection, IEnumerable
    {
        private IWsAdvancedProject _project;
        private List<WsAdvancedMedia> _items = new List<WsAdvancedMedia>();

        public WsAdvancedMediaCollection(IWsAdvancedProject project)
		{
            _project = project;
		}

		/// <summary>
		/// Creates the clip without opening its file, appends it at the end and returns it. The
		/// file is opened later, when a length, stream or source is first asked for.
		/// </summary>
		public IWsAdvancedMedia AddMedia(string fileName, DeinterlaceMode deinterlaceMode, double inTime)
		{
            WsAdvancedMedia item = new WsAdvancedMedia(_project, fileName, deinterlaceMode, inTime);
            _items.Add(item);
            return item;
        }

		/// <summary>
		/// Same as the overload above, but also stores the target. OpenMedia and LoadPlayInfo then
		/// pass that target when they open the file, instead of using the overloads that take no
		/// target.
		/// </summary>
		public IWsAdvancedMedia AddMedia(string fileName, WsApiTarget target, DeinterlaceMode deinterlaceMode, double inTime)
		{
			WsAdvancedMedia item = new WsAdvancedMedia(_project, fileName, target, deinterlaceMode, inTime);
			_items.Add(item);
			return item;
        }

        public void RemoveAt(int index)
        {
            _items.RemoveAt(index);
        }

        public void Clear()
        {
            _items.Clear();
        }

        public int Count
        {
            get { return _items.Count; }
        }

        /// <summary>
        /// The explicit interface indexer returns the interface type and the public one below
        /// returns the concrete class. Both throw as List does on an index out of range.
        /// </summary>
        IWsAdvancedMedia IWsAdvancedMediaCollection.this[int index] { get { return _items[index]; } }
        public WsAdvancedMedia this[int index] { get { return _items[index]; } }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }

    /// <summary>
    /// One media clip. The file name, deinterlace mode and start time come from the constructor;
    /// the reader, streams and processing chain are built on demand and cached in the fields below.
    /// </summary>
    public class WsAdvancedMedia : ReferenceObject, IWsAdvancedMedia, IWsWMVSourceProvider, IWsWMVVideoSource, IWsWMVAudioSource
	{
        /// <summary>
        /// Optional open target. Null means files are opened with the overloads that take no
        /// target. Released on dispose.
        /// </summary>
        WsApiTarget _target;
        DeinterlaceMode _deinterlaceMode;
        /// <summary>
        /// Taken from the reader's Length on every stream scan in OpenSource. A value set through
        /// Length only sticks once a stream has been found, because the scan is skipped after that.
        /// </summary>
        double _length = 0;
        WsWMVTargetFile _sourceFile;
		IWsApiInputContext _ctx;
        /// <summary>
        /// _info is the chosen video stream and _editor the chosen audio stream of the reader. Null
        /// means that kind was absent or matched no selection.
        /// </summary>
        IWsApiVideoStream _info;
        IWsApiAudioStream _editor;
        /// <summary>
        /// Media types handed out by OnMediaTypeRequest. Each is held until the timeline releases
        /// that kind.
        /// </summary>
        IWsMediaType _videoType;
        IWsMediaType _audioType;
        IWsAdvancedProject _project;
        /// <summary>
        /// Stages built by LoadPlayInfo over _sourceFile: video passes through _iscale and then
        /// _fps, audio through _resample.
        /// </summary>
        WsWMVSourceResize _iscale;
        WsWMVSourceConvFps _fps;
        WsWMVSourceResample _resample;
        /// <summary>
        /// The last video and audio stages given to callers. Null when the project turns that kind
        /// off or the clip has no such stream.
        /// </summary>
        IWsWMVVideoSource _inVT;
        IWsWMVAudioSource _inAT;
        /// <summary>
        /// Holds the delegate passed to the timeline, so it stays reachable as long as this clip
        /// is.
        /// </summary>
        WsApiMediaTypeCallback _mediaTypeCallback;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string _fileName = null;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        double _timeStart;
        /// <summary>
        /// Stream choices for video and audio. A ProgramID or StreamID of 0 matches any program or
        /// stream.
        /// </summary>
        WsApiPlayVideoVideoProps _videoProps = new WsApiPlayVideoVideoProps();
        WsApiPlayVideoAudioProps _audioProps = new WsApiPlayVideoAudioProps();

        public WsAdvancedMedia(IWsAdvancedProject project, string fileName, DeinterlaceMode deinterlaceMode, double inTime)
        {
            _project = project;
            FileName = fileName;
            _deinterlaceMode = deinterlaceMode;
            TimeStart = inTime;
        }

        public WsAdvancedMedia(IWsAdvancedProject project, string fileName, WsApiTarget target, DeinterlaceMode deinterlaceMode, double inTime)
        {
            _project = project;
            _target = target;
            FileName = fileName;
            _deinterlaceMode = deinterlaceMode;
            TimeStart = inTime;
        }

		/// <summary>
		/// Releases the target first, then the stage chain through FreeContext. The reader is
		/// disposed only if it implements IDisposable. The stream references are cleared, not
		/// disposed.
		/// </summary>
		protected override void OnDisposing(bool disposing)
        {
            FiUtility.SafeRelease(_target);
            _target = null;
            FreeContext();
            IDisposable ctx = _ctx as IDisposable;
            if (ctx != null)
                ctx.Dispose();
            _ctx = null;
            _info = null;
            _editor = null;

			base.OnDisposing(disposing);
        }

		#region LoadPlayInfo
        /// <summary>
        /// Opens the file with or without the target. Any exception is traced and becomes a null
        /// result, so callers must treat null as a failed open.
        /// </summary>
        private IOpenedMedia OpenMedia(DeinterlaceMode deinterlaceMode)
        {
            IOpenedMedia rd = null;
            try
            {
                if (_target != null)
                    rd = WsApiIO.Open(FileName, _target, WsApiOpenFlags.None, deinterlaceMode);
                else
                    rd = WsApiIO.Open(FileName, WsApiOpenFlags.None, deinterlaceMode);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
            return rd;
        }

		/// <summary>
		/// Opens the reader once and, while no stream has been chosen yet, walks every program
		/// looking for matching streams. Returns true only when the reader is open and at least one
		/// video or audio stream was picked.
		/// </summary>
		private bool OpenSource()
        {
            if (_ctx == null)
            {
                // A null result leaves _ctx null, so the next call tries to open the file again.
                IOpenedMedia rd = OpenMedia(DefaultDeinterlaceMode);
                if (rd != null)
                    _ctx = new WsWMVOpenedReader(rd, FileName);
            }

            if (_ctx != null && _info == null && _editor == null)
            {
                _length = _ctx.Length;
                IWsApiPrograms platInfo = _ctx.Programs;
                int i = 0;
                while (i < platInfo.Count)
                {
                    IWsApiProgram prog = platInfo[i];
                    int progId = prog.ID;
                    // The break below leaves only the stream loop, while the program loop keeps
                    // running. Example: with ProgramID 0 and two programs that both have video,
                    // _info ends up as the first stream of the second program.
                    if (_videoProps.ProgramID == 0 || _videoProps.ProgramID == progId)
                    {
                        // Errors while reading one program's streams are traced and skipped, so
                        // the remaining programs and the audio search still run.
                        try
                        {
                            IWsApiVideoStreamCollection streams = prog.VideoStreams;
                            if (streams != null)
                            {
								int j = 0;
                                while (j < streams.Count)
                                {
                                    IWsApiVideoStream stream = streams[j];
                                    if (_videoProps.StreamID == 0 || _videoProps.StreamID == stream.Id)
                                    {
                                        _info = stream;
                                        break;
                                    }
                                    j++;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine("WVVideoPlayerSource -> " + ex);
                        }
                    }
                    if (_audioProps.ProgramID == 0 || _audioProps.ProgramID == progId)
                    {
                        try
                        {
                            IWsApiAudioStreamCollection streams = prog.AudioStreams;
                            if (streams != null)
                            {
                                int j = 0;
                                while (j < streams.Count)
                                {
                                    IWsApiAudioStream stream = streams[j];
                                    if (_audioProps.StreamID == 0 || _audioProps.StreamID == stream.Id)
                                    {
                                        _editor = stream;
                                        break;
                                    }
                                    j++;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine("WVVideoPlayerSource -> " + ex);
                        }
                    }
                    i++;
                }
            }

            return _ctx != null && (_info != null || _editor != null);
        }

        /// <summary>
        /// Builds the playback chain from the chosen streams and the project's output format.
        /// Stages that already exist are reused.
        /// </summary>
        private void LoadPlayInfo()
        {
			OpenSource();
			// The target file is created once, with the video and audio stream selections. A
			// failure is traced and leaves _sourceFile null, so a later call tries again.
			if (_sourceFile == null)
			{
				try
				{
					if (_target != null)
						_sourceFile = new WsWMVTargetFile(FileName, _target, WsApiOpenFlags.None, _videoProps.CreateStreamSelection(), _audioProps.CreateStreamSelection(), _deinterlaceMode);
					else
						_sourceFile = new WsWMVTargetFile(FileName, WsApiOpenFlags.None, _videoProps.CreateStreamSelection(), _audioProps.CreateStreamSelection(), _deinterlaceMode);
				}
				catch (Exception ex)
				{
					Trace.WriteLine("WsApiCreateMediaTarget -> " + ex.Message);
				}
			}

			IWsAdvancedContext d3d = _project.Context;
			if (!d3d.NoVideo && _info != null)
			{
				// Format settings are copied only when the chain is first built. Example: a
				// 1280x720 project gives the resize stage Size(1280, 720), and the frame-rate
				// stage then gets the project's rate. Later format changes apply only after
				// FreeContext clears _inVT.
				if (_inVT == null)
				{
					IWsApiTargetVideoProps fmt = d3d.Video;
					if (_iscale == null)
						_iscale = new WsWMVSourceResize(_sourceFile);
					_iscale.Size = new Size(fmt.Width, fmt.Height);
					_iscale.InterpolationMode = fmt.InterpolationMode;
					_iscale.ZoomMode = fmt.ZoomMode;

					if (_fps == null)
					    _fps = new WsWMVSourceConvFps(_iscale);
					_fps.FrameRate = fmt.FrameRate;
					_inVT = _fps;
				}
			}
			else
			{
				// Only the output reference is dropped here. The stage objects themselves are
				// disposed by FreeContext.
				_inVT = null;
			}

			if (!d3d.NoAudio && _editor != null)
			{
				if (_inAT == null)
				{
					IWsApiTargetAudioProps fmt = d3d.Audio;

					if (_resample == null)
						_resample = new WsWMVSourceResample(_sourceFile);
					_resample.SampleRate = fmt.SampleRate;
					_resample.Channels = fmt.Channels;
					_inAT = _resample;
				}
			}
			else
			{
				_inAT = null;
			}
		}
        #endregion

        /// <summary>
        /// Rebuilds or reuses the chain, then returns its two ends. Either one may be null.
        /// </summary>
        public void GetSources(out IWsWMVVideoSource video, out IWsWMVAudioSource audio)
        {
            LoadPlayInfo();
            video = _inVT;
            audio = _inAT;
        }

        /// <summary>
        /// Disposes the target file and every stage, and clears the cached types and outputs. The
        /// reader and the chosen streams are kept, so the next LoadPlayInfo rebuilds only the
        /// chain.
        /// </summary>
        private void FreeContext()
        {
            _inVT = null;
            _inAT = null;
            _videoType = null;
            _audioType = null;
            if (_sourceFile != null)
            {
                _sourceFile.Dispose();
                _sourceFile = null;
            }
            if (_iscale != null)
            {
                _iscale.Dispose();
                _iscale = null;
            }
            if (_fps != null)
            {
                _fps.Dispose();
                _fps = null;
            }
            if (_resample != null)
            {
                _resample.Dispose();
                _resample = null;
            }
        }

        /// <summary>
        /// Adds the clip only when the reader opened and a stream was found. Example: TimeStart 10
        /// with Length 4 places the clip from 10 to 14 on the timeline and plays the media from 0
        /// to 4.
        /// </summary>
        public bool AddTo(IWsApiTimeline timeline)
        {
            if (OpenSource())
            {
                WsApiClipRange range = new WsApiClipRange();
                range.Start = TimeStart;
                range.Stop = TimeStart + Length;
                range.MediaStart = 0d;
                range.MediaStop = Length;
                if (_info != null || _editor != null)
                {
                    _mediaTypeCallback = new WsApiMediaTypeCallback(OnMediaTypeRequest);
                    timeline.AddClip(Length, range, _mediaTypeCallback);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Timeline callback. On Acquire it builds the chain, then caches and returns the media
        /// type of the requested kind; other kinds get null. If the chain has no output for that
        /// kind, the type cached earlier (possibly null) is returned. Any other request fully
        /// releases the cached COM type of that kind. Once neither kind holds a type, the chain is
        /// freed.
        /// </summary>
        private IWsMediaType OnMediaTypeRequest(WsApiStreamKind kind, WsApiMediaTypeRequest request)
        {
            if (request == WsApiMediaTypeRequest.Acquire)
            {
                LoadPlayInfo();
                if (kind == WsApiStreamKind.Video)
                {
                    if (_inVT != null)
                        _videoType = _inVT.VideoMediaType;
                    return _videoType;
                }
                if (kind == WsApiStreamKind.Audio)
                {
                    if (_inAT != null)
                        _audioType = _inAT.AudioMediaType;
                    return _audioType;
                }
                return null;
            }

            if (kind == WsApiStreamKind.Video)
            {
                if (_videoType != null)
                    Marshal.FinalReleaseComObject(_videoType);
                _videoType = null;
            }
            else if (kind == WsApiStreamKind.Audio)
            {
                if (_audioType != null)
                    Marshal.FinalReleaseComObject(_audioType);
                _audioType = null;
            }
            if (_videoType == null && _audioType == null)
                FreeContext();
            return null;
        }

        public string FileName { get { return _fileName; } private set { _fileName = value; } }

        public WsApiTarget Target { get { return _target; } }

        /// <summary>
        /// Changing the mode tears the chain down, so the next LoadPlayInfo recreates the target
        /// file with the new mode. The open reader is kept.
        /// </summary>
        public DeinterlaceMode DefaultDeinterlaceMode
        {
            get { return _deinterlaceMode; }
            set
            {
                if (value != _deinterlaceMode)
                {
                    _deinterlaceMode = value;
                    FreeContext();
                }
            }
        }

        public double TimeStart { get { return _timeStart; } set { _timeStart = value; } }

        /// <summary>
        /// Reading the length opens the source first, so the reader's value is loaded. AddTo uses
        /// it for both the timeline range and the media range.
        /// </summary>
        public double Length { get { OpenSource(); return _length; } set { _length = value; } }

        public IWsApiPlayVideoVideoProps VideoProps { get { return _videoProps; } }
        public IWsApiPlayVideoAudioProps AudioProps { get { return _audioProps; } }

        /// <summary>
        /// Each read builds or reuses the chain. Unlike OnMediaTypeRequest, this does not cache the
        /// type it returns.
        /// </summary>
        public IWsMediaType VideoMediaType
        {
            get
            {
                LoadPlayInfo();
                if (_inVT != null)
                    return _inVT.VideoMediaType;
                return null;
            }
        }

        public IWsMediaType AudioMediaType
        {
            get
            {
                LoadPlayInfo();
                if (_inAT != null)
                    return _inAT.AudioMediaType;
                return null;
            }
        }

        /// <summary>
        /// Each getter opens the source on demand. The result is null if the file failed to open or
        /// no stream matched.
        /// </summary>
        public IWsApiInputContext InputContext { get { OpenSource(); return _ctx; } }
        public IWsApiVideoStream VideoStream { get { OpenSource(); return _info; } }
        public IWsApiAudioStream AudioStream { get { OpenSource(); return _editor; } }
	}
}
