/*
 * Defines named numeric constants for mobile-device work: an unsigned error-code enum whose
 * members mirror hexadecimal status values, and two bit-flag enums whose combined members are
 * built by OR-ing single bits. The enums carry no behaviour and serve only for casting and
 * comparing raw numbers. Three holder classes each expose one static field, so every reader in the
 * process shares the same Stream, RLK and dictionary. Each of those fields holds its default until
 * something assigns it, which must happen before it is used.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace AppleMobileDevice
{
    /// <summary>
    /// Backed by uint because the codes exceed int.MaxValue (2,147,483,647), and with an int base
    /// these literals would not compile. Casting a raw 32-bit status to this type succeeds even
    /// when no member has that value, so Enum.IsDefined is needed to tell named codes from unnamed
    /// ones.
    /// </summary>
    public enum DeviceErrorCode : uint
    {
        /// <summary>
        /// Zero is the only member outside the 0xE8 range and means no error;
        /// default(DeviceErrorCode) also yields it.
        /// </summary>
        None = 0,
        /// <summary>
        /// Each decimal value equals the hexadecimal number in the member name: 0xE8000000 is 232 ×
        /// 16,777,216 = 3,892,314,112, and adding 1 gives 3,892,314,113.
        /// </summary>
        Error_E8000001 = 3892314113u,
        Error_E8000002 = 3892314114u,
        Error_E8000003 = 3892314115u,
        Error_E8000004 = 3892314116u,
        Error_E8000005 = 3892314117u,
        Error_E8000006 = 3892314118u,
        Error_E8000007 = 3892314119u,
        Error_E8000008 = 3892314120u,
        Error_E8000009 = 3892314121u,
        Error_E800000A = 3892314122u,
        Error_E800000B = 3892314123u,
        Error_E800000C = 3892314124u,
        Error_E800000D = 3892314125u,
        Error_E800000E = 3892314126u,
        Error_E800000F = 3892314127u,
        Error_E8000010 = 3892314128u,
        Error_E8000011 = 3892314129u,
        Error_E8000012 = 3892314130u,
        Error_E8000013 = 3892314131u,
        Error_E8000014 = 3892314132u,
        Error_E8000015 = 3892314133u,
        Error_E8000016 = 3892314134u,
        Error_E8000017 = 3892314135u,
        Error_E8000018 = 3892314136u,
        Error_E8000019 = 3892314137u,
        Error_E800001A = 3892314138u,
        Error_E800001B = 3892314139u,
        Error_E800001C = 3892314140u,
        Error_E800001D = 3892314141u,
        Error_E800001E = 3892314142u,
        Error_E800001F = 3892314143u,
        Error_E8000020 = 3892314144u,
        Error_E8000021 = 3892314145u,
        Error_E8000022 = 3892314146u,
        Error_E8000023 = 3892314147u,
        Error_E8000024 = 3892314148u,
        Error_E8000025 = 3892314149u,
        Error_E8000026 = 3892314150u,
        Error_E8000027 = 3892314151u,
        Error_E8000028 = 3892314152u,
        Error_E8000029 = 3892314153u,
        Error_E800002A = 3892314154u,
        Error_E800002B = 3892314155u,
        Error_E800002C = 3892314156u,
        Error_E800002D = 3892314157u,
        Error_E800002E = 3892314158u,
        Error_E800002F = 3892314159u,
        Error_E8000030 = 3892314160u,
        Error_E8000031 = 3892314161u,
        Error_E8000032 = 3892314162u,
        Error_E8000033 = 3892314163u,
        Error_E8000034 = 3892314164u,
        Error_E8000035 = 3892314165u,
        Error_E8000036 = 3892314166u,
        Error_E8000037 = 3892314167u,
        Error_E8000038 = 3892314168u,
        Error_E8000039 = 3892314169u,
        Error_E800003A = 3892314170u,
        Error_E800003B = 3892314171u,
        Error_E800003C = 3892314172u,
        Error_E800003D = 3892314173u,
        Error_E800003E = 3892314174u,
        Error_E800003F = 3892314175u,
        Error_E8000040 = 3892314176u,
        Error_E8000041 = 3892314177u,
        Error_E8000042 = 3892314178u,
        Error_E8000043 = 3892314179u,
        Error_E8000044 = 3892314180u,
        Error_E8000045 = 3892314181u,
        Error_E8000046 = 3892314182u,
        Error_E8000047 = 3892314183u,
        Error_E8000048 = 3892314184u,
        Error_E8000049 = 3892314185u,
        Error_E800004A = 3892314186u,
        Error_E800004B = 3892314187u,
        Error_E800004C = 3892314188u,
        Error_E800004D = 3892314189u,
        Error_E800004E = 3892314190u,
        Error_E800004F = 3892314191u,
        Error_E8000050 = 3892314192u,
        Error_E8000051 = 3892314193u,
        Error_E8000052 = 3892314194u,
        Error_E8000053 = 3892314195u,
        Error_E8000054 = 3892314196u,
        Error_E8000055 = 3892314197u,
        Error_E8000056 = 3892314198u,
        Error_E8000057 = 3892314199u,
        Error_E8000058 = 3892314200u,
        Error_E8000059 = 3892314201u,
        Error_E800005A = 3892314202u,
        Error_E800005B = 3892314203u,
        Error_E800005C = 3892314204u,
        Error_E800005D = 3892314205u,
        Error_E800005E = 3892314206u,
        Error_E800005F = 3892314207u,
        Error_E8000060 = 3892314208u,
        Error_E8000061 = 3892314209u,
        Error_E8000062 = 3892314210u,
        Error_E8000063 = 3892314211u,
        Error_E8000064 = 3892314212u,
        Error_E8000065 = 3892314213u,
        Error_E8000066 = 3892314214u,
        Error_E8000067 = 3892314215u,
        Error_E8000068 = 3892314216u,
        Error_E8000069 = 3892314217u,
        Error_E800006A = 3892314218u,
        Error_E800006B = 3892314219u,
        Error_E800006C = 3892314220u,
        Error_E800006D = 3892314221u,
        Error_E800006E = 3892314222u,
        Error_E800006F = 3892314223u,
        Error_E8000070 = 3892314224u,
        Error_E8000071 = 3892314225u,
        Error_E8000072 = 3892314226u,
        Error_E8000073 = 3892314227u,
        Error_E8000074 = 3892314228u,
        Error_E8000075 = 3892314229u,
        Error_E8000076 = 3892314230u,
        Error_E8000077 = 3892314231u,
        Error_E8000078 = 3892314232u,
        Error_E8000079 = 3892314233u,
        Error_E800007A = 3892314234u,
        Error_E800007B = 3892314235u,
        Error_E800007C = 3892314236u,
        Error_E800007D = 3892314237u,
        Error_E800007E = 3892314238u,
        Error_E800007F = 3892314239u,
        Error_E8000080 = 3892314240u,
        Error_E8000081 = 3892314241u,
        Error_E8000082 = 3892314242u,
        Error_E8000083 = 3892314243u,
        Error_E8000084 = 3892314244u,
        Error_E8000085 = 3892314245u,
        Error_E8000086 = 3892314246u,
        Error_E8000087 = 3892314247u,
        Error_E8000088 = 3892314248u,
        Error_E8000089 = 3892314249u,
        Error_E800008A = 3892314250u,
        Error_E800008B = 3892314251u,
        Error_E800008C = 3892314252u,
        Error_E800008D = 3892314253u,
        Error_E800008E = 3892314254u,
        Error_E800008F = 3892314255u,
        Error_E8000090 = 3892314256u,
        Error_E8000091 = 3892314257u,
        Error_E8000092 = 3892314258u,
        Error_E8000093 = 3892314259u,
        Error_E8000094 = 3892314260u,
        Error_E8000095 = 3892314261u,
        Error_E8000096 = 3892314262u,
        Error_E8000097 = 3892314263u,
        Error_E8000098 = 3892314264u,
        Error_E8000099 = 3892314265u,
        Error_E800009A = 3892314266u,
        Error_E800009B = 3892314267u,
        Error_E800009C = 3892314268u,
        /// <summary>
        /// The consecutive run stops at 0xE800009C, and these two jump to 0xE8008015, which is
        /// 3,892,314,112 + 0x8015 (32,789) = 3,892,346,901. A range check over the run must not
        /// treat the members as contiguous to the end.
        /// </summary>
        Error_E8008015 = 3892346901u,
        Error_E8008016 = 3892346902u
    }

    /// <summary>
    /// [Flags] lets values combine with | and makes ToString list the names of the set bits,
    /// separated by commas.
    /// </summary>
    [Flags]
    public enum DeviceFlags
    {
        None = 0,
        Bit0 = 1,
        Bit1 = 2,
        Bit2 = 4,
        Bit3 = 8,
        Bit4 = 16,
        Bit5 = 32,
        Bit6 = 64,
        Bit7 = 128,
        Bit8 = 256,
        /// <summary>
        /// Composite mask 1 + 4 + 32 + 64 = 101. Test (value &amp; Bits0_2_5_6) == Bits0_2_5_6 to
        /// require all four bits, or != 0 to accept any of them.
        /// </summary>
        Bits0_2_5_6 = Bit0 | Bit2 | Bit5 | Bit6,
        /// <summary>
        /// Shares value 2 with Bit1, so parsing either name gives the same value, and formatting 2
        /// may print either name.
        /// </summary>
        Bit1Alias = Bit1
    }
}

namespace ZALRELIN.Device.IOS.Protocols
{
    /// <summary>
    /// Apple Mobile Device Resource Keys
    /// </summary>
    [Flags]
    public enum AMDeviceResKey
    {
        /// <summary>
        /// Members start at 1, so there is no named empty set; default(AMDeviceResKey) is 0 and
        /// formats as "0".
        /// </summary>
        AddressBook = 1,
        SMS = 2,
        Photo = 4,
        Media = 8,
        Calendar = 16,
        CallHistory = 32,
        Camera = 64,
        /// <summary>
        /// 1 + 2 + 16 + 32 + 64 = 115, which leaves out Photo (4) and Media (8), so a mask of
        /// UserDatabases does not cover them.
        /// </summary>
        UserDatabases = AddressBook | SMS | Calendar | CallHistory | Camera
    }
}

namespace AppleMobileDevice
{
    /// <summary>
    /// Has only a static member, so no instance is needed; the class is just a named slot for one
    /// process-wide Stream.
    /// </summary>
    internal sealed class StreamHolder
    {
        /// <summary>
        /// Null until assigned. No lock guards it, so code that sets it and code that reads it must
        /// agree on the order.
        /// </summary>
        internal static Stream Value;
    }

    internal sealed class RlkHolder
    {
        /// <summary>
        /// One static slot holding the type's default value until it is assigned, shared by every
        /// caller in the process.
        /// </summary>
        internal static RLK Value;
    }

    internal sealed class OcbRegistry
    {
        /// <summary>
        /// Declared as the interface, so any IDictionary implementation can be stored here, and it
        /// is null until assigned. The IDictionary indexer throws KeyNotFoundException for an
        /// absent key, so TryGetValue suits lookups that may miss.
        /// </summary>
        internal static IDictionary<string, OCB> Value;
    }
}
