/*
 * Declares the IOKit and Mach entry points and native layouts that the device code calls, and
 * wraps IOKit object handles for managed use. IOObject and IOIterator are SafeHandle types that
 * call IOObjectRelease only when they own the handle. IOObjectList turns an iterator into IOObject
 * values through IOIteratorNext until ZYN.I rejects an entry. DeviceList does the same but yields
 * NQB.KWB entries and, for a class Guid, skips services whose NQB.dk result fails a fixed field
 * test. Enumerators from one list share the native iterator's position.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

using Microsoft.Win32.SafeHandles;
using ZALRELIN.Device.Internal;
using FRX = ZALRELIN.Serialization.NSDictionary;

namespace A
{
    /// <summary>
    /// Library paths for DllImport, plus names from BVB.I used as the matching class, the
    /// conforming child class and the registry plane.
    /// </summary>
    internal static class IOKitConstants
    {
        /// <summary>
        /// DllImport needs compile-time constants, so the two paths are const, while the BVB.I
        /// names are static fields set when the class initialises.
        /// </summary>
        public const string LibSystemPath = "/usr/lib/libSystem.dylib";
        public const string IOKitPath = "/System/Library/Frameworks/IOKit.framework/IOKit";
        public static string MatchingClassName = BVB.I (2141);
        public static string ConformingClassName = BVB.I (2164);
        public static string ServicePlane = BVB.I (2193);
        public static string SecondaryName = BVB.I (2212);
        /// <summary>
        /// Passed as the allocator argument; a zero pointer makes CoreFoundation use its default
        /// allocator.
        /// </summary>
        public static readonly IntPtr DefaultAllocator = IntPtr.Zero;
    }

    /// <summary>
    /// P/Invoke declarations for IOKit and Mach. Results come back as IOReturn, and the watcher treats
    /// only IOReturn.I as success.
    /// </summary>
    internal static class IOKitNative
    {
        /// <summary>
        /// Register passes 0 as the bootstrap port and later gives the returned port back through
        /// MachPortDeallocate.
        /// </summary>
        [DllImport (IOKitConstants.IOKitPath, EntryPoint = "IOMasterPort")]
        public static extern IOReturn IOMasterPort(int bootstrapPort, out IntPtr masterPort);

        /// <summary>
        /// The returned dictionary goes to IOServiceAddMatchingNotification or
        /// IOServiceGetMatchingServices, and each consumes one reference to it.
        /// </summary>
        [DllImport (IOKitConstants.IOKitPath, EntryPoint = "IOServiceMatching")]
        public static extern IntPtr IOServiceMatching([MarshalAs (UnmanagedType.LPStr)] string name);

        [DllImport (IOKitConstants.IOKitPath, EntryPoint = "IOServiceRequestProbe")]
        public static extern IOReturn IOServiceRequestProbe(IOObject service, ProbeOptions options);

        [DllImport (IOKitConstants.IOKitPath, EntryPoint = "IOServiceWaitQuiet")]
        public static extern IOReturn IOServiceWaitQuiet(IOObject service, ref WaitTimeout waitTime);

        /// <summary>
        /// The result comes from the private IOObject constructor, so the wrapper does not own the
        /// port; IONotificationPortDestroy frees it.
        /// </summary>
        [DllImport (IOKitConstants.IOKitPath, EntryPoint = "IONotificationPortCreate")]
        public static extern IOObject IONotificationPortCreate (IntPtr masterPort);

        [DllImport (IOKitConstants.IOKitPath, EntryPoint = "IONotificationPortDestroy")]
        public static extern void IONotificationPortDestroy(IOObject notifyPort);

        [DllImport (IOKitConstants.IOKitPath, EntryPoint = "IONotificationPortGetRunLoopSource")]
        public static extern IntPtr IONotificationPortGetRunLoopSource (IOObject notifyPort);

        /// <summary>
        /// The callback delegate must stay reachable for as long as the port exists; the iterator
        /// is returned as a raw IntPtr, which callers wrap in IOObjectList.
        /// </summary>
        [DllImport (IOKitConstants.IOKitPath, EntryPoint = "IOServiceAddMatchingNotification")]
        public static extern IOReturn IOServiceAddMatchingNotification(IOObject notifyPort, string notificationType, IntPtr matching, ServiceMatchingCallback callback, IntPtr refCon, out IntPtr notification);

        [DllImport (IOKitConstants.IOKitPath, EntryPoint = "IOObjectRelease")]
        public static extern IOReturn IOObjectRelease(IntPtr obj);

        [DllImport (IOKitConstants.IOKitPath, EntryPoint = "IOObjectRetain")]
        public static extern IOReturn IOObjectRetain(IntPtr obj);

        [DllImport (IOKitConstants.IOKitPath, EntryPoint = "IOObjectGetRetainCount")]
        public static extern int IOObjectGetRetainCount(IntPtr obj);

        /// <summary>
        /// Each object returned here comes from the private IOObject constructor and is therefore
        /// not released when disposed.
        /// </summary>
        [DllImport (IOKitConstants.IOKitPath, EntryPoint = "IOIteratorNext")]
        public static extern IOObject IOIteratorNext(IOIterator iterator);

        [DllImport (IOKitConstants.IOKitPath, EntryPoint = "IOIteratorReset")]
        public static extern void IOIteratorReset(IOIterator iterator);

        [DllImport (IOKitConstants.IOKitPath, EntryPoint = "IORegistryEntryCreateCFProperties")]
        public static extern IOReturn IORegistryEntryCreateCFProperties(IOObject entry, out FRX properties, IntPtr allocator, uint options);

        /// <summary>
        /// The iterator comes back as a raw IntPtr, which callers wrap with IOObjectList.
        /// </summary>
        [DllImport (IOKitConstants.IOKitPath, EntryPoint = "IORegistryEntryGetChildIterator")]
        public static extern IOReturn IORegistryEntryGetChildIterator(IOObject entry, string plane, out IntPtr iterator);

        [DllImport (IOKitConstants.IOKitPath, EntryPoint = "IORegistryEntryFromPath")]
        public static extern IOObject IORegistryEntryFromPath(IntPtr masterPort, [MarshalAs (UnmanagedType.LPStr)] string path);

        /// <summary>
        /// The name is written into the caller's StringBuilder, whose capacity is what CreateDevice
        /// sets (256).
        /// </summary>
        [DllImport (IOKitConstants.IOKitPath, EntryPoint = "IORegistryEntryGetName")]
        public static extern IOReturn IORegistryEntryGetName(IOObject entry, [Out] StringBuilder name);

        [DllImport (IOKitConstants.IOKitPath, EntryPoint = "IOObjectGetClass")]
        public static extern IOReturn IOObjectGetClass(IOObject obj, [Out] StringBuilder className);

        [DllImport (IOKitConstants.IOKitPath, EntryPoint = "IOServiceGetState")]
        public static extern IOReturn IOServiceGetState(IOObject service, out ServiceState state);

        [DllImport (IOKitConstants.IOKitPath, EntryPoint = "IORegistryEntryGetParentEntry")]
        public static extern IOReturn IORegistryEntryGetParentEntry(IOObject entry, string plane, out IOObject parent);

        [DllImport (IOKitConstants.IOKitPath, EntryPoint = "IORegistryGetRootEntry")]
        public static extern IOObject IORegistryGetRootEntry(IntPtr masterPort);

        /// <summary>
        /// The path is written into the caller's StringBuilder, which CreateDevice sizes at 512.
        /// </summary>
        [DllImport (IOKitConstants.IOKitPath, EntryPoint = "IORegistryEntryGetPath")]
        public static extern IOReturn IORegistryEntryGetPath(IOObject entry, string plane, [Out] StringBuilder path);

        [DllImport (IOKitConstants.IOKitPath, EntryPoint = "IOObjectConformsTo")]
        public static extern bool IOObjectConformsTo(IOObject obj, string className);

        [DllImport (IOKitConstants.IOKitPath, EntryPoint = "IOServiceGetMatchingServices")]
        public static extern IOReturn IOServiceGetMatchingServices(IntPtr masterPort, IntPtr matching, out IOIterator existing);

        [DllImport (IOKitConstants.IOKitPath, EntryPoint = "IOCreatePlugInInterfaceForService")]
        public static extern IOReturn IOCreatePlugInInterfaceForService(IOObject service, IntPtr pluginType, IntPtr interfaceType, out IntPtr theInterface, out Int32 theScore);

        [DllImport (IOKitConstants.IOKitPath, EntryPoint = "IODestroyPlugInInterface")]
        public static extern IOReturn IODestroyPlugInInterface(IntPtr plugInInterface);

        /// <summary>
        /// Releases a port name in the task from MachTaskSelf; Register uses it for the master
        /// port.
        /// </summary>
        [DllImport (IOKitConstants.LibSystemPath, EntryPoint = "mach_port_deallocate")]
        public static extern IOReturn MachPortDeallocate (IntPtr task, IntPtr name);

        [DllImport (IOKitConstants.LibSystemPath, EntryPoint = "mach_task_self")]
        public static extern IntPtr MachTaskSelf();

        public delegate void IOAsyncCallback (IntPtr refcon, IOReturn result, IntPtr arg0);

        public static readonly SEW DeviceUserClientTypeId = SEW.Z ((Byte)0x9d, (Byte)0xc7, (Byte)0xb7, (Byte)0x80, (Byte)0x9e, (Byte)0xc0, (Byte)0x11, (Byte)0xd4, (Byte)0xa5, (Byte)0x4f, (Byte)0x00, (Byte)0x0a, (Byte)0x27, (Byte)0x05, (Byte)0x28, (Byte)0x61);
        public static readonly SEW PlugInInterfaceId = SEW.Z ((Byte)0xc2, (Byte)0x44, (Byte)0xe8, (Byte)0x58, (Byte)0x10, (Byte)0x9c, (Byte)0x11, (Byte)0xd4, (Byte)0x91, (Byte)0xd4, (Byte)0x00, (Byte)0x50, (Byte)0xe4, (Byte)0xc6, (Byte)0x42, (Byte)0x6f);
        public static readonly SEW DeviceInterfaceId = SEW.Z ((Byte)0x5c, (Byte)0x81, (Byte)0x87, (Byte)0xd0, (Byte)0x9e, (Byte)0xf3, (Byte)0x11, (Byte)0xd4, (Byte)0x8b, (Byte)0x45, (Byte)0x00, (Byte)0x0a, (Byte)0x27, (Byte)0x05, (Byte)0x28, (Byte)0x61);

        /// <summary>
        /// Sequential layout with Pack=1 makes field order equal slot order in the native function
        /// table, and the delegate fields are marshalled as function pointers.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=1)]
        public class UnknownInterface
        {
            public IntPtr Reserved;
            public QueryInterfaceHandler QueryInterface;
            public AddRefHandler AddRef;
            public ReleaseHandler Release;

            public delegate int QueryInterfaceHandler(IntPtr thisPointer, XEW iid, out IntPtr ppv);
            public delegate int AddRefHandler(IntPtr thisPointer);
            public delegate int ReleaseHandler(IntPtr thisPointer);
        }

        /// <summary>
        /// Inherited fields come first, so Version and Revision follow Release directly, each 2
        /// bytes with no padding.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=1)]
        public class PlugInInterface : UnknownInterface
        {
            public UInt16 Version;
            public UInt16 Revision;
            public ProbeHandler Probe;
            public StartHandler Start;
            public StopHandler Stop;

            public delegate IOReturn ProbeHandler(IntPtr thisPointer, IntPtr propertyTable, IOObject service, out Int32 order);
            public delegate IOReturn StartHandler(IntPtr thisPointer, IntPtr propertyTable, IOObject service);
            public delegate IOReturn StopHandler(IntPtr thisPointer);
        }

        /// <summary>
        /// Reserved fields hold slots so the named entries line up. With four inherited pointers
        /// and reserved0 to reserved3, Open is slot 8 and Close slot 9 counting from zero.
        /// reserved6 to reserved20 then fill slots 10 to 24, putting Reset at 25 and DeviceRequest
        /// at 26.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=1)]
        public class DeviceInterface : UnknownInterface
        {
            private IntPtr reserved0;
            private IntPtr reserved1;
            private IntPtr reserved2;
            private IntPtr reserved3;
            public DeviceHandler Open;
            public DeviceHandler Close;
            private IntPtr reserved6;
            private IntPtr reserved7;
            private IntPtr reserved8;
            private IntPtr reserved9;
            private IntPtr reserved10;
            private IntPtr reserved11;
            private IntPtr reserved12;
            private IntPtr reserved13;
            private IntPtr reserved14;
            private IntPtr reserved15;
            private IntPtr reserved16;
            private IntPtr reserved17;
            private IntPtr reserved18;
            private IntPtr reserved19;
            private IntPtr reserved20;
            public DeviceHandler Reset;
            public DeviceRequestHandler DeviceRequest;
            private IntPtr reserved23;
            private IntPtr reserved24;

            /// <summary>
            /// The request is passed by reference, so values the callee writes, such as LengthDone,
            /// come back to the caller.
            /// </summary>
            public delegate IOReturn DeviceRequestHandler(IntPtr This, ref UsbRequest req);
            public delegate IOReturn DeviceHandler(IntPtr This);
        }

        [StructLayout(LayoutKind.Sequential, Pack=1)]
        public class InterfaceHandle
        {
            public IntPtr Pointer;
        }

        [StructLayout(LayoutKind.Sequential, Pack=1)]
        public class PlugInHandle
        {
            public IntPtr Pointer;
        }

        /// <summary>
        /// With Pack=1 the fields take 9 bytes: two single bytes, the 2-byte TotalLength, then five
        /// more bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class ConfigurationDescriptor
        {
            public byte Length;
            public byte DescriptorType;
            public UInt16 TotalLength;
            public byte InterfaceCount;
            public byte ConfigurationValue;
            public byte ConfigurationIndex;
            public byte Attributes;
            public byte MaxPower;
        };

        /// <summary>
        /// Four UInt16 fields, 8 bytes with no padding.
        /// </summary>
        [StructLayout (LayoutKind.Sequential, Pack = 1)]
        public struct InterfaceRequest
        {
            public UInt16 InterfaceClass;
            public UInt16 InterfaceSubClass;
            public UInt16 InterfaceProtocol;
            public UInt16 AlternateSetting;
        }

        /// <summary>
        /// With Pack=1 the header takes 8 bytes (1+1+2+2+2) and Data starts at offset 8; in a
        /// 64-bit process LengthDone sits at offset 16, for 20 bytes in all.
        /// </summary>
        [StructLayout (LayoutKind.Sequential, Pack = 1)]
        public struct UsbRequest
        {
            public byte RequestType;
            public byte Request;
            public UInt16 Value;
            public UInt16 Index;
            public UInt16 Length;

            public IntPtr Data;
            public UInt32 LengthDone;
        };

        public enum ProbeOptions : uint
        {
            None = 0,
            Rescan = 1
        }

        /// <summary>
        /// Values combine as bits; for example, Registered together with Matched reads as 0x6.
        /// </summary>
        [Flags]
        public enum ServiceState : ulong
        {
            None          = 0,
            Inactive      = 0x00000001ul,
            Registered    = 0x00000002ul,
            Matched       = 0x00000004ul,
            FirstPublish  = 0x00000008ul,
            FirstMatch    = 0x00000010ul
        }

        /// <summary>
        /// Two Int32 values in default sequential layout, 8 bytes, passed by reference to
        /// IOServiceWaitQuiet.
        /// </summary>
        [StructLayout (LayoutKind.Sequential)]
        public struct WaitTimeout
        {
            public Int32 Seconds;
            public Int32 Nanoseconds;
        }
    }

    /// <summary>
    /// SafeHandle over an IOKit object: zero and -1 count as invalid, and ReleaseHandle runs only
    /// for wrappers built as owners.
    /// </summary>
    internal class IOObject : SafeHandleZeroOrMinusOneIsInvalid
    {
        /// <summary>
        /// The P/Invoke marshaller uses this constructor for IOObject return and out values; it
        /// passes false, so those wrappers never call IOObjectRelease.
        /// </summary>
        private IOObject() : base(false)
        {
        }

        public IOObject(IntPtr handle, bool ownsHandle) : base(ownsHandle)
        {
            this.SetHandle(handle);
        }

        /// <summary>
        /// Adds one reference, balancing the IOObjectRelease that ReleaseHandle issues for an
        /// owning wrapper; the result is not checked.
        /// </summary>
        public void Retain()
        {
            IOKitNative.IOObjectRetain (this.handle);
        }

        protected override bool ReleaseHandle()
        {
            // Reports success to the SafeHandle only when IOObjectRelease returns IOReturn.I.
            return IOKitNative.IOObjectRelease (this.handle) == IOReturn.I;
        }
    }

    internal class IOIterator : IOObject
    {
        /// <summary>
        /// Used by the marshaller for out IOIterator values such as the one from
        /// IOServiceGetMatchingServices; like IOObject's, it does not own the handle.
        /// </summary>
        private IOIterator() : base(IntPtr.Zero, false)
        {
        }

        public IOIterator(IntPtr handle, bool ownsHandle) : base(handle, ownsHandle)
        {
        }
    }

    /// <summary>
    /// Every enumerator from one list shares the same IOIterator, so a second foreach continues
    /// where the first stopped unless Reset is called.
    /// </summary>
    internal class IOObjectList : IEnumerable<IOObject>, IEnumerable<SafeHandle>
    {
        private	IOIterator iterator;
        /// <summary>
        /// Passed to each enumerator; when true, the enumerator's Dispose also applies ZYN.DL to
        /// the iterator.
        /// </summary>
        private	bool ownsIterator;

        private class Enumerator : IEnumerator <IOObject>, IEnumerator<SafeHandle>
        {
            private	IOIterator iterator;
            private	IOObject current;
            private	bool ownsIterator;

            public Enumerator (IOIterator iterator, bool ownsIterator)
            {
                this.iterator = iterator;
                this.ownsIterator = ownsIterator;
            }

            public void Dispose ()
            {
                ZYN.DL (this.current);

                if (this.ownsIterator)
                    ZYN.DL (this.iterator);
            }

            /// <summary>
            /// The non-generic Current and CurrentHandle return the same object as the typed
            /// Current properties.
            /// </summary>
            object System.Collections.IEnumerator.Current
            {
                get { return this.CurrentHandle; }
            }

            IOObject IEnumerator<IOObject>.Current
            {
                get { return this.current; }
            }

            SafeHandle IEnumerator<SafeHandle>.Current
            {
                get { return this.current; }
            }

            public SafeHandle CurrentHandle
            {
                get { return this.current; }
            }

            public bool MoveNext()
            {
                ZYN.DL (this.current);

                // If ZYN.I rejects the iterator, nothing is fetched and the result depends only on
                // current.
                if (ZYN.I (this.iterator))
                    this.current = IOKitNative.IOIteratorNext (this.iterator);

                // Enumeration ends at the first entry from IOIteratorNext that ZYN.I rejects.
                return ZYN.I (this.current);
            }

            public void Reset()
            {
                // Rewinds the shared native iterator, which affects every enumerator built from
                // the same list.
                IOKitNative.IOIteratorReset (this.iterator);
            }
        }

        public IOObjectList (IOIterator iterator) : this (iterator, true)
        {
        }

        /// <summary>
        /// The same ownership flag goes to both the new IOIterator and the list; DeviceWatcher
        /// passes false, so neither gives the iterator back.
        /// </summary>
        public IOObjectList (IntPtr iterator, bool ownsIterator) : this (new IOIterator (iterator, ownsIterator), ownsIterator)
        {
        }

        public IOObjectList(IOIterator iterator, bool ownsIterator)
        {
            this.iterator = iterator;
            this.ownsIterator = ownsIterator;
        }

        public IEnumerator<IOObject> GetEnumerator()
        {
            return new Enumerator (this.iterator, ownsIterator);
        }

        IEnumerator<SafeHandle> IEnumerable<SafeHandle>.GetEnumerator()
        {
            return new Enumerator (this.iterator, this.ownsIterator);
        }

        System.Collections.IEnumerator
            System.Collections.IEnumerable.GetEnumerator()
        {
            return new Enumerator (this.iterator, this.ownsIterator);
        }
    }

    /// <summary>
    /// Yields services as NQB.KWB values, optionally filtered by a class Guid. Unlike IOObjectList,
    /// its enumerator always applies ZYN.DL to the iterator on Dispose.
    /// </summary>
    internal class DeviceList : IEnumerable<NQB.KWB>
    {
        private IOIterator iterator;
        private Guid deviceClass;

        private class Enumerator : IEnumerator<NQB.KWB>
        {
            private IOIterator iterator;
            private IOObject current;
            private Guid deviceClass;

            public Enumerator (IOIterator iterator, Guid deviceClass)
            {
                this.iterator = iterator;
                this.deviceClass = deviceClass;
            }

            public void Dispose ()
            {
                ZYN.DL (this.current);
                ZYN.DL (this.iterator);
            }

            object System.Collections.IEnumerator.Current
            {
                get { return this.Current; }
            }

            /// <summary>
            /// Each read builds a new NQB.KWB, named through NQB.I and tagged with the class Guid
            /// and NQB.VQB.Z.
            /// </summary>
            public NQB.KWB Current
            {
                get
                {
                    string name = NQB.I ((SafeHandle)this.current);

                    return new NQB.KWB (this.current, name, this.deviceClass, NQB.VQB.Z);
                }
            }

            public bool MoveNext()
            {
                ZYN.DL (this.current);

                if (ZYN.I (this.iterator))
                {
                    // When AVB.I finds the class equal to Guid.Empty, the next entry is returned
                    // unfiltered. Otherwise entries are fetched until one has a non-null NQB.dk
                    // result that passes Matches, or until ZYN.I rejects the current entry.
                    if (AVB.I (this.deviceClass, Guid.Empty))
                        this.current = IOKitNative.IOIteratorNext (this.iterator);
                    else
                    {
                        do
                        {
                            this.current = IOKitNative.IOIteratorNext (this.iterator);
                            NQB.DQB descriptor = NQB.dk (this.current);

                            if (descriptor != null && this.Matches (descriptor))
                                break;
                        }
                        while (ZYN.I (this.current));
                    }
                }

                return ZYN.I (this.current);
            }

            /// <summary>
            /// A fixed field test for each EWB class. For EWB.QL, a descriptor with WL 6, QL 1 and
            /// BL 1 passes, and so does one with 255, 255 and 0; EWB.PL and EWB.SL share one test.
            /// Any class not listed returns false, so its enumeration skips every entry and ends
            /// empty.
            /// </summary>
            private bool Matches (NQB.DQB descriptor)
            {
                if (AVB.I (this.deviceClass, EWB.QL))
                    return (descriptor.WL == 6 && descriptor.QL == 1 && descriptor.BL == 1)
                        || (descriptor.WL == 255 && descriptor.QL == 255 && descriptor.BL == 0);

                if (AVB.I (this.deviceClass, EWB.PL) || AVB.I (this.deviceClass, EWB.SL))
                    return descriptor.LL == 2 && descriptor.WL == 255 && descriptor.QL == 66 && descriptor.BL == 1;

                if (AVB.I (this.deviceClass, EWB.HL))
                    return descriptor.LL == 2 && descriptor.WL == 255 && descriptor.QL == 254 && descriptor.BL == 2;

                if (AVB.I (this.deviceClass, EWB.TL))
                    return descriptor.LL == 2 && descriptor.WL == 8 && descriptor.QL == 6 && descriptor.BL == 80;

                if (AVB.I (this.deviceClass, EWB.JL))
                    return descriptor.WL == 9;

                return false;
            }

            public void Reset()
            {
                IOKitNative.IOIteratorReset (this.iterator);
            }
        }

        /// <summary>
        /// With no class given, Guid.Empty turns filtering off.
        /// </summary>
        public DeviceList (IOIterator iterator) : this (iterator, Guid.Empty)
        {
        }

        public DeviceList (IOIterator iterator, Guid deviceClass)
        {
            this.iterator = iterator;
            this.deviceClass = deviceClass;
        }

        public IEnumerator<NQB.KWB> GetEnumerator()
        {
            return new Enumerator (this.iterator, this.deviceClass);
        }

        System.Collections.IEnumerator
            System.Collections.IEnumerable.GetEnumerator()
        {
            return new Enumerator (this.iterator, this.deviceClass);
        }
    }
}
