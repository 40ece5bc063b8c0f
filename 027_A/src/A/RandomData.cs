using System;

namespace A
{
    /// <summary>
    /// Generates random data from Guid and Random Number Generator
    /// </summary>
    public static class RandomData
    {
        /// <summary>
        /// random number generator object
        /// </summary>
        private static System.Random random = new System.Random(
                                                    System.Guid.NewGuid().GetHashCode());

        /// <summary>
        /// ランダムな Int64 値を返します。
        /// </summary>
        public static long NextInt64()
        {
            // BitConverter.ToInt64 reads eight bytes from index 0, so the buffer must hold at
            // least eight.
            byte[] buffer = CFN.I(8);
            random.NextBytes(buffer);

            return BitConverter.ToInt64(buffer, 0);
        }

        /// <summary>
        /// ランダムな Int32 値を返します。
        /// </summary>
        public static int NextInt32()
        {
            // The upper bound of Random.Next is exclusive, so Int32.MaxValue itself is never
            // returned.
            return random.Next(Int32.MinValue, Int32.MaxValue);
        }
    }
}
