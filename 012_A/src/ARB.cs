/*
 * Declares four enumerations of status and mode codes, plus DSB, whose static Version field SMN.cs
 * compares a device's version against.
 */
using System;
using Microsoft.Win32;
using System.Xml.Serialization;
using A;
using Microsoft.Win32.SafeHandles;

namespace A
{
  public enum COB
  {
    I = -1,
    Z = 0,
    DL = 1,
    LL = 2,
    WL = 3,
  }

  internal sealed class DSB
  {
    internal static Version I;
  }

  public enum EOB
  {
    I = 1,
    Z = 2,
    DL = 4,
    LL = 5,
    WL = 3,
  }

  public enum FOB
  {
    I = -1,
    Z = 0,
    DL = 1,
    LL = 2,
    WL = 3,
    QL = 4,
    BL = 5,
    VL = 6,
    OL = 7,
    PL = 8,
    SL = 9,
    XL = 10,
  }

  /// <summary>
  /// Each value equals the code of a DeviceNodeStatus member, from 1 up to 52, leaving out OK and
  /// Unknown.
  /// </summary>
  internal enum VOB
  {
    I = 1,
    Z = 14,
    DL = 18,
    LL = 21,
    WL = 22,
    QL = 24,
    BL = 28,
    VL = 38,
    OL = 39,
    PL = 47,
    SL = 10,
    XL = 51,
    NL = 52,
  }
}
