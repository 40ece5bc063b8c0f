/*
 * Computes MD5 and SHA-1 digests of byte arrays, streams, strings and files. Each call creates and
 * disposes its own hash object, and the string-returning forms pass the raw digest, with the
 * caller's format flag, to SEN.I.
 */
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace A
{
	public static class Hashing
	{
		public static byte[] ComputeMd5(byte[] data)
		{
			using ( MD5 md5 = MD5.Create() )
			{
				return md5.ComputeHash(data);
			}
		}
		/// <summary>
		/// Hashes from the stream's current position to its end and does not close the stream.
		/// </summary>
		public static byte[] ComputeMd5(Stream stream)
		{
			using ( MD5 md5 = MD5.Create() )
			{
				return md5.ComputeHash(stream);
			}
		}

		public static string GetMd5Hash(string text)
		{
			return Hashing.GetMd5Hash(text, Encoding.UTF8, true);
		}
		public static string GetMd5Hash(string text, Encoding encoding, bool format)
		{
			using ( MD5 md5 = MD5.Create() )
			{
				byte[] data = encoding.GetBytes(text);
				return SEN.I(md5.ComputeHash(data), format);
			}
		}
		public static string GetFileMd5Hash(string path, bool format)
		{
			// FileShare.ReadWrite lets the file be hashed while another process holds it open for
			// reading or writing.
			using ( FileStream stream = System.IO.File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite) )
			{
				using ( MD5 md5 = MD5.Create() )
				{
					return SEN.I(md5.ComputeHash(stream), format);
				}
			}
		}
		public static string GetFileSha1Hash(string path, bool format)
		{
			using ( FileStream stream = System.IO.File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite) )
			{
				using ( SHA1Managed sha1 = new SHA1Managed() )
				{
					byte[] hash = sha1.ComputeHash(stream);
					return SEN.I(hash, format);
				}
			}
		}


		public static string GetSha1Hash(string text, Encoding encoding, bool format)
		{
			using ( SHA1Managed sha1 = new SHA1Managed() )
			{
				byte[] hash = sha1.ComputeHash(encoding.GetBytes(text));
				return SEN.I(hash, format);
			}
		}
	}
}
