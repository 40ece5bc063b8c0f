// The media engine's transcoder interop declarations (a native COM engine these machines lack),
// written from 020's TranscodeTask with only the members it calls. They stay beside their caller,
// not in stubs/, because the video properties are typed with the project's own profile enums
// (019_A's ZXP, AXP, TXP, HXP), which the stubs assembly cannot see. The engine is not rebuilt:
// XVR.I, which creates the transcoder, fails plainly, and the transcode job stops there.
namespace A
{
    using System;

    /// <summary>Creates the engine's transcoder object.</summary>
    public static class XVR
    {
        public static RVR I()
        {
            throw new NotSupportedException("media engine absent: the transcoder object cannot be created on this machine");
        }
    }

    /// <summary>The transcoder: inputs, output, notify sink, start/stop.</summary>
    public interface RVR
    {
        /// <summary>The notify sink.</summary>
        YVR WW { set; }

        /// <summary>The output file name.</summary>
        string KL { set; }

        /// <summary>The output as a COM storage (written through instead of a file).</summary>
        object VW { set; }

        /// <summary>The inputs.</summary>
        TranscoderInputs LW { get; }

        /// <summary>The output settings.</summary>
        KVR FL { get; }

        /// <summary>Starts; 0 on success.</summary>
        int PW();

        /// <summary>Stops.</summary>
        int NW();

        /// <summary>Tells the transcoder the job has finished; 0 on success.</summary>
        int SW();

        /// <summary>Tells the transcoder the job was canceled; 0 on success.</summary>
        int XW();
    }

    /// <summary>The transcoder's output settings.</summary>
    public interface KVR
    {
        /// <summary>Container FourCC.</summary>
        uint I { set; }

        bool Z { set; }

        /// <summary>No video.</summary>
        bool LL { set; }

        /// <summary>Video properties.</summary>
        FVR QL { get; }

        /// <summary>No audio.</summary>
        bool WL { set; }

        /// <summary>Audio properties.</summary>
        CVR BL { get; }

        /// <summary>Estimated output size in bytes.</summary>
        long DL { get; }
    }

    /// <summary>Video encoder properties of the output.</summary>
    public interface FVR
    {
        uint FourCC { set; }
        double FrameRate { set; }
        uint Compression { set; }
        int BitsDepth { set; }
        int Bitrate { set; }
        int Width { set; }
        int Height { set; }
        ZXP InterpolationMode { set; }
        AXP ZoomMode { set; }
        TXP Norm { set; }
        HXP MpegFormat { set; }
        bool UseVBR { set; }
        int MaxBitrate { set; }
        BTR Aspect { set; }
        bool FieldEnc { set; }
    }
}
