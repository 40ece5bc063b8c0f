using System;
using Atlas.Utility;

namespace Spirit {
[HideFromCallStack]
public static class EndianBitConverter {
	[HideFromCallStack]
	public static short ToInt16( short n ) {
		if ( BitConverter.IsLittleEndian ) {
			return SwapInt16LEBytes( n );
		}
		return n;
	}

	[HideFromCallStack]
	public static int ToInt32( int n ) {
		if ( BitConverter.IsLittleEndian ) {
			return SwapInt32LEBytes( n );
		}
		return n;
	}

	[HideFromCallStack]
	public static long ToInt64( long n ) {
		if ( BitConverter.IsLittleEndian ) {
			return SwapInt64LEBytes( n );
		}
		return n;
	}

	[HideFromCallStack]
	public static ushort ToUInt16( ushort n ) {
		if ( BitConverter.IsLittleEndian ) {
			return SwapUInt16LEBytes( n );
		}
		return n;
	}

	[HideFromCallStack]
	public static uint ToUInt32( uint n ) {
		if ( BitConverter.IsLittleEndian ) {
			return SwapUInt32LEBytes( n );
		}
		return n;
	}

	[HideFromCallStack]
	public static ulong ToUInt64( ulong n ) {
		if ( BitConverter.IsLittleEndian ) {
			return SwapUInt64LEBytes( n );
		}
		return n;
	}

	[HideFromCallStack]
	public static float ToSingle( float n ) {
		if ( BitConverter.IsLittleEndian ) {
			return SwapSingleEBytes( n );
		}
		return n;
	}

	[HideFromCallStack]
	public static double ToDouble( double n ) {
		if ( BitConverter.IsLittleEndian ) {
			return SwapDoubleLEBytes( n );
		}
		return n;
	}

	[HideFromCallStack]
	public static long ReadInt64( long n ) {
		if ( BitConverter.IsLittleEndian ) {
			return SwapInt64LEBytes( n );
		}
		return n;
	}

	[HideFromCallStack]
	public static int ReadInt32( int n ) {
		if ( BitConverter.IsLittleEndian ) {
			return SwapInt32LEBytes( n );
		}
		return n;
	}

	[HideFromCallStack]
	public static short ReadInt16( short n ) {
		if ( BitConverter.IsLittleEndian ) {
			return SwapInt16LEBytes( n );
		}
		return n;
	}

	[HideFromCallStack]
	public static ulong ReadUInt64( ulong n ) {
		if ( BitConverter.IsLittleEndian ) {
			return SwapUInt64LEBytes( n );
		}
		return n;
	}

	[HideFromCallStack]
	public static uint ReadUInt32( uint n ) {
		if ( BitConverter.IsLittleEndian ) {
			return SwapUInt32LEBytes( n );
		}
		return n;
	}

	[HideFromCallStack]
	public static ushort ReadUInt16( ushort n ) {
		if ( BitConverter.IsLittleEndian ) {
			return SwapUInt16LEBytes( n );
		}
		return n;
	}

	[HideFromCallStack]
	public static float ReadSingle( float n ) {
		if ( BitConverter.IsLittleEndian ) {
			return SwapSingleEBytes( n );
		}
		return n;
	}

	[HideFromCallStack]
	public static double ReadDouble( double n ) {
		if ( BitConverter.IsLittleEndian ) {
			return SwapDoubleLEBytes( n );
		}
		return n;
	}

	[HideFromCallStack]
	public static short ToInt16LE( short n ) {
		if ( BitConverter.IsLittleEndian ) {
			return n;
		}
		return SwapInt16LEBytes( n );
	}

	[HideFromCallStack]
	public static int ToInt32LE( int n ) {
		if ( BitConverter.IsLittleEndian ) {
			return n;
		}
		return SwapInt32LEBytes( n );
	}

	[HideFromCallStack]
	public static long ToInt64LE( long n ) {
		if ( BitConverter.IsLittleEndian ) {
			return n;
		}
		return SwapInt64LEBytes( n );
	}

	[HideFromCallStack]
	public static ushort ToUInt16LE( ushort n ) {
		if ( BitConverter.IsLittleEndian ) {
			return n;
		}
		return SwapUInt16LEBytes( n );
	}

