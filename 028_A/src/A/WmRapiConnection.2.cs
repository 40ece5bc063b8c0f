/*
 * Implements the YMP connection contract over a device object, which is either a JOI passed in by
 * a caller or a BDI built for a standalone connection. Many feature properties are created on
 * first access, cached in fields and built with this connection as their owner, while several
 * others return null. For a JOI-backed connection, a sync-state handler loads a role by name once
 * the sync reaches DONE and then signals syncDone. ZW waits up to ten seconds for that signal. The
 * Address setter replaces the cached SDI client when the address changes.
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
        private SWS role;
        private WWI session;
        private string roleName;
        private string address;
        private bool isStandalone;
        private static readonly char[] invalidChars;
        /// <summary>
        /// Wraps an existing JOI: the role name comes from connection.DB.FY.TL and is logged with
        /// three other FY fields, then OnSyncStateChanged is attached to GQ and OnClosed to FQ.
        /// </summary>
        public WmRapiConnection(JOI connection)
        {
            // Field initializers run before this body, so this line replaces that event with a
            // fresh unsignalled one.
            syncDone = new AutoResetEvent(false);
            isStandalone = false;
            roleName = connection.DB.FY.TL;
            JKN.I(string.Format("WMRapi导入连接：{0}|{1}|{2}|{3}", new object[] { roleName, connection.DB.FY.DW, connection.DB.FY.UL, connection.DB.FY.OL }), MKN.Info);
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
        /// sync events, so ZW never waits here.
        /// </summary>
        public WmRapiConnection()
        {
            isStandalone = true;
            device = new BDI(this, string.Empty);
        }

        /// <summary>
        /// Linear scan that returns true at the first match and false when no element matches.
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
        /// A null text returns an empty string. Otherwise characters are copied one for one, so the
        /// result has the same length as the input.
        /// </summary>
        public static string ReplaceInvalidChars(string text, char replacement)
        {
            if (text == null)
            {
                return string.Empty;
            }
            StringBuilder builder = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                if (Contains(ch, invalidChars))
                {
                    builder.Append(replacement);
                    // Skipping the rest of the loop body keeps the original character out of the
                    // output.
                    continue;
                }
                builder.Append(ch);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Runs when the device raises FQ, and passes the role to PWS.I only if a role name was
        /// given and a role has been loaded.
        /// </summary>
        private void OnClosed(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(roleName) && (role != null))
            {
                PWS.I(role);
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
                // A null role or an empty role.I collection is only traced, not treated as an
                // error, so role may remain null.
                role = PWS.I(roleName, GVI.I);
                if (role != null)
                {
                    if (role.I.Count == 0)
                    {
                        Trace.WriteLine(string.Format("WinMobile_WMRapi导入获得角色数据为NULL"));
                    }
                }
                else
                {
                    Trace.WriteLine(string.Format("WinMobile_WMRapi导入获得角色为NULL：" + roleName));
                }
                // The event is signalled even when no role was found, so a thread blocked in ZW
                // wakes at once and receives null. Because AutoResetEvent resets after releasing a
                // waiter, a later ZW call with role still null waits the full timeout.
                syncDone.Set();
            }
        }

        /// <summary>
        /// Standard dispose pattern. The disposing branch only writes a trace line, and only when a
        /// role has been loaded.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (role != null)
                {
                    Trace.WriteLine(string.Format("WinMobile_WMRapi导入销毁传送函数"));
                }
            }
        }

        /// <summary>
        /// Calls FL on the device with FUQ.DOWNLOAD, IntPtr.Zero, SDB.Normal, null and YQI.I, then
        /// returns VB of the result. WinPhoneConnector.CreateConnection calls this after setting
        /// Address.
        /// </summary>
        public bool Connect()
        {
            XJN xjn = device.FL(FUQ.DOWNLOAD, IntPtr.Zero, SDB.Normal, null, YQI.I);
            return xjn.VB();
        }

        /// <summary>
        /// Creates the session through Session if needed, calls its FL and returns true in every
        /// case.
        /// </summary>
        public bool GW()
        {
            Session.FL();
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
            device;

        RUQ YMP.VW =>
            device;

        /// <summary>
        /// For a JOI-backed connection with no role yet, this blocks the caller on syncDone for up
        /// to 0x2710 = 10,000 ms. The wait result does not affect the return value, so a timeout
        /// returns null, and a standalone connection returns the field at once.
        /// </summary>
        public SWS ZW
        {
            get
            {
                if ((role == null) && !isStandalone)
                {
                    bool flag = syncDone.WaitOne(0x2710);
                }
                return role;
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
                if (session == null)
                {
                    session = new WWI(this);
                }
                return session;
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
                if (addressClient == null)
                {
                    addressClient = new SDI(this, address);
                }
                return addressClient;
            }
        }

        /// <summary>
        /// JL and EL return null in every case.
        /// </summary>
        public ZNP JL =>
            null;

        public SIP EL =>
            null;

        /// <summary>
        /// KL, BW, ZL, HL, GL, TL and QW below each create their part once with this connection as
        /// owner and return that same instance afterwards.
        /// </summary>
        public YIP KL
        {
            get
            {
                if (klPart == null)
                {
                    klPart = new VDI(this);
                }
                return klPart;
            }
        }

        /// <summary>
        /// Gives KMP.LL for every connection and adds the KMP.LW flag when the device is a JOI.
        /// </summary>
        public KMP PL
        {
            get
            {
                KMP kmp = KMP.LW;
                if ((device as JOI) != null)
                {
                    return (KMP.LL | kmp);
                }
                return KMP.LL;
            }
        }

        public WRP BW
        {
            get
            {
                if (bwPart == null)
                {
                    bwPart = new XDI(this);
                }
                return bwPart;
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
            AW;

        public CLI AW
        {
            get
            {
                if (awPart == null)
                {
                    awPart = new CLI(this);
                    awPart.I(null, YQI.I);
                }
                return awPart;
            }
        }

        /// <summary>
        /// Returns Session, so callers of this member and GW work on the same WWI.
        /// </summary>
        TMP YMP.JW =>
            Session;

        /// <summary>
        /// Returns true in every case.
        /// </summary>
        public bool LL =>
            true;

        public BAP ZL
        {
            get
            {
                if (zlPart == null)
                {
                    zlPart = new QWI(this);
                }
                return zlPart;
            }
        }

        public XAP HL
        {
            get
            {
                if (hlPart == null)
                {
                    hlPart = new AWI(this);
                }
                return hlPart;
            }
        }

        public UJP GL
        {
            get
            {
                if (glPart == null)
                {
                    glPart = new VQI(this);
                }
                return glPart;
            }
        }

        public ZAP TL
        {
            get
            {
                if (tlPart == null)
                {
                    tlPart = new CWI(this);
                }
                return tlPart;
            }
        }

        /// <summary>
        /// Forwards to the public QQI-typed QW, so both routes share one cached instance.
        /// </summary>
        MTP YMP.QW =>
            QW;

        public QQI QW
        {
            get
            {
                if (qwPart == null)
                {
                    qwPart = new QQI(this);
                }
                return qwPart;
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
                return address;
            }
            set
            {
                if (!string.IsNullOrEmpty(address) && !address.Equals(value))
                {
                    addressClient = new SDI(this, value);
                }
                address = value;
            }
        }
    }
}
