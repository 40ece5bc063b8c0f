/*
 * Declares process-wide static holder slots, the delegate signatures used for native callbacks,
 * integer-coded enums, P/Invoke entry points into the ConnAPI library and two interfaces. Each
 * holder class exposes one mutable static field. Whatever is stored there is shared by every
 * caller in the process and stays reachable for the garbage collector until it is overwritten.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace A
{
    internal sealed class MemoryStreamHolder
    {
        internal static MemoryStream Value;
    }

    internal sealed class CultureHolder
    {
        internal static CultureInfo Value;
    }

    /// <summary>
    /// A delegate stored here is not collected while the field still refers to it. That matters for
    /// any delegate handed to native code as a function pointer.
    /// </summary>
    internal sealed class FolderInfoCallbackHolder
    {
        internal static FolderInfoCallback Value;
    }

    internal sealed class FolderRecordArrayHolder
    {
        internal static NativeFolderRecord[] Value;
    }

    internal sealed class TextHolder
    {
        internal static string Value;
    }

    internal sealed class ZMPArrayHolder
    {
        internal static ZMP[] Value;
    }

    internal sealed class NotifyCallbackHolder
    {
        internal static ChangeNotifyCallback Value;
    }

    internal sealed class WONHolder
    {
        internal static WON Value;
    }

    internal sealed class ByteBufferHolder
    {
        internal static byte[] Value;
    }

    internal sealed class ObjectHolder
    {
        internal static object Value;
    }

    /// <summary>
    /// When passed to native code these delegates are marshalled as unmanaged function pointers;
    /// nint parameters are raw addresses to be read with Marshal or unsafe code.
    /// </summary>
    internal delegate int FolderInfoCallback(nint pFolderInfo);

    internal delegate void ProgressCallback(int percent);

    internal delegate int MediaStatusCallback(int iStatus, nint pMedia);

    /// <summary>
    /// The serial number arrives as null-terminated UTF-16 text and is copied into a managed string
    /// before the delegate body runs.
    /// </summary>
    internal delegate int SerialNumberCallback(int iStatus, [MarshalAs(UnmanagedType.LPWStr)] string pstrSerialNumber);

    public delegate void NotificationHandler(object sender, DeviceNotificationEventArgs e);

    internal delegate int TransferProgressCallback(int iOperation, int iStatus, int iTransferredBytes, int iAllBytes);

    /// <summary>
    /// The item id is passed by reference, so whatever fields the callback writes go back to the
    /// native caller's record.
    /// </summary>
    internal delegate int ChangeNotifyCallback(nint hCAHandle, int iReason, int iParam, ref NativeItemId pItemID);

    internal delegate void ItemChangedCallback(ItemAction action, NativeItemId itemId);

    /// <summary>
    /// iState and iFileDataBlockLenght are by-ref, so values the callback assigns are written back
    /// to the native caller.
    /// </summary>
    internal delegate int FileSystemCallback(int iFSFunction, ref int iState, int iSizeOfFileDataBlockBuffer, ref int iFileDataBlockLenght, nint pFileDataBlock);

    /// <summary>
    /// Casting any int to these enums succeeds even for unlisted values, so a switch over them
    /// meets such values in its default branch.
    /// </summary>
    internal enum ItemAction : int
    {
        Code2 = 2,
        Code3 = 3,
        Code4 = 4,
        Code5 = 5,
        Code6 = 6
    }

    internal enum NotificationCode : int
    {
        Code272 = 272,
        Code273 = 273,
        Code274 = 274
    }

    internal enum StatusCode : int
    {
        Code9 = 9,
        Code19 = 19
    }

    internal enum EventCode : int
    {
        Code259 = 259,
        Code260 = 260,
        Code261 = 261
    }

    internal enum OperationCode : int
    {
        Code288 = 288,
        Code289 = 289,
        Code304 = 304
    }

    internal enum ItemTypeCode : int
    {
        Code33 = 33,
        Code34 = 34,
        Code64 = 64,
        Code32 = 32,
        Code36 = 36,
        Code37 = 37,
        Code35 = 35,
        Code48 = 48,
        Code65 = 65,
        Code66 = 66,
        Code80 = 80,
        Code81 = 81,
        Code82 = 82,
        Code96 = 96,
        Code97 = 97,
        Code98 = 98,
        Code112 = 112,
        Code113 = 113,
        Code114 = 114
    }

    internal static class ConnApiNative
    {
        public const int ApiVersion = 10;

        /// <summary>
        /// SetLastError lets callers read the native error through Marshal.GetLastWin32Error right
        /// after the call, and ExactSpelling stops the runtime from probing A- or W-suffixed entry
        /// names.
        /// </summary>
        [DllImport("ConnAPI", EntryPoint = "CFAPI_Initialize", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int Initialize(int version, nint reserved);

        [DllImport("ConnAPI", EntryPoint = "CFAPI_Terminate", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int Terminate(nint reserved);

        [DllImport("ConnAPI", EntryPoint = "CFAPI_GetAPIVersion", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int GetApiVersion();
    }

    /// <summary>
    /// PreserveSig keeps each signature exactly as written instead of turning a returned HRESULT
    /// into an exception, and the text parameters are sent as UTF-16.
    /// </summary>
    internal interface INativeProgress
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void Start();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        void Update([MarshalAs(UnmanagedType.LPWStr)] string text, int value);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        void Report([MarshalAs(UnmanagedType.LPWStr)] string text, int value);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        void Finish([MarshalAs(UnmanagedType.LPWStr)] string text, int value);
    }

    public interface VON
    {
        // Properties
        int IU { get; set; }

        int BZ { get; set; }

        byte[] RU { get; set; }
    }
}
