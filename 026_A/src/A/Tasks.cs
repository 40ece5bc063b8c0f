using System; 
using System.Threading; 
using System.Collections; 
using Device = ZALRELIN.Device;
namespace A
{
    using Guid = System.Runtime.InteropServices.GuidAttribute;
    using ComVisible = System.Runtime.InteropServices.ComVisibleAttribute;
    using ComIType = System.Runtime.InteropServices.ComInterfaceType;
    using IfaceType = System.Runtime.InteropServices.InterfaceTypeAttribute;

    /// <summary>
    /// The task is always the first argument, so the callback can inspect or cancel the running
    /// job. The Boolean return value is left to the caller to interpret.
    /// </summary>
    public delegate Boolean URN<in I, in Z, in DL, in LL, in WL>(YMN task, I arg1, Z arg2, DL arg3, LL arg4, WL arg5);
    public delegate Boolean WMN<in I, in Z, in DL, in LL, in WL, in QL, in BL, in VL>(YMN task, I arg1, Z arg2, DL arg3, LL arg4, WL arg5, QL arg6, BL arg7, VL arg8);
    /// <summary>
    /// Unlike URN and WMN, this delegate receives no task and returns a value of type OL instead of
    /// a Boolean.
    /// </summary>
    public delegate OL ZRN<in I, in Z, in DL, in LL, in WL, in QL, in BL, in VL, out OL>(I arg1, Z arg2, DL arg3, LL arg4, WL arg5, QL arg6, BL arg7, VL arg8);
    public enum YIN:Int32{ I = 0, Z = 1, DL = 2 }
    [Flags]
    public enum UIN:Int32{ I = 0, Z = 3, DL = 1, LL = 2, WL = 4,
        // The names 005's lists give: none, and the flags of its two list bases.
        None = I, PropertyIni = 8, LinkToEnd = 16,
        // The flags of 017's two list bases (every item reported alike, or each by its own
        // change) and of its calendar service.
        LooseSync = 32, TightSync = 64, Mobile = 128,
        // 006's name for the flag of its list base.
        JU = LinkToEnd,
        // 016's flag of its playlist collection (the device's playlists, read and written there),
        // and the support level of its iPhone library (video only).
        Remote = 256, VideoOnly = 512,
        // 007's flag of its playlist list (QSW).
        RemoveNoLongerSyncableOnDevice = 1024,
        // The sync modes 003's Android hub and its lists give (new values, after 007's): the hub
        // pulls, its device is synced both ways, its lists are read and written, and the
        // contacts, music, messages, message threads and app storage lists and GX's gg.
        Pull = 2048, TwoWay = 4096, ReadWrite = 8192, Contacts = 16384, Music = 32768, Sms = 65536,
        SmsThread = 131072, Application = 262144, gg = 524288,
        // 003's photo service's device data kind (the readable DeviceDataType.Image; new value).
        Image = 1048576 }
    public delegate Boolean YRN(YMN task);

    /// <summary>
    /// This is a dual interface, so vtable clients bind by member order. Append new members at the
    /// end and never reorder or remove them, or existing COM callers will call the wrong slot.
    /// </summary>
    [IfaceType(ComIType.InterfaceIsDual)]
    [Guid("94D4A8CF-B806-4FBD-89F6-DADCC1D92D4C")]
    [ComVisible(true)]
    public interface XJN:IAsyncResult, ZALRELIN.Device.IAsyncTaskEvents, NJN, IDisposable
    {
        String FB { get; }
        MJN CB { get; }
        Boolean EB { get; }
        Boolean KB { get; }
        Boolean ZL { get; }

        void DL();
        Boolean VB();
        Boolean VB(Int32 I);
        XAN HB(Int32 I);

    } //(XJN)
}
namespace ZALRELIN.Device
{
    using A;
    using Guid = System.Runtime.InteropServices.GuidAttribute;
    using ComVisible = System.Runtime.InteropServices.ComVisibleAttribute;
    using ComIType = System.Runtime.InteropServices.ComInterfaceType;
    using IfaceType = System.Runtime.InteropServices.InterfaceTypeAttribute;
    /// <summary>
    /// The ComEventInterface attribute links these .NET events to the IAsyncTaskHandlers source
    /// interface, and A.RJN is the provider type named for that link. Each event name here must
    /// match a method name there, or COM sinks will not receive that event.
    /// </summary>
    [IfaceType(ComIType.InterfaceIsDual)]
    [System.Runtime.InteropServices.ComEventInterface(typeof(IAsyncTaskHandlers), typeof(A.RJN))]
    [Guid("07112A3F-35FD-43CD-838C-8EF617AF78FC")]
    [ComVisible(false)]
    public interface IAsyncTaskEvents
    {
        event IProgressChangedEventHandler AsyncProgressChanged;
        event IAsyncTaskCompletedEventHandler AsyncCompleted;
        event EventHandler StateChanged;
        event EventHandler Canceling;
        event IAsyncTaskStepEventHandler StepChanged;

    } //(IAsyncTaskEvents)


