/*
 * Supplies the library's text from an embedded resource. StringTable's static constructor loads
 * the resource once and passes its stream to ResourceDecoder, which skips a header, optionally
 * DES-decrypts and optionally inflates the payload into a byte array. Get then reads
 * length-prefixed UTF-16 strings out of that array by offset. ResourceDecoder keeps two static
 * MemoryStreams as scratch space for every call, and the one-argument Read serializes use of them
 * with a lock.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace NetHelper
{
	/// <summary>
	/// 从嵌入资源读取的字符串表
	/// </summary>
	internal class StringTable
	{
		/// <summary>
		/// Decoded payload; every offset passed to Get must point at a length prefix inside it.
		/// </summary>
		internal static readonly byte[] bytes;

		static StringTable()
		{
			// The resource name is kept Base64-encoded and turned back into UTF-8 text before the
			// lookup.
			string resName = "TmV0SGVscGVyJA==";
			byte[] strResource = Convert.FromBase64String( resName );
			resName = Encoding.UTF8.GetString( strResource, 0, strResource.Length );
			Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream( resName );
			// Runs once, before the first Get; an exception here leaves the type unusable for the
			// rest of the process.
			bytes = ResourceDecoder.Read( 97L, s );
		}

		/// <summary>
		/// Reads a big-endian length prefix of one, two or four bytes at offset i, chosen by the
		/// top bits of the first byte, then decodes that many bytes as UTF-16. Example: bytes 0x81
		/// 0x02 take the second branch, giving length (0x01 &lt;&lt; 8) | 0x02 = 258 bytes, which
		/// is 129 characters starting at i + 2.
		/// </summary>
		internal static string Get( int i ) {
            int length = 0;
            if( ( bytes[i] & 0x80 ) == 0 ) {
                length = bytes[i];
                i++;
            }
            else if( ( bytes[i] & 0x40 ) == 0 ) {
                length = ( ( bytes[i] & 0x7f ) << 8 );
                length = length | bytes[i + 1];
                i += 2;
            }
            else {
                length = ( ( bytes[i] & 0x3f ) << 24 );
                length = length | ( bytes[i + 1] << 16 );
                length = length | ( bytes[i + 2] << 8 );
                length = length | bytes[i + 3];
                i += 4;
            }
            if( length < 1 )
                return string.Empty;
            string s = Encoding.Unicode.GetString( bytes, i,
                length );
            // Interning makes repeated calls for the same offset return one shared instance.
            return string.Intern( s );
        }
	}

	/// <summary>
	/// 解密并解压嵌入资源
	/// </summary>
	internal class ResourceDecoder
	{
        /// <summary>
        /// Scratch buffers shared by every Decode call; each use rewinds them to position 0.
        /// </summary>
        private static readonly MemoryStream DecryptedStream;

		private static readonly MemoryStream InflatedStream;

        private static readonly object SyncRoot;

		static ResourceDecoder()
		{
			DecryptedStream = new MemoryStream(0);
			InflatedStream = new MemoryStream(0);
			SyncRoot = new object();
		}

        /// <summary>
        /// 取程序集公钥标记作为密钥
        /// </summary>
        /// <param name="asm"></param>
        /// <returns></returns>
        private static byte[] GetPublicKeyToken( Assembly asm)
        {
            try
            {
                string name = asm.FullName;
                // Tries both capitalizations of the marker; the 15 added below is the marker's
                // length.
                int posn = name.IndexOf( "PublicKeyToken=" );
                if( posn < 0 )
                {
                    posn = name.IndexOf( "publickeytoken=" );
                }
                if( posn < 0 )
                {
                    return null;
                }
                posn += 15;
                // A token written as null means the assembly has no strong name, so there is no
                // key.
                if( name[posn] == 'n' || name[posn] == 'N' )
                    return null;
                // 16 hex digits => 8 bytes
                string hexString = name.Substring( posn, 16 );
                long hexAssembly = Int64.Parse( hexString,
                    System.Globalization.NumberStyles.HexNumber );
                byte[] key = BitConverter.GetBytes( hexAssembly );
                Array.Reverse( key ); // make big-endian
                return key;

            }
            catch
            {
            }
            // Any exception, such as a name too short for 16 digits, also ends here with null.
            return null;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
		internal static byte[] Read( Stream input )
		{
			byte[] buffer = null;
			// The lock covers the whole decode because Decode writes into the shared static
			// streams.
			lock( SyncRoot )
			{
				buffer = Decode( 97L, input );
			}
			return buffer;
		}

        /// <summary>
        /// 读取资源内容
        /// </summary>
        /// <param name="state"></param>
        /// <param name="input"></param>
        /// <returns></returns>
        internal static byte[] Read( long state, Stream input )
        {
            try
            {
                // If the locked path throws HostProtectionException, Decode is called directly
                // without the lock.
                return ResourceDecoder.Read( input );
            }
            catch( System.Security.HostProtectionException ) {
                return Decode( 97L, input );
            }
        }

        /// <summary>
        /// 解密并解压资源内容
        /// </summary>
        /// <param name="state"></param>
        /// <param name="input"></param>
        /// <returns></returns>
        internal static byte[] Decode( long state, Stream input )
        {
            Stream ds = input;
			MemoryStream result = null;
            // Skips three header bytes; the fourth holds the flags.
            for( int i = 1; i < 4; i++ )
            {
                input.ReadByte();
            }
            // Flags are stored inverted. Example: a stored byte 0xF5 becomes 0xFF0A after ~ and
            // the cast, so bit 2 (encrypted) and bit 8 (compressed) are both set.
            ushort flags = (ushort)input.ReadByte();
            flags = (ushort)~flags;

            // check if encrypted
            if( ( flags & 2 ) != 0 )
            {
                // decrypt
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                byte[] IV = new byte[8];
                // The 8-byte IV and then the 8-byte key follow the flag byte.
                input.Read( IV, 0, 8 );
                des.IV = IV;
                byte[] Key = new byte[8];
                input.Read( Key, 0, 8 );

                // see if the key is all zero
                bool allZero = true;
                foreach( byte b in Key )
                {
                    if( b != 0 )
                    {
                        allZero = false;
                        break;
                    }
                }

                // if so, use the key based on the looked-up strong name
                if( allZero )
                {
                    Key = GetPublicKeyToken( Assembly.GetExecutingAssembly() );
                }

                des.Key = Key;

                DecryptedStream.Position = 0;

                ICryptoTransform transform = des.CreateDecryptor();

                // read in the input, decrypt, and write to the decrypted stream 
                int bufferSize = transform.InputBlockSize;
                byte[] blockBytes = new byte[transform.OutputBlockSize];
                byte[] fileData = new byte[transform.InputBlockSize];
                int outCount;
                int total = (int)input.Position;
                // Feeds whole blocks while more than one block remains, keeping the last for
                // TransformFinalBlock, which strips padding. Example: with the payload starting at
                // position 20, Length 44 and 8-byte blocks, positions 20 and 28 go through the
                // loop and bytes 36 to 43 form the final block.
                for( ; total + bufferSize < input.Length; total += bufferSize )
                {
                    // read in a block
                    input.Read( fileData, 0, bufferSize );

                    // decrypt the block
                    outCount = transform.TransformBlock( fileData, 0, bufferSize, blockBytes, 0 );

                    DecryptedStream.Write( blockBytes, 0, outCount );
                }

                // decrypt the last block, and add that to the output stream
                input.Read( fileData, 0, (int)(input.Length - total) );
                byte[] blockBytesRemaining = transform.TransformFinalBlock( fileData, 0, (int)(input.Length - total) );

                DecryptedStream.Write( blockBytesRemaining, 0, blockBytesRemaining.Length );
                ds = DecryptedStream;
                // Rewound so the inflate stage reads the plaintext from its start.
                ds.Position = 0;
                result = DecryptedStream;
            }

            // check if compressed
            if( ( flags & 8 ) != 0 )
            {
                InflatedStream.Position = 0;
                // Reads from ds, which is the decrypted buffer when both flags are set, so
                // decryption has to run first.
                DeflateStream deflateStream = new DeflateStream( ds, CompressionMode.Decompress );
                const int BLOCKSIZE_DEFLATE = 1000;
                byte[] block = new byte[BLOCKSIZE_DEFLATE];
                int n;
                do
                {
                    n = deflateStream.Read( block, 0, BLOCKSIZE_DEFLATE );
                    if( n > 0 )
                        InflatedStream.Write( block, 0, n );
                }
                while( n >= BLOCKSIZE_DEFLATE );
                result = InflatedStream;
            }

            // ToArray copies the buffer, so the returned array is unaffected when a later call
            // reuses the static stream.
            if( result != null )
                return result.ToArray();

            // With neither flag set, the rest of the input after the header is returned unchanged.
            byte[] Bytes = new byte[input.Length - input.Position];
            input.Read( Bytes, 0, Bytes.Length );
            return Bytes;
        }
	}
}
