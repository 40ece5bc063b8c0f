// Stands in for the media engine's managed interface assembly (namespace WsMultimedia), which
// these machines lack: the interfaces 029_SolroTor implements, and the engine objects it opens
// and chains (opened media, target file, resize/frame-rate/resample filters, sample reader).
// Only the members the files call. The engine is not rebuilt: opening media and creating its
// objects fail plainly.
namespace WsMultimedia
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;

    public enum DeinterlaceMode
    {
    }

    public enum ZoomMode
    {
    }

    public enum InterpolationMode
    {
    }

    public enum ImageAlignment
    {
    }

    [Flags]
    public enum WsMPEG2VIDEOINFO_Flags
    {
    }

    [Flags]
    public enum WsMPEG2VIDEOINFO_NormFlags
    {
    }

    [Flags]
    public enum WsMPEG2VIDEOINFO_AspectFlags
    {
    }

    [Flags]
    public enum WsApiOpenFlags
    {
        None = 0,
    }

    public enum WsApiStreamKind
    {
        Video,
        Audio,
    }

    public enum WsApiMediaTypeRequest
    {
        Acquire,
        Release,
    }

    /// <summary>A rectangle (left, top, right, bottom).</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct WsApiRect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }

    /// <summary>Tag texts of a Windows Media file, as BSTRs.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct WMHeaderInfo
    {
        public IntPtr bstrAlbumTitle;
        public IntPtr bstrArtist;
        public IntPtr bstrDate;
        public IntPtr bstrGenre;
        public IntPtr bstrPublisherName;
        public IntPtr bstrTitle;
        public IntPtr bstrTrackNumber;
    }

    /// <summary>Which program and streams of a file to use.</summary>
    public class WsApiStreamSelection
    {
        public int ProgramID;
        public int StreamID;
        public bool DirectCopy;
        public int SubStreamID;
    }

    /// <summary>Where a clip sits on a timeline and which part of its media it plays.</summary>
    public class WsApiClipRange
    {
        public double Start;
        public double Stop;
        public double MediaStart;
        public double MediaStop;
    }

    /// <summary>An image of the engine.</summary>
    public class WsApiImage
    {
        public int Width { get; protected set; }

        public int Height { get; protected set; }
    }

    /// <summary>The image of a media sample.</summary>
    public class WsApiSampleImage : WsApiImage
    {
        public static WsApiSampleImage FromSample(IWsMediaSample sample)
        {
            WsApiSampleImage image = new WsApiSampleImage();
            image.Width = sample.GetWidth();
            image.Height = sample.GetHeight();
            return image;
        }
    }

    /// <summary>An output target of the engine; no caller reads a member.</summary>
    public class WsApiTarget
    {
    }

    /// <summary>A media type of the engine (a COM object).</summary>
    public interface IWsMediaType
    {
    }

    /// <summary>A media sample.</summary>
    public interface IWsMediaSample
    {
        int GetWidth();

        int GetHeight();
    }

    public interface IWsWMVVideoSource
    {
        IWsMediaType VideoMediaType { get; }
    }

    public interface IWsWMVAudioSource
    {
        IWsMediaType AudioMediaType { get; }
    }

    public interface IWsWMVSourceProvider
    {
        void GetSources(out IWsWMVVideoSource video, out IWsWMVAudioSource audio);
    }

    public interface IWsAdvancedMedia
    {
    }

    public interface IWsAdvancedMediaCollection
    {
        IWsAdvancedMedia this[int index] { get; }
    }

    public interface IWsAdvancedProject
    {
        IWsAdvancedContext Context { get; }
    }

    public interface IWsAdvancedContext
    {
        bool NoVideo { get; }
        bool NoAudio { get; }
        IWsApiTargetVideoProps Video { get; }
        IWsApiTargetAudioProps Audio { get; }
    }

    public interface IWsApiTargetVideoProps
    {
        int Width { get; }
        int Height { get; }
        double FrameRate { get; }
        ZoomMode ZoomMode { get; }
        InterpolationMode InterpolationMode { get; }
    }

    public interface IWsApiTargetAudioProps
    {
        int SampleRate { get; }
        int Channels { get; }
    }

    public interface IWsApiTargetFileInfo
    {
    }

    public interface IWsApiPlayVideoVideoProps
    {
    }

    public interface IWsApiPlayVideoAudioProps
    {
    }

    public interface IWsApiCompositionOverlay
    {
    }

    public interface IWsApiFrameGrabber
    {
    }

    /// <summary>A timeline clips are added to; the callback hands out their media types.</summary>
    public interface IWsApiTimeline
    {
        void AddClip(double length, WsApiClipRange range, WsApiMediaTypeCallback callback);
    }

    public delegate IWsMediaType WsApiMediaTypeCallback(WsApiStreamKind kind, WsApiMediaTypeRequest request);

    /// <summary>An opened media file of the engine.</summary>
    public interface IOpenedMedia
    {
    }

    public interface IWsApiInputContext
    {
        double Length { get; }
        IWsApiPrograms Programs { get; }
    }

    public interface IWsApiPrograms
    {
        int Count { get; }
        IWsApiProgram this[int index] { get; }
    }

    public interface IWsApiProgram
    {
        int ID { get; }
        IWsApiVideoStreamCollection VideoStreams { get; }
        IWsApiAudioStreamCollection AudioStreams { get; }
    }

    public interface IWsApiVideoStreamCollection
    {
        int Count { get; }
        IWsApiVideoStream this[int index] { get; }
    }

    public interface IWsApiAudioStreamCollection
    {
        int Count { get; }
        IWsApiAudioStream this[int index] { get; }
    }

    public interface IWsApiVideoStream
    {
        int Id { get; }
    }

    public interface IWsApiAudioStream
    {
        int Id { get; }
    }

    /// <summary>Opens media files through the engine, which is absent here: it fails plainly.</summary>
    public static class WsApiIO
    {
        public static IOpenedMedia Open(string fileName, WsApiOpenFlags flags, DeinterlaceMode deinterlaceMode)
        {
            throw new NotSupportedException("media engine absent: cannot open " + fileName);
        }

        public static IOpenedMedia Open(string fileName, WsApiTarget target, WsApiOpenFlags flags, DeinterlaceMode deinterlaceMode)
        {
            throw new NotSupportedException("media engine absent: cannot open " + fileName);
        }
    }

    /// <summary>The programs and length of an opened media file, read through the engine (absent: fails plainly).</summary>
    public class WsWMVOpenedReader : IWsApiInputContext
    {
        public WsWMVOpenedReader(IOpenedMedia media, string fileName)
        {
            throw new NotSupportedException("media engine absent");
        }

        public double Length { get; private set; }

        public IWsApiPrograms Programs { get; private set; }
    }

    /// <summary>A media file as the engine's video and audio source (absent: fails plainly).</summary>
    public class WsWMVTargetFile : IWsWMVVideoSource, IWsWMVAudioSource, IDisposable
    {
        public WsWMVTargetFile(string fileName, WsApiOpenFlags flags, WsApiStreamSelection video, WsApiStreamSelection audio, DeinterlaceMode deinterlaceMode)
        {
            throw new NotSupportedException("media engine absent: cannot open " + fileName);
        }

        public WsWMVTargetFile(string fileName, WsApiTarget target, WsApiOpenFlags flags, WsApiStreamSelection video, WsApiStreamSelection audio, DeinterlaceMode deinterlaceMode)
            : this(fileName, flags, video, audio, deinterlaceMode)
        {
        }

        public IWsMediaType VideoMediaType { get { return null; } }

        public IWsMediaType AudioMediaType { get { return null; } }

        public void Dispose()
        {
        }
    }

    /// <summary>The engine's resize filter over a video source (absent: fails plainly).</summary>
    public class WsWMVSourceResize : IWsWMVVideoSource, IDisposable
    {
        public WsWMVSourceResize(IWsWMVVideoSource source)
        {
            throw new NotSupportedException("media engine absent");
        }

        public Size Size { get; set; }

        public InterpolationMode InterpolationMode { get; set; }

        public ZoomMode ZoomMode { get; set; }

        public IWsMediaType VideoMediaType { get { return null; } }

        public void Dispose()
        {
        }
    }

    /// <summary>The engine's frame-rate filter over a video source (absent: fails plainly).</summary>
    public class WsWMVSourceConvFps : IWsWMVVideoSource, IDisposable
    {
        public WsWMVSourceConvFps(IWsWMVVideoSource source)
        {
            throw new NotSupportedException("media engine absent");
        }

        public double FrameRate { get; set; }

        public IWsMediaType VideoMediaType { get { return null; } }

        public void Dispose()
        {
        }
    }

    /// <summary>The engine's resample filter over an audio source (absent: fails plainly).</summary>
    public class WsWMVSourceResample : IWsWMVAudioSource, IDisposable
    {
        public WsWMVSourceResample(IWsWMVAudioSource source)
        {
            throw new NotSupportedException("media engine absent");
        }

        public int SampleRate { get; set; }

        public int Channels { get; set; }

        public IWsMediaType AudioMediaType { get { return null; } }

        public void Dispose()
        {
        }
    }

    /// <summary>Reads samples of a video source through the engine (absent: fails plainly).</summary>
    public class WsWMVSampleReader : IWsWMVVideoSource, IDisposable
    {
        public WsWMVSampleReader(IWsWMVVideoSource source)
        {
            throw new NotSupportedException("media engine absent");
        }

        public IWsMediaSample ReadSample()
        {
            return null;
        }

        public IWsMediaType VideoMediaType { get { return null; } }

        public void Dispose()
        {
        }
    }
}
