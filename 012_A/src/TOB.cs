/*
 * Describes a device's names, platform, version, mode and change event. LPB writes RY, MY and XY
 * from the driver tables and checks YY, EY, GY and JY before overwriting them.
 */
using System;
using A;

namespace A
{
  public interface TOB
  {
    string NL { get; }

    string PY { get; }

    string SY { get; }

    string XY { get; set; }

    string VQ { get; }

    string NY { get; }

    string IY { get; set; }

    string RY { get; set; }

    string MY { get; set; }

    string UO { get; set; }

    HOB PH { get; }

    Version JY { get; }

    string AY { get; set; }

    string TY { get; set; }

    string ZY { get; }

    string[] HY { get; }

    bool IsUnknown { get; }

    bool YY { get; }

    bool EY { get; }

    ZOB GY { get; set; }

    event EventHandler XH;

    XJN OY(ZALRELIN.Device.SyncCompletedHandler I, object Z);
  }
}
