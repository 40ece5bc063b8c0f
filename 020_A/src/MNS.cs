/*
 * Holds one set of conversion settings: container and codec FourCCs, video size, bitrate and frame
 * rate, audio rate, channels and bitrate, and three free strings. The DL overloads build it from
 * configuration defaults or from an XML element. Z writes it back under the same attribute keys
 * the XML constructor reads, so the two must stay in step. The video defaults scale bitrate with
 * frame area and a quality setting. Clone gives RNS an independent copy.
 */
using System;
using System.Drawing;
using System.Xml;
using ZALRELIN.Device;

namespace A
{
	public sealed class MNS : JXP, ICloneable
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private uint fileFourCC;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private string formatExt;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private int sampleRate;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private AXP resizeStyle;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private ZXP interpolation;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private int videoWidth;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private int videoHeight;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private int audioBitrate;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private int channel;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private double frameRate;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private int videoBitrate;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private uint audioEncoder;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private uint videoEncoder;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private TXP tvNorm;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private HXP mpegFormat;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private bool videoVBR;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private bool audioVBR;

		/// <summary>
		/// Public fields with no property. They travel with the XML round trip and with Clone, but
		/// DL never sets them.
		/// </summary>
		public string s;

		public string t;

		public string u;

		public MNS()
		{
		}

		/// <summary>
		/// Reads every setting from the element, using the same table keys as Z.
		/// XmlElement.GetAttribute returns an empty string for an absent attribute, so any missing
		/// or non-numeric value makes the int, double or bool parse throw. The element must
		/// therefore hold all attributes Z writes.
		/// </summary>
		private MNS(XmlElement element)
		{
			this.FileFourCC = KAR.I(element.GetAttribute(TranscoderStringTable.Get(246)));
			this.SampleRate = int.Parse(element.GetAttribute(TranscoderStringTable.Get(267)));
			this.ResizeStyle = (AXP)int.Parse(element.GetAttribute(TranscoderStringTable.Get(288)));
			this.Interpolation = (ZXP)int.Parse(element.GetAttribute(TranscoderStringTable.Get(311)));
			this.VideoWidth = int.Parse(element.GetAttribute(TranscoderStringTable.Get(338)));
			this.VideoHeight = int.Parse(element.GetAttribute(TranscoderStringTable.Get(359)));
			this.AudioBitrate = int.Parse(element.GetAttribute(TranscoderStringTable.Get(382)));
			this.Channel = int.Parse(element.GetAttribute(TranscoderStringTable.Get(407)));
			// double.Parse uses the current culture. It round-trips with Z only if both run under
			// cultures with the same decimal separator.
			this.FrameRate = double.Parse(element.GetAttribute(TranscoderStringTable.Get(422)));
			this.VideoBitrate = int.Parse(element.GetAttribute(TranscoderStringTable.Get(441)));
			this.AudioEncoder = KAR.I(element.GetAttribute(TranscoderStringTable.Get(466)));
			this.VideoEncoder = KAR.I(element.GetAttribute(TranscoderStringTable.Get(491)));
			this.TVNorm = (TXP)int.Parse(element.GetAttribute(TranscoderStringTable.Get(516)));
			this.MPEGFormat = (HXP)int.Parse(element.GetAttribute(TranscoderStringTable.Get(535)));
			this.VideoVBR = bool.Parse(element.GetAttribute(TranscoderStringTable.Get(558)));
			this.AudioVBR = bool.Parse(element.GetAttribute(TranscoderStringTable.Get(575)));
			this.FormatExt = element.GetAttribute(TranscoderStringTable.Get(592));
			this.s = element.GetAttribute(TranscoderStringTable.Get(611));
			this.t = element.GetAttribute(TranscoderStringTable.Get(632));
			this.u = element.GetAttribute(TranscoderStringTable.Get(653));
		}

		/// <summary>
		/// This and the following properties only get and set their backing field without checks.
		/// Any range rules come from the callers, such as DL.
		/// </summary>
		public uint FileFourCC
		{
			get
			{
				return this.fileFourCC;
			}
			set
			{
				this.fileFourCC = value;
			}
		}

		public string FormatExt
		{
			get
			{
				return this.formatExt;
			}
			set
			{
				this.formatExt = value;
			}
		}

		public int SampleRate
		{
			get
			{
				return this.sampleRate;
			}
			set
			{
				this.sampleRate = value;
			}
		}

