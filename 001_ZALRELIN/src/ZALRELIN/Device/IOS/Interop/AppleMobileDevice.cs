/*
 * Provides static functions shaped like a C device API over managed objects. Recovery-mode
 * commands go straight to a USB I/O interface. The lockdown, service and AFC functions take IntPtr
 * values that are GCHandle pointers to AMDevice, AppleSocket, AFCClient or directory-enumerator
 * objects; they unwrap the object, forward to its method and return the result code as an int.
 * Directory listing works by calling AFCDirectoryOpen, then AFCDirectoryRead until EOF, then
 * AFCDirectoryClose to free the handle. The installed iTunes and Mobile Device Support versions
 * are read from the registry, from the executable's file version or from the macOS bundle plist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using System.Diagnostics;

using System.Text;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;

using ZALRELIN.Common;
using ZALRELIN.Device.Interop;

using ZALRELIN.Device.IOS.Protocols;

using ZALRELIN.Serialization;

namespace ZALRELIN.Device.IOS.Interop
{
	static public class AppleMobileDevice
	{
		/// <summary>
		/// Returns the interface only when Open succeeds, and null otherwise, so
		/// CloseRecoveryModeDevice has nothing to close after a failed open.
		/// </summary>
		static public IUSBIOInterface OpenRecoveryModeDevice( string devPath )
		{
			var ios = USBIOInterface.CreateInstance( devPath );
			if ( ios.Open() )
				return ios;

			return null;
		}

		static public void CloseRecoveryModeDevice( IUSBIOInterface handle )
		{
			if ( handle != null )
				handle.Close();
		}

		/// <summary>
		/// Sends a text command with the fixed setup values 0x40, 0, 0, 0.
		/// AMRecoveryModeDeviceSetAutoBoot uses this for both of its commands.
		/// </summary>
		static bool AMRecoveryModeDeviceCommand( IUSBIOInterface handle, string cmd )
		{
			return AMRecoveryModeDeviceCommand( handle, 0x40, 0, 0, 0, cmd );
		}

		/// <summary>
		/// Encodes the command as UTF-8 with one trailing zero byte and sends the whole buffer in a
		/// single IOCtl call. With a null handle nothing is sent and the result is false.
		/// </summary>
		static bool AMRecoveryModeDeviceCommand( IUSBIOInterface handle, byte requestType, byte request, ushort value, ushort index, string cmd )
		{
			bool success = false;

			if ( handle != null )
			{
				// The extra byte holds the terminator, and GetBytes returns the number of bytes
				// written, so pos is the terminator's index. For "reboot" that is 6 bytes, a
				// buffer length of 7, and buffer[6] = 0.
				byte[] buffer = new byte[UTF8Encoding.UTF8.GetByteCount( cmd ) + 1];
				int pos = UTF8Encoding.UTF8.GetBytes( cmd, 0, cmd.Length, buffer, 0 );
				buffer[pos] = 0;
				success = handle.IOCtl(
									   0x220014,
									   requestType, request, value, index,
									   buffer, 0, buffer.Length
									   );
			}

			return success;
		}

		/// <returns>Returns success. If true no other calls are possible.</returns>
		static public bool AMRecoveryModeDeviceReboot( IUSBIOInterface handle )
		{
			return AMRecoveryModeDeviceCommand( handle, 0x40, 0, 0, 0, "reboot" );
		}

		static public bool AMRecoveryModeDeviceSetAutoBoot( IUSBIOInterface handle, bool autoboot )
		{
			if ( handle != null )
			{
				// saveenv is sent even when setenv failed, and the result is true only when both
				// succeed. For example, setenv true followed by saveenv false gives false.
				bool success = AMRecoveryModeDeviceCommand( handle, string.Format( "setenv auto-boot {0}", autoboot ? "true" : "false" ) );
				bool saved = AMRecoveryModeDeviceCommand( handle, "saveenv" );
				return success ? saved : false;
			}

			return false;
		}

		static Version iTunesVersionCache;
		/// <summary>
		/// Every read calls GetiTunesVersion again, so the cache field only keeps the latest result
		/// and is never returned without a fresh lookup.
		/// </summary>
		static public Version iTunesVersion
		{
			get
			{
				iTunesVersionCache = GetiTunesVersion();
				return iTunesVersionCache;
			}
		}

		static public bool iTunesVersion11_2
		{
			get
			{
				// When no version is found, the 0.0 fallback compares below 11.2, so this is
				// false.
				return iTunesVersion >= new Version(11, 2);
			}
		}

		/// <summary>
		/// Never throws: any exception is traced and, like a missing install, ends in the 0.0
		/// Version.
		/// </summary>
		static public Version GetiTunesVersion()
		{
			try
			{
				if ( A.SystemInfo.IsWindows )
				{
					// The uninstall entry's string is the starting path. Without it, the default
					// location under Program Files is used.
					var data = Registry.GetValue( "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\iTunes", "UninstallString", null ) as string;
					if ( string.IsNullOrEmpty( data ) )
						data = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.ProgramFiles ), "iTunes\\iTunes.exe" );

					// Each step runs only when the current path is missing: first the extension is
					// swapped to exe, then iTunes.exe in the same folder is tried.
					if ( !File.Exists( data ) )
						data = Path.ChangeExtension( data, "exe" );
					
					if ( !string.IsNullOrEmpty( data ) && !File.Exists( data ) )
						data = Path.Combine( Path.GetDirectoryName( data ), "iTunes.exe" );

					if ( !string.IsNullOrEmpty( data ) )
					{
						if ( File.Exists( data ) )
						{
							// When the process pointer size differs from the system's, the same
							// path under Program Files (x86) is preferred if that file, or
							// iTunes.exe beside it, exists.
							if ( A.SystemInfo.IsPointerSizeMismatch )
							{
								var iTunes64 = data.Replace( "Program Files", "Program Files (x86)" );
								if ( !File.Exists( iTunes64 ) )
									iTunes64 = Path.Combine( Path.GetDirectoryName( iTunes64 ), "iTunes.exe" );
								if ( File.Exists( iTunes64 ) )
									data = iTunes64;
							}

							var version = FileVersionInfo.GetVersionInfo( data );
							iTunesVersionCache = new Version( version.ProductMajorPart, version.ProductMinorPart, version.ProductBuildPart, version.ProductPrivatePart );
							return iTunesVersionCache;
						}
					}
				}
				else
				{
					// Off Windows only the bundle's Info.plist is read. An empty version string
					// makes the Version constructor throw, which is caught below and yields 0.0.
					var root = "/Applications/iTunes.app/Contents/Info.plist";
					if ( File.Exists( root ) )
					{
						var dic = NSDictionary.FromFile( root );
						return new Version( dic.TryGetValue( "CFBundleShortVersionString", string.Empty ) );
					}
				}
			}
			catch ( Exception e )
			{
				Trace.WriteLine( "Exception in iTunesVersion : " + e.Message );
			}

			return new Version();
		}

		/// <summary>
		/// Re-read on every access. It queries the registry without a platform check, and any
		/// exception is traced and ends in 0.0.
		/// </summary>
		static public Version MobileDeviceSupportVersion
		{
			get
			{
				try
				{
					var data = Registry.GetValue( "HKEY_LOCAL_MACHINE\\SOFTWARE\\Apple Computer, Inc.\\Apple Mobile Device Support\\Shared", "iTunesMobileDeviceDLL", null ) as string;
					// The value is the DLL's path. Its file version is read only when the value is
					// present. In every other case the result is the 0.0 fallback.
					if ( !string.IsNullOrEmpty( data ) )
					{
						var version = FileVersionInfo.GetVersionInfo( data );
						return new Version( version.ProductMajorPart, version.ProductMinorPart, version.ProductBuildPart, version.ProductPrivatePart );
					}
				}
				catch ( Exception e )
				{
					Trace.WriteLine( "Exception in MobileDeviceSupportVersion : " + e.Message );
				}

				return new Version();
			}
		}

		/// <summary>
		/// The pointer must come from a GCHandle, such as those made by
		/// AMDeviceServiceConnection2IntPtr and AFCConnectionOpen. The target comes back as a plain
		/// object.
		/// </summary>
		static object IntPtr2Object( IntPtr handle )
		{
			var gch = GCHandle.FromIntPtr( handle );
			return gch.Target;
		}

		/// <summary>
		/// Yields null when the handle's target is another type, which each wrapper below turns
		/// into its failure value.
		/// </summary>
		static AMDevice IntPtr2AMDevice( IntPtr handle )
		{
			var obj = IntPtr2Object( handle );
			return obj as AMDevice;
		}

		[Obsolete] static public string AMDeviceCopyDeviceIdentifier( IntPtr handle )
		{
			var device = IntPtr2AMDevice( handle );
			if ( device != null )
				return device.UDID;

			return string.Empty;
		}

		[Obsolete] static public int AMDeviceGetConnectionID( IntPtr handle )
		{
			var device = IntPtr2AMDevice( handle );
			if ( device != null && device.Id != null )
				return device.Id.Id;

			return 0;
		}

		[Obsolete] static public LockdownErrorCode AMDeviceRetain( IntPtr handle )
		{
			var gch = GCHandle.FromIntPtr( handle );
			return LockdownErrorCode.Success;
		}

		/// <summary>
		/// Frees the GCHandle, so the pointer cannot be resolved again afterwards.
		/// </summary>
		[Obsolete] static public LockdownErrorCode AMDeviceRelease( IntPtr handle )
		{
			var gch = GCHandle.FromIntPtr( handle );
			gch.Free();
			return LockdownErrorCode.Success;
		}

		/// <summary>
		/// Like the wrappers that follow, this returns LockdownErrorCode.Undefined as an int when
		/// the handle holds no AMDevice, and otherwise the device method's own code.
		/// </summary>
		[Obsolete] static public int AMDeviceConnect( IntPtr handle )
		{
			var error = LockdownErrorCode.Undefined;
			var device = IntPtr2AMDevice( handle );
			if ( device != null )
				error = device.Connect();

			return (int)error;
		}

		[Obsolete] static public int AMDeviceDisconnect( IntPtr handle )
		{
			var error = LockdownErrorCode.Undefined;
			var device = IntPtr2AMDevice( handle );
			if ( device != null )
				error = device.DisConnect();

			return (int)error;
		}

		/// <summary>
		/// Returns 0 only for a device that has arrived; every other case gives the fixed error
		/// value below.
		/// </summary>
		[Obsolete] static public int AMDeviceIsValid( IntPtr handle )
		{
			var device = IntPtr2AMDevice( handle );
			if ( device != null && device.IsArrived )
				return 0;

			return unchecked( (int)0xE8000001 );
		}

		[Obsolete] static public bool AMDeviceIsPaired( IntPtr handle )
		{
			var device = IntPtr2AMDevice( handle );
			return device != null ? device.HavePairedRecord() : false;
		}

		[Obsolete] static public int AMDevicePair( IntPtr handle )
		{
			var error = LockdownErrorCode.Undefined;
			var device = IntPtr2AMDevice( handle );
			if ( device != null )
				error = device.Pair();

			return (int)error;
		}

		[Obsolete] static public int AMDeviceUnpair( IntPtr handle )
		{
			var error = LockdownErrorCode.Undefined;
			var device = IntPtr2AMDevice( handle );
			if ( device != null )
				error = device.Unpair();

			return (int)error;
		}

		[Obsolete] static public int AMDeviceValidatePairing( IntPtr handle )
		{
			var error = LockdownErrorCode.Undefined;
			var device = IntPtr2AMDevice( handle );
			if ( device != null )
				error = device.ValidatePair();

			return (int)error;
		}

		[Obsolete] static public int AMDeviceStartSession( IntPtr handle )
		{
			var error = LockdownErrorCode.Undefined;
			var device = IntPtr2AMDevice( handle );
			if ( device != null )
				error = device.StartSession();

			return (int)error;
		}

		[Obsolete] static public int AMDeviceStopSession( IntPtr handle )
		{
			var error = LockdownErrorCode.Undefined;
			var device = IntPtr2AMDevice( handle );
			if ( device != null )
				error = device.StopSession();

			return (int)error;
		}

		[Obsolete] static public object AMDeviceCopyValue( IntPtr handle, string domain, string key )
		{
			object obj = null;
			var device = IntPtr2AMDevice( handle );
			if ( device != null )
				device.GetValue( domain, key, out obj );
			return obj;
		}

		/// <summary>
		/// Asks for the whole domain by passing an empty key. The result is the root dictionary
		/// when the value is a property list, and null otherwise.
		/// </summary>
		[Obsolete] static public NSDictionary AMDeviceCopyDicValue( IntPtr handle, string domain )
		{
			NSDictionary dict = null;
			var device = IntPtr2AMDevice( handle );
			if ( device != null )
			{
				object plist;
				var error = device.GetValue( domain, string.Empty, out plist );
				var plistRoot = plist as NSPropertyList;
				if ( plistRoot != null )
				{
					dict = plistRoot.ContentDict;
				}
			}
			return dict;
		}

		[Obsolete] static public object AMDeviceCopyCFTypeValue( IntPtr handle, string domain, string name )
		{
			object obj = null;
			var device = IntPtr2AMDevice( handle );
			if ( device != null )
				device.GetValue( domain, name, out obj );
			return obj;
		}

		[Obsolete] static public int AMDeviceSetValue( IntPtr handle, string domain, string name, object value )
		{
			var error = LockdownErrorCode.Undefined;
			var device = IntPtr2AMDevice( handle );
			if ( device != null )
				error = device.SetValue( domain, name, value );
			return (int)error;
		}

		/// <summary>
		/// Allocates a normal GCHandle, which keeps the socket reachable until it is freed.
		/// IntPtr2Socket turns the pointer back into the socket.
		/// </summary>
		static IntPtr AMDeviceServiceConnection2IntPtr( AppleSocket socket )
		{
			var gch = GCHandle.Alloc( socket );
			return (IntPtr)gch;
		}

		/// <summary>
		/// On success, serviceHandle holds a new GCHandle pointer to the socket; otherwise it stays
		/// IntPtr.Zero.
		/// </summary>
		[Obsolete] static public int AMDeviceStartService( IntPtr handle, string service_name, out IntPtr serviceHandle, IntPtr unknown )
		{
			var error = LockdownErrorCode.Undefined;
			serviceHandle = IntPtr.Zero;
			var device = IntPtr2AMDevice( handle );
			if ( device != null )
			{
				AppleSocket socket;
				error = device.StartService( service_name, out socket );
				if ( error == LockdownErrorCode.Success && socket != null )
				{
					serviceHandle = AMDeviceServiceConnection2IntPtr( socket );
				}
			}

			return (int)error;
		}

		/// <summary>
		/// Same steps as AMDeviceStartService, with the service handle moved to the last parameter.
		/// </summary>
		[Obsolete] static public int AMDeviceSecureStartService( IntPtr handle, string service_name, IntPtr unknown, out IntPtr serviceHandle )
		{
			var error = LockdownErrorCode.Undefined;
			serviceHandle = IntPtr.Zero;
			var device = IntPtr2AMDevice( handle );
			if ( device != null )
			{
				AppleSocket socket;
				error = device.StartService( service_name, out socket );
				if ( error == LockdownErrorCode.Success && socket != null )
				{
					serviceHandle = AMDeviceServiceConnection2IntPtr( socket );
				}
			}

			return (int)error;
		}

		static AppleSocket IntPtr2Socket( IntPtr handle )
		{
			var gch = GCHandle.FromIntPtr( handle );
			// Only an allocated handle is resolved. Otherwise, or when the target is not an
			// AppleSocket, the result is null.
			if ( gch.IsAllocated )
				return gch.Target as AppleSocket;

			return null;
		}

		/// <summary>
		/// Gives the raw handle of the socket behind a service handle, or IntPtr.Zero. That raw
		/// handle is the kind of value AFCConnectionOpen wraps.
		/// </summary>
		[Obsolete] static public IntPtr AMDServiceConnectionGetSocket( IntPtr serviceHandle )
		{
			var socket = IntPtr2Socket( serviceHandle );
			if ( socket != null )
				return socket.Handle;

			return IntPtr.Zero;
		}

		#region typedef void *AFCConnection;

		#region Missing AppleMobileBackup.dll
		/// <summary>
		/// Wraps a raw socket handle in an AppleSocket and an AFCClient, then hands back a GCHandle
		/// pointer to the client with result 0. A zero handle returns 1 and leaves conn at zero.
		/// </summary>
		[Obsolete] static public int AFCConnectionOpen( IntPtr handle, uint io_timeout, out IntPtr conn )
		{
			conn = IntPtr.Zero;
			if ( handle != IntPtr.Zero )
			{
				var client = new AFCClient( new AppleSocket( handle, false ) );
				conn = (IntPtr)GCHandle.Alloc( client );
				return 0;
			}
			//AFC_E_INVALID_ARG
			return 1;
		}

		static AFCClient IntPtr2Client( IntPtr handle )
		{
			return IntPtr2Object( handle ) as AFCClient;
		}

		/// <summary>
		/// False both when the handle holds no AFCClient and when the client reports that it is not
		/// connected.
		/// </summary>
		[Obsolete] static public bool AFCConnectionIsValid( IntPtr handle )
		{
			var client = IntPtr2Client( handle );
			return client != null ? client.Connected : false;
		}

		[Obsolete] static public int AFCConnectionClose( IntPtr handle )
		{
			return 0;
		}

		[Obsolete] static public int AFCDirectoryCreate( IntPtr conn, string path )
		{
			var client = IntPtr2Client( conn );
			if ( client != null )
			{
				return (int)client.MakeDirectory( path );
			}

			return 1; //AFC_E_INVALID_ARG
		}

		/// <summary>
		/// Reads the full listing up front and stores an enumerator over it behind a GCHandle.
		/// AFCDirectoryRead then walks it and AFCDirectoryClose frees it. Without a client the
		/// result is AFCErrorCode.Unknown and dir stays zero.
		/// </summary>
		[Obsolete] static public int AFCDirectoryOpen( IntPtr conn, string path, out IntPtr dir )
		{
			var error = AFCErrorCode.Unknown;
			dir = IntPtr.Zero;

			var client = IntPtr2Client( conn );
			if ( client != null )
			{
				string[] arr;
				error = client.ReadDirectory( path, out arr );
				if ( error == AFCErrorCode.Success )
				{
					var enumerator = arr.GetEnumerator();
					dir = (IntPtr)GCHandle.Alloc( enumerator );
				}
			}

			return (int)error;
		}

		/// <summary>
		/// Only dir is used. Each call advances the enumerator and yields the next name with
		/// Success, then EOF once the listing is exhausted; for a listing of two names, the third
		/// and later calls return EOF.
		/// </summary>
		[Obsolete] static public int AFCDirectoryRead( IntPtr conn, IntPtr dir, out string buffer )
		{
			var error = AFCErrorCode.Unknown;
			buffer = null;

			var enumerator = IntPtr2Object( dir ) as IEnumerator;
			if ( enumerator != null )
			{
				if ( enumerator.MoveNext() )
				{
					buffer = enumerator.Current as string;
					error = AFCErrorCode.Success;
				}
				else
				{
					error = AFCErrorCode.EOF;
				}
			}

			return (int)error;
		}

		/// <summary>
		/// Frees the enumerator's GCHandle and reports success, so this dir must not be read
		/// afterwards.
		/// </summary>
		[Obsolete] static public int AFCDirectoryClose( IntPtr conn, IntPtr dir )
		{
			var error = AFCErrorCode.Unknown;

			var gch = GCHandle.FromIntPtr( dir );
			gch.Free();

			error = AFCErrorCode.Success;

			return (int)error;
		}

		[Obsolete] static public int AFCRemovePath( IntPtr conn, string path )
		{
			var client = IntPtr2Client( conn );
			if ( client != null )
			{
				return (int)client.RemovePath( path );
			}

			//AFC_E_INVALID_ARG
			return 1;
		}

		[Obsolete] static public int AFCRenamePath( IntPtr conn, string old_path, string new_path )
		{
			var client = IntPtr2Client( conn );
			if ( client != null )
			{
				return (int)client.RenamePath( old_path, new_path );
			}

			//AFC_E_INVALID_ARG
			return 1;
		}

		/// <summary>
		/// The integer mode is passed on unchanged as an AFCFileMode.
		/// </summary>
		[Obsolete] static public int AFCFileRefOpen( IntPtr conn, string path, Int32 mode, Int32 unknown, out long handle )
		{
			return AFCFileRefOpen( conn, path, (AFCFileMode)mode, unknown, out handle );
		}

		[Obsolete] static public int AFCFileRefOpen( IntPtr conn, string path, AFCFileMode mode, Int32 unknown, out long handle )
		{
			var client = IntPtr2Client( conn );
			if ( client != null )
			{
				return (int)client.FileOpen( path, mode, out handle );
			}

			handle = 0;
			//AFC_E_INVALID_ARG
			return 1;
		}

		[Obsolete] static public int AFCFileRefLock( IntPtr conn, long handle )
		{
			var client = IntPtr2Client( conn );
			if ( client != null )
			{
				// Locks are always exclusive here; AFCFileRefUnlock sends the matching unlock
				// operation.
				return (int)client.FileLock( handle, AFCLockOperation.Exclusive );
			}

			//AFC_E_INVALID_ARG
			return 1;
		}

		[Obsolete] static public int AFCFileRefUnlock( IntPtr conn, long handle )
		{
			var client = IntPtr2Client( conn );
			if ( client != null )
			{
				return (int)client.FileLock( handle, AFCLockOperation.Unlock );
			}

			//AFC_E_INVALID_ARG
			return 1;
		}

		/// <summary>
		/// Copies the info dictionary into string pairs. Values that are not strings become null.
		/// </summary>
		[Obsolete] static public int AFCFileInfoOpen( IntPtr conn, string path, out Dictionary<string, string> dict )
		{
			dict = null;
			NSDictionary plist;
			var error = AFCFileInfoOpen( conn, path, out plist );
			if ( error == 0 )
			{
				dict = new Dictionary<string, string>();
				foreach ( var item in plist )
				{
					dict.Add( item.Key, item.Value as string );
				}
			}

			return error;
		}

		/// <summary>
		/// Returns 1 with a null dictionary when no client is found; otherwise it returns
		/// GetFileInfo's code.
		/// </summary>
		[Obsolete] static public int AFCFileInfoOpen( IntPtr conn, string path, out NSDictionary dict )
		{
			var client = IntPtr2Client( conn );
			if ( client != null )
			{
				return (int)client.GetFileInfo( path, out dict );
			}

			dict = null;
			//AFC_E_INVALID_ARG
			return 1;
		}

		[Obsolete] static public int AFCFileRefClose( IntPtr conn, long handle )
		{
			var client = IntPtr2Client( conn );
			if ( client != null )
			{
				return (int)client.FileClose( handle );
			}

			//AFC_E_INVALID_ARG
			return 1;
		}

		/// <summary>
		/// Converts len to int, reads, then writes the returned count back into len. For example,
		/// asking for 4096 and getting 100 leaves len at 100.
		/// </summary>
		[Obsolete] static public int AFCFileRefRead( IntPtr conn, long handle, byte[] buffer, ref UInt32 len )
		{
			var tlen = (int)len;
			var result = AFCFileRefRead( conn, handle, buffer, ref tlen );
			len = (UInt32)tlen;
			return result;
		}

		[Obsolete] static public int AFCFileRefRead( IntPtr conn, long handle, byte[] buffer, ref int len )
		{
			return AFCFileRefRead( conn, handle, buffer, 0, ref len );
		}

		[Obsolete] static public int AFCFileRefRead( IntPtr conn, long handle, byte[] buffer, int index, ref int len )
		{
			var client = IntPtr2Client( conn );
			if ( client != null )
			{
				// len is passed as the requested count, then overwritten with the count actually
				// read.
				return (int)client.FileRead( handle, buffer, index, len, out len );
			}

			//AFC_E_INVALID_ARG
			return 1;
		}

		/// <summary>
		/// Converts the unsigned length to int and writes from buffer offset 0.
		/// </summary>
		[Obsolete] static public int AFCFileRefWrite( IntPtr conn, long handle, byte[] buffer, UInt32 len )
		{
			return AFCFileRefWrite( conn, handle, buffer, (int)len );
		}

		[Obsolete] static public int AFCFileRefWrite( IntPtr conn, long handle, byte[] buffer, int len )
		{
			var client = IntPtr2Client( conn );
			if ( client != null )
			{
				return (int)client.FileWrite( handle, buffer, 0, len, out len );
			}

			//AFC_E_INVALID_ARG
			return 1;
		}

		[Obsolete] static public int AFCFileRefWrite( IntPtr conn, long handle, byte[] buffer, int index, int count )
		{
			var client = IntPtr2Client( conn );
			if ( client != null )
			{
				return (int)client.FileWrite( handle, buffer, index, count, out count );
			}

			//AFC_E_INVALID_ARG
			return 1;
		}

		/// <summary>
		/// Reports success without contacting the device.
		/// </summary>
		[Obsolete] static public int AFCFlushData( IntPtr conn, long handle )
		{
			return 0;
		}

		[Obsolete] static public int AFCFileRefSeek( IntPtr conn, long handle, long position, long origin )
		{
			var client = IntPtr2Client( conn );
			if ( client != null )
			{
				// origin is cast to SeekOrigin (0 begin, 1 current, 2 end), and FileSeek takes it
				// before the position.
				return (int)client.FileSeek( handle, (SeekOrigin)(int)origin, position );
			}

			//AFC_E_INVALID_ARG
			return 1;
		}

		[Obsolete] static public int AFCFileRefTell( IntPtr conn, long handle, ref long position )
		{
			var client = IntPtr2Client( conn );
			if ( client != null )
			{
				return (int)client.FileTell( handle, out position );
			}

			//AFC_E_INVALID_ARG
			return 1;
		}

		[Obsolete] static public int AFCFileRefSetFileSize( IntPtr conn, long handle, long size )
		{
			var client = IntPtr2Client( conn );
			if ( client != null )
			{
				return (int)client.SetFileSize( handle, size );
			}

			//AFC_E_INVALID_ARG
			return 1;
		}

		/// <summary>
		/// mtime is passed to the client unchanged.
		/// </summary>
		[Obsolete] static public int AFCSetFileModTime( IntPtr conn, string path, long mtime )
		{
			var client = IntPtr2Client( conn );
			if ( client != null )
			{
				return (int)client.SetFileModTime( path, mtime );
			}

			//AFC_E_INVALID_ARG
			return 1;
		}
		#endregion

		#endregion
	}
}
