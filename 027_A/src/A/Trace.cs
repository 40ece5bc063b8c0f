/*
 * #define TRACE keeps the System.Diagnostics.Trace calls compiled, because those methods are
 * conditional on that symbol. DebugTrace filters messages through a bit-flag level before handing
 * them to Trace, and the two ICustomMarshaler classes turn native strings into managed objects
 * through A.EKN.I. ProgressQuery finds a Stream's progress object through JUN.I. MediaTypes
 * classifies extensions and MIME strings into MediaType values using two tables, with a fallback
 * on the MIME major type.
 */
#define TRACE
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace A
{
	/// <summary>
	/// OutputDebugString の .NETC#ラッパー．
	/// </summary>
	public static class DebugTrace
	{
		/// <summary>
		/// Bit mask of enabled flags; it starts as MKN.BL and can be replaced through Level at any
		/// time.
		/// </summary>
		private static MKN currentLevel;

		static DebugTrace()
		{
			currentLevel = MKN.BL;
		}

		public static void Flush()
		{
			Trace.Flush();
		}

		public static void WriteLine(string message)
		{
			// This overload tests MKN.QL; a message passes when any requested bit is set in
			// currentLevel.
			if (IsEnabled(MKN.QL)) {
				Trace.WriteLine(message);
			}
		}

		public static void WriteLine(string message, MKN level)
		{
			if (IsEnabled(level))
				Trace.WriteLine(message);
		}

		public static void WriteLine(MKN level, string format, params object[] args)
		{
			if (IsEnabled(level))
				Trace.WriteLine(string.Format(format, args));
		}

		public static void WriteLine(string message, Exception exception)
		{
			// Unlike IsEnabled, this check needs every bit of MKN.QL set. Each exception in the
			// InnerException chain is written in turn, with a separator line before each inner one
			// only if MKN.BL is enabled, and Trace is flushed at the end.
			if ((((Level) & (MKN.QL)) == (MKN.QL))) {
				if (!string.IsNullOrEmpty(message))
					Trace.WriteLine(message);
				while (exception != null) {
					Trace.WriteLine(exception.ToString());
					exception = exception.InnerException;
					if (exception != null)
						WriteLine("Inner Exception.", MKN.BL);
				}
				Flush();
			}
		}

		public static void WriteException(string message, Exception exception)
		{
			WriteLine(message, exception);
		}

		public static void WriteLine(Exception exception)
		{
			WriteLine(string.Empty, exception);
		}

		public static void Write(string message, MKN level)
		{
			if (IsEnabled(level))
				Trace.Write(message);
		}

		/// <summary>
		/// デバッグ出力レベルを判定．
		/// </summary>
		public static bool IsEnabled(MKN level)
		{
			// Any shared bit is enough, and a level with no bits set is never enabled.
			return ((((currentLevel) & (level)) != 0));
		}

		public static MKN Level {
			get {
				return currentLevel;
			}
			set {
				currentLevel = value;
			}
		}
	}
}
namespace ZALRELIN.Common {
    /// <summary>
    /// P/Invoke 用の文字列型(PSTR). 
    /// Native側(C++等)の文字列(char* or const char*)と相互に受渡しを行う場合に使用する．
    /// </summary>
    public sealed partial class UTF8Marshaler : System.Runtime.InteropServices.ICustomMarshaler {
        static UTF8Marshaler instance;

        public UTF8Marshaler() { }

        public object MarshalNativeToManaged(System.IntPtr pNativeData) {
            return A.EKN.I(pNativeData);
        }

        public void CleanUpNativeData(System.IntPtr pNativeData) {
            // Freeing depends on A.AFN.I(pNativeData, IntPtr.Zero) returning true, and
            // Marshal.FreeCoTaskMem requires that the buffer came from the COM task allocator.
            if (A.AFN.I(pNativeData, System.IntPtr.Zero))
                System.Runtime.InteropServices.Marshal.FreeCoTaskMem(pNativeData); // Native側で所有権が移っているため
        }

        public void CleanUpManagedData(object managedObj) {
        }

        public int GetNativeDataSize() {
            return -1; // IntPtrのSizeはアーキテクチャ依存で取得するためC++側で要注意
        }

        /// <summary>
        /// The cookie is ignored; one lazily created instance is shared by every caller.
        /// </summary>
        public static System.Runtime.InteropServices.ICustomMarshaler GetInstance(string cookie) {
            if (instance == null)
                instance = new UTF8Marshaler();
            return instance;
        }
    }

