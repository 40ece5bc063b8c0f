/*
 * Defines the small enums used across the device model: storage mount state, signal strength
 * levels, file attribute flags, the conflict overwrite mode and the sort key for listings.
 */
using System;

namespace Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal
{
    public enum StorageState
    {
        None = 0,
        Unmounted = 1,
        Mounted = 2,
        Shared = 3,
    }

    public enum SignalStrength
    {
        /// <summary>
        /// Unknown is -1, so an unset SignalStrength reads as None, not Unknown.
        /// </summary>
        Unknown = -1,
        None = 0,
        Poor = 1,
        Weak = 2,
        Moderate = 3,
        Good = 4,
        Excellent = 5,
    }

    /// <summary>
    /// Attributes combine by bitwise OR, for example ReadOnly | Hidden gives 3.
    /// </summary>
    [Flags]
    public enum FileItemAttributes
    {
        None = 0,
        ReadOnly = 1,
        Hidden = 2,
        System = 4,
        Normal = 128,
        Temporary = 256,
        /// <summary>
        /// Protected is 391, which is 256 + 128 + 4 + 2 + 1, the union of Temporary, Normal,
        /// System, Hidden and ReadOnly. A flag test for Protected therefore needs all five of those
        /// bits.
        /// </summary>
        Protected = 391,
        Volume = 8,
        Directory = 16,
        Archive = 32,
        Device = 64,
    }

    public enum OverwriteMode
    {
        /// <summary>
        /// Ask is -1, outside the 0 to 2 range of the concrete choices, and the default value 0 is
        /// Skip.
        /// </summary>
        Ask = -1,
        Skip = 0,
        Overwrite = 1,
        Rename = 2,
    }

    public enum SortOrder
    {
        None = 0,
        Name = 1,
        Date = 2,
        Size = 3,
    }
}
