using System;

namespace ZALRELIN.Serialization
{
    /// <summary>
    /// A signed 128-bit integer in two's complement, as a binary property list stores its 16-byte
    /// integers (high half first). Written from its callers: the binary serializer in
    /// Core/Serializer.cs and the Int128* helpers of this part.
    /// </summary>
    public struct NSInt128 : IComparable<NSInt128>, IEquatable<NSInt128>
    {
        private readonly ulong high;
        private readonly ulong low;

        public NSInt128(ulong high, ulong low)
        {
            this.high = high;
            this.low = low;
        }

        /// <summary>The upper 64 bits.</summary>
        public ulong High { get { return high; } }

        /// <summary>The lower 64 bits.</summary>
        public ulong Lo { get { return low; } }

        private bool IsNegative { get { return (long)high < 0; } }

        // Widening conversions: signed values are sign-extended.
        public static implicit operator NSInt128(long value) { return new NSInt128(value < 0 ? ulong.MaxValue : 0UL, (ulong)value); }
        public static implicit operator NSInt128(ulong value) { return new NSInt128(0UL, value); }
        public static implicit operator NSInt128(int value) { return (long)value; }
        public static implicit operator NSInt128(uint value) { return (ulong)value; }
        public static implicit operator NSInt128(ushort value) { return (ulong)value; }
        public static implicit operator NSInt128(byte value) { return (ulong)value; }

        // Narrowing conversions keep the low bits.
        public static explicit operator ulong(NSInt128 value) { return value.low; }
        public static explicit operator long(NSInt128 value) { return (long)value.low; }
        public static explicit operator uint(NSInt128 value) { return (uint)value.low; }
        public static explicit operator int(NSInt128 value) { return (int)value.low; }
        public static explicit operator ushort(NSInt128 value) { return (ushort)value.low; }
        public static explicit operator short(NSInt128 value) { return (short)value.low; }
        public static explicit operator byte(NSInt128 value) { return (byte)value.low; }
        public static explicit operator char(NSInt128 value) { return (char)value.low; }
        public static explicit operator bool(NSInt128 value) { return (value.high | value.low) != 0; }

        public static explicit operator decimal(NSInt128 value)
        {
            if (value.IsNegative)
            {
                return -(decimal)Negate(value);
            }
            return (decimal)value.high * 18446744073709551616m + value.low;
        }

        public static explicit operator double(NSInt128 value)
        {
            if (value.IsNegative)
            {
                return -(double)Negate(value);
            }
            return value.high * 18446744073709551616.0 + value.low;
        }

        public static explicit operator float(NSInt128 value) { return (float)(double)value; }

        private static NSInt128 Negate(NSInt128 value)
        {
            ulong lo = ~value.low + 1;
            ulong hi = ~value.high + (lo == 0 ? 1UL : 0UL);
            return new NSInt128(hi, lo);
        }

        public static NSInt128 operator -(NSInt128 value) { return Negate(value); }

        private static NSInt128 Add(NSInt128 left, NSInt128 right)
        {
            ulong lo = left.low + right.low;
            ulong carry = lo < left.low ? 1UL : 0UL;
            return new NSInt128(left.high + right.high + carry, lo);
        }

        public static NSInt128 operator -(NSInt128 left, NSInt128 right) { return Add(left, Negate(right)); }

        /// <summary>
        /// Truncating remainder; the result takes the sign of the dividend, as for long. A zero
        /// divisor throws DivideByZeroException.
        /// </summary>
        public static NSInt128 operator %(NSInt128 left, NSInt128 right)
        {
            if ((right.high | right.low) == 0)
            {
                throw new DivideByZeroException();
            }
            bool negative = left.IsNegative;
            NSInt128 dividend = negative ? Negate(left) : left;
            NSInt128 divisor = right.IsNegative ? Negate(right) : right;
            // Unsigned shift-subtract division on the magnitudes.
            NSInt128 remainder = new NSInt128(0, 0);
            for (int i = 127; i >= 0; i--)
            {
                remainder = ShiftLeft(remainder, 1);
                ulong bit = i >= 64 ? (dividend.high >> (i - 64)) & 1UL : (dividend.low >> i) & 1UL;
                remainder = new NSInt128(remainder.high, remainder.low | bit);
                if (UnsignedCompare(remainder, divisor) >= 0)
                {
                    remainder = remainder - divisor;
                }
            }
            return negative ? Negate(remainder) : remainder;
        }