    /// <summary>
    /// P/Invoke 用の文字列型(PCSTR). 
    /// Native側(C++等)の文字列(char* or const char*)と相互に受渡しを行う場合に使用する．
    /// </summary>
    public sealed class UTF8UnMarshaler : System.Runtime.InteropServices.ICustomMarshaler {
        static UTF8UnMarshaler instance;

        public UTF8UnMarshaler() { }

        public System.IntPtr MarshalManagedToNative(object managedObj) {
            // Managed values are never sent to native code this way; a null pointer is passed
            // instead.
            return System.IntPtr.Zero;
        }

        public object MarshalNativeToManaged(System.IntPtr pNativeData) {
            return A.EKN.I(pNativeData);
        }

        /// <summary>
        /// Nothing is freed, so native strings read through this marshaler stay owned by the native
        /// side.
        /// </summary>
        public void CleanUpNativeData(System.IntPtr pNativeData) { }

        public void CleanUpManagedData(object managedObj) { }

        public int GetNativeDataSize() {
            return -1; // IntPtrのSizeはアーキテクチャ依存で取得するためC++側で要注意
        }

        public static System.Runtime.InteropServices.ICustomMarshaler GetInstance(string cookie) {
            if (instance == null)
                instance = new UTF8UnMarshaler();
            return instance;
        }
    }
}
namespace A {
    [YYN]
    /// <summary>
    /// Queryable interface.
    /// </summary>
    public static class ProgressQuery {

        /// <summary>
        /// Returns HKN.LL as soon as AUN.I, TUN.I or HUN.I finds something on the stream. Only
        /// otherwise is the YL value of the JUN.I progress object used, and HKN.I results for a
        /// null stream or one with no progress object.
        /// </summary>
        [YYN]
        /// <summary>
        /// Get Progress total.
        /// </summary>
        public static HKN GetProgress(System.IO.Stream queryer) {
            if (queryer != null) {
                if (AUN.I(queryer) != null || TUN.I(queryer) != null || HUN.I(queryer) != null)
                    return HKN.LL;
                TKN progress = JUN.I(queryer);
                if (progress != null) {
                    return progress.YL;
                }
            }
            return HKN.I;
        }

        [YYN]
        public static void AddProgressChanged(System.IO.Stream queryer, System.ComponentModel.ProgressChangedEventHandler handler) {
            if (queryer != null) {
                TKN progress = JUN.I(queryer);
                if (progress != null) {
                    // Add and Remove do nothing for a null stream or one without a progress
                    // object, so Remove may be called even where Add found nothing.
                    progress.EL += handler;
                }
            }
        }

