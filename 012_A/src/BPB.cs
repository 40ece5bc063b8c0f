/*
 * Unpacks a stream whose fourth byte selects, through its inverted bits, DES decryption, Deflate
 * decompression, both or neither; VPB reads its string table through it. I(Stream) runs Z under
 * syncRoot because every call rewinds and rewrites the two static buffers. I(long, Stream) calls Z
 * directly when the host refuses the lock. After decryption, the decrypted buffer becomes the
 * input to decompression, and the last buffer written is returned as a new array.
 */
using System;
using System.Reflection;
using System.Security.Cryptography;
using System.IO;
using System.IO.Compression;

namespace A
{
  internal class BPB
  {
    /// <summary>
    /// Guards decryptBuffer and inflateBuffer, which all calls share.
    /// </summary>
    private static readonly object syncRoot;
    private static readonly int decryptCapacity;
    private static readonly int inflateCapacity;
    private static readonly System.IO.MemoryStream decryptBuffer;
    private static readonly System.IO.MemoryStream inflateBuffer;

    static BPB()
    {
      BPB.decryptBuffer = BSB.I;
      BPB.inflateBuffer = BSB.I;
      BPB.decryptCapacity = int.MaxValue;
      BPB.inflateCapacity = int.MinValue;
      BPB.decryptBuffer = new MemoryStream(0);
      BPB.inflateBuffer = new MemoryStream(0);
      BPB.syncRoot = new object();
    }

    /// <summary>
    /// Reads the 16 hex digits after the PublicKeyToken marker in the assembly name. It returns
    /// PSB.I when there is no marker or the token is null, and null when parsing fails.
    /// </summary>
    private static byte[] GetPublicKeyToken(System.Reflection.Assembly I)
    {
      try
      {
        string fullName = I.FullName;
        int index = fullName.IndexOf("PublicKeyToken=");
        if (index < 0)
          index = fullName.IndexOf("publickeytoken=");
        if (index < 0)
          return PSB.I;
        index += 15;
        if (fullName[index] == 'n' || fullName[index] == 'N')
          return PSB.I;
        string tokenText = fullName.Substring(index, 16);
        long token = long.Parse(tokenText, System.Globalization.NumberStyles.HexNumber);
        byte[] tokenBytes = System.BitConverter.GetBytes(token);
        // BitConverter gives the long's low byte first on little-endian machines, so reversing
        // puts the bytes in text order: the digits 0123456789abcdef give bytes 01 23 45 67 89 AB
        // CD EF.
        System.Array.Reverse((System.Array) tokenBytes);
        return tokenBytes;
      }
      catch
      {
      }
      return (byte[]) null;
    }

    internal static byte[] I(System.IO.Stream I)
    {
      byte[] result;
      lock (BPB.syncRoot)
        result = BPB.Z(97L, I);
      return result;
    }

    internal static byte[] I(long I, System.IO.Stream Z)
    {
      try
      {
        return BPB.I(Z);
      }
      catch (System.Security.HostProtectionException)
      {
        return BPB.Z(97L, Z);
      }
    }