		public AXP ResizeStyle
		{
			get
			{
				return this.resizeStyle;
			}
			set
			{
				this.resizeStyle = value;
			}
		}

		public ZXP Interpolation
		{
			get
			{
				return this.interpolation;
			}
			set
			{
				this.interpolation = value;
			}
		}

		public int VideoWidth
		{
			get
			{
				return this.videoWidth;
			}
			set
			{
				this.videoWidth = value;
			}
		}

		public int VideoHeight
		{
			get
			{
				return this.videoHeight;
			}
			set
			{
				this.videoHeight = value;
			}
		}

		public int AudioBitrate
		{
			get
			{
				return this.audioBitrate;
			}
			set
			{
				this.audioBitrate = value;
			}
		}

		public int Channel
		{
			get
			{
				return this.channel;
			}
			set
			{
				this.channel = value;
			}
		}

		public double FrameRate
		{
			get
			{
				return this.frameRate;
			}
			set
			{
				this.frameRate = value;
			}
		}

		public int VideoBitrate
		{
			get
			{
				return this.videoBitrate;
			}
			set
			{
				this.videoBitrate = value;
			}
		}

		public uint AudioEncoder
		{
			get
			{
				return this.audioEncoder;
			}
			set
			{
				this.audioEncoder = value;
			}
		}

		public uint VideoEncoder
		{
			get
			{
				return this.videoEncoder;
			}
			set
			{
				this.videoEncoder = value;
			}
		}

		public TXP TVNorm
		{
			get
			{
				return this.tvNorm;
			}
			set
			{
				this.tvNorm = value;
			}
		}

		public HXP MPEGFormat
		{
			get
			{
				return this.mpegFormat;
			}
			set
			{
				this.mpegFormat = value;
			}
		}

		public bool VideoVBR
		{
			get
			{
				return this.videoVBR;
			}
			set
			{
				this.videoVBR = value;
			}
		}

		public bool AudioVBR
		{
			get
			{
				return this.audioVBR;
			}
			set
			{
				this.audioVBR = value;
			}
		}

		/// <summary>
		/// Builds default settings for a media type. Video gets computed size and bitrate plus
		/// fixed audio. Audio is delegated to DL(HOB). Any other type gets a bare instance with all
		/// numbers zero and strings null.
		/// </summary>
		public static MNS DL(Size size, MediaType mediaType, HOB profile)
		{
			MNS result;
			if (mediaType == MediaType.Video)
			{
				string formatExt = ConfigurationFile.Default.Conversion.VideoFormat;
				if (formatExt != null && !StringEquality.AreEqual(formatExt, TranscoderStringTable.Get(196)))
				{
				}
				result = new MNS();
				result.FileFourCC = KAR.I(TranscoderStringTable.Get(203));
				result.VideoEncoder = KAR.I(TranscoderStringTable.Get(212));
				int divisor = 12;
				double qualityFactor = 1.0;
				ZALRELIN.Configuration.VideoQuality quality = ConfigurationFile.Default.Conversion.Quality;
				// Only High (1.5) and Low (0.5) change the factor; every other quality keeps 1.0.
				switch (quality)
				{
					case ZALRELIN.Configuration.VideoQuality.High:
						qualityFactor = 1.5;
						break;
					case ZALRELIN.Configuration.VideoQuality.Low:
						qualityFactor = 0.5;
						break;
				}
				// An empty size falls back to 240 by 320 so the bitrate formula has a non-zero
				// area.
				if (size.IsEmpty)
				{
					size = new Size(240, 320);
				}
				// The factors reduce to 3 × width × height × quality, with a floor of 90000. For
				// example, 240×320 at normal quality gives 230400, and Low gives 115200. A 100×100
				// frame would give 30000, so it is raised to 90000.
				double bitrate = Math.Max(90000.0, (double)size.Height * (double)size.Width * 1.5 * 24.0 * qualityFactor / (double)divisor);
				result.VideoBitrate = (int)bitrate;
				result.ResizeStyle = AXP.AspectRatio;
				result.FrameRate = 24.0;
				// The larger side always becomes VideoWidth. A 240-wide, 320-high size is
				// therefore stored as 320 by 240.
				if (size.Height > size.Width)
				{
					result.VideoWidth = size.Height;
					result.VideoHeight = size.Width;
				}
				else
				{
					result.VideoWidth = size.Width;
					result.VideoHeight = size.Height;
				}
				// Audio for video output is fixed at 44100 Hz, 2 channels and 128000 bit/s,
				// whatever the quality.
				result.AudioEncoder = KAR.I(TranscoderStringTable.Get(221));
				result.SampleRate = 44100;
				result.Channel = 2;
				result.AudioBitrate = 128000;
				result.FormatExt = formatExt;
			}
			else if (mediaType == MediaType.Audio)
			{
				result = MNS.DL(profile);
			}
			else
			{
				result = new MNS();
			}
			return result;
		}