    [Serializable]
    public delegate void IAsyncTaskCompletedEventHandler(Object sender, XAN e);
    [Serializable]
    public delegate void IProgressChangedEventHandler(Object sender, SAN e);
    [Serializable]
    public delegate void IAsyncTaskStepEventHandler(Object sender, NAN e);
    [Serializable]
    public delegate void ICancelEventHandler(Object sender, CMN e);
   
}
namespace A
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    public interface UJN:ICollection, IEnumerable
    {
        FJN DL(String I, String Z, String DL, String LL, BJN WL, Object QL);
		/// <summary>
		/// IndexerName sets the property name emitted for this indexer to "I" instead of the
		/// default "Item". Languages that reach indexers by name must use "I".
		/// </summary>
		[IndexerName("I")]
		FJN this[Int32 I] { get; }

        void VL(FJN I); 
        void Clear();
    }//(UJN)
    sealed class VZN
    {
      internal static Queue I;
    }
    public interface WAN
    {
        FJN I { get; }
    }//(WAN)
}
namespace A
{
    using Guid = System.Runtime.InteropServices.GuidAttribute;
    using ComVisible = System.Runtime.InteropServices.ComVisibleAttribute;
    using ComIType = System.Runtime.InteropServices.ComInterfaceType;
    using IfaceType = System.Runtime.InteropServices.InterfaceTypeAttribute;
    // use to communicate with com async task 
    [IfaceType(ComIType.InterfaceIsDual)]
    [Guid("BE8A0F24-245D-4EDC-8F69-0347D3E18AAA")]
    [ComVisible(true)]
    public interface XAN
    {
        XJN Task { get; }
        JJN Status { get; }
        System.Boolean IsSuccessCompleted { get; }
        System.Boolean Cancelled { get; }
        System.Object Result { get; }
        System.Exception Error { get; }
        System.Int32 ErrorCode { get; }
        System.String ErrorText { get; }
        System.Object UserState { get; }

    }//(XAN)

    sealed class XZN
    {
        internal static Byte[] I;
    }
    sealed class XHN
    {
      internal static Uri I;
    }
    sealed class YTN
    {
      internal static Exception I;
    }
}
namespace ZALRELIN.Device
{
    using A;
    using Guid = System.Runtime.InteropServices.GuidAttribute;
    using ComVisible = System.Runtime.InteropServices.ComVisibleAttribute;
    using ComIType = System.Runtime.InteropServices.ComInterfaceType;
    using IfaceType = System.Runtime.InteropServices.InterfaceTypeAttribute;

    /// <summary>
    /// COM clients implement this interface to receive events. The DispIds and Guid are part of the
    /// published contract, and changing them breaks clients that are already compiled or bound
    /// late.
    /// </summary>
    [IfaceType(ComIType.InterfaceIsDual)]
    [Guid("2847F1A8-03A9-4A7D-9B64-2F0C1581E397")]
    [ComVisible(true)]
    public interface IAsyncTaskHandlers
    {
        /// <summary>
        /// DispIds 1 to 5 follow the order of the events in IAsyncTaskEvents. Keep them stable when
        /// adding members, and give new members new numbers.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1)]
        void AsyncProgressChanged(Object sender, SAN e);
        [System.Runtime.InteropServices.DispId(2)]
        void AsyncCompleted(Object sender, XAN e);
        [System.Runtime.InteropServices.DispId(3)]
        void StateChanged(Object sender, EventArgs e);
        [System.Runtime.InteropServices.DispId(4)]
        void Canceling(Object sender, EventArgs e);
        [System.Runtime.InteropServices.DispId(5)]
        void StepChanged(Object sender, NAN e);

    } //(IAsyncTaskHandlers)

}
namespace A
{
    public interface ZIN:HIN
    {
        XJN I(GIN I, YIN Z, Int32 DL, ZALRELIN.Device.SyncCompletedHandler LL, Object WL);

    }//(ZIN)

    public interface ZJN:XJN
    {
        XJN JB { get; }
        System.Boolean PL();
        System.Boolean OB();
        System.Boolean OB(XJN I);
        System.Boolean VB(XJN I, Int32 Z);
        void DB();

    }//(ZJN)

    sealed class ZTN
    {
      internal static System.Threading.WaitHandle I;
    }
    sealed class ZAN
    {
        internal static ORN I;
    }
}
namespace ZALRELIN.Device
{
    using A;

    [Serializable]
    public delegate void SyncCompletedHandler(Object sender, SyncCompletedEventArgs e);
    [Serializable]
    public delegate void SyncItemCompletedHandler(Object sender, SyncItemCompletedEventArgs e);
    [Serializable]
    public delegate void CancelableProgressChangedEventHandler(Object sender, CancelableProgressChangedEventArgs e);
    [Serializable]
    public delegate void AsyncTaskReadLineEventHandler(Object sender, AsyncTaskReadLineEventArgs e);

}
namespace A
{
    public interface WRN
    {
        XJN LL(ZALRELIN.Device.SyncItemCompletedHandler I, Object Z);
    } //(WRN)

    sealed class WTN
    {
      internal static TJN I;
    }
}
namespace A
{
    public interface YJN:IDisposable
    {
        void I();
    } //(YJN)
    sealed class YAN
    {
      internal static Object I;
    }
}
