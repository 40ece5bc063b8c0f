/*
 * Defines a packed 8-byte header (int length, ushort version, short type) and transfer limits: 512
 * KiB chunks, 1 MiB maximum chunk, 2 MiB buffer, 20 retries.
 */
using System.Runtime.InteropServices;

namespace ZALRELIN.Device.IOS.Sync
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct MessageHeader
    {
        public int Length;
        public ushort Version;
        public short Type;
    }

    internal static class TransferLimits
    {
        public const int ChunkSize = 524288;
        public const int MaxChunkSize = 1048576;
        public const int RetryCount = 20;
        public const int MaxBufferSize = 2097152;
    }
}
