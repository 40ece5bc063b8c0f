/*
 * Resolves device IDs, which are IOKit registry paths, into IOObject handles through cs, and then
 * reads their service state, walks their parents and children, waits for them to go quiet, asks
 * for probes, or opens a device interface through a plug-in. Each path lookup gets a master port,
 * resolves the path, and frees the port right away; the caller then releases the resolved object
 * with Close or ZYN.DL. Child and parent handles are turned back into IDs by reading their
 * service-plane path. Many string accessors instead read fields of the LQB record that
 * DeviceWatcher.GetDevice returns, and fall back to an empty value when there is no record. The
 * nested DQB maps class bytes from a property dictionary to a Guid from EWB, and XQB holds an
 * acquired device interface until DL releases it.
 */
using FRX = ZALRELIN.Serialization.NSDictionary;

namespace A
{

    // EWB is in EWB.cs, BVB and QVB in BVB.cs.
    internal static class NQB
    {
        /// <summary>
        /// Returns whatever DeviceWatcher.Start reports for the callback Z.
        /// </summary>
        public static bool I(System.Runtime.InteropServices.HandleRef I, NQB.SQB Z, System.EventHandler DL)
        {
            return DeviceWatcher.Start(Z);
        }
        public static void I()
        {
            DeviceWatcher.Stop();
        }
        public static void I(int I, nint Z, nint DL)
        {
        
        }
        public static System.Collections.Generic.List<string> co()
        {
            DeviceWatcher.Start(default(NQB.SQB));
            return null;
        }
        /// <summary>
        /// Z is the timeout in milliseconds and goes straight to cp. Only the PQB.Z outcome counts
        /// as true, so both success (PQB.I) and failure (PQB.DL) give false.
        /// </summary>
        public static bool I(string I, int Z)
        {
            return NQB.cp(I, Z) == NQB.PQB.Z;
        }
        /// <summary>
        /// An empty path, or a path that ZYN.I does not accept after resolving, skips the wait and
        /// returns PQB.DL.
        /// </summary>
        public static NQB.PQB cp(string I, int Z)
        {
            NQB.PQB result = NQB.PQB.DL;
            if (!string.IsNullOrEmpty(I))
            {
                IOObject device = NQB.cs(I);
                if (ZYN.I(device))
                {
                    IOKitNative.WaitTimeout timeout;
                    timeout = default(IOKitNative.WaitTimeout);
                    // The millisecond timeout is split into whole seconds and leftover
                    // nanoseconds. For example, Z = 2500 gives Seconds 2 and Nanoseconds 500 *
                    // 1000 * 1000 = 500,000,000.
                    timeout.Seconds = Z / 1000;
                    timeout.Nanoseconds = Z % 1000 * 1000 * 1000;
                    IOReturn status = IOKitNative.IOServiceWaitQuiet(device, ref timeout);
                    // The device is closed before the status is examined, so the handle is
                    // released on every path that resolved it.
                    device.Close();
                    // Only IOReturn.LL maps to PQB.Z, which the bool overload treats as true. Success
                    // maps to PQB.I, and any other status maps to DL (-1).
                    switch (status)
                    {
                        case IOReturn.LL:
                            result = NQB.PQB.Z;
                            break;
                        case IOReturn.I:
                            result = NQB.PQB.I;
                            break;
                        default:
                            result = NQB.PQB.DL;
                            break;
                    }
                }
            }
            return result;
        }
        public static bool I(string I)
        {
            return false;
        }
        public static string I(int I)
        {
            try
            {
                // Enum.GetName returns null when no member of the type from OVB.I() has the value
                // I, so that case gives null, not empty. An exception while resolving the type or
                // the name gives string.Empty.
                return System.Enum.GetName(System.Type.GetTypeFromHandle(OVB.I()), I);
            }
            catch
            {
            }
            return string.Empty;
        }
        public static string cq(string I)
        {
            NQB.LQB info = DeviceWatcher.GetDevice(I);
            if (info != null)
            {
                // Uses the format string from BVB.I(1112) with the invariant culture, so the text
                // does not depend on the current culture. Z and WL format r and t the same way.
                return info.s.ToString(BVB.I(1112), System.Globalization.CultureInfo.InvariantCulture);
            }
            return string.Empty;
        }
        public static string Z(string I)
        {
            NQB.LQB info = DeviceWatcher.GetDevice(I);
            if (info != null)
            {
                return info.r.ToString(BVB.I(1112), System.Globalization.CultureInfo.InvariantCulture);
            }
            return string.Empty;
        }
        public static string DL(string I)
        {
            return string.Empty;
        }
        public static string LL(string I)
        {
            return I;
        }
        public static System.Collections.Generic.Dictionary<string, string> cr(string I)
        {
            return new System.Collections.Generic.Dictionary<string, string>();
        }
        public static string WL(string I)
        {
            NQB.LQB info = DeviceWatcher.GetDevice(I);
            if (info != null)
            {
                return info.t.ToString(BVB.I(1112), System.Globalization.CultureInfo.InvariantCulture);
            }
            return string.Empty;
        }
        public static string QL(string I)
        {
            NQB.LQB info = DeviceWatcher.GetDevice(I);
            if (info != null)
            {
                return info.QL;
            }
            return string.Empty;
        }
        public static string BL(string I)
        {
            return I;
        }
        public static bool dc(string I)
        {
            return true;
        }
        /// <summary>
        /// Collects IDs for a device and its secondary-plane children. Z puts the device itself
        /// first, and DL drops any entry whose problem code is VQB.Z. Child IDs are service-plane
        /// paths, and each is added once.
        /// </summary>
        public static System.Collections.Generic.List<string> I(string I, bool Z, bool DL)
        {
            System.Collections.Generic.List<string> ids = new System.Collections.Generic.List<string>();
            if (!string.IsNullOrEmpty(I))
            {
                if (Z)
                {
                    if (!DL || NQB.cv(I) != NQB.VQB.Z)
                    {
                        ids.Add(I);
                    }
                }
                foreach (System.Runtime.InteropServices.SafeHandle current in NQB.cz(I))
                {
                    // Each iterator handle is converted with VVB.I before its state and path are
                    // read.
                    IOObject child = VVB.I(current);
                    if (!DL || NQB.GetProblemCode(child) != NQB.VQB.Z)
                    {
                        string childId = NQB.I((System.Runtime.InteropServices.SafeHandle)child);
                        if (!ids.Contains(childId))
                        {
                            ids.Add(childId);
                        }
                    }
                }
                // Fallback when Z was false and nothing was collected: the device itself is added
                // unless cv reports VQB.Z. This check applies whatever DL is. Example: Z = false,
                // no children, and cv returns VQB.BL gives a list holding just I.
                if (ids.Count == 0 && !Z)
                {
                    if (NQB.cv(I) != NQB.VQB.Z)
                    {
                        ids.Add(I);
                    }
                }
            }
            return ids;
        }
        /// <summary>
        /// The resolved device is released with ZYN.DL before the master port is freed, and only
        /// when ZYN.I accepted it.
        /// </summary>
        public static bool df(string I)
        {
            nint context;
            IOKitNative.IOMasterPort(0, out context);
            IOObject device = IOKitNative.IORegistryEntryFromPath(context, I);
            bool found = ZYN.I(device);
            if (found)
            {
                ZYN.DL(device);
            }
            IOKitNative.MachPortDeallocate(IOKitNative.MachTaskSelf(), context);
            return found;
        }
        /// <summary>
        /// Climbs the secondary plane and returns the last recorded l value below the first object
        /// whose record has n == 9. If the starting device itself has n == 9, it returns I.
        /// Example: device A (n = 0, l = "a") whose parent B has n = 9 gives "a". If no such
        /// ancestor exists, the result is empty.
        /// </summary>
        public static string I(string I, bool Z)
        {
            IOObject current = NQB.cs(I);
            NQB.LQB info;
            string lastId = I;
            while (current != null)
            {
                if (NQB.I(current, out info))
                {
                    if (info.n == 9)
                    {
                        current.Close();
                        return lastId;
                    }
                    lastId = info.l;
                }
                // The parent is fetched before current is closed, and each visited object is
                // closed exactly once. GetParent returns null at the top or on failure, and that
                // ends the loop.
                IOObject parent = NQB.GetParent(current);
                current.Close();
                current = parent;
            }
            return string.Empty;
        }
        /// <summary>
        /// The caller owns the returned object and must release it. The master port is only needed
        /// for the lookup, so it is freed before returning.
        /// </summary>
        internal static IOObject cs(string I)
        {
            nint context;
            IOKitNative.IOMasterPort(0, out context);
            IOObject device = IOKitNative.IORegistryEntryFromPath(context, I);
            IOKitNative.MachPortDeallocate(IOKitNative.MachTaskSelf(), context);
            return device;
        }
        public static string I(System.Runtime.InteropServices.SafeHandle I)
        {
            // The path is read in the service plane into a builder that starts with a capacity of
            // 512.
            System.Text.StringBuilder builder = new System.Text.StringBuilder(512);
            IOKitNative.IORegistryEntryGetPath(VVB.I(I), IOKitConstants.ServicePlane, builder);
            return builder.ToString();
        }
        /// <summary>
        /// Returns the service-plane path of the device's parent in the secondary plane. The result
        /// is empty when the path does not resolve or the parent lookup fails, and both objects are
        /// released before the port.
        /// </summary>
        public static string VL(string I)
        {
            nint context;
            IOKitNative.IOMasterPort(0, out context);
            string parentId = string.Empty;
            IOObject device = IOKitNative.IORegistryEntryFromPath(context, I);
            if (ZYN.I(device))
            {
                IOObject parent;
                if (IOKitNative.IORegistryEntryGetParentEntry(device, IOKitConstants.SecondaryName, out parent) == IOReturn.I)
                {
                    parentId = NQB.I((System.Runtime.InteropServices.SafeHandle)parent);
                    ZYN.DL(parent);
                }
                ZYN.DL(device);
            }
            IOKitNative.MachPortDeallocate(IOKitNative.MachTaskSelf(), context);
            return parentId;
        }
        /// <summary>
        /// Returns null when ZYN.I rejects the object or the parent lookup fails; on success the
        /// caller owns the returned parent.
        /// </summary>
        private static IOObject GetParent(IOObject I)
        {
            if (ZYN.I(I))
            {
                IOObject parent;
                if (IOKitNative.IORegistryEntryGetParentEntry(I, IOKitConstants.SecondaryName, out parent) == IOReturn.I)
                {
                    return parent;
                }
            }
            return null;
        }
        public static bool db(int I)
        {
            return false;
        }
        public static System.Guid ct(string I)
        {
            NQB.LQB info = DeviceWatcher.GetDevice(I);
            if (info != null)
            {
                return info.ac;
            }
            return System.Guid.Empty;
        }
        /// <summary>
        /// Takes the Guid from the DQB.I property, and returns Guid.Empty when dk yields no
        /// descriptor.
        /// </summary>
        internal static System.Guid I(IOObject I)
        {
            NQB.DQB descriptor = NQB.dk(I);
            if (descriptor != null)
            {
                return descriptor.I;
            }
            return System.Guid.Empty;
        }
        public static string PL(string I)
        {
            NQB.LQB info = DeviceWatcher.GetDevice(I);
            if (info != null)
            {
                return info.l;
            }
            return string.Empty;
        }
        /// <summary>
        /// When a record exists, returns two formatted IDs: the first built from n, o and p, the
        /// second from n and o only. With no record the array is empty.
        /// </summary>
        public static string[] cu(string I)
        {
            System.Collections.Generic.List<string> ids = new System.Collections.Generic.List<string>();
            NQB.LQB info = DeviceWatcher.GetDevice(I);
            if (info != null)
            {
                ids.Add(string.Format(BVB.I(1115), info.n, info.o, info.p));
                ids.Add(string.Format(BVB.I(1192), info.n, info.o));
            }
            return ids.ToArray();
        }
        /// <summary>
        /// When there is no record, all three outputs are -1 and the result is false.
        /// </summary>
        public static bool I(string I, out int Z, out int DL, out int LL)
        {
            NQB.LQB info = DeviceWatcher.GetDevice(I);
            if (info != null)
            {
                Z = info.n;
                DL = info.o;
                LL = info.p;
                return true;
            }
            Z = -1;
            DL = -1;
            LL = -1;
            return false;
        }
        /// <summary>
        /// Returns y, which the LQB constructor fills from one key and falls back to x when that
        /// value is negative. With no record the result is 0.
        /// </summary>
        public static int dd(string I)
        {
            NQB.LQB info = DeviceWatcher.GetDevice(I);
            if (info != null)
            {
                return info.y;
            }
            return 0;
        }
        public static string SL(string I)
        {
            return string.Empty;
        }
        public static string XL(string I)
        {
            NQB.LQB info = DeviceWatcher.GetDevice(I);
            if (info != null)
            {
                return info.Z;
            }
            return string.Empty;
        }
        public static string NL(string I)
        {
            NQB.LQB info = DeviceWatcher.GetDevice(I);
            if (info != null)
            {
                return info.Z;
            }
            return string.Empty;
        }
        public static string IL(string I)
        {
            return I;
        }
        public static string JL(string I)
        {
            NQB.LQB info = DeviceWatcher.GetDevice(I);
            if (info != null)
            {
                return info.ab;
            }
            return string.Empty;
        }
        /// <summary>
        /// With a path, asks for a probe of that one device. With a null or empty path, asks for a
        /// probe of each service from I(Guid, string, bool), and returns true if at least one
        /// request succeeded.
        /// </summary>
        public static bool dg(string I)
        {
            bool result = false;
            if (!string.IsNullOrEmpty(I))
            {
                IOObject device = NQB.cs(I);
                if (ZYN.I(device))
                {
                    result = (IOKitNative.IOServiceRequestProbe(device, IOKitNative.ProbeOptions.None) == IOReturn.I);
                    device.Close();
                }
            }
            else
            {
                foreach (NQB.KWB deviceInfo in NQB.I(System.Guid.Empty, BVB.I(1249), true))
                {
                    bool succeeded = IOKitNative.IOServiceRequestProbe(VVB.I(deviceInfo.a), IOKitNative.ProbeOptions.None) == IOReturn.I;
                    if (succeeded)
                    {
                        result = true;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Returns VQB.I (-1) when cs gives null; otherwise the code comes from GetProblemCode and
        /// the device is released.
        /// </summary>
        public static NQB.VQB cv(string I)
        {
            NQB.VQB problem = NQB.VQB.I;
            IOObject device = NQB.cs(I);
            if (device != null)
            {
                problem = NQB.GetProblemCode(device);
                ZYN.DL(device);
            }
            return problem;
        }
        /// <summary>
        /// Builds BQB flags. A failed state query or the Inactive flag gives OL alone. Otherwise
        /// Registered adds Z and Matched adds DL. VL is added on top of either result when the
        /// record has ai set or ah clear. Example: Registered and Matched, ah true, ai false gives
        /// Z | DL = 10.
        /// </summary>
        public static NQB.BQB cw(string I)
        {
            NQB.BQB state = NQB.BQB.I;
            IOObject device = NQB.cs(I);
            if (device != null)
            {
                IOKitNative.ServiceState flags;
                IOReturn status = IOKitNative.IOServiceGetState(device, out flags);
                if (status != IOReturn.I || (flags & IOKitNative.ServiceState.Inactive) == IOKitNative.ServiceState.Inactive)
                {
                    state = NQB.BQB.OL;
                }
                else
                {
                    if ((flags & IOKitNative.ServiceState.Registered) == IOKitNative.ServiceState.Registered)
                    {
                        state |= NQB.BQB.Z;
                    }
                    if ((flags & IOKitNative.ServiceState.Matched) == IOKitNative.ServiceState.Matched)
                    {
                        state |= NQB.BQB.DL;
                    }
                }
                NQB.LQB info;
                if (NQB.I(I, out info))
                {
                    if (info.ai || !info.ah)
                    {
                        state |= NQB.BQB.VL;
                    }
                }
                ZYN.DL(device);
            }
            return state;
        }
        /// <summary>
        /// A failed query or the Inactive flag gives VQB.BL (24). Any other non-None flags give
        /// VQB.Z (0). A null object or no flags leaves VQB.I (-1).
        /// </summary>
        private static NQB.VQB GetProblemCode(IOObject I)
        {
            NQB.VQB problem = NQB.VQB.I;
            if (I != null)
            {
                IOKitNative.ServiceState flags;
                IOReturn status = IOKitNative.IOServiceGetState(I, out flags);
                if (status != IOReturn.I || (flags & IOKitNative.ServiceState.Inactive) == IOKitNative.ServiceState.Inactive)
                {
                    problem = NQB.VQB.BL;
                }
                else if (flags != IOKitNative.ServiceState.None)
                {
                    problem = NQB.VQB.Z;
                }
            }
            return problem;
        }
        /// <summary>
        /// Same state test as GetProblemCode, mapped to QQB: active with any flag set gives Z;
        /// failure, Inactive, no flags or a null device give I.
        /// </summary>
        public static NQB.QQB cx(string I)
        {
            NQB.QQB state = NQB.QQB.I;
            IOObject device = NQB.cs(I);
            if (device != null)
            {
                IOKitNative.ServiceState flags;
                IOReturn status = IOKitNative.IOServiceGetState(device, out flags);
                if (status != IOReturn.I || (flags & IOKitNative.ServiceState.Inactive) == IOKitNative.ServiceState.Inactive)
                {
                    state = NQB.QQB.I;
                }
                else if (flags != IOKitNative.ServiceState.None)
                {
                    state = NQB.QQB.Z;
                }
                ZYN.DL(device);
            }
            return state;
        }
        public static bool dh(string I, bool Z)
        {
            return false;
        }
        /// <summary>
        /// Only BL, QL, IL, XL and NL are handled, and IL and XL give empty strings. Any other OQB
        /// value throws ArgumentOutOfRangeException naming Z. Example: OQB.NL returns dd(I) as an
        /// invariant-culture number.
        /// </summary>
        public static string I(string I, NQB.OQB Z)
        {
            switch (Z)
            {
                case NQB.OQB.BL:
                    return NQB.JL(I);

                case NQB.OQB.QL:
                    return NQB.ct(I).ToString();

                case NQB.OQB.IL:
                    return string.Empty;

                case NQB.OQB.XL:
                    return string.Empty;

                case NQB.OQB.NL:
                    return NQB.dd(I).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            throw new System.ArgumentOutOfRangeException("Z");
        }
        public static bool I(string I, out NQB.LQB Z)
        {
            Z = DeviceWatcher.GetDevice(I);
            return Z != null;
        }
        /// <summary>
        /// Builds the record from the object through DeviceWatcher.CreateDevice instead of looking
        /// up a path through GetDevice.
        /// </summary>
        public static bool I(IOObject I, out NQB.LQB Z)
        {
            Z = DeviceWatcher.CreateDevice(I);
            return Z != null;
        }
        /// <summary>
        /// Searches the device's children for the first record whose y equals Z. Both values must
        /// be non-negative, so Z = -1 never matches, even a child whose y is -1.
        /// </summary>
        public static bool I(string I, int Z, out NQB.LQB DL)
        {
            foreach (System.Runtime.InteropServices.SafeHandle current in NQB.cz(I))
            {
                IOObject child = VVB.I(current);
                NQB.LQB info;
                if (NQB.I(child, out info))
                {
                    if (info.y >= 0 && Z >= 0 && info.y == Z)
                    {
                        DL = info;
                        return true;
                    }
                }
            }
            DL = null;
            return false;
        }
        /// <summary>
        /// Builds a descriptor only when the properties are read successfully and the object
        /// conforms to IOKitConstants.ConformingClassName. Otherwise it returns null.
        /// </summary>
        internal static NQB.DQB dk(IOObject I)
        {
            FRX properties;
            IOReturn status = IOKitNative.IORegistryEntryCreateCFProperties(I, out properties, IOKitConstants.DefaultAllocator, 0u);
            if (status == IOReturn.I)
            {
                bool valid = IOKitNative.IOObjectConformsTo(I, IOKitConstants.ConformingClassName);
                if (valid)
                {
                    NQB.DQB descriptor = new NQB.DQB(properties);
                    return descriptor;
                }
            }
            return null;
        }
        /// <summary>
        /// Always asks di for the secondary plane.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<System.Runtime.InteropServices.SafeHandle> cz(string I)
        {
            return NQB.di(I, false);
        }
        /// <summary>
        /// Z picks the relation: the service plane when true, the secondary plane (the one used for children) when false.
        /// The returned JQB is given the list pointer even when the lookup failed and the pointer
        /// is still zero.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<System.Runtime.InteropServices.SafeHandle> di(string I, bool Z)
        {
            nint list = System.IntPtr.Zero;
            nint context;
            IOKitNative.IOMasterPort(0, out context);
            IOObject device = IOKitNative.IORegistryEntryFromPath(context, I);
            if (ZYN.I(device))
            {
                string relation;
                if (Z)
                {
                    relation = IOKitConstants.ServicePlane;
                }
                else
                {
                    relation = IOKitConstants.SecondaryName;
                }
                IOKitNative.IORegistryEntryGetChildIterator(device, relation, out list);
            }
            IOKitNative.MachPortDeallocate(IOKitNative.MachTaskSelf(), context);
            return new IOObjectList(list, true);
        }
        /// <summary>
        /// Enumerates services matching IOKitConstants.MatchingClassName. The master port is freed
        /// before the DeviceList is iterated.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<NQB.KWB> I(System.Guid I, string Z, bool DL)
        {
            IOIterator enumerator;
            nint context;
            IOKitNative.IOMasterPort(0, out context);
            IOKitNative.IOServiceGetMatchingServices(context, IOKitNative.IOServiceMatching(IOKitConstants.MatchingClassName), out enumerator);
            IOKitNative.MachPortDeallocate(IOKitNative.MachTaskSelf(), context);
            return new DeviceList(enumerator);
        }
        public static System.Collections.Generic.IEnumerable<NQB.KWB> Z(System.Guid I, string Z, bool DL, bool LL, bool WL)
        {
            IOIterator enumerator;
            nint context;
            IOKitNative.IOMasterPort(0, out context);
            IOKitNative.IOServiceGetMatchingServices(context, IOKitNative.IOServiceMatching(IOKitConstants.ConformingClassName), out enumerator);
            IOKitNative.MachPortDeallocate(IOKitNative.MachTaskSelf(), context);
            return new DeviceList(enumerator, I);
        }
        /// <summary>
        /// Only stores the path; no IOKit work happens until I() is called on the returned XQB.
        /// </summary>
        public static IUsbInterfaceHandle da(string I)
        {
            return new NQB.XQB(I);
        }
        /// <summary>
        /// The constructor stores its first argument in a and its string argument in I. The
        /// four-argument form sets d to IntPtr.Zero.
        /// </summary>
        public class KWB
        {
            public string I;
            public System.Runtime.InteropServices.SafeHandle a;
            public System.Guid b;
            public NQB.VQB c;
            public nint d;
            public KWB(System.Runtime.InteropServices.SafeHandle I, string Z, System.Guid DL, NQB.VQB LL) : this(I, Z, DL, LL, System.IntPtr.Zero)
            {
            }
            public KWB(System.Runtime.InteropServices.SafeHandle I, string Z, System.Guid DL, NQB.VQB LL, nint WL)
            {
                this.I = Z;
                this.a = I;
                this.b = DL;
                this.c = LL;
                this.d = WL;
            }
        }
        public class FWB : NQB.KWB
        {
            public new string I;
            public int e;
            public FWB(System.Runtime.InteropServices.SafeHandle I, string Z, System.Guid DL, NQB.VQB LL, string WL, int QL) : base(I, Z, DL, LL)
            {
                this.I = WL;
                this.e = QL;
            }
        }
        public class UWB
        {
            public byte I;
            public byte Z;
            public byte DL;
            public byte LL;
            public ushort f;
            public byte WL;
        }
        public class DQB
        {
            public byte h;
            public byte Z;
            public byte DL;
            public byte LL;
            public byte WL;
            public byte QL;
            public byte BL;
            public byte VL;
            public string i;
            public string j;
            public int k;
            /// <summary>
            /// A null dictionary leaves every field at its default. The byte fields are integer
            /// values cast down, and k keeps the full int.
            /// </summary>
            public DQB(FRX I)
            {
                if (I != null)
                {
                    this.j = I.Z(BVB.I(1256), string.Empty);
                    this.i = I.Z(BVB.I(1291), string.Empty);
                    this.VL = (byte)I.BL(BVB.I(1328), 0);
                    this.DL = (byte)I.BL(BVB.I(1349), 0);
                    this.Z = (byte)I.BL(BVB.I(1384), 0);
                    this.WL = (byte)I.BL(BVB.I(1417), 0);
                    this.QL = (byte)I.BL(BVB.I(1448), 0);
                    this.BL = (byte)I.BL(BVB.I(1485), 0);
                    this.LL = (byte)I.BL(BVB.I(1522), 0);
                    this.k = I.BL(BVB.I(1549), 0);
                }
            }
            /// <summary>
            /// The Guid is chosen from WL, then QL and BL, and in two cases LL too. Example: WL =
            /// 255, QL = 66, BL = 1, LL = 2 gives EWB.PL, while the same values with LL = 1 give
            /// Guid.Empty. Any WL other than 6, 9 or 255 gives Guid.Empty.
            /// </summary>
            public System.Guid I
            {
                get
                {
                    System.Guid classGuid = System.Guid.Empty;
                    byte interfaceClass = this.WL;
                    switch (interfaceClass)
                    {
                        case 6:
                            if (this.QL == 1 && this.BL == 1)
                            {
                                classGuid = EWB.QL;
                            }
                            break;

                        case 9:
                            classGuid = EWB.JL;
                            break;

                        case 255:
                            if (this.QL == 66 && this.BL == 1)
                            {
                                if (this.LL == 2)
                                {
                                    classGuid = EWB.PL;
                                }
                            }
                            else if (this.QL == 254 && this.BL == 2)
                            {
                                if (this.LL == 2)
                                {
                                    classGuid = EWB.HL;
                                }
                            }
                            else if (this.QL == 255 && this.BL == 0)
                            {
                                classGuid = EWB.QL;
                            }
                            break;
                    }
                    return classGuid;
                }
            }
        }
        public class LQB
        {
            public System.Runtime.InteropServices.SafeHandle I;
            public string l;
            public string Z;
            public string DL;
            public string LL;
            public string WL;
            public string QL;
            public ushort m;
            public byte n;
            public byte o;
            public byte p;
            public byte q;
            public int r;
            public int s;
            public int t;
            public byte u;
            public byte v;
            public byte BL;
            public byte VL;
            public int w;
            public int x;
            public int y;
            public bool z;
            public int aa;
            public string ab;
            public System.Guid ac;
            public NQB.QQB ad;
            public FRX ae;
            public NQB.WQB af;
            public bool ag;
            public bool ah;
            public bool ai;
            /// <summary>
            /// Initialized inline, so a new record never has a null list.
            /// </summary>
            public System.Collections.Generic.List<NQB.DQB> aj = new System.Collections.Generic.List<NQB.DQB>();
            public LQB()
            {
            }
            public LQB(System.Runtime.InteropServices.SafeHandle I, string Z, string DL, FRX LL)
            {
                this.I = I;
                this.l = Z;
                if (LL != null)
                {
                    this.w = LL.BL(BVB.I(1549), 0);
                    this.LL = LL.I(BVB.I(1570));
                    this.WL = LL.I(BVB.I(1601));
                    this.QL = LL.I(BVB.I(1634));
                    this.u = (byte)LL.BL(BVB.I(1669), 0);
                    this.v = (byte)LL.BL(BVB.I(1696), 0);
                    this.BL = (byte)LL.BL(BVB.I(1713), 0);
                    this.s = LL.BL(BVB.I(1740), 0);
                    this.r = LL.BL(BVB.I(1759), 0);
                    this.n = (byte)LL.BL(BVB.I(1776), 0);
                    this.o = (byte)LL.BL(BVB.I(1801), 0);
                    this.p = (byte)LL.BL(BVB.I(1832), 0);
                    this.y = LL.BL(BVB.I(1863), -1);
                    this.x = LL.BL(BVB.I(1878), -1);
                    if (this.y < 0)
                    {
                        this.y = this.x;
                    }
                    this.ab = LL.OL(BVB.I(1256), string.Empty);
                    this.af = (NQB.WQB)LL.BL(BVB.I(1901), 0);
                    this.t = LL.BL(BVB.I(1926), 0);
                    this.m = (byte)LL.BL(BVB.I(1945), 0);
                    this.q = (byte)LL.BL(BVB.I(1958), 0);
                    this.VL = (byte)LL.BL(BVB.I(1989), 0);
                    this.ae = LL.LL(BVB.I(2026), PVB.I);
                    this.ag = LL.QL(BVB.I(2057), false);
                    this.ah = LL.QL(BVB.I(2090), false);
                    // ai is true only when that string value equals BVB.I(2134), ignoring case; a
                    // missing key compares the empty string.
                    this.ai = string.Equals(LL.OL(BVB.I(2107), string.Empty), BVB.I(2134), System.StringComparison.OrdinalIgnoreCase);
                }
            }
        }
        /// <summary>
        /// Holds a device interface for one path. I() acquires the pointer and its method table,
        /// and DL() releases them.
        /// </summary>
        private class XQB : IUsbInterfaceHandle
        {
            private string deviceId;
            private nint interfacePointer;
            private IOKitNative.DeviceInterface interfaceMethods;
            public XQB(string I)
            {
                this.deviceId = I;
            }
            public bool I()
            {
                IOObject device = NQB.cs(this.deviceId);
                if (device != null)
                {
                    int size;
                    nint unknown;
                    // The plug-in is created for the service; its interface is released after the
                    // query whether or not the query succeeded.
                    if (IOKitNative.IOCreatePlugInInterfaceForService(device, ((OEW)IOKitNative.DeviceUserClientTypeId).Z, ((OEW)IOKitNative.PlugInInterfaceId).Z, out unknown, out size) == IOReturn.I)
                    {
                        // Marshal.PtrToStructure copies the header, whose Pointer field leads to
                        // the method table that is then copied too.
                        IOKitNative.PlugInHandle header = (IOKitNative.PlugInHandle)System.Runtime.InteropServices.Marshal.PtrToStructure(unknown, typeof(IOKitNative.PlugInHandle));
                        IOKitNative.PlugInInterface methods = (IOKitNative.PlugInInterface)System.Runtime.InteropServices.Marshal.PtrToStructure(header.Pointer, typeof(IOKitNative.PlugInInterface));
                        XEW interfaceId = IOKitNative.DeviceInterfaceId.Z();
                        if (methods.QueryInterface(unknown, interfaceId, out this.interfacePointer) == 0)
                        {
                            IOKitNative.InterfaceHandle instance = (IOKitNative.InterfaceHandle)System.Runtime.InteropServices.Marshal.PtrToStructure(this.interfacePointer, typeof(IOKitNative.InterfaceHandle));
                            this.interfaceMethods = (IOKitNative.DeviceInterface)System.Runtime.InteropServices.Marshal.PtrToStructure(instance.Pointer, typeof(IOKitNative.DeviceInterface));
                        }
                        methods.Release(unknown);
                    }
                    ZYN.DL(device);
                }
                // Reports the result of SVB.I on the stored pointer, which stays IntPtr.Zero when
                // creation or the query fails.
                return SVB.I(this.interfacePointer, System.IntPtr.Zero);
            }
            public void DL()
            {
                nint pointer = this.interfacePointer;
                if (SVB.I(pointer, System.IntPtr.Zero))
                {
                    // After release, the pointer goes back to IntPtr.Zero and the method table is
                    // cleared.
                    this.interfaceMethods.Release(pointer);
                    this.interfacePointer = System.IntPtr.Zero;
                    this.interfaceMethods = null;
                }
            }
        }
        /// <summary>
        /// Flag values are distinct powers of two. cw combines Z, DL, VL and OL.
        /// </summary>
        [System.Flags]
        public enum BQB
        {
            I = 0,
            Z = 2,
            DL = 8,
            LL = 32,
            WL = 256,
            QL = 1024,
            BL = 8192,
            VL = 16384,
            OL = 262144
        }
        public enum CWB
        {
            I = 1,
            Z,
            DL,
            LL,
            WL
        }
        public enum OQB
        {
            I = 1,
            Z,
            DL,
            LL = 16,
            WL = 15,
            QL = 9,
            BL = 8,
            VL = 10,
            OL = 12,
            PL = 14,
            SL = 13,
            XL = 19,
            NL = 29,
            IL = 5
        }
        public enum PQB
        {
            I = 0,
            Z = 258,
            DL = -1
        }
        public enum QQB
        {
            I = 0,
            Z,
            DL,
            LL,
            WL,
            QL,
            BL,
            VL,
            OL,
            PL,
            SL
        }
        /// <summary>
        /// The callback passed to DeviceWatcher.Start. It receives an entry and a bool argument.
        /// </summary>
        public delegate void SQB(NQB.KWB deviceInfo, bool isArrival);
        /// <summary>
        /// GetProblemCode and cv produce I, Z and BL from this set.
        /// </summary>
        public enum VQB
        {
            I = -1,
            Z = 0,
            DL = 1,
            LL = 14,
            WL = 21,
            QL = 22,
            BL = 24,
            VL = 28,
            OL = 38,
            PL = 39,
            SL = 47,
            XL = 10
        }
        public enum WQB
        {
            I = 0,
            Z,
            DL,
            LL
        }
    }
}
