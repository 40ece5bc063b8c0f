/*
 * Declares callback-style asynchronous contracts. Every operation method returns an
 * IDeviceOperation and takes a SyncCompletedHandler plus a userToken object. They cover running
 * numbered commands, steering a transfer (resolve a conflict, pause, resume, cancel) and switching
 * a connection on or off.
 */
using System;
using ZALRELIN = Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal;

namespace Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal
{
    public interface ICommandTarget
    {
        /// <summary>
        /// The command is a bare int paired with CommandArgs, and the interface gives neither of
        /// them a meaning.
        /// </summary>
        IDeviceOperation Execute(int command, CommandArgs args, ZALRELIN.Device.SyncCompletedHandler completed, object userToken);
    }

    public interface ITransferControl
    {
        /// <summary>
        /// The OverwriteMode argument picks how a pending conflict is settled, with Ask, Skip,
        /// Overwrite or Rename.
        /// </summary>
        IDeviceOperation ResolveConflict(OverwriteMode mode, ZALRELIN.Device.SyncCompletedHandler completed, object userToken);
        IDeviceOperation Pause(ZALRELIN.Device.SyncCompletedHandler completed, object userToken);
        IDeviceOperation Resume(ZALRELIN.Device.SyncCompletedHandler completed, object userToken);
        IDeviceOperation Cancel(ZALRELIN.Device.SyncCompletedHandler completed, object userToken);
    }

    public interface IConnectionSwitch
    {
        bool IsEnabled
        {
            get;
        }
        /// <summary>
        /// A connection can be switched either with the bool-returning Enable and Disable or
        /// through SetEnabled, which reports through the completion handler.
        /// </summary>
        bool Enable();
        bool Disable();
        IDeviceOperation SetEnabled(bool enabled, ZALRELIN.Device.SyncCompletedHandler completed, object userToken);
        event EventHandler Enabled;
        event EventHandler StateChanged;
    }
}
