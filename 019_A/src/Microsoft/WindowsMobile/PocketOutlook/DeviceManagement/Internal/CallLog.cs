/*
 * Defines the call-log entry contract, a read-only view of one call, and the CallType values that
 * classify it.
 */
using System;

namespace Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal
{
    /// <summary>
    /// Unknown is 0, so an unset CallType reads as Unknown. Values 1 to 4 pair a direction with
    /// accepted or missed, and Unsaved is 5.
    /// </summary>
    public enum CallType
    {
        Unknown = 0,
        OutAccept = 1,
        OutMissed = 2,
        InAccept = 3,
        InMissed = 4,
        Unsaved = 5,
    }

    public interface ICallLogEntry : IDeviceItem, ILogEntry, IRemoteItem
    {
        string Number
        {
            get;
        }
        DateTime Date
        {
            get;
        }
        TimeSpan Duration
        {
            get;
        }
        CallType CallType
        {
            get;
        }
        int ContactId
        {
            get;
        }
        bool IsNew
        {
            get;
        }
        string Name
        {
            get;
        }
    }
}
