/*
 * Brings up several native connectivity APIs behind one shared, static device-manager handle. It
 * then maps device addresses to serial numbers and lets each instance pick a device, keeping that
 * pick per instance. A static constructor keeps a notification delegate alive and puts a
 * registry-supplied install directory at the front of a process environment variable. Initialize
 * then starts the native APIs in a fixed order, opens the handle and registers that delegate on
 * it, and the device queries all enumerate into co-task buffers that are released in finally
 * blocks. Native notifications reach subscribers through a static event. A helper class converts
 * between managed values and native structs: data-contract bytes, time structs, and co-task arrays
 * of parameter and string records.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Text;
using DevicesUtilities;

namespace A
{
    /// <summary>
    /// Named integer result codes; each name spells its value in hexadecimal, so Code80100000 is
    /// the signed 32-bit form of 0x80100000 (2148532224 minus 2^32 gives -2146435072), which is why
    /// every value with the top bit set is negative.
    /// </summary>
    internal class ConnectivityResultCodes
    {
        public const int Code00000000 = 0;
        public const int Code00000001 = 1;
        public const int Code00000002 = 2;
        public const int Code00000004 = 4;
        public const int Code00000100 = 256;
        public const int Code00000101 = 257;
        public const int Code80100000 = -2146435072;
        public const int Code80100002 = -2146435070;
        public const int Code80100004 = -2146435068;
        public const int Code80100005 = -2146435067;
        public const int Code80100006 = -2146435066;
        public const int Code80100010 = -2146435056;
        public const int Code80100011 = -2146435055;
        public const int Code80100012 = -2146435054;
        public const int Code80100013 = -2146435053;
        public const int Code80100014 = -2146435052;
        public const int Code80100015 = -2146435051;
        public const int Code80100016 = -2146435050;
        public const int Code80100017 = -2146435049;
        public const int Code80100020 = -2146435040;
        public const int Code80100021 = -2146435039;
        public const int Code80100022 = -2146435038;
        public const int Code80100023 = -2146435037;
        public const int Code80100024 = -2146435036;
        public const int Code80100025 = -2146435035;
        public const int Code80100026 = -2146435034;
        public const int Code80100100 = -2146434816;
        public const int Code80100101 = -2146434815;
        public const int Code80200000 = -2145386496;
        public const int Code80200001 = -2145386495;
        public const int Code80200002 = -2145386494;
        public const int Code80200003 = -2145386493;
        public const int Code80200004 = -2145386492;
        public const int Code80200005 = -2145386491;
        public const int Code80200006 = -2145386490;
        public const int Code80200007 = -2145386489;
        public const int Code80200008 = -2145386488;
        public const int Code80200009 = -2145386487;
        public const int Code8020000A = -2145386486;
        public const int Code8020000B = -2145386485;
        public const int Code8020000C = -2145386484;
        public const int Code8020000D = -2145386483;
        public const int Code8020000E = -2145386482;
        public const int Code80200100 = -2145386240;
        public const int Code80200101 = -2145386239;
        public const int Code80200102 = -2145386238;
        public const int Code80300000 = -2144337920;
        public const int Code80300001 = -2144337919;
        public const int Code80400001 = -2143289343;
        public const int Code80400002 = -2143289342;
        public const int Code80400003 = -2143289341;
        public const int Code80400004 = -2143289340;
        public const int Code80400005 = -2143289339;
        public const int Code80400006 = -2143289338;
        public const int Code80400007 = -2143289337;
        public const int Code80400008 = -2143289336;
        public const int Code80400009 = -2143289335;
        public const int Code8040000A = -2143289334;
        public const int Code8040000B = -2143289333;
        public const int Code8040000C = -2143289332;
        public const int Code8040000D = -2143289331;
        public const int Code8040000E = -2143289330;
        public const int Code80500000 = -2142240768;
        public const int Code80500001 = -2142240767;
        public const int Code80500002 = -2142240766;
        public const int Code80500003 = -2142240765;
        public const int Code80500004 = -2142240764;
        public const int Code80500005 = -2142240763;
        public const int Code80500006 = -2142240762;
        public const int Code80500007 = -2142240761;
        public const int Code80500008 = -2142240760;
        public const int Code80600000 = -2141192192;
        public const int Code80700000 = -2140143616;
        public const int Code80700001 = -2140143615;
        public const int Code80700002 = -2140143614;
        public const int Code80700003 = -2140143613;
        public const int Code80700004 = -2140143612;
        public const int Code80700501 = -2140142335;
        public const int Code80700502 = -2140142334;
        public const int Code80700506 = -2140142330;
        public const int Code80800001 = -2139095039;
        public const int Code80800002 = -2139095038;
        public const int Code80800003 = -2139095037;
        public const int Code80800100 = -2139094784;
        public const int Code80800101 = -2139094783;
        public const int Code80900000 = -2138046464;
        public const int Code80900001 = -2138046463;
    }
    /// <summary>
    /// Short constants; Group16 and Bit16 share the value 16, so they cannot be told apart once
    /// passed on.
    /// </summary>
    internal class ConnectivityFlags
    {
        public const short Group16 = 16;
        public const short Group32 = 32;
        public const short Bit1 = 1;
        public const short Bit2 = 2;
        public const short Bit4 = 4;
        public const short Bit8 = 8;
        public const short Bit16 = 16;
    }
    public class SymbianDeviceManager : IDisposable
    {
        /// <summary>
        /// Runs once, before the type is first used: the delegate is stored in a static field so it
        /// stays reachable while native code holds it, and the install directory is put on the
        /// process environment before any instance calls Initialize.
        /// </summary>
        static SymbianDeviceManager()
        {
            notificationCallback = new SerialNumberCallback(OnNotification);
            LoadInstallPath();
        }
        /// <summary>
        /// The result of Initialize is ignored here, so construction succeeds even when setup
        /// failed; the query methods call Initialize again themselves.
        /// </summary>
        public SymbianDeviceManager()
        {
            Initialize();
        }
        ~SymbianDeviceManager()
        {
            this.Dispose(false);
        }
        /// <summary>
        /// Suppressing finalization after Dispose(true) keeps the finalizer from running a second
        /// dispose pass.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        void Dispose(bool disposing)
        {
        }
        /// <summary>
        /// Skips all work when IsInitialized already holds; otherwise it first tears down whatever
        /// an earlier partial setup left via ReleaseApis, so each retry starts clean. Any exception
        /// is traced and swallowed, so the return value, true only when a non-zero handle was
        /// obtained, is the only sign of success.
        /// </summary>
        public static bool Initialize()
        {
            if (!IsInitialized)
            {
                try
                {
                    ReleaseApis();
                    LoadInstallPath();
                    NQN.Z();
                    int result = NQN.I(32, 0);
                    // Only this API's flag depends on its result code; the service and auxiliary
                    // flags below are set whenever their calls return without throwing.
                    deviceApiInitialized = (result == 0);
                    result = ConnApiNative.Initialize(10, IntPtr.Zero);
                    WQN.GetApiVersion();
                    result = WQN.Initialize(32, 0);
                    serviceApiInitialized = true;
                    int state = PBN.I();
                    result = PBN.I(32, IntPtr.Zero);
                    auxiliaryApiInitialized = true;
                    // The handle is filled through ref; Handle, IsInitialized and every device
                    // query read this one static value.
                    NQN.I(ref deviceManagerHandle);
                    // Registers the static callback with argument 16; ReleaseApis unregisters the
                    // same delegate instance with argument 32.
                    result = NQN.I(deviceManagerHandle, 16, notificationCallback);
                }
                catch (Exception e)
                {
                    Trace.WriteLine(RSN.GetString(272) + e.Message);
                }
            }
            return deviceManagerHandle != IntPtr.Zero;
        }
        /// <summary>
        /// Undoes Initialize in reverse: the callback is unregistered and the handle closed first,
        /// then each API is terminated only if its flag says it was brought up. Each flag is
        /// cleared before its terminate call, so a throw still leaves it false.
        /// ConnApiNative.Terminate runs unconditionally. An exception stops the remaining steps and
        /// is only traced.
        /// </summary>
        static void ReleaseApis()
        {
            try
            {
                if (notificationCallback != null)
                {
                    int result = NQN.I(deviceManagerHandle, 32, notificationCallback);
                }
                if (deviceManagerHandle != IntPtr.Zero)
                {
                    int result = NQN.I(deviceManagerHandle);
                    // Zeroing the handle makes IsInitialized false and lets the next Initialize
                    // open a fresh one.
                    deviceManagerHandle = IntPtr.Zero;
                }
                if (auxiliaryApiInitialized)
                {
                    auxiliaryApiInitialized = false;
                    int result = PBN.I(IntPtr.Zero);
                }
                if (serviceApiInitialized)
                {
                    serviceApiInitialized = false;
                    int result = WQN.Terminate(0);
                }
                if (deviceApiInitialized)
                {
                    deviceApiInitialized = false;
                    int result = NQN.I(0);
                }
                ConnApiNative.Terminate(IntPtr.Zero);
            }
            catch (Exception e)
            {
                Trace.Write(RSN.GetString(317) + e.Message);
            }
        }
        /// <summary>
        /// Called from native code with the serial as a UTF-16 string: one specific status value
        /// raises a connect event, status 32 a disconnect event, and every other status is ignored.
        /// It returns 0 in all cases.
        /// </summary>
        static int OnNotification(int status, [MarshalAs(UnmanagedType.LPWStr)]string serialNumber)
        {
            if (status == 268500993)
            {
                SymbianDeviceManager.RaiseDeviceNotification(serialNumber, true);
            }
            else if (status == 32)
            {
                SymbianDeviceManager.RaiseDeviceNotification(serialNumber, false);
            }
            return 0;
        }
        /// <summary>
        /// Joins the directories with the platform path separator and inserts them before the
        /// current process-level value of the variable named by RSN.GetString(368). A separator is
        /// added between them only when the old value is non-empty and does not already start with
        /// one. Example on Windows: directories {"C:\a","C:\b"} and old value "C:\x" give
        /// "C:\a;C:\b;C:\x". A missing variable acts as empty, and with no directories nothing
        /// changes.
        /// </summary>
        static void PrependToPath(params string[] directories)
        {
            if (directories.Length > 0)
            {
                string joined = null;
                joined = string.Join(System.IO.Path.PathSeparator.ToString(), directories);
                StringBuilder path = new StringBuilder(System.Environment.GetEnvironmentVariable(RSN.GetString(368), System.EnvironmentVariableTarget.Process));
                if (path.Length > 0)
                {
                    if (path[0] != System.IO.Path.PathSeparator)
                    {
                        path.Insert(0, System.IO.Path.PathSeparator);
                    }
                }
                path.Insert(0, joined);
                System.Environment.SetEnvironmentVariable(RSN.GetString(368), path.ToString(), System.EnvironmentVariableTarget.Process);
            }
        }
        /// <summary>
        /// Does work only while installPath is null or empty, so after one successful read the
        /// directory is prepended once and later calls do nothing. A missing key or value, or an
        /// empty value, leaves it unset and is retried on the next call. The subkey is opened
        /// read-only under the local-machine hive, and exceptions such as denied access are traced
        /// and swallowed.
        /// </summary>
        static void LoadInstallPath()
        {
            if (string.IsNullOrEmpty(installPath))
            {
                try
                {
                    using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(RSN.GetString(377), false))
                    {
                        if (key != null)
                        {
                            object value = key.GetValue(RSN.GetString(444));
                            if (value != null)
                            {
                                installPath = value.ToString();
                                if (!string.IsNullOrEmpty(installPath))
                                {
                                    SymbianDeviceManager.PrependToPath(installPath);
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Trace.WriteLine(RSN.GetString(469) + e.Message);
                }
            }
        }
        /// <summary>
        /// Retries the registry read if the path is not known yet, so the result can still be null
        /// or empty.
        /// </summary>
        public static string InstallPath
        {
            get
            {
                LoadInstallPath();
                return installPath;
            }
        }
        public static IntPtr Handle
        {
            get
            {
                return deviceManagerHandle;
            }
        }
        /// <summary>
        /// True only when all three API flags are set and a handle is open; Initialize uses this to
        /// skip a second setup.
        /// </summary>
        public static bool IsInitialized
        {
            get
            {
                return (deviceApiInitialized && (serviceApiInitialized && auxiliaryApiInitialized) && deviceManagerHandle != IntPtr.Zero);
            }
        }
        /// <summary>
        /// Initializes if needed, asks native code for the device count and, when positive, has it
        /// fill a co-task buffer sized count times the managed MQN size. Records are read in order.
        /// For each record with cs &gt; 0, the RQN that ct points to gives an address, and the
        /// first record whose address is a case-insensitive suffix of the given address decides:
        /// true with its serial when that serial is non-empty, false otherwise. No match, a zero
        /// count or a negative result returns false and leaves serialNumber unchanged.
        /// </summary>
        public bool TryGetSerialNumber(string address, ref string serialNumber)
        {
            if (!SymbianDeviceManager.Initialize())
            {
                return false;
            }
            int result = 0;
            result = NQN.Z(deviceManagerHandle, 0);
            int count = 0;
            MQN[] devices = null;
            // Negative native results count as failure throughout this class; zero and positive
            // count as success.
            result = NQN.I(deviceManagerHandle, out count);
            if (result >= 0)
            {
                if (count > 0)
                {
                    devices = new MQN[count];
                    IntPtr buffer = Marshal.AllocCoTaskMem((count * Marshal.SizeOf(typeof(MQN))));
                    try
                    {
                        // count goes by ref, so the native call may update it; the loop and the
                        // release in finally both use the updated value.
                        result = NQN.I(deviceManagerHandle, ref count, buffer);
                        if (result < 0)
                        {
                            return false;
                        }
                        unsafe
                        {
                            // Records are read at a fixed stride of Marshal.SizeOf(MQN), the same
                            // size used to allocate the buffer, so record 2 starts at twice that
                            // size.
                            byte* start = (byte*)(void*)buffer;
                            for (int index = 0; index < count; index++)
                            {
                                byte* current = start + (index * Marshal.SizeOf(typeof(MQN)));
                                MQN device = (MQN)Marshal.PtrToStructure((IntPtr)current, typeof(MQN));
                                devices[index] = device;
                                if (device.cs > 0)
                                {
                                    RQN connection = (RQN)Marshal.PtrToStructure(device.ct, typeof(RQN));
                                    string deviceAddress = connection.cr;
                                    if (!string.IsNullOrEmpty(deviceAddress))
                                    {
                                        if (deviceAddress.StartsWith(RSN.GetString(506), System.StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            // The prefix matched by RSN.GetString(506) is taken to be
                                            // exactly two characters long.
                                            deviceAddress = deviceAddress.Remove(0, 2);
                                        }
                                    }
                                    // An empty address taken from a record matches any given
                                    // address, since every string ends with the empty string.
                                    if (address.EndsWith(deviceAddress, System.StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        if (!string.IsNullOrEmpty(device.I))
                                        {
                                            serialNumber = device.I;
                                            return true;
                                        }
                                        else
                                        {
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Runs on every exit, including the early returns on a match: the native
                        // side is handed count and the buffer first, and only then is the buffer
                        // freed.
                        if (buffer != IntPtr.Zero)
                        {
                            NQN.I(count, buffer);
                            Marshal.FreeCoTaskMem(buffer);
                        }
                    }
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// Picks a device for this instance by storing its serial in selectedSerialNumber, walking
        /// the same enumeration as TryGetSerialNumber. A negative count or enumeration result
        /// throws XON, which is caught and yields false. Zero devices yields false. When the walk
        /// ends with no selection, AON is thrown and reaches the caller, since only XON is caught
        /// here.
        /// </summary>
        public bool SelectDevice(string address, string serialNumber)
        {
            Trace.WriteLine(RSN.GetString(511) + serialNumber);
            int result = 0;
            try
            {
                SymbianDeviceManager.Initialize();
                result = NQN.Z(deviceManagerHandle, 0);
                Trace.TraceInformation(RSN.GetString(584), deviceManagerHandle);
                // A failing first call is only traced; enumeration still goes ahead.
                if (result < 0)
                {
                    Trace.TraceError(RSN.GetString(611), MethodBase.GetCurrentMethod(), result);
                }
                int count = 0;
                MQN[] devices = null;
                result = NQN.I(deviceManagerHandle, out count);
                if (result < 0)
                {
                    throw new XON(result);
                }
                if (count > 0)
                {
                    devices = new MQN[count];
                    IntPtr buffer = Marshal.AllocCoTaskMem((count * Marshal.SizeOf(typeof(MQN))));
                    try
                    {
                        result = NQN.I(deviceManagerHandle, ref count, buffer);
                        if (result < 0)
                        {
                            throw new XON(result);
                        }
                        unsafe
                        {
                            byte* start = (byte*)(void*)buffer;
                            for (int index = 0; index < count; index++)
                            {
                                byte* current = start + (index * Marshal.SizeOf(typeof(MQN)));
                                MQN device = (MQN)Marshal.PtrToStructure((IntPtr)current, typeof(MQN));
                                devices[index] = device;
                                if (device.cs > 0)
                                {
                                    RQN connection = (RQN)Marshal.PtrToStructure(device.ct, typeof(RQN));
                                    string deviceAddress = connection.cr;
                                    if (!string.IsNullOrEmpty(deviceAddress))
                                    {
                                        if (deviceAddress.StartsWith(RSN.GetString(506), System.StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            // Same two-character prefix strip as in
                                            // TryGetSerialNumber.
                                            deviceAddress = deviceAddress.Remove(0, 2);
                                        }
                                    }
                                    // Selection order: an address match wins. Otherwise, if no
                                    // serialNumber was given, the first device listed is taken.
                                    // Otherwise the first device whose serial equals
                                    // serialNumber is taken.
                                    if (address.EndsWith(deviceAddress, System.StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        selectedSerialNumber = device.I;
                                        serialNumber = device.I;
                                        break;
                                    }
                                }
                                // Reached for every record not already taken by an address match,
                                // including those with cs of zero. With an empty serialNumber this
                                // fires on record 0 whenever the address check did not, so record
                                // 0 is the pick; with three records and no serial, records 1 and 2
                                // are never read.
                                if (string.IsNullOrEmpty(serialNumber))
                                {
                                    Trace.WriteLine(RSN.GetString(702));
                                    selectedSerialNumber = device.I;
                                    break;
                                }
                                else
                                {
                                    // Plain == is an ordinal, case-sensitive comparison, unlike
                                    // the case-insensitive address check.
                                    if (device.I == serialNumber)
                                    {
                                        Trace.WriteLine(RSN.GetString(755));
                                        selectedSerialNumber = serialNumber;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (buffer != IntPtr.Zero)
                        {
                            NQN.I(count, buffer);
                            Marshal.FreeCoTaskMem(buffer);
                        }
                    }
                    // selectedSerialNumber persists across calls, so a selection left by an
                    // earlier call also passes this check.
                    if (string.IsNullOrEmpty(selectedSerialNumber))
                    {
                        Trace.WriteLine(RSN.GetString(868));
                        throw new AON(RSN.GetString(1048));
                    }
                }
                else
                {
                    Trace.WriteLine(RSN.GetString(1101));
                    return false;
                }
            }
            catch (XON e)
            {
                Trace.WriteLine(string.Format(RSN.GetString(1249), e.Message));
                return false;
            }
            // result here holds the enumeration result, which was non-negative or XON would have
            // been thrown, so reaching this line returns true.
            return (result >= 0);
        }
        /// <summary>
        /// Resets to empty rather than null; SelectDevice tests with IsNullOrEmpty, so both mean no
        /// selection.
        /// </summary>
        public bool ClearSelectedDevice()
        {
            selectedSerialNumber = string.Empty;
            return true;
        }
        /// <summary>
        /// The static delegate is copied into a local before the null check, so a concurrent
        /// unsubscribe between the check and the call cannot leave a null to invoke. The sender is
        /// null because the event is static.
        /// </summary>
        private static void RaiseDeviceNotification(string serialNumber, bool connected)
        {
            NotificationHandler handler = deviceNotification;
            if (handler != null)
            {
                handler(null, new DeviceNotificationEventArgs(serialNumber, connected));
            }
        }
        /// <summary>
        /// Lock-free add and remove: the new delegate is built from a snapshot, and CompareExchange
        /// installs it only if the field still holds that snapshot; otherwise the loop retries with
        /// the value it found. Adding one handler twice makes it run twice, and each remove drops
        /// its last occurrence.
        /// </summary>
        public static event NotificationHandler DeviceNotification
        {
            add
            {
                NotificationHandler current = deviceNotification;
                NotificationHandler previous;
                do
                {
                    previous = current;
                    current = System.Threading.Interlocked.CompareExchange<NotificationHandler>(ref deviceNotification, (NotificationHandler)System.Delegate.Combine(previous, value), current);
                }
                while ((object)current != (object)previous);
            }
            remove
            {
                NotificationHandler current = deviceNotification;
                NotificationHandler previous;
                do
                {
                    previous = current;
                    current = System.Threading.Interlocked.CompareExchange<NotificationHandler>(ref deviceNotification, (NotificationHandler)System.Delegate.Remove(previous, value), current);
                }
                while ((object)current != (object)previous);
            }
        }
        /// <summary>
        /// Looks up one device by serial with argument 65536 and builds a Version from the string
        /// cv of the returned JQN; a negative result gives version 0.0. It does not call
        /// Initialize, so it needs a handle that is already open, and Version's constructor throws
        /// if cv is not a version string such as "1.2".
        /// </summary>
        public System.Version GetVersion(string serialNumber)
        {
            JQN info;
            int result = NQN.I(deviceManagerHandle, serialNumber, 65536, out info);
            if (result >= 0)
            {
                return new System.Version(info.cv);
            }
            return new Version();
        }
        /// <summary>
        /// The result of TryGetSerialNumber is ignored. On a match serialNumber holds that device's
        /// serial, otherwise whatever the caller passed, and either way the native lookup by that
        /// serial alone decides the return value.
        /// </summary>
        bool QueryDevice(string address, ref string serialNumber)
        {
            if (SymbianDeviceManager.Initialize())
            {
                this.TryGetSerialNumber(address, ref serialNumber);
                MQN device;
                return NQN.I(deviceManagerHandle, serialNumber, out device) >= 0;
            }
            return false;
        }
        /// <summary>
        /// Turns any exception from the query into a traced false.
        /// </summary>
        public bool TryQueryDevice(string address, ref string serialNumber)
        {
            try
            {
                return this.QueryDevice(address, ref serialNumber);
            }
            catch (Exception e)
            {
                Trace.WriteLine(RSN.GetString(1302) + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Static, so one handle and one set of initialization flags serve every instance in the
        /// process.
        /// </summary>
        static IntPtr deviceManagerHandle;
        static bool deviceApiInitialized;
        static bool serviceApiInitialized;
        static bool auxiliaryApiInitialized;
        /// <summary>
        /// The only per-instance state: set by SelectDevice and emptied by ClearSelectedDevice.
        /// </summary>
        string selectedSerialNumber;
        static string installPath;
        /// <summary>
        /// Kept in a static field so the delegate handed to native code is not garbage collected
        /// while registered.
        /// </summary>
        static SerialNumberCallback notificationCallback;
        static NotificationHandler deviceNotification;
    }
    /// <summary>
    /// Immutable payload of DeviceNotification: the serial from the native callback and whether its
    /// status meant connect (true) or disconnect (false).
    /// </summary>
    public class DeviceNotificationEventArgs : EventArgs
    {
        string serialNumber;
        bool connected;
        public DeviceNotificationEventArgs(string serialNumber, bool connected)
        {
            this.serialNumber = serialNumber;
            this.connected = connected;
        }
        public string SerialNumber
        {
            get
            {
                return serialNumber;
            }
        }
        public bool IsConnected
        {
            get
            {
                return connected;
            }
        }
    }
    /// <summary>
    /// Stateless conversions between managed values and the native records the device APIs use;
    /// every array built here lives in co-task memory owned by the caller.
    /// </summary>
    internal class NativeDataHelper
    {
        public NativeDataHelper()
        {
        }
        /// <summary>
        /// Writes value with a DataContractSerializer for T into a memory stream and returns the
        /// stream's bytes; T must be serializable by data contract, and errors propagate to the
        /// caller.
        /// </summary>
        public static byte[] Serialize<T>(T value)
        {
            try
            {
                System.IO.MemoryStream stream = new System.IO.MemoryStream();
                try
                {
                    DataContractSerializer serializer = new DataContractSerializer(typeof(T));
                    serializer.WriteObject(stream, value);
                    return stream.ToArray();
                }
                finally
                {
                    if (stream != null)
                    {
                        ((System.IDisposable)stream).Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Reverses Serialize for the same T; null data makes the MemoryStream constructor throw
        /// before any reading.
        /// </summary>
        public static T Deserialize<T>(byte[] data)
        {
            try
            {
                System.IO.MemoryStream stream = new System.IO.MemoryStream(data);
                try
                {
                    DataContractSerializer serializer = new DataContractSerializer(typeof(T));
                    object result = serializer.ReadObject(stream);
                    return (T)result;
                }
                finally
                {
                    if (stream != null)
                    {
                        ((System.IDisposable)stream).Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public static void ToSystemTime(DateTime time, ref TWN result)
        {
            time = TimeZone.CurrentTimeZone.ToUniversalTime(time);
            result.I = Marshal.SizeOf(result);
            result.o = (ushort)time.Year;
            result.p = (byte)time.Month;
            result.Z = (byte)time.Day;
            result.DL = (byte)time.Hour;
            result.LL = (byte)time.Minute;
            result.WL = (byte)time.Second;
            if (TimeZone.CurrentTimeZone.IsDaylightSavingTime(time))
            {
                result.r = 60;
            }
            else
            {
                result.r = 0;
            }
            TimeSpan offset = TimeZone.CurrentTimeZone.GetUtcOffset(time);
            result.q = (int)offset.TotalMinutes - result.r;
        }
        /// <summary>
        /// Builds count records in one co-task block. When value is non-empty only record 0 is
        /// filled (size, DL = 4, LL = 512, and w a UTF-16 co-task copy of value); the rest stay
        /// zeroed. A non-empty value with count 0 throws IndexOutOfRangeException.
        /// FreeParameterArray with the same count releases the strings and the block.
        /// </summary>
        public static IntPtr CreateParameterArray(int count, string value)
        {
            YWN[] items = new YWN[count];
            int used = 0;
            if (value.Length > 0)
            {
                items[used].I = Marshal.SizeOf(typeof(YWN));
                items[used].DL = 4;
                items[used].LL = 512;
                items[used].w = Marshal.StringToCoTaskMemUni(value);
                used++;
            }
            int size = count * Marshal.SizeOf(typeof(YWN));
            IntPtr buffer = Marshal.AllocCoTaskMem(size);
            unsafe
            {
                YWN* item = (YWN*)(void*)buffer;
                for (int index = 0; index < count; index++)
                {
                    *item = items[index];
                    item++;
                }
            }
            return buffer;
        }
        /// <summary>
        /// Frees each record's non-zero w, then the block itself; a zero array pointer is ignored.
        /// count must not exceed the records allocated, since exactly that many are walked.
        /// </summary>
        unsafe static void FreeParameterArray(IntPtr array, int count)
        {
            YWN* item = (YWN*)(void*)array;
            if (item != null)
            {
                for (int index = 0; index < count; index++)
                {
                    IntPtr text = (*item).w;
                    if (text != IntPtr.Zero)
                    {
                        Marshal.FreeCoTaskMem(text);
                    }
                    item++;
                }
                Marshal.FreeCoTaskMem(array);
            }
        }
        /// <summary>
        /// Releases the four arrays of an EWN, pairing each pointer with its count field: y with x,
        /// aa with DL, ab with LL, and z with Z.
        /// </summary>
        public static void FreeParameters(ref EWN parameters)
        {
            NativeDataHelper.FreeParameterArray(parameters.y, (int)parameters.x);
            NativeDataHelper.FreeParameterArray(parameters.aa, (int)parameters.DL);
            NativeDataHelper.FreeParameterArray(parameters.ab, (int)parameters.LL);
            NativeDataHelper.FreeParameterArray(parameters.z, (int)parameters.Z);
        }
        public static bool IsEmpty(TWN time)
        {
            if (time.Z == 0 && time.q == 0 && time.DL == 0 && time.LL == 0 && time.p == 0 && time.WL == 0 && time.r == 0 && time.o == 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Reads the fields as a UTC time and returns it in local time, ignoring q and r. Fields
        /// outside DateTime's ranges, such as month 0 with a non-zero year, make the constructor
        /// throw.
        /// </summary>
        public static DateTime ToDateTime(TWN time)
        {
            DateTime result = new DateTime();
            if (NativeDataHelper.IsEmpty(time))
            {
                // An empty struct is not converted: the result is DateTime's default.
                result = default(DateTime);
                return result;
            }

            result = new DateTime(System.Convert.ToInt32(time.o), (int)time.p, (int)time.Z, (int)time.DL, (int)time.LL, (int)time.WL, DateTimeKind.Utc);
            result = result.ToLocalTime();
            return result;
        }
        /// <summary>
        /// Unlike ToSystemTime, this stores the local clock time and leaves q and r as they were.
        /// </summary>
        public static void SetCurrentTime(ref TWN time)
        {
            DateTime now = DateTime.Now;
            time.I = Marshal.SizeOf(time);
            time.o = (ushort)now.Year;
            time.p = (byte)now.Month;
            time.Z = (byte)now.Day;
            time.DL = (byte)now.Hour;
            time.LL = (byte)now.Minute;
            time.WL = (byte)now.Second;
        }
        /// <summary>
        /// Reads w as a null-terminated UTF-16 string; a zero w gives null.
        /// </summary>
        public static string GetString(YWN parameter)
        {
            return Marshal.PtrToStringUni(parameter.w);
        }
        /// <summary>
        /// Reinterprets w as a pointer to a GWN; the caller must choose the getter that matches
        /// what w actually points to.
        /// </summary>
        public static GWN GetGwnValue(YWN parameter)
        {
            return (GWN)Marshal.PtrToStructure(parameter.w, typeof(GWN));
        }
        /// <summary>
        /// Same reinterpretation as GetGwnValue, here reading w as a TWN time struct.
        /// </summary>
        public static TWN GetTimeValue(YWN parameter)
        {
            return (TWN)Marshal.PtrToStructure(parameter.w, typeof(TWN));
        }
        /// <summary>
        /// Same reinterpretation as GetGwnValue, here reading w as a ZWN.
        /// </summary>
        public static ZWN GetZwnValue(YWN parameter)
        {
            ZWN result = (ZWN)Marshal.PtrToStructure(parameter.w, typeof(ZWN));
            return result;
        }
        /// <summary>
        /// Same layout as CreateParameterArray but with up to two entries, both with DL = 16; the
        /// first gets LL = 768 and the second 769. If first is empty, second moves into slot 0, so
        /// LL, not position, tells them apart. count must be at least the number of non-empty
        /// strings.
        /// </summary>
        public static IntPtr CreateNameParameterArray(string first, string second, int count)
        {
            YWN[] items = new YWN[count];
            int used = 0;
            if (!string.IsNullOrEmpty(first))
            {
                items[used].I = Marshal.SizeOf(typeof(YWN));
                items[used].DL = 16;
                items[used].LL = 768;
                items[used].w = Marshal.StringToCoTaskMemUni(first);
                used++;
            }
            if (!string.IsNullOrEmpty(second))
            {
                items[used].I = Marshal.SizeOf(typeof(YWN));
                items[used].DL = 16;
                items[used].LL = 769;
                items[used].w = Marshal.StringToCoTaskMemUni(second);
                used++;
            }
            int size = count * Marshal.SizeOf(typeof(YWN));
            IntPtr buffer = Marshal.AllocCoTaskMem(size);
            unsafe
            {
                YWN* item = (YWN*)(void*)buffer;
                for (int index = 0; index < count; index++)
                {
                    *item = items[index];
                    item++;
                }
            }
            return buffer;
        }
        public static IntPtr CreateStringArray(string[] values)
        {
            int itemSize = Marshal.SizeOf(typeof(HWN));
            IntPtr buffer = Marshal.AllocCoTaskMem((int)values.Length * itemSize);
            unsafe
            {
                HWN* item = (HWN*)(void*)buffer;
                int index = 0;
                while (index < values.Length)
                {
                    (*item).I = itemSize;
                    (*item).Z = 2;
                    (*item).s = Marshal.StringToCoTaskMemUni(values[index]);
                    item++;
                    index++;
                }
            }
            return buffer;
        }
    }
}
