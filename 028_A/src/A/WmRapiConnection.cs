/*
 * Implements the YMP connection contract over a device object, which is either a JOI passed in by
 * a caller or a BDI created for a standalone connection. Many feature properties are built on
 * first access with this connection as owner and cached in fields, while several return null. For
 * a JOI-backed connection, the sync-state handler loads a role by name once the sync reaches DONE
 * and signals syncDone, and ZW waits up to ten seconds for that signal. The Address setter swaps
 * the cached SDI client when the address changes, and the close handler passes the loaded role to
 * SyncRoleStore.I.
 */
namespace A
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Text;
    using System.Threading;

    internal class WmRapiConnection : YMP, IAddressable, IDisposable
    {
        private RUQ device;
        private VDI klPart;
        private XDI bwPart;
        private CWI tlPart;
        private AWI hlPart;
        private QWI zlPart;
        private VQI glPart;
        private CLI awPart;
        private QQI qwPart;
        private SDI addressClient;
        private SyncRole role;
        private WWI session;
        private string roleName;
        private string address;
        private bool isStandalone;
        /// <summary>
        /// Holds the characters that Path.GetInvalidFileNameChars reports for the current platform;
        /// ReplaceInvalidChars swaps out each one.
        /// </summary>
        private static readonly char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();
        /// <summary>
        /// Wraps an existing JOI: the role name comes from connection.DB.FY.TL and is logged with
        /// three other FY fields, then OnSyncStateChanged is attached to GQ and OnClosed to FQ.
        /// </summary>
        public WmRapiConnection(JOI connection)
        {
            // Field initializers have already run, so this line replaces that event with a fresh
            // unsignalled one.
            this.syncDone = new AutoResetEvent(false);
            this.isStandalone = false;
            this.roleName = connection.DB.FY.TL;
            object[] objArray1 = new object[] { this.roleName, connection.DB.FY.DW, connection.DB.FY.UL, connection.DB.FY.OL };
            JKN.I(string.Format("WMRapi导入连接：{0}|{1}|{2}|{3}", objArray1), MKN.Info);
            this.device = connection;
            // Removing each handler before adding it leaves exactly one subscription for this
            // instance's handler.
            this.device.GQ -= new WDB(this.OnSyncStateChanged);
            this.device.GQ += new WDB(this.OnSyncStateChanged);
            this.device.FQ -= new EventHandler(this.OnClosed);
            this.device.FQ += new EventHandler(this.OnClosed);
        }

        private AutoResetEvent syncDone = new AutoResetEvent(false);

        /// <summary>
        /// Standalone connection: it builds its own BDI device from an empty string and wires no
        /// sync events, so ZW returns the role field without waiting.
        /// </summary>
        public WmRapiConnection()
        {
            this.isStandalone = true;
            this.device = new BDI(this, string.Empty);
        }

        /// <summary>
        /// Linear scan that returns true at the first match and false for an empty array.
        /// </summary>
        private static bool Contains(char value, char[] chars)
        {
            foreach (char ch in chars)
            {
                if (value == ch)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies text one character at a time, replacing every invalid file-name character with
        /// replacement, so the length never changes; a null text returns an empty string. For
        /// example, "a/b" with replacement '_' becomes "a_b", because '/' is an invalid file-name
        /// character.
        /// </summary>
        public static string ReplaceInvalidChars(string text, char replacement)
        {
            if (text == null)
            {
                return string.Empty;
            }
            // The output length always equals the input length, so this capacity avoids regrowth.
            StringBuilder builder1 = new StringBuilder(text.Length);
            for (int num1 = 0; num1 < text.Length; num1++)
            {
                char ch1 = text[num1];
                if (Contains(ch1, invalidChars))
                {
                    builder1.Append(replacement);
                }
                else
                {
                    builder1.Append(ch1);
                }
            }
            return builder1.ToString();
        }

        /// <summary>
        /// Runs when the device raises FQ, and hands the role to SyncRoleStore.I only if a role
        /// name was given and a role has been loaded.
        /// </summary>
        private void OnClosed(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.roleName) && (this.role != null))
            {
                SyncRoleStore.I(this.role);
            }
        }

        /// <summary>
        /// Only the YUQ.DONE state does any work; every other state just writes the trace line.
        /// </summary>
        private void OnSyncStateChanged(object sender, QDB e)
        {
            Trace.WriteLine(string.Format("WinMobile_WMRapi导入已经发来Sync事件."));
            if (e.I == YUQ.DONE)
            {
                // The lookup uses the role name taken in the constructor. A null role or an empty
                // role.I collection is only traced, so role may stay null.
                this.role = SyncRoleStore.I(this.roleName, GVI.I);
                if (this.role != null)
                {
                    if (this.role.I.Count == 0)
                    {
                        Trace.WriteLine(string.Format("WinMobile_WMRapi导入获得角色数据为NULL"));
                    }
                }
                else
                {
                    Trace.WriteLine(string.Format("WinMobile_WMRapi导入获得角色为NULL：" + this.roleName));
                }
                // The event is signalled even when no role was found, so a thread blocked in ZW
                // wakes at once with null. Because AutoResetEvent resets after one release, a
                // later ZW call with role still null waits the full timeout.
                this.syncDone.Set();
            }
        }

        /// <summary>
        /// Standard dispose pattern. The disposing branch only writes a trace line, and only when a
        /// role has been loaded.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing && (this.role != null))
            {
                Trace.WriteLine(string.Format("WinMobile_WMRapi导入销毁传送函数"));
            }
        }

        /// <summary>
        /// Calls FL on the device with FUQ.DOWNLOAD, IntPtr.Zero, SDB.Normal, null and YQI.I, then
        /// returns VB of the result. WinPhoneConnector.CreateConnection calls this after setting
        /// Address.
        /// </summary>
        public bool Connect()
        {
            XJN xjn1 = this.device.FL(FUQ.DOWNLOAD, IntPtr.Zero, SDB.Normal, null, YQI.I);
            return xjn1.VB();
        }

        /// <summary>
        /// Creates the session through Session if needed, calls its FL and returns true in every
        /// case.
        /// </summary>
        public bool GW()
        {
            this.Session.FL();
            return true;
        }

        /// <summary>
        /// Returns null in every case.
        /// </summary>
        public Bitmap QL()
        {
            return null;
        }

        /// <summary>
        /// The public property and the explicit YMP member both return the same device field.
        /// </summary>
        public RUQ VW =>
            this.device;

        RUQ YMP.VW =>
            this.device;

        /// <summary>
        /// For a JOI-backed connection with no role yet, this blocks the caller on syncDone for up
        /// to 0x2710 = 10,000 ms. The wait result is ignored, so a timeout returns null, and a
        /// standalone connection returns the field at once.
        /// </summary>
        public SyncRole ZW
        {
            get
            {
                if ((this.role == null) && !this.isStandalone)
                {
                    this.syncDone.WaitOne(0x2710);
                }
                return this.role;
            }
        }

        /// <summary>
        /// Created once with this connection as owner and reused afterwards; the explicit YMP.JW
        /// returns this same object.
        /// </summary>
        internal WWI Session
        {
            get
            {
                if (this.session == null)
                {
                    this.session = new WWI(this);
                }
                return this.session;
            }
        }

        /// <summary>
        /// Built on first access from the address stored at that moment; the Address setter may
        /// later replace it.
        /// </summary>
        internal SDI AddressClient
        {
            get
            {
                if (this.addressClient == null)
                {
                    this.addressClient = new SDI(this, this.address);
                }
                return this.addressClient;
            }
        }

        /// <summary>
        /// JL, EL, NL, WW and YL return null in every case.
        /// </summary>
        public ZNP JL =>
            null;

        public SIP EL =>
            null;

        public AAP NL =>
            null;

        public NTP WW =>
            null;

        public SNP YL =>
            null;

        /// <summary>
        /// KL, BW, ZL, HL, GL, TL and QW each create their part once with this connection as owner
        /// and return that same instance afterwards.
        /// </summary>
        public YIP KL
        {
            get
            {
                if (this.klPart == null)
                {
                    this.klPart = new VDI(this);
                }
                return this.klPart;
            }
        }

        /// <summary>
        /// Gives KMP.LL for every connection and adds the KMP.LW flag when the device is a JOI.
        /// </summary>
        public KMP PL
        {
            get
            {
                KMP kmp1 = KMP.LW;
                if ((this.device as JOI) != null)
                {
                    return (KMP.LL | kmp1);
                }
                return KMP.LL;
            }
        }

        public WRP BW
        {
            get
            {
                if (this.bwPart == null)
                {
                    this.bwPart = new XDI(this);
                }
                return this.bwPart;
            }
        }

        /// <summary>
        /// Returns null in every case.
        /// </summary>
        public VXP LW =>
            null;

        /// <summary>
        /// Forwards to the public CLI-typed AW, so both routes share one cached instance.
        /// </summary>
        OXP YMP.AW =>
            this.AW;

        public CLI AW
        {
            get
            {
                if (this.awPart == null)
                {
                    this.awPart = new CLI(this);
                    this.awPart.I(null, YQI.I);
                }
                return this.awPart;
            }
        }

        /// <summary>
        /// Returns Session, so callers of this member and GW share one WWI.
        /// </summary>
        TMP YMP.JW =>
            this.Session;

        /// <summary>
        /// Returns true in every case.
        /// </summary>
        public bool LL =>
            true;

        public BAP ZL
        {
            get
            {
                if (this.zlPart == null)
                {
                    this.zlPart = new QWI(this);
                }
                return this.zlPart;
            }
        }

        public XAP HL
        {
            get
            {
                if (this.hlPart == null)
                {
                    this.hlPart = new AWI(this);
                }
                return this.hlPart;
            }
        }

        public UJP GL
        {
            get
            {
                if (this.glPart == null)
                {
                    this.glPart = new VQI(this);
                }
                return this.glPart;
            }
        }

        public ZAP TL
        {
            get
            {
                if (this.tlPart == null)
                {
                    this.tlPart = new CWI(this);
                }
                return this.tlPart;
            }
        }

        /// <summary>
        /// Forwards to the public QQI-typed QW, so both routes share one cached instance.
        /// </summary>
        MTP YMP.QW =>
            this.QW;

        public QQI QW
        {
            get
            {
                if (this.qwPart == null)
                {
                    this.qwPart = new QQI(this);
                }
                return this.qwPart;
            }
        }

        /// <summary>
        /// The setter replaces the SDI client only when an address was already set and the new
        /// value differs. Setting "a" and then "b" builds a new SDI for "b", while setting "a"
        /// twice keeps the existing client.
        /// </summary>
        public string Address
        {
            get
            {
                return this.address;
            }
            set
            {
                if (!string.IsNullOrEmpty(this.address) && !this.address.Equals(value))
                {
                    this.addressClient = new SDI(this, value);
                }
                this.address = value;
            }
        }
    }
}
