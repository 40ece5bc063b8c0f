/*
 * Extends TOB with lookup of the device's interface node, its driver install state, its node
 * status and a stored number; LPB in SMN.cs implements it.
 */
using System;
using System.Resources;
using System.Xml.Serialization;
using A;

namespace A
{
  public interface DPB : A.TOB
  {
    bool KY { get; }

    [XmlIgnore]
    A.GOB FY { get; }

    [XmlIgnore]
    ZALRELIN.Device.DeviceDriverInstallState CY { get; set; }

    A.GOB UY();

    [XmlIgnore]
    ZALRELIN.Device.DeviceNodeStatus DE { get; }

    bool LE();

    bool WE(out Guid I, out int Z, out int DL, out int LL);

    void QE(string I);

    void BY();

    ulong BE { get; set; }
  }
}
