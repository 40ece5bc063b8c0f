using System;
using ZALRELIN.Device;

namespace A
{
    /// <summary>
    /// A connection to a device (002's readable name: IConnection). DB is the device it belongs
    /// to (a driver node DPB only over USB; 003's MJ and 028's OVI cast it), NQ its kind, SQ its
    /// status, XQ the notice last shown, VQ whether it is open. FL runs an operation (open, a
    /// backup, a sync), LW refreshes, QW reboots, WW passes a device event on, SW closes; LL reads
    /// the state flags. GQ reports status changes, FQ state changes (open, close, removal).
    /// </summary>
    public interface RUQ : IDisposable
    {
        TOB DB { get; }
        GUQ NQ { get; }
        YUQ SQ { get; }
        EUQ XQ { get; }
        bool VQ { get; }
        CUQ LL();
        XJN FL(FUQ action, IntPtr window, SDB options, SyncCompletedHandler handler, object state);
        XJN LW(SyncCompletedHandler handler, object state);
        XJN QW(LDB mode, SyncCompletedHandler handler, object state);
        XJN WW(UOB option, SyncCompletedHandler handler, object state);
        void SW();
        event WDB GQ;
        event EventHandler FQ;
    }
}
