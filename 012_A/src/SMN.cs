/*
 * Implements a device object that keeps the QueryDeviceMgr node it was built from and works from
 * it in three ways. VY and JU(object) copy name, model, alias and version from the node and from
 * vendor tables into the base properties. WE, UY, AU and JU() use a per-platform class, subclass
 * and protocol triple to find the matching interface node among the node's children. Equals and
 * GetHashCode go by that node, and property writes happen between base.JU and base.AU, which each
 * such method pairs through try and finally.
 */
using System;
using System.Xml.Serialization;
using A;
using System.Resources;

namespace A
{
  public partial class LPB : WOB, A.DPB, A.TOB
  {
    /// <summary>
    /// Both constructors set it; VY and GetHashCode test it for null, while Equals, QE and the
    /// lookups use it directly.
    /// </summary>
    private QueryDeviceMgr deviceNode;

    private ZALRELIN.Device.DeviceDriverInstallState driverInstallState;
    /// <summary>
    /// Becomes true once JU(object) takes a model or a distinct alias, after which VY skips the
    /// table lookup; KY exposes it.
    /// </summary>
    private bool detailsResolved;
    private bool extraState;
    private ulong storedValue;

    /// <summary>
    /// Creates the node from the id in I. A non-empty node name replaces PY, and BY runs last,
    /// after the node is set.
    /// </summary>
    public LPB(
      string I,
      string Z,
      string DL,
      string LL,
      string WL,
      HOB QL,
      string BL,
      string VL,
      bool OL)
      : base(I, string.Empty, Z, DL, LL, WL, QL, BL, VL, OL)
    {
      this.deviceNode = new QueryDeviceMgr(I);
      if (!string.IsNullOrEmpty(this.deviceNode.NL))
        this.PY = this.deviceNode.NL;
      this.BY();
    }

    /// <summary>
    /// Wraps an existing node and passes its BL and NL to the base as id and name.
    /// </summary>
    public LPB(
      QueryDeviceMgr I,
      string Z,
      string DL,
      string LL,
      string WL,
      HOB QL,
      string BL,
      string VL,
      bool OL)
      : base(I.BL, I.NL, Z, DL, LL, WL, QL, BL, VL, OL)
    {
      this.deviceNode = I;
      this.BY();
    }

    protected override void VY()
    {
      base.VY();
      QueryDeviceMgr node = this.deviceNode;
      if (node == null)
        return;
      base.JU();
      try
      {
        // In bootloader mode the node's strings are not used, but the table lookup below still
        // runs.
        if (this.GY != A.ZOB.Bootloader)
        {
          // SL becomes RY only when YY is false and SL matches neither of two table strings,
          // compared ignoring case.
          if (!string.IsNullOrEmpty(node.SL) && !this.YY)
          {
            if (!string.Equals(node.SL, VPB.I(842), StringComparison.InvariantCultureIgnoreCase))
            {
              if (!string.Equals(node.SL, VPB.I(202), StringComparison.InvariantCultureIgnoreCase))
                this.RY = node.SL;
            }
          }
          // XL becomes MY only when EY is false and XL passes four table-string tests, all
          // ignoring case: two prefixes, one suffix and one exact match.
          if (!string.IsNullOrEmpty(node.XL) && !this.EY && !node.XL.StartsWith(VPB.I(857), StringComparison.OrdinalIgnoreCase) && !node.XL.StartsWith(VPB.I(842), StringComparison.OrdinalIgnoreCase) && !node.XL.EndsWith(VPB.I(842), StringComparison.OrdinalIgnoreCase) && !string.Equals(node.XL, VPB.I(202), StringComparison.OrdinalIgnoreCase))
            this.MY = node.XL;
        }
        if (this.detailsResolved)
          return;
        this.JU((A.GOB) node);
      }
      finally
      {
        base.AU();
      }
    }

    private void JU(A.GOB I)
    {
      // Table lookups run only while JEN.LL is true.
      if (!JEN.LL)
        return;
      this.JU((object) I);
    }

