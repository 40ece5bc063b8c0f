using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;

namespace A
{
	internal class CKQ
	{
		private static object lockObject;
		private static int decryptCapacity;
		private static int inflateCapacity;
		private static MemoryStream decryptBuffer;
		private static MemoryStream inflateBuffer;
		private static byte flags;

		static CKQ() {
            decryptCapacity = int.MaxValue;
            inflateCapacity = int.MinValue;
			decryptBuffer = new MemoryStream( 0 );
			inflateBuffer = new MemoryStream( 0 );
			lockObject = new object();
		}

		private static string GetAssemblyName(Assembly assembly) {
			string name = assembly.FullName;
			int index = name.IndexOf( ',' );
			if( index >= 0 ) name = name.Substring( 0, index );
			return name;
		}

		/// <summary>
		/// Reads the 16 hex digits after "PublicKeyToken=" in FullName as an 8-byte key, in the
		/// order they are written; returns null when the token is absent, "null", or cannot be
		/// parsed.
		/// </summary>
		private static byte[] GetPublicKeyToken(Assembly assembly) {
			try {
				string name = assembly.FullName;
				int index = name.IndexOf( "PublicKeyToken=" );
				if( index < 0 ) index = name.IndexOf( "publickeytoken=" );
				if( index < 0 ) return null;
				index += 0xF;
				if( name[ index ] == 'n' || name[index] == 'N' ) return null; 
				name = name.Substring( index, 0x10 );
				long lvalue = long.Parse( name, System.Globalization.NumberStyles.HexNumber );
				byte[] bb = BitConverter.GetBytes( lvalue );
				Array.Reverse( bb );
				return bb;
			}
			catch{
			}
			return null;
		}
		/// <summary>
		/// Runs Decode under the static lock so two callers never write the shared buffers at once.
		/// </summary>
		internal static byte[] I(Stream stream) {
            byte[] result;
            object value;
            Monitor.Enter(value = lockObject);
            try
            {
                result = Decode(0x61L, stream);
            }
            finally
            {
                Monitor.Exit(value);
            }
			return result;
		}

		/// <summary>
		/// Tries the locked path first; if that throws HostProtectionException, decodes again
		/// without the lock.
		/// </summary>
		internal static byte[] I(long seed, Stream stream)
		{
			try
            {
				return CKQ.I(stream);
			}catch( System.Security.HostProtectionException ) {
                return CKQ.Decode(0x61L, stream);
			}
		}

        /// <summary>
        /// Example: a flag byte of 0xF5 inverts to 0xFF0A, which has both 0x2 and 0x8 set, so the
        /// data is decrypted and then inflated.
        /// </summary>
        internal static byte[] Decode(long seed, Stream stream)
        {
			Stream st = stream;
			MemoryStream ms = null;

			int i;
			for (i = 0x1; i < 4; i++)
			{
				stream.ReadByte();
			}
			// At end of stream ReadByte returns -1, which becomes 0xFFFF and inverts to 0, so no
			// stage runs and an empty array comes back.
			ushort mark = (ushort)stream.ReadByte();
			mark = (ushort)~mark;

			if ((mark & 0x2) != 0)
			{

				DESCryptoServiceProvider sp;
				sp = new DESCryptoServiceProvider();
				byte[] iv;
				iv = new byte[0x8];
				stream.Read(iv, 0, 0x8);
				sp.IV = iv;

				byte[] key;
				key = new byte[0x8];
				stream.Read(key, 0, 0x8);
				bool isNullKey = true;
				foreach (byte kb in key)
				{
					if (kb != 0)
					{
						isNullKey = false;
						break;
					}
				}
				// When every key byte read is zero, the executing assembly's public key token is
				// used as the key instead.
				if (isNullKey)
				{
					key = CKQ.GetPublicKeyToken(Assembly.GetExecutingAssembly());
				}
				sp.Key = key;

				if( CKQ.decryptBuffer == null ) {
					if( CKQ.decryptCapacity == global::System.Int32.MaxValue )
				    	CKQ.decryptBuffer.Capacity = (int)stream.Length;
				    else
				        CKQ.decryptBuffer.Capacity = CKQ.decryptCapacity;
				}
				CKQ.decryptBuffer.Position = 0x0;

				ICryptoTransform tr = sp.CreateDecryptor();
				int inputBlock = tr.InputBlockSize;
				int outputBlock = tr.OutputBlockSize;
				byte[] ob = new byte[tr.OutputBlockSize], ib = new byte[tr.InputBlockSize];
				int pos = (int)stream.Position;
				// Full blocks go through TransformBlock only while more than one block remains, so
				// the last block, with its padding, always reaches TransformFinalBlock. Example:
				// ciphertext from position 20 in a 44-byte stream is read as blocks at 20 and 28,
				// and the block at 36 is the final one.
				while (pos + inputBlock < stream.Length)
				{
					stream.Read(ib, 0, inputBlock);
					int or1 = tr.TransformBlock(ib, 0, inputBlock, ob, 0);
					decryptBuffer.Write(ob, 0, or1);
					pos += inputBlock;
				}

				stream.Read(ib, 0, (int)(stream.Length - pos));
				byte[] last = tr.TransformFinalBlock(ib, 0, (int)(stream.Length - pos));
				decryptBuffer.Write(last, 0, last.Length);

				st = decryptBuffer;
				st.Position = 0x0;
				ms = decryptBuffer;
			}
			if( ( mark & 0x8 ) != 0 ) {
				if( inflateBuffer == null ) {
					if( CKQ.inflateCapacity == global::System.Int32.MinValue )
						CKQ.inflateBuffer.Capacity = (int)st.Length*0x2;
					else
				        CKQ.inflateBuffer.Capacity = CKQ.inflateCapacity;
				}
				CKQ.inflateBuffer.Position = 0x0;
				DeflateStream zip = new DeflateStream( st, CompressionMode.Decompress );

				int tl, read;
				tl = 1000;
				byte[] bb = new byte[tl];
				// Reads 1000-byte chunks and stops after the first read that returns fewer bytes.
				do {
					read = zip.Read( bb, 0, tl );
					if( read > 0 )
						inflateBuffer.Write( bb, 0, read );
				} while( read >= tl );

				ms = inflateBuffer;
			}
			if( ms != null ) return ms.ToArray();

			// Neither flag was set: the bytes after the flag byte are returned as they are.
			byte [] buffer = new byte[ (int)(stream.Length-stream.Position) ];
			stream.Read( buffer, 0, buffer.Length );
			return buffer;
        }
	}
}
