using System;
using System.Collections;
using Microsoft.Win32;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using A;
using Microsoft.Win32.SafeHandles;
using System.IO;

namespace A
{
  [Flags]
  public enum HOB
  {
    I = 63,
    Unknown = 0,
    Android = 1,
    iOS = 2,
    Symbian = 4,
    Windows = 8,
    BlackBerry = 16,
    MTK = 32,
    Backup = 64,
    iPod = 128,
    Z = 143,
    // The six phone platforms combined (I); 019's device base calls it Phone.
    Phone = I,
    // 005's names: the Android devices whose call types its call log remaps (G_old), and the
    // profile sizes it asks a music profile for (MNS does not read them).
    G_old = Android,
    H640x360 = 256,
    H320x180 = 512,
    H256x144 = 1024,
    HDefault = 2048,
  }

  public enum UOB
  {
    I,
    Z,
    // 014's name: the connection goes because its device reboots (AppleDeviceConnection
    // announces it before a forced reboot).
    Rebooting,
  }

  public enum AOB
  {
    I,
    Z,
    DL,
    LL,
    WL,
    QL,
    BL,
    VL,
  }

  /// <summary>
  /// Flag values can be combined into one KOB value.
  /// </summary>
  [Flags]
  public enum KOB
  {
    I = 0,
    Z = 2,
    DL = 256,
    LL = 1024,
    WL = 8192,
    QL = 16384,
    BL = 262144,
  }

  /// <summary>
  /// Collection of child nodes with searches by string, class triple, GUID, or GUID plus triple.
  /// The bool argument is passed through by callers as true.
  /// </summary>
  public interface YOB : ICollection, IEnumerable
  {
    GOB I(string I, bool Z);

    GOB I(int I, int Z, int DL, bool LL);

    GOB I(Guid I, bool Z);

    GOB I(Guid I, int Z, int DL, int LL, bool WL);

    [IndexerName("Z")]
    GOB this[int I] { get; }

    // Re-reads the children (LPB calls it before each search).
    void DL();
  }

  /// <summary>
  /// A driver node with identity strings, a parent, USB class fields and its child collection MW.
  /// </summary>
  public interface GOB
  {
    string BL { get; }

    string SL { get; }

    string XL { get; }

    string NL { get; }

    string IL { get; }

    string HL { get; }

    string ZL { get; }

    string YL { get; }

    string GL { get; }

    string EL { get; }

    string KL { get; }

    Guid FL { get; }
    int UL { get; }
    int DW { get; }
    string VL { get; }
    int OL { get; }
    int PL { get; }
    string[] LW { get; }
    int WW { get; }
    int QW { get; }
    A.GOB JL { get; }
    string AL { get; }
    string TL { get; }
    int BW { get; }
    DriveInfo[] VW { get; }
    DriveInfo[] OW { get; }
    ZALRELIN.Device.DeviceNodeStatus PW { get; }
    bool SW { get; }
    KOB IW { get; }
    YOB MW { get; }
    void I(bool I);

    XJN Z(EOB I);

    bool DL(UOB I);

    bool LL(Guid I, int Z, int DL, int LL);

    bool LL(int I, int Z, int DL);

    bool LL(int I, int Z);

    bool LL(int I);

    bool LL(string I);

    bool LL(Guid I);

    bool WL();

    bool QL(string I);

    FOB XW { get; }

    COB NW { get; }
  }
}