    /// <summary>
    /// Looks the device up by its parent's BL and its own NL, in the MQS table when JEN.LL is true
    /// and in the SWS table otherwise. With no parent or no entry, all four values stay empty and
    /// nothing is set.
    /// </summary>
    private void JU(object I)
    {
      A.GOB node = UPB.I(I);
      string nameValue = string.Empty;
      string modelValue = string.Empty;
      string aliasValue = string.Empty;
      string versionText = string.Empty;
      A.GOB parent = node.JL;
      if (parent != null)
      {
        if (JEN.LL)
        {
          MQS mqs = IQS.I(parent.BL, node.NL);
          if ((object) mqs != null)
          {
            nameValue = mqs.I.I;
            modelValue = mqs.I.DL;
            aliasValue = mqs.I.Z;
            versionText = mqs.I.WL;
          }
        }
        else
        {
          SWS sws = PWS.I(parent.BL, node.NL);
          if ((object) sws != null)
          {
            nameValue = sws.QL;
            modelValue = sws.LL;
            aliasValue = sws.BL;
            versionText = sws.WL;
          }
        }
      }
      base.JU();
      try
      {
        if (!string.IsNullOrEmpty(nameValue) && !this.YY)
          this.RY = nameValue;
        // An alias is kept only when it differs from the model ignoring case, so alias X1 with
        // model x1 is dropped.
        if (!string.IsNullOrEmpty(aliasValue) && !string.Equals(aliasValue, modelValue, StringComparison.CurrentCultureIgnoreCase))
        {
          this.XY = aliasValue;
          this.detailsResolved = true;
        }
        if (!string.IsNullOrEmpty(modelValue))
        {
          this.MY = modelValue;
          this.detailsResolved = true;
        }
        // The version is replaced only when EKN.I is false for the text, the text starts with a
        // digit, and the current JY equals DSB.I or has major 0. For example, 4.2 gives Version
        // 4.2 while v4 is skipped, and text that Version cannot parse is logged.
        if (!EKN.I(versionText) && char.IsDigit(versionText, 0) && (LSB.I(this.JY, DSB.I) || this.JY.Major == 0))
        {
          try
          {
            this.JY = new Version(versionText);
          }
          catch (System.Exception ex)
          {
            JKN.I(VPB.I(874), ex);
          }
        }
      }
      finally
      {
        base.AU();
      }
    }

    /// <summary>
    /// Any DPB equals this object when its FY node equals this node, so two wrappers of one node
    /// compare equal; GetHashCode uses the same node.
    /// </summary>
    public override bool Equals(object obj)
    {
      A.DPB other = CPB.I(obj);
      if (other != null)
        return this.deviceNode.Equals((object) other.FY);
      return base.Equals(obj);
    }

    public override int GetHashCode()
    {
      if (this.deviceNode != null)
        return this.deviceNode.GetHashCode();
      return base.GetHashCode();
    }

    /// <summary>
    /// Updates the node first and then this object's NL, so both hold the same string.
    /// </summary>
    public void QE(string I)
    {
      this.deviceNode.UpdateDevICEMgrInfo(I);
      this.NL = I;
    }

    public bool JU(out Guid I)
    {
      int deviceClass;
      int subClass;
      int protocol;
      return this.WE(out I, out deviceClass, out subClass, out protocol);
    }

    public virtual bool WE(out Guid I, out int Z, out int DL, out int LL)
    {
      return LPB.WE(this.PH, out I, out Z, out DL, out LL);
    }

    /// <summary>
    /// Gives the expected GUID, class, subclass and protocol per platform: Android 255/66/1, iOS
    /// 6/1/1, iPod 8/6/80, Symbian 2/11/1 and Windows 255/255/255, the last two with an empty GUID.
    /// The switch matches single values only, so a combined value such as Phone returns false with
    /// zeros.
    /// </summary>
    public static bool WE(HOB I, out Guid Z, out int DL, out int LL, out int WL)
    {
      switch (I)
      {
        case HOB.Android:
          Z = EWB.PL;
          DL = (int) byte.MaxValue;
          LL = 66;
          WL = 1;
          return true;
        case HOB.iOS:
          Z = EWB.HL;
          DL = 6;
          LL = 1;
          WL = 1;
          return true;
        case HOB.iPod:
          Z = EWB.TL;
          DL = 8;
          LL = 6;
          WL = 80;
          return true;
        case HOB.Symbian:
          DL = 2;
          LL = 11;
          WL = 1;
          Z = Guid.Empty;
          return true;
        case HOB.Windows:
          DL = (int) byte.MaxValue;
          LL = (int) byte.MaxValue;
          WL = (int) byte.MaxValue;
          Z = Guid.Empty;
          return true;
        default:
          DL = 0;
          LL = 0;
          WL = 0;
          Z = Guid.Empty;
          return false;
      }
    }