    internal static byte[] Z(long I, System.IO.Stream Z)
    {
      System.IO.Stream source = Z;
      MemoryStream result = BSB.I;
      // The first three bytes are skipped and only the fourth carries flags. At end of stream
      // ReadByte gives -1, which inverts to 0, so no step runs.
      for (int i = 1; i < 4; ++i)
      {
        Z.ReadByte();
      }
      ushort header = (ushort) Z.ReadByte();
      // The flags are the inverted byte: 0xF5 becomes 0x0A, which has bits 2 and 8 set, so the
      // data is decrypted and then inflated.
      ushort flags = (ushort) ~(int) header;
      if (((int) flags & 2) != 0)
      {
        DESCryptoServiceProvider cryptoServiceProvider = new DESCryptoServiceProvider();
        byte[] iv = VSB.I(8);
        // The header is followed by an 8-byte IV, then an 8-byte key, then ciphertext up to the
        // end of the stream.
        Z.Read(iv, 0, 8);
        cryptoServiceProvider.IV = iv;
        byte[] key = VSB.I(8);
        Z.Read(key, 0, 8);
        bool keyIsEmpty = true;
        byte[] bytes = key;
        for (int i = 0; i < (int) OSB.I(bytes); ++i)
        {
          byte value = bytes[i];
          if ((int) value != 0)
          {
            keyIsEmpty = false;
            break;
          }
        }
        // When the key field is all zero, the key is the executing assembly's public key token.
        if (keyIsEmpty)
          key = BPB.GetPublicKeyToken(System.Reflection.Assembly.GetExecutingAssembly());
        cryptoServiceProvider.Key = key;
        if (BPB.decryptBuffer == null)
        {
          if (BPB.decryptCapacity == int.MaxValue)
            BPB.decryptBuffer.Capacity = (int) Z.Length;
          else
            BPB.decryptBuffer.Capacity = BPB.decryptCapacity;
        }
        BPB.decryptBuffer.Position = 0L;
        System.Security.Cryptography.ICryptoTransform cryptoTransform = cryptoServiceProvider.CreateDecryptor();
        int inputBlockSize = cryptoTransform.InputBlockSize;
        int outputBlockSize = cryptoTransform.OutputBlockSize;
        byte[] outputBlock = VSB.I(cryptoTransform.OutputBlockSize);
        byte[] inputBlock = VSB.I(cryptoTransform.InputBlockSize);
        int position = (int) Z.Position;
        // Only blocks that end before the stream's end go through TransformBlock. The last block,
        // even a full one, reaches TransformFinalBlock, which removes the padding. With the data
        // starting at 20 and a length of 36, one block is transformed and the second is final.
        while ((long) (position + inputBlockSize) < Z.Length)
        {
          Z.Read(inputBlock, 0, inputBlockSize);
          int written = cryptoTransform.TransformBlock(inputBlock, 0, inputBlockSize, outputBlock, 0);
          BPB.decryptBuffer.Write(outputBlock, 0, written);
          position += inputBlockSize;
        }
        Z.Read(inputBlock, 0, (int) (Z.Length - (long) position));
        byte[] finalBlock = cryptoTransform.TransformFinalBlock(inputBlock, 0, (int) (Z.Length - (long) position));
        BPB.decryptBuffer.Write(finalBlock, 0, (int) OSB.I(finalBlock));
        source = (System.IO.Stream) BPB.decryptBuffer;
        source.Position = 0L;
        result = BPB.decryptBuffer;
      }
      if (((int) flags & 8) != 0)
      {
        if (BPB.inflateBuffer == null)
        {
          if (BPB.inflateCapacity == int.MinValue)
            BPB.inflateBuffer.Capacity = (int) source.Length * 2;
          else
            BPB.inflateBuffer.Capacity = BPB.inflateCapacity;
        }
        BPB.inflateBuffer.Position = 0L;
        DeflateStream deflateStream = new DeflateStream(source, CompressionMode.Decompress);
        int size = 1000;
        byte[] buffer = VSB.I(size);
        int read;
        do
        {
          read = deflateStream.Read(buffer, 0, size);
          if (read > 0)
            BPB.inflateBuffer.Write(buffer, 0, read);
        }
        while (read >= size);
        result = BPB.inflateBuffer;
      }
      // When neither flag is set, result keeps BSB.I; if that is null, the bytes after the header
      // are returned as read.
      if (result != null)
        return result.ToArray();
      byte[] remaining = VSB.I((int) (Z.Length - Z.Position));
      Z.Read(remaining, 0, (int) OSB.I(remaining));
      return remaining;
    }
  }

  internal sealed class MPB
    {
      internal static object I;
    }

  internal sealed class PSB
    {
        internal static byte[] I;
    }

  internal sealed class VSB
    {
        internal static byte[] I(int I)
        {
        return new byte[I];
        }
    }

  internal sealed class OSB
    {
        internal static nuint I(byte[] I)
        {
        return (nuint) I.Length;
        }
    }

  internal sealed class BSB
    {
        internal static MemoryStream I;
    }
}
