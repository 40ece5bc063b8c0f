/*
 * Detects the operating system, its version and its bitness once, in the static constructor, and
 * exposes the results as read-only fields. Off Windows it reads the uname text to pick among a few
 * OS kinds. On Windows it loads a library, looks up a version function by name and maps the
 * numbers through DetectWindowsVersion, falling back to Environment.OSVersion. Bitness starts from
 * the process pointer size, and on Windows a 32-bit process is raised to the native 64-bit
 * architecture, which IsPointerSizeMismatch then records.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace A
{
	public static class SystemInfo
	{
		/// <summary>
		/// Only the static constructor sets these fields. Any field a branch does not assign keeps
		/// its default value; for example, IsLinux stays false on Windows.
		/// </summary>
		public static readonly AEN OSVersion;
		public static readonly bool IsXPOrLater;
		public static readonly bool IsVistaOrLater;
		public static readonly bool IsWindows7OrLater;
		public static readonly bool IsWindows;
		public static readonly bool IsLinux;
		public static readonly bool IsDarwin10OrLater;
		public static readonly bool IsDarwin11OrLater;
		public static readonly bool IsDarwin12OrLater;
		public static readonly bool IsMac;
		public static readonly TEN Bitness;
		public static readonly bool IsPointerSizeMismatch;
		public static readonly bool IsUnicode;
		public static readonly ZEN SystemKind;
		public static readonly HEN ProductType;

		[DllImport("kernel32.dll", EntryPoint = "GetNativeSystemInfo")]
		public static extern void GetNativeSystemInfo(ref GEN info);
		[DllImport("kernel32", EntryPoint = "GetVersionEx", SetLastError = true)]
		private static extern bool GetVersionEx(ref VersionInfo info);

		[DllImport("kernel32.dll", EntryPoint = "LoadLibrary", SetLastError = true)]
		public static extern IntPtr LoadLibrary(string fileName);
		[DllImport("kernel32.dll", EntryPoint = "GetProcAddress", SetLastError = true)]
		public static extern IntPtr GetProcAddress(IntPtr module, string procName);
		[DllImport("kernel32.dll", EntryPoint = "FreeLibrary")]
		public static extern bool FreeLibrary(IntPtr module);
		[DllImport("libc.dylib", EntryPoint = "uname", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
		private static extern int Uname([MarshalAs(UnmanagedType.LPStr)] StringBuilder buffer);

		static SystemInfo()
		{
			// IsWindows relies on PlatformID ordering: Win32S, Win32Windows, Win32NT and WinCE all
			// sort below Unix, while Unix, Xbox and MacOSX do not.
			IsUnicode = (Marshal.SystemDefaultCharSize > 1);
			IsWindows = Environment.OSVersion.Platform < PlatformID.Unix;
			IsMac = (Environment.OSVersion.Platform == PlatformID.MacOSX);
			if ( !IsWindows )
			{
				// uname fills the buffer, and its text is matched in order against three markers.
				// The first marker found decides OSVersion, and only the first marker also sets
				// IsMac and the Darwin flags.
				var sb = new StringBuilder(8192);
				Uname(sb);
				string name = sb.ToString();
				if ( name != null )
				{
					if ( name.Contains(WFN.I(2428)) )
					{
						IsMac = true;
						OSVersion = AEN.DL;
						var version = Environment.OSVersion.Version;
						// The Darwin flags read the major number of Environment.OSVersion.Version,
						// so a major of 11 sets the 10 and 11 flags but not the 12 flag.
						IsDarwin10OrLater = (version.Major >= 10);
						IsDarwin11OrLater = (version.Major >= 11);
						IsDarwin12OrLater = (version.Major >= 12);
					}
					else if ( name.Contains(WFN.I(2441)) )
					{
						IsLinux = true;
						OSVersion = AEN.LL;
					}
					else if ( name.Contains(WFN.I(2452)) )
					{
						OSVersion = AEN.WL;
					}
					else
					{
						OSVersion = AEN.Z;
					}
				}
				else
				{
					OSVersion = AEN.Z;
				}
				IsPointerSizeMismatch = false;
				int pointerSize = IntPtr.Size;
				switch ( pointerSize )
				{
				case 2:
					Bitness = TEN.Z;
					break;
				case 4:
					Bitness = TEN.DL;
					break;
				case 8:
					Bitness = TEN.LL;
					break;
				default:
					Bitness = TEN.I;
					break;
				}
			}
			else
			{
				DetectWindowsVersion(ref OSVersion);
				// These flags depend on the numeric order of AEN members, since each one is a
				// greater-or-equal test against a single member.
				IsXPOrLater = (OSVersion >= AEN.XL);
				IsVistaOrLater = (OSVersion >= AEN.IL);
				IsWindows7OrLater = (OSVersion >= AEN.AL);
				switch ( Marshal.SizeOf(typeof(IntPtr)) )
				{
				case 2:
					Bitness = TEN.Z;
					break;
				case 4:
					Bitness = TEN.DL;
					break;
				case 8:
					Bitness = TEN.LL;
					break;
				default:
					Bitness = TEN.I;
					break;
				}
				// A 32-bit process may run on 64-bit Windows: the native system info gives the
				// system's own processor architecture.
				if ( Bitness == TEN.DL )
				{
					GEN info = default(GEN);
					GetNativeSystemInfo(ref info);
					if ( info.ProcessorArchitecture == (ushort)Utility.CpuArchitecture.Amd64 || info.ProcessorArchitecture == (ushort)Utility.CpuArchitecture.IA64 )
						Bitness = TEN.LL;
				}
				IsPointerSizeMismatch = (Bitness == TEN.LL) && Marshal.SizeOf(typeof(IntPtr)) <= 4;
			}
		}

		public static bool Is64Bit()
		{
			return Bitness == TEN.LL;
		}
		public static bool IsAdministrator {
			get {
				WindowsIdentity identity = WindowsIdentity.GetCurrent();
				WindowsPrincipal principal = new WindowsPrincipal(identity);
				return principal.IsInRole(WindowsBuiltInRole.Administrator);
			}
		}
		private static void DetectWindowsVersion(ref AEN version)
		{
			OperatingSystem os = Environment.OSVersion;
			if ( IsWindows )
			{
				// The native version call is tried first. When it fails or throws, the version
				// from Environment.OSVersion is used instead.
				if ( !SystemInfo.TryGetNativeVersion(out os) )
				{
					os = Environment.OSVersion;
				}
			}
			// Platforms other than Win32Windows and Win32NT leave version unchanged, as do
			// unlisted minor numbers under Win32Windows. Under Win32NT, version 6.1 gives AEN.AL
			// or AEN.TL depending on ProductType; 6.4 and major 10 both give AEN.GL; any other 6.x
			// or unknown major gives AEN.YL.
			switch ( os.Platform )
			{
				case PlatformID.Win32Windows:
				{
					int minor = os.Version.Minor;
					switch ( minor )
					{
					case 0:
						version = AEN.QL;
						break;
					case 10:
						version = AEN.BL;
						break;
					case 90:
						version = AEN.VL;
						break;
					default:
						break;
					}
					break;
				}
				case PlatformID.Win32NT:
				{
					int major = os.Version.Major;
					switch ( major )
					{
					case 3:
						version = AEN.OL;
						break;
					case 4:
						version = AEN.PL;
						break;
					case 5:
					{
						int minor = os.Version.Minor;
						switch ( minor )
						{
						case 0:
							version = AEN.SL;
							break;
						case 1:
							version = AEN.XL;
							break;
						default:
							if ( ProductType == HEN.I )
							{
								version = AEN.XL;
							}
							else
							{
								version = AEN.NL;
							}
							break;
						}
						break;
					}
					case 6:
						switch ( os.Version.Minor )
						{
						case 0:
							if ( ProductType == HEN.I )
							{
								version = AEN.IL;
							}
							else
							{
								version = AEN.JL;
							}
							break;
						case 1:
							if ( ProductType == HEN.I )
							{
								version = AEN.AL;
							}
							else
							{
								version = AEN.TL;
							}
							break;
						case 2:
							version = AEN.HL;
							break;
						case 3:
							version = AEN.ZL;
							break;
						case 4:
							version = AEN.GL;
							break;
						default:
							version = AEN.YL;
							break;
						}
						break;
					case 10:
						version = AEN.GL;
						break;
					default:
						version = AEN.YL;
						break;
					}
					break;
				}
			}
		}
		public static int GetSystemKindCode()
		{
			int result = 0;
			switch ( SystemKind )
			{
				case ZEN.Z:
					result = 2;
					break;
				case ZEN.DL:
					result = 1;
					break;
			}
			return result;
		}
		private static bool TryGetNativeVersion(out OperatingSystem os)
		{
			os = null;
			// Once the library is loaded, the finally block frees it on every path. A zero handle
			// skips straight to returning false.
			var library = SystemInfo.LoadLibrary(WFN.I(2323));
			bool result;
			if ( library != IntPtr.Zero )
			{
				try
				{
					var procedure = SystemInfo.GetProcAddress(library, WFN.I(2342));
					GetVersionHandler handler = (GetVersionHandler)Marshal.GetDelegateForFunctionPointer(procedure, typeof(GetVersionHandler));
					if ( handler != null )
					{
						var info = default(VersionInfo);
						info.Size = (uint)Marshal.SizeOf(info);
						// A return of zero is treated as success. Only then is the structure
						// turned into an OperatingSystem from its platform, major, minor and build
						// numbers, with the Reserved byte as the revision.
						if ( 0 == handler.Invoke(out info) )
						{
							os = new OperatingSystem((PlatformID)info.PlatformId, new Version((int)info.MajorVersion, (int)info.MinorVersion, (int)info.BuildNumber, (int)info.Reserved));
							result = true;
							return result;
						}
					}
				}
				catch ( Exception exception )
				{
					// Failures go to JKN.I with a message and come back as false instead of
					// propagating, so the caller falls back to Environment.OSVersion.
					JKN.I(WFN.I(2369), exception);
					result = false;
					return result;
				}
				finally
				{
					SystemInfo.FreeLibrary(library);
				}
			}
			result = false;
			return result;
		}
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		private delegate int GetVersionHandler(out VersionInfo osInfo);
		/// <summary>
		/// Field order and the inline 128-character ServicePack string set the marshalled layout
		/// that the native call fills.
		/// </summary>
		private struct VersionInfo
		{
			public uint Size;
			public uint MajorVersion;
			public uint MinorVersion;
			public uint BuildNumber;
			public uint PlatformId;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			public string ServicePack;
			public ushort ServicePackMajor;
			public ushort ServicePackMinor;
			public ushort SuiteMask;
			public byte ProductType;
			public byte Reserved;
		}
	}
}