    public virtual bool VE(A.GOB I, Guid Z, int DL, int LL, int WL)
    {
      return I.LL(Z, DL, LL, WL);
    }

    /// <summary>
    /// True when the node reports class 255, subclass 67 and protocol 1 through WW, QW and BW.
    /// </summary>
    public virtual bool OE(A.GOB I)
    {
      bool result;
      if (I.WW == (int) byte.MaxValue && I.QW == 67)
        result = 1 == I.BW;
      else
        result = false;
      return result;
    }

    /// <summary>
    /// Returns the device's own node when OE accepts it; otherwise it refreshes the children and
    /// searches them for 255/67/1 with any GUID.
    /// </summary>
    public A.GOB JU()
    {
      A.GOB node = FPB.I;
      if (this.OE(this.deviceNode))
        return this.deviceNode;
      this.deviceNode.MW.DL();
      node = this.deviceNode.MW.I(Guid.Empty, (int) byte.MaxValue, 67, 1, true);
      return node;
    }

    /// <summary>
    /// Finds the platform's interface node: iOS with a GUID searches by GUID plus triple, and all
    /// other platforms by triple only. The device's own node is returned when it already matches,
    /// and the children are refreshed before each search.
    /// </summary>
    public A.GOB UY()
    {
      A.GOB node = FPB.I;
      Guid classGuid;
      int deviceClass;
      int subClass;
      int protocol;
      if (this.WE(out classGuid, out deviceClass, out subClass, out protocol))
      {
        if (this.PH == HOB.iOS && classGuid.CompareTo(Guid.Empty) != 0)
        {
          if (this.VE(this.deviceNode, classGuid, deviceClass, subClass, protocol))
            return this.deviceNode;
          this.deviceNode.MW.DL();
          node = this.deviceNode.MW.I(classGuid, deviceClass, subClass, protocol, true);
        }
        else
        {
          if (this.deviceNode.LL(deviceClass, subClass, protocol))
            return this.deviceNode;
          this.deviceNode.MW.DL();
          node = this.deviceNode.MW.I(deviceClass, subClass, protocol, true);
        }
      }
      // With no match, a node whose UL is 10007 and that has a 255/67/1 interface yields null;
      // otherwise AU searches by class GUID alone.
      if (node == null)
      {
        if (this.deviceNode.UL == 10007 && this.JU() != null)
          return (A.GOB) null;
        node = this.AU();
      }
      return node;
    }

    public bool LE()
    {
      return this.LE(this.PH);
    }

    /// <summary>
    /// Searches only when the platform table gives a non-empty GUID; otherwise FPB.I is returned
    /// unchanged. Android retries with EWB.SL when EWB.PL finds nothing.
    /// </summary>
    public A.GOB AU()
    {
      Guid classGuid;
      A.GOB node = A.FPB.I;
      if (this.JU(out classGuid) && KPB.I(classGuid, Guid.Empty))
      {
        node = this.deviceNode.MW.I(classGuid, true);
        if (node == null && this.PH == HOB.Android)
          node = this.deviceNode.MW.I(EWB.SL, true);
      }
      return node;
    }

    /// <summary>
    /// Returns the status of the node UY finds. A platform with a known triple but no such node
    /// reports Unknown, and only platforms outside the table fall back to the device node's own
    /// status.
    /// </summary>
    public ZALRELIN.Device.DeviceNodeStatus DE
    {
      get
      {
        A.GOB node = this.UY();
        if (node != null)
          return node.PW;
        Guid classGuid;
        int deviceClass;
        int subClass;
        int protocol;
        if (this.WE(out classGuid, out deviceClass, out subClass, out protocol))
          return ZALRELIN.Device.DeviceNodeStatus.Unknown;
        return this.deviceNode.PW;
      }
    }