		public static MNS DL(HOB profile)
		{
			MNS result = new MNS();
			string formatExt = ConfigurationFile.Default.Conversion.AudioFormat;
			if (formatExt != null && !StringEquality.AreEqual(formatExt, TranscoderStringTable.Get(230)))
			{
			}
			// FileFourCC and AudioEncoder come from the same table entry, so container and audio
			// codec share one code.
			result.FileFourCC = KAR.I(TranscoderStringTable.Get(237));
			result.SampleRate = 44100;
			result.Channel = 2;
			result.AudioBitrate = 128000;
			result.AudioEncoder = KAR.I(TranscoderStringTable.Get(237));
			result.FormatExt = formatExt;
			return result;
		}

		/// <summary>
		/// Public entry point for the private XML constructor; it throws under the same conditions.
		/// </summary>
		public static MNS DL(XmlElement element)
		{
			MNS result = new MNS(element);
			return result;
		}

		/// <summary>
		/// Writes each setting as a string attribute. FourCC values go through KAR.Z, enums are
		/// written as their integer values, and bools as "True"/"False", which bool.Parse accepts
		/// on read.
		/// </summary>
		public void Z(XmlElement element)
		{
			element.SetAttribute(TranscoderStringTable.Get(246), KAR.Z(this.FileFourCC));
			element.SetAttribute(TranscoderStringTable.Get(267), this.SampleRate.ToString());
			element.SetAttribute(TranscoderStringTable.Get(288), ((int)this.ResizeStyle).ToString());
			element.SetAttribute(TranscoderStringTable.Get(311), ((int)this.Interpolation).ToString());
			element.SetAttribute(TranscoderStringTable.Get(338), this.VideoWidth.ToString());
			element.SetAttribute(TranscoderStringTable.Get(359), this.VideoHeight.ToString());
			element.SetAttribute(TranscoderStringTable.Get(382), this.AudioBitrate.ToString());
			element.SetAttribute(TranscoderStringTable.Get(407), this.Channel.ToString());
			element.SetAttribute(TranscoderStringTable.Get(422), this.FrameRate.ToString());
			element.SetAttribute(TranscoderStringTable.Get(441), this.VideoBitrate.ToString());
			element.SetAttribute(TranscoderStringTable.Get(466), KAR.Z(this.AudioEncoder));
			element.SetAttribute(TranscoderStringTable.Get(491), KAR.Z(this.VideoEncoder));
			element.SetAttribute(TranscoderStringTable.Get(516), ((int)this.TVNorm).ToString());
			element.SetAttribute(TranscoderStringTable.Get(535), ((int)this.MPEGFormat).ToString());
			element.SetAttribute(TranscoderStringTable.Get(558), this.VideoVBR.ToString());
			element.SetAttribute(TranscoderStringTable.Get(575), this.AudioVBR.ToString());
			element.SetAttribute(TranscoderStringTable.Get(592), this.FormatExt);
			element.SetAttribute(TranscoderStringTable.Get(611), this.s);
			element.SetAttribute(TranscoderStringTable.Get(632), this.t);
			element.SetAttribute(TranscoderStringTable.Get(653), this.u);
		}

		/// <summary>
		/// MemberwiseClone makes a shallow copy. Value fields are copied, and the strings are
		/// immutable, so changing a property on the clone leaves the source unchanged.
		/// </summary>
		public object Clone()
		{
			return base.MemberwiseClone();
		}

		/// <summary>
		/// Reads true only when a video encoder is set but the width or height is zero. For
		/// example, a non-zero VideoEncoder with 320×0 gives true, while VideoEncoder 0 always
		/// gives false.
		/// </summary>
		public bool I
		{
			get
			{
				return this.VideoEncoder != 0u && (this.VideoWidth == 0 || this.VideoHeight == 0);
			}
			// Setting true zeroes both dimensions; setting false changes nothing. The getter may
			// still read false afterward if VideoEncoder is 0.
			set
			{
				if (value)
				{
					this.VideoWidth = 0;
					this.VideoHeight = 0;
				}
			}
		}
	}
}
