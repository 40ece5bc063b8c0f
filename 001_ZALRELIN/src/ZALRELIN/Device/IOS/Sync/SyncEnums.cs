/*
 * Enumerations for the sync layer: connection options, transports, backup state and mode, sync
 * phases, data classes, entity types, transport errors and message kinds. Almost every member has
 * an explicit value, so reordering members does not renumber them.
 */
using System;
using System.Runtime.InteropServices;

namespace ZALRELIN.Device.IOS.Sync
{
    [Flags]
    public enum ConnectionOptions
    {
        None = 0,
        /// <summary>
        /// Default and None are both 0, so ToString of 0 may print either name, and Secure is the
        /// only real flag.
        /// </summary>
        Default = 0,
        Secure = 8,
    }

    public enum TransportKind
    {
        Usb = 5,
        Wifi = 6,
        Tunnel = 12,
    }

    /// <summary>
    /// States run densely from 0 to 14, ending with Finished and Failed.
    /// </summary>
    public enum BackupState
    {
        Idle = 0,
        Starting = 1,
        Connecting = 2,
        Connected = 3,
        Preparing = 4,
        Prepared = 5,
        Uploading = 6,
        Downloading = 7,
        Moving = 8,
        Removing = 9,
        Copying = 10,
        Verifying = 11,
        Finishing = 12,
        Finished = 13,
        Failed = 14,
    }

    /// <summary>
    /// Success is the only zero code; the others mix negative values with the positive 4, 205 and
    /// 207.
    /// </summary>
    internal enum TransportError
    {
        Success = 0,
        NoEntry = -2,
        NoDevice = -19,
        NotDirectory = -20,
        TooManyLinks = -31,
        BrokenPipe = -32,
        WouldBlock = -35,
        InProgress = -36,
        Already = -37,
        Interrupted = 4,
        Timeout = 205,
        Closed = 207,
    }

    public enum SyncPhase
    {
        None = 0,
        Connecting = 1,
        Connected = 2,
        Pairing = 3,
        Paired = 4,
        StartingSession = 5,
        SessionStarted = 6,
        StartingService = 7,
        ServiceStarted = 8,
        Negotiating = 9,
        ReadyForSync = 10,
        Requesting = 11,
        Syncing = 12,
        Reading = 13,
        Writing = 14,
        Applying = 15,
        Committing = 16,
        Finishing = 17,
        Finished = 18,
        Cancelling = 19,
        Cancelled = 20,
        Disconnecting = 21,
        Disconnected = 22,
        Restarting = 23,
        /// <summary>
        /// Phases 0 to 23 are contiguous, Locked through TimedOut start at 30, and Unknown is -1,
        /// so code must not treat phase numbers as one unbroken range.
        /// </summary>
        Locked = 30,
        Busy = 31,
        Failed = 32,
        TimedOut = 33,
        Unknown = -1,
    }

    /// <summary>
    /// ComVisible exposes this enum to COM clients.
    /// </summary>
    [ComVisible(true)]
    public enum ConnectionType
    {
        None = 0,
        Usb = 1,
        Network = 2,
    }

    public enum BackupMode
    {
        None = 0,
        Full = 1,
        Incremental = 2,
        Restore = 3,
    }

    [Flags]
    public enum SyncDataClasses
    {
        None = 0,
        /// <summary>
        /// Default is 1 + 2 + 4 + 16 = 23, that is Contacts, Calendars, Bookmarks and Mail; it
        /// excludes Notes and Reminders.
        /// </summary>
        Default = 23,
        Contacts = 1,
        Calendars = 2,
        Bookmarks = 4,
        Notes = 8,
        Mail = 16,
        Reminders = 32,
    }

    /// <summary>
    /// Backed by ulong, with dense values from 0 to 40.
    /// </summary>
    public enum SyncEntityType : ulong
    {
        None = 0,
        Contact = 1,
        ContactGroup = 2,
        Calendar = 3,
        CalendarEvent = 4,
        Reminder = 5,
        Bookmark = 6,
        BookmarkFolder = 7,
        Note = 8,
        MailAccount = 9,
        Photo = 10,
        PhotoAlbum = 11,
        Video = 12,
        Song = 13,
        Playlist = 14,
        Podcast = 15,
        Book = 16,
        Ringtone = 17,
        Application = 18,
        Message = 19,
        CallHistory = 20,
        Voicemail = 21,
        Setting = 22,
        Wallpaper = 23,
        Document = 24,
        Backup = 25,
        Profile = 26,
        Certificate = 27,
        Keychain = 28,
        Location = 29,
        Health = 30,
        Alarm = 31,
        Widget = 32,
        Shortcut = 33,
        VoiceMemo = 34,
        File = 35,
        Directory = 36,
        Link = 37,
        Attachment = 38,
        Thumbnail = 39,
        Unknown = 40,
    }

    internal enum MessageKind
    {
        Result = 1,
        Connect = 2,
        Listen = 3,
        DeviceAdd = 4,
        DeviceRemove = 5,
        DevicePaired = 6,
        Plist = 7,
        ListDevices = 8,
    }
}