    public bool KY
    {
      get
      {
        return this.detailsResolved;
      }
    }

    /// <summary>
    /// Returns the node through the DPB interface as GOB, while the public FY below returns it as
    /// QueryDeviceMgr.
    /// </summary>
    A.GOB A.DPB.FY
    {
      get
      {
        return this.deviceNode;
      }
    }

    public QueryDeviceMgr FY
    {
      get
      {
        return this.deviceNode;
      }
    }

    public ulong BE
    {
      get
      {
        return this.storedValue;
      }
      set
      {
        this.storedValue = value;
      }
    }

    public ZALRELIN.Device.DeviceDriverInstallState CY
    {
      get
      {
        return this.driverInstallState;
      }
      set
      {
        this.driverInstallState = value;
      }
    }
  }
  
  internal sealed class APB
  {
    internal static ZALRELIN.Device.SyncCompletedHandler I(object I)
    {
      return (ZALRELIN.Device.SyncCompletedHandler) I;
    }
  }

  internal sealed class CPB
  {
    internal static A.DPB I(object I)
    {
      return I as A.DPB;
    }
  }

  internal sealed class EPB
  {
    internal static QueryDeviceMgr I(object I)
    {
      return (QueryDeviceMgr) I;
    }
  }

  internal sealed class GPB
  {
    internal static bool I(Guid I, Guid Z)
    {
      return I == Z;
    }
  }

  internal sealed class HPB
  {
    internal static object[] I(int I)
    {
      return new object[I];
    }
  }

  internal sealed class IPB
  {
    internal static string I(string I, string Z, string DL, string LL)
    {
      return I + Z + DL + LL;
    }
  }

  internal sealed class KPB
  {
    internal static bool I(Guid I, Guid Z)
    {
      return I != Z;
    }
  }

  internal sealed class LSB
  {
    internal static bool I(Version I, Version Z)
    {
      return I == Z;
    }
  }

  internal sealed class NPB
  {
    internal static string I(string I, string Z, string DL)
    {
      return I + Z + DL;
    }
  }

  internal sealed class OPB
  {
    internal static EventHandler I(object I)
    {
      return (EventHandler) I;
    }
  }
  internal sealed class PPB
  {
    internal static nuint I(string[] I)
    {
      return (nuint) I.Length;
    }
  }

  internal sealed class WSB
  {
    internal static RuntimeTypeHandle I()
    {
      return typeof (ZALRELIN.Device.Interop.AndroidVenderIds).TypeHandle;
    }
  }

  internal sealed class QSB
  {
    internal static RuntimeTypeHandle I()
    {
      return typeof (ZALRELIN.Device.Interop.WindowsPhoneVenderIds).TypeHandle;
    }
  }

  internal sealed class RPB
  {
    internal static string I(string I, string Z)
    {
      return I + Z;
    }
  }

  internal sealed class PRIBENIX
  {
    internal static bool I(string I, string Z)
    {
      return I != Z;
    }
  }

  internal sealed class TPB
  {
    internal static A.TOB I(object I)
    {
      return I as A.TOB;
    }
  }

  internal sealed class UPB
  {
    internal static A.GOB I(object I)
    {
      return (A.GOB) I;
    }
  }

  internal sealed class XPB
  {
    internal static char[] I(int I)
    {
      return new char[I];
    }
  }

  internal sealed class YPB
  {
    internal static A.GOB I(object I)
    {
      return I as A.GOB;
    }
  }

  internal sealed class ZPB
  {
    internal static bool I(string I, string Z)
    {
      return I == Z;
    }
  }

  /// <summary>
  /// Starting value of node in UY, JU() and AU; AU returns it unchanged when no search runs.
  /// </summary>
  internal sealed class FPB
  {
    internal static A.GOB I;
  }

  internal sealed class JPB
  {
    internal static YMN I;
  }
}
