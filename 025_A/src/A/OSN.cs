/*
 * Wraps single language operations in one-method static helpers: casts from object, type handle
 * lookups, resets to default through ref, array creation, array length as nuint, pointer
 * conversions, DateTime and pointer comparisons, and string concatenation. None of them keep
 * state. Each returns exactly what the wrapped operator yields, including its exceptions, so
 * calling one behaves the same as writing the operation inline.
 */
using System;
using System.Globalization;

using ZALRELIN_Device;
using DevicesUtilities;

namespace A
{
    internal sealed class PointerToInt64
    {
        /// <summary>
        /// Widening: every nint fits in a long, so no value is lost in 32- or 64-bit processes.
        /// </summary>
        internal static long Convert(nint value)
        {
            return (long)value;
        }
    }

    internal sealed class EVNCast
    {
        /// <summary>
        /// A value of another type throws InvalidCastException. Null passes through if EVN is a
        /// reference type and throws NullReferenceException if it is a value type. The other Cast
        /// helpers below behave the same way, except GONSafeCast.
        /// </summary>
        internal static EVN From(object value)
        {
            return (EVN)value;
        }
    }

    internal sealed class NativeNamePairTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            // The handle is obtained without any instance, and Type.GetTypeFromHandle turns it
            // back into the Type.
            return typeof(NativeNamePair).TypeHandle;
        }
    }

    internal sealed class NotificationHandlerCast
    {
        internal static NotificationHandler From(object value)
        {
            return (NotificationHandler)value;
        }
    }

    internal sealed class DateTimeInequality
    {
        /// <summary>
        /// DateTime inequality compares only Ticks and ignores Kind. A Utc and a Local value with
        /// the same ticks therefore count as equal, and this returns false.
        /// </summary>
        internal static bool Compare(DateTime first, DateTime second)
        {
            return first != second;
        }
    }

    internal sealed class PointerToInt32
    {
        internal static int Convert(nint value)
        {
            // In an unchecked context a 64-bit value keeps only its low 32 bits, so 0x1_0000_0005
            // becomes 5. In a checked context an out-of-range value throws OverflowException.
            return (int)value;
        }
    }

    internal sealed class WMPCast
    {
        internal static WMP From(object value)
        {
            return (WMP)value;
        }
    }

    internal sealed class NativeTransferInfoTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(NativeTransferInfo).TypeHandle;
        }
    }

    internal sealed class NativeEntryInfoReset
    {
        /// <summary>
        /// Assigning default through ref zeroes the caller's own variable: ints become 0, strings
        /// null and pointers zero. Memory those pointers referred to is left as it was.
        /// </summary>
        internal static void Clear(ref NativeEntryInfo value)
        {
            value = default(NativeEntryInfo);
        }
    }

    internal sealed class NativeTextBufferReset
    {
        internal static void Clear(ref NativeTextBuffer value)
        {
            value = default(NativeTextBuffer);
        }
    }

    internal sealed class NativeTransferInfoReset
    {
        internal static void Clear(ref NativeTransferInfo value)
        {
            value = default(NativeTransferInfo);
        }
    }

    internal sealed class NativeFolderRecordReset
    {
        internal static void Clear(ref NativeFolderRecord value)
        {
            value = default(NativeFolderRecord);
        }
    }

    internal sealed class NativeBufferSetReset
    {
        internal static void Clear(ref NativeBufferSet value)
        {
            value = default(NativeBufferSet);
        }
    }

    internal sealed class GONCast
    {
        internal static GON From(object value)
        {
            return (GON)value;
        }
    }

    internal sealed class TwoStringConcat
    {
        /// <summary>
        /// String + treats null as empty, so Join(null, "a") returns "a" and two nulls give an
        /// empty string.
        /// </summary>
        internal static string Join(string first, string second)
        {
            return first + second;
        }
    }

    internal sealed class YWNReset
    {
        internal static void Clear(ref YWN value)
        {
            value = default(YWN);
        }
    }

    internal sealed class NativeTimedBufferReset
    {
        internal static void Clear(ref NativeTimedBuffer value)
        {
            value = default(NativeTimedBuffer);
        }
    }


    internal sealed class MWNCast
    {
        internal static MWN From(object value)
        {
            return (MWN)value;
        }
    }

    internal sealed class BTPArrayLength
    {
        /// <summary>
        /// Array.Length is never negative, so the cast keeps the value; a null array throws
        /// NullReferenceException.
        /// </summary>
        internal static nuint Of(BTP[] array)
        {
            return (nuint)array.Length;
        }
    }

    internal sealed class PointerEquality
    {
        internal static bool Compare(IntPtr first, nint second)
        {
            // IntPtr and nint share one runtime type, so this is a plain address comparison; two
            // zero pointers compare equal.
            return first == second;
        }
    }

    internal sealed class ZWNTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(ZWN).TypeHandle;
        }
    }

    internal sealed class MediaFolderCast
    {
        internal static MediaFolder From(object value)
        {
            return (MediaFolder)value;
        }
    }

    internal sealed class ThreeStringConcat
    {
        internal static string Join(string first, string second, string third)
        {
            return first + second + third;
        }
    }



    internal sealed class NativeFileEntryTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(NativeFileEntry).TypeHandle;
        }
    }

    internal sealed class NativeFolderRecordTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(NativeFolderRecord).TypeHandle;
        }
    }

    internal sealed class PMPCast
    {
        internal static PMP From(object value)
        {
            return (PMP)value;
        }
    }

    internal sealed class NativeFolderRecordArrayFactory
    {
        /// <summary>
        /// A negative length throws OverflowException and zero returns an empty array. Each element
        /// starts as default: null strings and zero pointers.
        /// </summary>
        internal static NativeFolderRecord[] Create(int length)
        {
            return new NativeFolderRecord[length];
        }
    }

    internal sealed class GAPCast
    {
        internal static GAP From(object value)
        {
            return (GAP)value;
        }
    }

    internal sealed class NativeTextBufferTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(NativeTextBuffer).TypeHandle;
        }
    }

    internal sealed class GPNCast
    {
        internal static GPN From(object value)
        {
            return (GPN)value;
        }
    }

    internal sealed class NativeDataBlockReset
    {
        internal static void Clear(ref NativeDataBlock value)
        {
            value = default(NativeDataBlock);
        }
    }

    internal sealed class YWNTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(YWN).TypeHandle;
        }
    }

    internal sealed class NativeFileInfoReset
    {
        internal static void Clear(ref NativeFileInfo value)
        {
            value = default(NativeFileInfo);
        }
    }

    internal sealed class PointerInequality
    {
        internal static bool Compare(IntPtr first, nint second)
        {
            return first != second;
        }
    }

    internal sealed class GONSafeCast
    {
        internal static GON From(object value)
        {
            // Unlike GONCast, as yields null instead of throwing when value is not a GON. It also
            // requires GON to be a reference or nullable type.
            return value as GON;
        }
    }

    internal sealed class JVNArrayLength
    {
        internal static nuint Of(JVN[] array)
        {
            return (nuint)array.Length;
        }
    }

    internal sealed class StringArrayFactory
    {
        internal static string[] Create(int length)
        {
            // Elements start as null, not as empty strings.
            return new string[length];
        }
    }

    internal sealed class ZMPArrayLength
    {
        internal static nuint Of(ZMP[] array)
        {
            return (nuint)array.Length;
        }
    }

    internal sealed class JVNArrayFactory
    {
        internal static JVN[] Create(int length)
        {
            return new JVN[length];
        }
    }

    internal sealed class PointerFromVoid
    {
        /// <summary>
        /// Needs unsafe code enabled; the address bits pass through unchanged.
        /// </summary>
        internal static unsafe nint Convert(void* value)
        {
            return (nint)value;
        }
    }

    internal sealed class BTPReset
    {
        internal static void Clear(ref BTP value)
        {
            value = default(BTP);
        }
    }

    internal sealed class NativeItemIdReset
    {
        internal static void Clear(ref NativeItemId value)
        {
            value = default(NativeItemId);
        }
    }

    internal sealed class NativeDateTimeTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(NativeDateTime).TypeHandle;
        }
    }

    internal sealed class BPNCast
    {
        internal static BPN From(object value)
        {
            return (BPN)value;
        }
    }

    internal sealed class JVNCast
    {
        internal static JVN From(object value)
        {
            return (JVN)value;
        }
    }

    internal sealed class NativeBufferHeaderTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(NativeBufferHeader).TypeHandle;
        }
    }

    internal sealed class NativeTimedEntryReset
    {
        internal static void Clear(ref NativeTimedEntry value)
        {
            value = default(NativeTimedEntry);
        }
    }

    internal sealed class CultureArrayLength
    {
        internal static nuint Of(CultureInfo[] array)
        {
            return (nuint)array.Length;
        }
    }


    internal sealed class NativeFileInfoTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(NativeFileInfo).TypeHandle;
        }
    }


    internal sealed class NativeDateTimeReset
    {
        internal static void Clear(ref NativeDateTime value)
        {
            value = default(NativeDateTime);
        }
    }

    internal sealed class Int64ToPointer
    {
        internal static nint Convert(long value)
        {
            // In a 32-bit process a long outside the int range is truncated, or throws in a
            // checked context; in a 64-bit process the conversion is lossless.
            return (nint)value;
        }
    }


    internal sealed class YVNCast
    {
        internal static YVN From(object value)
        {
            return (YVN)value;
        }
    }

    internal sealed class PointerToVoid
    {
        internal static unsafe void* Convert(nint value)
        {
            // The cast checks nothing; the pointer is only as valid as the memory behind value.
            return (void*)value;
        }
    }

    internal sealed class EPNCast
    {
        internal static EPN From(object value)
        {
            return (EPN)value;
        }
    }

    internal sealed class YWNArrayFactory
    {
        internal static YWN[] Create(int length)
        {
            return new YWN[length];
        }
    }

    internal sealed class NativeMediaInfoTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(NativeMediaInfo).TypeHandle;
        }
    }

    internal sealed class NativeEntryInfoTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(NativeEntryInfo).TypeHandle;
        }
    }

    internal sealed class YWNArrayLength
    {
        internal static nuint Of(YWN[] array)
        {
            return (nuint)array.Length;
        }
    }

    internal sealed class DateTimeEquality
    {
        internal static bool Compare(DateTime first, DateTime second)
        {
            // Like the inequality helper, == compares ticks alone and ignores Kind.
            return first == second;
        }
    }


    internal sealed class ZWNReset
    {
        internal static void Clear(ref ZWN value)
        {
            value = default(ZWN);
        }
    }
}