        public static NSInt128 operator |(NSInt128 left, NSInt128 right) { return new NSInt128(left.high | right.high, left.low | right.low); }
        public static NSInt128 operator ^(NSInt128 left, NSInt128 right) { return new NSInt128(left.high ^ right.high, left.low ^ right.low); }

        private static NSInt128 ShiftLeft(NSInt128 value, int count)
        {
            count &= 127;
            if (count == 0) return value;
            if (count >= 64) return new NSInt128(value.low << (count - 64), 0UL);
            return new NSInt128((value.high << count) | (value.low >> (64 - count)), value.low << count);
        }

        /// <summary>Arithmetic shift: the sign bit is copied in from the left.</summary>
        private static NSInt128 ShiftRight(NSInt128 value, int count)
        {
            count &= 127;
            if (count == 0) return value;
            if (count >= 64) return new NSInt128(value.IsNegative ? ulong.MaxValue : 0UL, (ulong)((long)value.high >> (count - 64)));
            return new NSInt128((ulong)((long)value.high >> count), (value.low >> count) | (value.high << (64 - count)));
        }

        private static int UnsignedCompare(NSInt128 left, NSInt128 right)
        {
            if (left.high != right.high) return left.high < right.high ? -1 : 1;
            if (left.low != right.low) return left.low < right.low ? -1 : 1;
            return 0;
        }

        public int CompareTo(NSInt128 other)
        {
            if ((long)high != (long)other.high) return (long)high < (long)other.high ? -1 : 1;
            if (low != other.low) return low < other.low ? -1 : 1;
            return 0;
        }

        public static bool operator <(NSInt128 left, NSInt128 right) { return left.CompareTo(right) < 0; }
        public static bool operator >(NSInt128 left, NSInt128 right) { return left.CompareTo(right) > 0; }
        public static bool operator <=(NSInt128 left, NSInt128 right) { return left.CompareTo(right) <= 0; }
        public static bool operator >=(NSInt128 left, NSInt128 right) { return left.CompareTo(right) >= 0; }
        public static bool operator ==(NSInt128 left, NSInt128 right) { return left.high == right.high && left.low == right.low; }
        public static bool operator !=(NSInt128 left, NSInt128 right) { return !(left == right); }

        public bool Equals(NSInt128 other) { return this == other; }
        public override bool Equals(object obj) { return obj is NSInt128 && this == (NSInt128)obj; }
        public override int GetHashCode() { return high.GetHashCode() ^ low.GetHashCode(); }

        public override string ToString()
        {
            if (high == 0) return low.ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (high == ulong.MaxValue && (long)low < 0) return ((long)low).ToString(System.Globalization.CultureInfo.InvariantCulture);
            return ((decimal)this).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        // The named forms that this part's Int128* helpers call.
        public static NSInt128 HL(byte value) { return value; }
        public static NSInt128 HL(ushort value) { return value; }
        public static NSInt128 HL(int value) { return value; }
        public static NSInt128 HL(uint value) { return value; }
        public static bool HL(NSInt128 left, NSInt128 right) { return left <= right; }
        public static bool ZL(NSInt128 left, NSInt128 right) { return left == right; }
        public static NSInt128 GL(NSInt128 value) { return Negate(value); }
        public static NSInt128 GL(NSInt128 value, int count) { return ShiftRight(value, count); }
        public static NSInt128 YL(NSInt128 value, int count) { return ShiftLeft(value, count); }
        public static NSInt128 QW(NSInt128 left, NSInt128 right) { return left | right; }
        public static NSInt128 VW(NSInt128 left, NSInt128 right) { return left ^ right; }
    }
}
