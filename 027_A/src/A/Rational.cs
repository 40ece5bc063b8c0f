using System;

namespace A
{
    /// <summary>
    /// A ratio of two 32-bit integers read from a byte array.
    /// </summary>
    public class Rational
    {
        /// <summary>
        /// The numerator.
        /// </summary>
        public Int32 numerator;

        /// <summary>
        /// The denominator.
        /// </summary>
        public Int32 denominator;

        /// <summary>
        /// Reads the ratio from the start of the array.
        /// </summary>
        /// <param name="src"></param>
        public
        Rational(byte[] src)
            : this(src, 0)
        {
        }

        /// <summary>
        /// Reads the ratio from the array at the offset.
        /// </summary>
        /// <param name="src"></param>
        /// <param name="offset"></param>
        public
        Rational(byte[] src, int offset)
        {
            // BitConverter is used directly, so the machine's byte order applies rather than
            // EndianBitConverter's fixed order. The array needs offset + 8 bytes.
            this.numerator = BitConverter.ToInt32(src, offset);
            this.denominator = BitConverter.ToInt32(src, offset + 4);
        }

        /// <summary>
        /// The value of the ratio.
        /// </summary>
        public double Value
        {
            get
            {
                // Both operands are doubles, so a zero denominator gives infinity, or NaN for 0/0,
                // instead of throwing.
                return (double)numerator / (double)denominator;
            }
        }
    }

}