	[HideFromCallStack]
	public static uint ToUInt32LE( uint n ) {
		if ( BitConverter.IsLittleEndian ) {
			return n;
		}
		return SwapUInt32LEBytes( n );
	}

	[HideFromCallStack]
	public static ulong ToUInt64LE( ulong n ) {
		if ( BitConverter.IsLittleEndian ) {
			return n;
		}
		return SwapUInt64LEBytes( n );
	}

	[HideFromCallStack]
	public static float ToSingleLE( float n ) {
		if ( BitConverter.IsLittleEndian ) {
			return n;
		}
		return SwapSingleEBytes( n );
	}

	[HideFromCallStack]
	public static double ToDoubleLE( double n ) {
		if ( BitConverter.IsLittleEndian ) {
			return n;
		}
		return SwapDoubleLEBytes( n );
	}

	[HideFromCallStack]
	public static long ReadInt64LE( long n ) {
		if ( BitConverter.IsLittleEndian ) {
			return n;
		}
		return SwapInt64LEBytes( n );
	}

	[HideFromCallStack]
	public static int ReadInt32LE( int n ) {
		if ( BitConverter.IsLittleEndian ) {
			return n;
		}
		return SwapInt32LEBytes( n );
	}

	[HideFromCallStack]
	public static short ReadInt16LE( short n ) {
		if ( BitConverter.IsLittleEndian ) {
			return n;
		}
		return SwapInt16LEBytes( n );
	}

	[HideFromCallStack]
	public static ulong ReadUInt64LE( ulong n ) {
		if ( BitConverter.IsLittleEndian ) {
			return n;
		}
		return SwapUInt64LEBytes( n );
	}

	[HideFromCallStack]
	public static uint ReadUInt32LE( uint n ) {
		if ( BitConverter.IsLittleEndian ) {
			return n;
		}
		return SwapUInt32LEBytes( n );
	}

	[HideFromCallStack]
	public static ushort ReadUInt16LE( ushort n ) {
		if ( BitConverter.IsLittleEndian ) {
			return n;
		}
		return SwapUInt16LEBytes( n );
	}

	[HideFromCallStack]
	public static float ReadSingleLE( float n ) {
		if ( BitConverter.IsLittleEndian ) {
			return n;
		}
		return SwapSingleEBytes( n );
	}

	[HideFromCallStack]
	public static double ReadDoubleLE( double n ) {
		if ( BitConverter.IsLittleEndian ) {
			return n;
		}
		return SwapDoubleLEBytes( n );
	}

	[HideFromCallStack]
	public static short SwapInt16LEBytes( short n ) {
		// unchecked reinterprets the bits, so (short)-2, which is 0xFFFE, swaps to 0xFEFF, which
		// is -257.
		return unchecked( (short)SwapUInt16LEBytes( (ushort)n ) );
	}

	[HideFromCallStack]
	public static int SwapInt32LEBytes( int n ) {
		return unchecked( (int)SwapUInt32LEBytes( (uint)n ) );
	}

	[HideFromCallStack]
	public static long SwapInt64LEBytes( long n ) {
		return unchecked( (long)SwapUInt64LEBytes( (ulong)n ) );
	}

	[HideFromCallStack]
	public static ushort SwapUInt16LEBytes( ushort n ) {
		// 0x1234 becomes 0x3412: the low byte moves up eight bits and the high byte moves down
		// eight.
		return unchecked( (ushort)( ( n & 0xff ) << 8 | ( n & 0xff00 ) >> 8 ) );
	}

	[HideFromCallStack]
	public static uint SwapUInt32LEBytes( uint n ) {
		// Each byte moves to its mirrored position, so 0x12345678 becomes 0x78563412.
		return ( n & 0xff ) << 24 | ( n & 0xff00 ) << 8 | ( n & 0xff0000 ) >> 8 | ( n & 0xff000000 ) >> 24;
	}

