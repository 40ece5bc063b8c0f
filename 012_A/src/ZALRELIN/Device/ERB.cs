using System;
namespace ZALRELIN.Device
{
     public enum DeviceDriverInstallState
    {
      None = 0,
      Installed = 1,
      Installing = 2,
      NeedsReinstall = 3,
      FailedInstall = 4,
      FinishInstall = 5,
    }

     /// <summary>
     /// Numeric values follow Windows device manager problem codes. NeedRestart and the obsolete
     /// NeedReboot share 14.
     /// </summary>
     public enum DeviceNodeStatus
    {
      Unknown = -1,
      OK = 0,
      NotConfured = 1,
      NeedRestart = 14,
      [Obsolete]
      NeedReboot = 14,
      Disabled = 22,
      WillBeRemoved = 21,
      HeldForEject = 47,
      FailedInstall = 28,
      ReInstall = 18, 
      DriverFailedPriorUnload = 38,
      DriverFailedLoad = 39,
      DeviceNotThere = 24,
      FailedStart = 10, 
      WaitingOnDependency = 51,
      UnsignedDriver = 52,
      // The names and codes that 014_A's iOS and 002's Android connections read (Windows
      // CM_PROB_* problem codes; a started node has no problem).
      Started = OK,
      Ok = OK,
      NotConfigured = NotConfured,
      Reinstall = ReInstall,
      Moved = 25,
      FailedDriverEntry = 37,
    } 
    
}
