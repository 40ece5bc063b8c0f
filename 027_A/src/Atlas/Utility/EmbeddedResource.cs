/*
 * Turns an embedded asset stream into a byte array. DecodeAssetStream skips three header bytes,
 * complements the fourth byte and reads it as flags: bit 0x2 selects DES decryption, with the IV
 * and key taken from the next sixteen bytes, and bit 0x8 selects Deflate decompression, applied
 * after any decryption. Output is built in two static MemoryStreams that every call clears and
 * reuses, so GetAssetStream holds assetSync around the decode.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;

namespace Atlas.Utility {
internal class EmbeddedResource {
	#region instances
	internal static byte[] GetAssetStream( Stream assetStream ) {
		byte[] retVal;
		lock ( assetSync ) {
			retVal = DecodeAssetStream( CAESARCIPHERKEY, assetStream );
		}
		return ( retVal );
	}

	internal static byte[] GetAssetStream( long secretCipherKey, Stream assetStream ) {
		try {
			return GetAssetStream( assetStream );
		} catch ( HostProtectionException ) {
			return DecodeAssetStream( CAESARCIPHERKEY, assetStream );
		}
	}
	#endregion

	#region instances

	private static readonly object assetSync = new object();

	#endregion

	#region instances

	/// <summary>
	/// Returns the simple name: FullName up to its first comma, or the whole string if there is no
	/// comma.
	/// </summary>
	private static string GetAssemblyName( Assembly inAssembly ) {
		string name = inAssembly.FullName;
		int i       = name.IndexOf( ',' );
		if ( i >= 0 ) {
			name = name.Substring( 0, i );
		}
		return name;
	}

	/// <summary>
	/// Parses the 16 hex digits after "PublicKeyToken=" into eight bytes. Reversing BitConverter's
	/// output on a little-endian host puts the bytes in the order the digits are written, so
	/// "0123456789abcdef" gives 01 23 … ef. Returns null when there is no token, when the token is
	/// "null", or when parsing throws.
	/// </summary>
	private static byte[] GetPublicKeyToken( Assembly assembly ) {
		try {
			string fullName = assembly.FullName;
			int pos         = fullName.IndexOf( @"PublicKeyToken=" );
			if ( pos < 0 ) {
				pos = fullName.IndexOf( @"publickeytoken=" );
			}
			if ( pos < 0 ) {
				return null;
			}
			pos += 15;  // length of PublicKeyToken=
			if ( fullName[ pos ] == 'n' || fullName[ pos ] == 'N' ) {
				// PublicKeyToken is null (mscorlib, for example).
				return null;
			}
			string PublicKeyToken = fullName.Substring( pos, 16 );
			long l                = long.Parse( PublicKeyToken, System.Globalization.NumberStyles.HexNumber );
			byte[] ba             = BitConverter.GetBytes( l );
			Array.Reverse( ba );
			return ba;
		} catch {
		}
		return null;
	}

	#endregion

	#region instances

	internal static byte[] DecodeAssetStream( long secretCipherKey, Stream assetStream ) {
		Stream stream       = assetStream;
		MemoryStream memory = null;
		for ( int i = 1; i < 4; ++i ) {
			assetStream.ReadByte();
		}
		ushort OrigFileType = ( ushort )assetStream.ReadByte();
		OrigFileType        = ( ushort )~OrigFileType;
		// For example, a flag byte of 0xF5 complements to 0x0A, which sets both 0x2 and 0x8, so
		// the body is first decrypted and then inflated.
		if ( ( OrigFileType & 0x2 ) != 0 ) {
			DESCryptoServiceProvider DESservice = new DESCryptoServiceProvider();
			byte[] IV                           = new byte[ 8 ];
			int cbRead                          = assetStream.Read( IV, 0, 8 );
			DESservice.IV                       = IV;
			byte[] key                          = new byte[ 8 ];
			cbRead                              = assetStream.Read( key, 0, 8 );
			// When every key byte read from the stream is zero, the key comes from the executing
			// assembly's public key token instead.
			bool usePublicKeyToken              = true;
			foreach ( byte ba in key ) {
				if ( ba != 0 ) {
					usePublicKeyToken = false;
					break;
				}
			}
			if ( usePublicKeyToken ) {
				key = GetPublicKeyToken( Assembly.GetExecutingAssembly() );
			}
			DESservice.Key = key;
			MemoryCache.Position = 0;
			MemoryCache.SetLength( 0 );
			ICryptoTransform DESencrypt = DESservice.CreateDecryptor();
			int encryptSize             = DESencrypt.InputBlockSize;
			int outputBlockSize         = DESencrypt.OutputBlockSize;
			byte[] tmpBuf               = new byte[ DESencrypt.OutputBlockSize ];
			byte[] newBuf               = new byte[ DESencrypt.InputBlockSize ];
			int totalPosn               = ( int )assetStream.Position;
			// Only whole blocks with more input after them go through TransformBlock; the last
			// block, full or partial, goes to TransformFinalBlock. With ciphertext from position
			// 20 in a stream of length 44, two blocks are streamed and the last eight bytes are
			// finalized.
			while ( ( totalPosn + encryptSize ) < assetStream.Length ) {
				int count                        = assetStream.Read( newBuf, 0, encryptSize );
				int xSize                        = DESencrypt.TransformBlock( newBuf, 0, encryptSize, tmpBuf, 0 );
				// The decryptor may hold back a block for padding, so only the xSize bytes it
				// returned are written.
				MemoryCache.Write( tmpBuf, 0, xSize );
				totalPosn                       += encryptSize;
			}
			assetStream.Read( newBuf, 0, ( int )( assetStream.Length - totalPosn ) );
			byte[] decryptBuf = DESencrypt.TransformFinalBlock( newBuf, 0, ( int )( assetStream.Length - totalPosn ) );
			MemoryCache.Write( decryptBuf, 0, ( int )decryptBuf.Length );
			stream          = MemoryCache;
			stream.Position = 0;
			memory          = MemoryCache;
		}
		if ( ( OrigFileType & 0x8 ) != 0 ) {
			MemoryCache2.Position = 0;
			MemoryCache2.SetLength( 0 );
			// Reads from the decrypted MemoryCache when 0x2 was set, and otherwise from
			// assetStream at its current position.
			DeflateStream gZipStream1 = new DeflateStream( stream, CompressionMode.Decompress );
			int ChunkSize             = 1000;
			byte[] buffer             = new byte[ ChunkSize ];
			int count;
			// Copies in 1000-byte chunks and stops at the first read that returns less than a full
			// chunk.
			do {
				count = gZipStream1.Read( buffer, 0, ChunkSize );
				if ( count > 0 ) {
					MemoryCache2.Write( buffer, 0, count );
				}
			} while ( count >= ChunkSize );
			memory = MemoryCache2;
		}
		// ToArray returns a copy, so the next call can clear the shared cache; when neither flag
		// is set, the remaining raw bytes are returned.
		if ( memory != null ) return ( memory.ToArray() );
		byte[] xferBuf = new byte[ ( int )( assetStream.Length - assetStream.Position ) ];
		assetStream.Read( xferBuf, 0, xferBuf.Length );
		return ( xferBuf );
	}

	#endregion

	#region opaque types

	internal const long CAESARCIPHERKEY = 0x61;

	#endregion

	#region instances

	private static readonly int MaximumCacheSize = int.MaxValue;
	private static readonly int MaximumCacheSize2 = int.MinValue;
	private static readonly MemoryStream MemoryCache       = new MemoryStream( 0 );
	private static readonly MemoryStream MemoryCache2      = new MemoryStream( 0 );

	#endregion
}
}
