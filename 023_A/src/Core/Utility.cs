using System;

namespace Core
{
    /// <summary>
    /// Scramble is the in-place transform that Core.X64Stream applies to every block it reads or
    /// writes. Its scheme is not in the repository, and nothing in this part or its family holds
    /// it (nothing creates an X64Stream either), so it fails plainly rather than guess.
    /// </summary>
    internal static class Utility
    {
        public static void Scramble(byte[] buffer, int offset, int count, int key)
        {
            throw new NotSupportedException("Core.Utility.Scramble: the scrambling scheme is not in the repository");
        }
    }
}