        [YYN]
        public static void RemoveProgressChanged(System.IO.Stream queryer, System.ComponentModel.ProgressChangedEventHandler handler) {
            if (queryer != null) {
                TKN progress = JUN.I(queryer);
                if (progress != null) {
                    progress.EL -= handler;
                }
            }
        }
    }
}
namespace A {
    public static class MediaTypes {
        private static System.Collections.Generic.Dictionary<string, ZALRELIN.Device.MediaType> extensionTypes;
        private static System.Collections.Generic.Dictionary<string, ZALRELIN.Device.MediaType> mimeTypes;
        static MediaTypes() {
            extensionTypes = new System.Collections.Generic.Dictionary<string, ZALRELIN.Device.MediaType>
            {
                {"mp3", ZALRELIN.Device.MediaType.Audio},
                {"aar", ZALRELIN.Device.MediaType.App},
                {"apk", ZALRELIN.Device.MediaType.App},
                {"azw", ZALRELIN.Device.MediaType.Book},
                {"epub", ZALRELIN.Device.MediaType.Book},
                {"tar", ZALRELIN.Device.MediaType.Archive}
            };
            // Besides MIME types, this table holds bare extensions and two comma-joined lists
            // equal to what ToMimeType returns for Book and Archive, so those strings map back
            // through an exact lookup.
            mimeTypes = new System.Collections.Generic.Dictionary<string, ZALRELIN.Device.MediaType>
            {
                {"mid", ZALRELIN.Device.MediaType.Audio},
                {"application/*", ZALRELIN.Device.MediaType.App},
                {"apk", ZALRELIN.Device.MediaType.App},
                {"azw", ZALRELIN.Device.MediaType.Book},
                {"application/epub+zip,application/vnd.amazon.mobi8-ebook", ZALRELIN.Device.MediaType.Book},
                {"application/zip,application/x-gzip,application/x-7z-compressed,application/x-rar-compressed,application/x-tar,application/x-bzip2,application/x-bzip,application/x-lzip,application/x-lzma,application/x-lzop,application/x-xz", ZALRELIN.Device.MediaType.Archive},
                {"txt", ZALRELIN.Device.MediaType.Text},
                {"ics", ZALRELIN.Device.MediaType.Text},
                {"text/vcard", ZALRELIN.Device.MediaType.vCard},
                {"vcs", ZALRELIN.Device.MediaType.vCard},
                {"vcf", ZALRELIN.Device.MediaType.vCard}
            };
        }
        public static ZALRELIN.Device.MediaType FromFileName(string path) {
            if (!string.IsNullOrEmpty(path))
                return FromExtension(FilePath.GetExtension(path));
            else
                return ZALRELIN.Device.MediaType.Unknown;
        }
        public static ZALRELIN.Device.MediaType FromMimeType(string mimeType) {
            // type starts as the default MediaType value and keeps it for null input or for a
            // string that is neither a key nor exactly two '/'-separated parts. Input is
            // lowercased first, so "Image/PNG" gives Image.
            ZALRELIN.Device.MediaType type = new ZALRELIN.Device.MediaType();
            if (mimeType != null) {
                mimeType = mimeType.ToLower();
                // 基本データ型で試す
                if (mimeTypes.TryGetValue(mimeType, out type))
                    return type;
                // mime type で試す
                string[] parts = mimeType.Split('/');
                if (parts.Length == 2) {
                    switch (parts[0]) {
                        case "image":
                            type = ZALRELIN.Device.MediaType.Image;
                            break;
                        case "video":
                            type = ZALRELIN.Device.MediaType.Video;
                            break;
                        case "audio":
                            type = ZALRELIN.Device.MediaType.Audio;
                            break;
                        case "vcard":
                            type = ZALRELIN.Device.MediaType.vCard;
                            break;
                        case "application":
                            type = ZALRELIN.Device.MediaType.App;
                            break;
                        case "text":
                            switch (mimeType) {
                                case "text/*":
                                    type = ZALRELIN.Device.MediaType.Text;
                                    break;
                                case "text/vcard":
                                    type = ZALRELIN.Device.MediaType.vCard;
                                    break;
                                default:
                                    type = ZALRELIN.Device.MediaType.TextFile;
                                    break;
                            }
                            break;
                        default:
                            type = ZALRELIN.Device.MediaType.Unknown;
                            break;
                    }
                }
            }
            return type;
        }
        /// <summary>
        /// vCard, TextFile and any value without a case return an empty string, as Unknown does.
        /// </summary>
        public static string ToMimeType(ZALRELIN.Device.MediaType type) {
            switch (type) {
                case ZALRELIN.Device.MediaType.Image:
                    return "image/*";
                case ZALRELIN.Device.MediaType.Audio:
                    return "audio/*";
                case ZALRELIN.Device.MediaType.Video:
                    return "video/*";
                case ZALRELIN.Device.MediaType.App:
                    return "application/*";
                case ZALRELIN.Device.MediaType.Text:
                    return "text/*";
                case ZALRELIN.Device.MediaType.Book:
                    return "application/epub+zip,application/vnd.amazon.mobi8-ebook";
                case ZALRELIN.Device.MediaType.Archive:
                    return "application/zip,application/x-gzip,application/x-7z-compressed,application/x-rar-compressed,application/x-tar,application/x-bzip2,application/x-bzip,application/x-lzip,application/x-lzma,application/x-lzop,application/x-xz";
                case ZALRELIN.Device.MediaType.Unknown:
                default:
                    return string.Empty;
            }
        }
        public static ZALRELIN.Device.MediaType FromExtension(string extension) {
            // The MIME route through YKN.Z and FromMimeType is taken only when the extension table
            // yields Unknown.
            ZALRELIN.Device.MediaType type = LookupExtension(extension);
            if (type == ZALRELIN.Device.MediaType.Unknown) {
                string mimeType = YKN.Z(extension);
                type = A.MediaTypes.FromMimeType(mimeType);
            }
            return type;
        }
        private static ZALRELIN.Device.MediaType LookupExtension(string extension) {
            ZALRELIN.Device.MediaType type = ZALRELIN.Device.MediaType.Unknown;
            if (!string.IsNullOrEmpty(extension)) {
                // " .MP3" becomes "mp3" and maps to Audio. An empty input returns Unknown, while a
                // missing key makes TryGetValue store the default MediaType value in type.
                string key = extension.Trim().TrimStart('.').ToLower();
                extensionTypes.TryGetValue(key, out type);
            }
            return type;
        }
    }
}