	[HideFromCallStack]
	public static ulong SwapUInt64LEBytes( ulong n ) {
		// Byte k moves to byte 7-k, so 0x0102030405060708 becomes 0x0807060504030201.
		return (     n    & 0xff) << 56 | (     n    & 0xff00) << 40 | (     n    & 0xff0000) << 24 | (     n    & 0xff000000u) <<  8
			 | (     n    & 0xff00000000ul) >>  8 | (     n    & 0xff0000000000ul) >> 24 | (     n    & 0xff000000000000ul) >> 40 | (     n    & 0xff00000000000000ul) >> 56;
	}

	[HideFromCallStack]
	public static float SwapSingleEBytes( float n ) {
		// Reverses the four bytes of the IEEE 754 form and reads them back as a float; the value
		// in between has meaning only as bits.
		byte[] bits = BitConverter.GetBytes( n );
		ReverseBytes( ref bits );
		return BitConverter.ToSingle( bits, 0 );
	}

	[HideFromCallStack]
	public static double SwapDoubleLEBytes( double data ) {
		byte[] bits = BitConverter.GetBytes( data );
		ReverseBytes( ref bits );
		return BitConverter.ToDouble( bits, 0 );
	}

	public static void ReverseBytes( ref byte[] bytes ) {
		// Swaps index j with i-1-j across the first half, so a length-4 array swaps 0 with 3 and 1
		// with 2, and the middle byte of an odd-length array stays where it is.
		for ( int i = bytes.Length, j = 0; j < i / 2; ++j ) {
			byte tmp = bytes[j];
			int k = i - 1 - j;
			bytes[j] = bytes[k];
			bytes[k] = tmp;
		}
	}

	[HideFromCallStack]
	public static int CountBitsInt32( int n ) {
		// Counts set bits by summing neighbours in ever wider fields: 1-bit fields into 2-bit
		// sums, then into 4, 8, 16 and 32 bits. For 11 (binary 1011), the first step gives 0110
		// (pair counts 1 and 2), and the second gives 3. The masks keep bit 31 out of each shifted
		// term, so -1 gives 32.
		n = ( n & 0x55555555 ) + ( n >>  1 & 0x55555555 );
		n = ( n & 0x33333333 ) + ( n >>  2 & 0x33333333 );
		n = ( n & 0x0F0F0F0F ) + ( n >>  4 & 0x0F0F0F0F );
		n = ( n & 0x00FF00FF ) + ( n >>  8 & 0x00FF00FF );
		n = ( n & 0x0000FFFF ) + ( n >> 16 & 0x0000FFFF );
		return n;
	}

	[HideFromCallStack]
	public static int CountZerosInt32( int n ) {
		// Returns 32 minus the set-bit count. It forms 2-bit counts by subtraction, sums them into
		// nibbles, then folds the upper bytes into the lowest byte, and the 0x3F mask keeps the
		// six bits that can hold up to 32. For 0xFF it returns 24.
		n -= n >>  1 & 0x55555555;
		n =  ( n & 0x33333333 ) + ( n >>  2 & 0x33333333 );
		n = ( n + ( n >>  4 ) ) & 0x0F0F0F0F;
		n += n >>  8;
		n += n >> 16;
		return 32 - ( n & 0x0000003F );
	}

	[HideFromCallStack]
	public static uint CountBitsInt32( uint n ) {
		// Uses the same algorithm as the int overload; with logical shifts the masks are still
		// needed to keep neighbouring fields apart.
		n = ( n & 0x55555555 ) + ( n >>  1 & 0x55555555 );
		n = ( n & 0x33333333 ) + ( n >>  2 & 0x33333333 );
		n = ( n & 0x0F0F0F0F ) + ( n >>  4 & 0x0F0F0F0F );
		n = ( n & 0x00FF00FF ) + ( n >>  8 & 0x00FF00FF );
		n = ( n & 0x0000FFFF ) + ( n >> 16 & 0x0000FFFF );
		return n;
	}

	[HideFromCallStack]
	public static uint CountZerosInt32( uint n ) {
		// Uses the same method on unsigned bits: 0u returns 32, and 0xFFFFFFFF returns 0.
		n -= n >>  1 & 0x55555555;
		n =  ( n & 0x33333333 ) + ( n >>  2 & 0x33333333 );
		n = ( n + ( n >>  4 ) ) & 0x0F0F0F0F;
		n += n >>  8;
		n += n >> 16;
		return 32u - ( n & 0x0000003F );
	}
}
}
