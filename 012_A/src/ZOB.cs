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
  }
}
