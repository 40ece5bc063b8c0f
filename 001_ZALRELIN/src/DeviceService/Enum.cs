/*
 * Enum types for the device service: plain sequential codes, byte-backed message kinds, and bit
 * masks whose combined members are sums of single bits.
 */
using System;
namespace DeviceService
{
    public enum MediaType { Normal, Video, HighDefinitionVideo }//媒体类型枚举

    [Flags]
    public enum DataFlags
    {
        None = 0,
        Flag1 = 1,
        Flag2 = 2,
        Flag3 = 4,
        Flag4 = 8,
        Flag5 = 0x10,
        Flag6 = 0x20,
        Flag7 = 0x40,
        Flag8 = 0x80,
        Flag9 = 0x100,
        /// <summary>
        /// 101 is 0x65 = 64+32+4+1, that is Flag7|Flag6|Flag3|Flag1 set together.
        /// </summary>
        Combined = 101,
        /// <summary>
        /// Shares value 2 with Flag2, so the two compare equal and formatting may print either
        /// name.
        /// </summary>
        Alias = 2
    }

    public enum AccessMode
    {
        Read = 1,
        Write = 2,
        Delete = 4,
        /// <summary>
        /// 7 is Read|Write|Delete, but without [Flags] a mix such as 3 formats as the number.
        /// </summary>
        All = 7
    }

    public enum Level
    {
        /// <summary>
        /// Values start at 3, so default(Level), which is 0, matches no member.
        /// </summary>
        Low = 3,
        Medium = 4,
        High = 5
    }

    internal enum RequestCode
    {
        /// <summary>
        /// Starting at 1, each later member is one more, ending at Code41 = 41.
        /// </summary>
        Code1 = 1,
        Code2,
        Code3,
        Code4,
        Code5,
        Code6,
        Code7,
        Code8,
        Code9,
        Code10,
        Code11,
        Code12,
        Code13,
        Code14,
        Code15,
        Code16,
        Code17,
        Code18,
        Code19,
        Code20,
        Code21,
        Code22,
        Code23,
        Code24,
        Code25,
        Code26,
        Code27,
        Code28,
        Code29,
        Code30,
        Code31,
        Code32,
        Code33,
        Code34,
        Code35,
        Code36,
        Code37,
        Code38,
        Code39,
        Code40,
        Code41
    }

    internal enum RunState
    {
        Idle = 0,
        Running = 1,
        Stopped = 2
    }

    public enum ConnectionMode
    {
        First = 1,
        Second = 2,
        Third = 3
    }

    internal enum ProcessStep
    {
        Step0 = 0,
        Step1,
        Step2,
        Step3,
        Step4,
        Step5,
        Step6,
        Step7,
        Step8
    }

    /// <summary>
    /// Stored in one byte; the values run 0 to 5.
    /// </summary>
    public enum MessageKind : byte
    {
        Kind0 = 0,
        Kind1,
        Kind2,
        Kind3,
        Kind4,
        Kind5
    }

    public enum OperationResult
    {
        Result0 = 0,
        Result1,
        Result2,
        Result3,
        Result4,
        Result5,
        Result6
    }
}
