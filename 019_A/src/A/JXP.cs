/*
 * Declares a cloneable set of read-write output-encoding settings. It covers the file extension
 * and four-character code, the video encoder id, frame size, rate and bitrate, and the resize,
 * interpolation, TV-norm and MPEG choices. It also covers the audio encoder id, bitrate, sample
 * rate and channels, a VBR switch for each stream, a bool I, and Z, which takes an XmlElement.
 * SNP.US and XNP.AW hand these settings out.
 */
using System.Xml;
namespace A {
    public interface JXP : System.ICloneable {
        string FormatExt {
            get; set;
        }
        /// <summary>
        /// A four-character code packs four ASCII bytes into this 32-bit value.
        /// </summary>
        uint FileFourCC {
            get; set;
        }
        uint VideoEncoder {
            get; set;
        }
        int VideoWidth {
            get; set;
        }
        int VideoHeight {
            get; set;
        }
        double FrameRate {
            get; set;
        }
        int VideoBitrate {
            get; set;
        }
        AXP ResizeStyle {
            get; set;
        }
        ZXP Interpolation {
            get; set;
        }
        TXP TVNorm {
            get; set;
        }
        /// <summary>
        /// HXP has aliased values, so compare MPEGFormat by number, not by ToString.
        /// </summary>
        HXP MPEGFormat {
            get; set;
        }
        bool VideoVBR {
            get; set;
        }
        bool I {
            get; set;
        }
        uint AudioEncoder {
            get; set;
        }
        int AudioBitrate {
            get; set;
        }
        int SampleRate {
            get; set;
        }
        int Channel {
            get; set;
        }
        bool AudioVBR {
            get; set;
        }
        void Z(System.Xml.XmlElement I);
    }
}
