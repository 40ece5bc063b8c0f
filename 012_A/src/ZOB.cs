using A;

namespace A
{
  /// <summary>
  /// Device operating mode. Bootloader stops node values from overwriting name and model.
  /// </summary>
  public enum ZOB
  {
    Unknown = -1,
    Normal = 0,
    Recovery = 1,
    DFU = 2,
    Bootloader = 3,
    // An Android device in sideload mode (adb lists it as sideload); 002 reboots from it as from
    // the bootloader.
    Sideload = 4,
    // The names 014_A's iOS connection uses for the same modes: a normal device, a recovery-mode
    // device (Apple product ids 0x1280-0x1283) and a DFU device (0x1222, 0x1227).
    none = Normal,
    AMDS = Recovery,
    usbmuxd = DFU,
  }
}
