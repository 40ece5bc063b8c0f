/*
 * Declares the device information contracts: one root that groups hardware, software, storage and
 * network details, a software view whose Version is settable, and a phone view that aggregates
 * cell, battery and SIM data.
 */
using System;

namespace Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal
{
    public interface IDeviceInformation
    {
        IHardwareInfo Hardware
        {
            get;
        }
        ISoftwareInfo Software
        {
            get;
        }
        IStorageInfo Storage
        {
            get;
        }
        INetworkInfo Network
        {
            get;
        }
    }

    public interface ISoftwareInfo : IChangeNotifier, IRefreshable, ILoadable
    {
        string Version
        {
            get;
            set;
        }
    }

    /// <summary>
    /// IPhoneInfo combines several info interfaces into one object, so a single instance answers
    /// for cell, battery, SIM and operator data.
    /// </summary>
    public interface IPhoneInfo : IItemCollection, ICellInfo, IBatteryInfo, ISimInfo, IChangeNotifier, IRefreshable, ILoadable
    {
        IOperatorInfo Operator
        {
            get;
        }
    }
}
