/*
 * Watches IOKit for services matching IOKitConstants.MatchingClassName and keeps each one as an
 * NQB.LQB, cached by registry path. It reports each arrival and departure. Start tears down any
 * earlier watch and queues Run on the thread pool. Register builds a notification port, attaches
 * the port's run-loop source to the UYW.QL value and arms add and remove notifications, and Run
 * then calls UYW.Z on that same thread. The add callback builds devices through CreateDevice, and
 * the remove callback finds them again through pathsByHandle; both report through RaiseChanged.
 */
using System;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using ZALRELIN.Device;
using ZALRELIN.Device.Internal;
using FRX = ZALRELIN.Serialization.NSDictionary;

namespace A
{
    internal static class DeviceWatcher
    {
        /// <summary>
        /// Serialises Start and Stop, so a restart cannot interleave with a teardown of
        /// notificationPort and runLoop.
        /// </summary>
        private static readonly object syncRoot = new object ();

        private static IOObject notificationPort;
        /// <summary>
        /// Set by Register on the pool thread and read by Stop, so the port's source is detached
        /// from the same loop it was added to.
        /// </summary>
        private static IntPtr runLoop;
        /// <summary>
        /// The delegates handed to native code are held in static fields so they stay reachable
        /// while IOKit may still call them; a collected delegate would leave IOKit calling a freed
        /// thunk.
        /// </summary>
        private static ServiceMatchingCallback addedCallback;
        private static ServiceMatchingCallback removedCallback;
        /// <summary>
        /// Keyed by registry path and guarded, together with pathsByHandle, by locking this
        /// dictionary. CreateDevice adds or replaces entries, and nothing in this class removes
        /// them, so a departed device is still returned by GetDevice for its path.
        /// </summary>
        private static Dictionary <string, NQB.LQB> devicesByPath = new Dictionary <string, NQB.LQB> ();
        /// <summary>
        /// Set only when Start gets a non-null argument, so Start(null) keeps the handler from an
        /// earlier call.
        /// </summary>
        private static NQB.SQB changeHandler;
        /// <summary>
        /// Maps the raw native handle recorded by CreateDevice to device.l, so the remove callback,
        /// which only receives service handles, can find the device again.
        /// </summary>
        private static Dictionary <IntPtr, string> pathsByHandle = new Dictionary <IntPtr, string> ();

        public static bool Start (NQB.SQB handler)
        {
            if (handler != null)
                DeviceWatcher.changeHandler = handler;

            lock (DeviceWatcher.syncRoot)
            {
                // Removes any earlier port first, so calling Start twice leaves one set of
                // notifications; Stop takes syncRoot again, which works because C# locks are
                // reentrant.
                DeviceWatcher.Stop ();

                // The WaitCallback is built once and reused across restarts.
                if (DeviceWatcher.runCallback == null)
                    DeviceWatcher.runCallback = new WaitCallback (Run);

                ThreadPool.QueueUserWorkItem (DeviceWatcher.runCallback, GVB.I);
            }

            // Always returns true; failures inside Register on the pool thread are not reported
            // back to the caller.
            return true;
        }

        private static void Run(object state)
        {
            // Register must run on this thread before UYW.Z, because it stores this thread's
            // UYW.QL value in runLoop.
            DeviceWatcher.Register ();
            UYW.Z ();
        }

        public static void Stop ()
        {
            lock (DeviceWatcher.syncRoot)
            {
                // Acts only when ZYN.I accepts notificationPort, so a Stop before any Start, or a
                // second Stop, does nothing.
                if (ZYN.I (DeviceWatcher.notificationPort))
                {
                    IntPtr source = IOKitNative.IONotificationPortGetRunLoopSource (DeviceWatcher.notificationPort);

                    // The source is taken from the port, so it is passed to UYW.Z while the port
                    // still exists, before IONotificationPortDestroy.
                    if (SVB.I (source, IntPtr.Zero))
                        UYW.Z (DeviceWatcher.runLoop, source, BVB.I (2223));

                    IOKitNative.IONotificationPortDestroy (DeviceWatcher.notificationPort);
                    // Resetting to ZVB.I is what makes a repeated Stop skip this block.
                    DeviceWatcher.notificationPort = ZVB.I;
                    UYW.VL (DeviceWatcher.runLoop);
                }
            }
        }

        private static void Register()
        {
            IntPtr masterPort;
            IOReturn result;

            // Registration goes ahead only when IOMasterPort returns IOReturn.I and SVB.I accepts
            // the port; otherwise the code is written to the console and nothing is registered.
            if ((result = IOKitNative.IOMasterPort (0, out masterPort)) == IOReturn.I && SVB.I (masterPort, IntPtr.Zero))
            {
                DeviceWatcher.notificationPort = IOKitNative.IONotificationPortCreate (masterPort);

                if (ZYN.I (DeviceWatcher.notificationPort))
                {
                    IntPtr source = IOKitNative.IONotificationPortGetRunLoopSource (DeviceWatcher.notificationPort);

                    if (SVB.I (source, IntPtr.Zero))
                    {
                        DeviceWatcher.runLoop = UYW.QL ();
                        UYW.I (DeviceWatcher.runLoop, source, BVB.I (2223));

                        // The delegate is built once and reused, so every restart hands IOKit the
                        // same callback object that the static fields keep alive.
                        if (DeviceWatcher.addedDelegate == null)
                            DeviceWatcher.addedDelegate = new ServiceMatchingCallback (DeviceWatcher.OnDevicesAdded);

                        DeviceWatcher.addedCallback = DeviceWatcher.addedDelegate;
                        IntPtr addedIterator;

                        // IOServiceAddMatchingNotification consumes the matching dictionary, so
                        // each registration builds its own with IOServiceMatching.
                        result = IOKitNative.IOServiceAddMatchingNotification (DeviceWatcher.notificationPort, BVB.I (2266), IOKitNative.IOServiceMatching (IOKitConstants.MatchingClassName), DeviceWatcher.addedCallback, IntPtr.Zero, out addedIterator);
                        // Reading the iterator right away reports services that are already
                        // present. It also arms the notification, because IOKit delivers later
                        // matches only after the iterator has been read to its end.
                        DeviceWatcher.OnDevicesAdded (IntPtr.Zero, addedIterator);

                        if (DeviceWatcher.removedDelegate == null)
                            DeviceWatcher.removedDelegate = new ServiceMatchingCallback (DeviceWatcher.OnDevicesRemoved);

                        DeviceWatcher.removedCallback = DeviceWatcher.removedDelegate;

                        IntPtr removedIterator;
                        result = IOKitNative.IOServiceAddMatchingNotification (DeviceWatcher.notificationPort, BVB.I (2305), IOKitNative.IOServiceMatching (IOKitConstants.MatchingClassName), DeviceWatcher.removedCallback, IntPtr.Zero, out removedIterator);
                        // The empty loop only reads the removal iterator to its end, which arms
                        // the removal notification; services in it at this point are not reported.
                        foreach (IOObject service in new IOObjectList (removedIterator, false))
                        {
                        }
                    }
                }

                // The master port is released once registration has been tried, whether or not the
                // notification port could be created.
                IOReturn releaseResult = IOKitNative.MachPortDeallocate (IOKitNative.MachTaskSelf (), masterPort);
            }
            else
                Console.WriteLine (BVB.I (2342), result);
        }

        /// <summary>
        /// Backing field for DeviceChanged. RaiseChanged reads it without a lock, and only the
        /// compare-exchange loops replace it.
        /// </summary>
        private static UsbChangedHandler deviceChanged;
        private static WaitCallback runCallback;
        private static ServiceMatchingCallback addedDelegate;
        private static ServiceMatchingCallback removedDelegate;

        /// <summary>
        /// Returns VVB.I applied to device.I for a cached or creatable device, and null when
        /// GetDevice finds none.
        /// </summary>
        public static IOObject GetDeviceHandle (string path)
        {
            NQB.LQB device = GetDevice (path);
            
            if (device != null)
                return VVB.I (device.I);

            return null;
        }

        /// <summary>
        /// Looks in devicesByPath first; on a miss it resolves the path with NQB.cs and builds the
        /// device with CreateDevice, which also caches it. The lock covers only the lookup, so
        /// creation runs unlocked. Returns null when neither step yields a device.
        /// </summary>
        public static NQB.LQB GetDevice (string path)
        {
            NQB.LQB device;
            bool cached;

            lock (devicesByPath)
                cached = devicesByPath.TryGetValue (path, out device);

            if (!cached)
            {
                IOObject service = NQB.cs (path);

                if (service != null)
                    device = CreateDevice (service);
            }

            return device;
        }

        /// <summary>
        /// Builds an NQB.LQB from a service's properties, registry path, name and class, collects
        /// conforming children into device.aj, and caches the result. Returns null when ZYN.I
        /// rejects the service or IORegistryEntryCreateCFProperties does not return IOReturn.I.
        /// </summary>
        public static NQB.LQB CreateDevice (IOObject service)
        {
            if (ZYN.I (service))
            {
                FRX properties;
                IOReturn result = IOKitNative.IORegistryEntryCreateCFProperties (service, out properties, IOKitConstants.DefaultAllocator, 0);

                if (result == IOReturn.I)
                {
                    // The buffers use 512 and 256, the same sizes that IOStringTMarshaler and
                    // IONameTMarshaler report for their native data.
                    StringBuilder pathBuilder = new StringBuilder (512);
                    result = IOKitNative.IORegistryEntryGetPath (service, IOKitConstants.ServicePlane, pathBuilder);

                    string path = pathBuilder.ToString();
                    StringBuilder nameBuilder = new StringBuilder (256);
                    result = IOKitNative.IORegistryEntryGetName (service, nameBuilder);
                    StringBuilder classBuilder = new StringBuilder (256);
                    result = IOKitNative.IOObjectGetClass (service, classBuilder);
                    
                    // A second wrapper over the same handle that owns it. Retain adds the
                    // reference this wrapper gives back through IOObjectRelease, so the reference
                    // behind service and the one behind the device are counted separately.
                    IOObject handle = new IOObject (service.DangerousGetHandle (), true);
                    handle.Retain ();

                    NQB.LQB device = new NQB.LQB (handle, path, nameBuilder.ToString(), properties);
                    device.DL = classBuilder.ToString ();

                    IntPtr childIterator;
                    // Only children in IOKitConstants.ServicePlane are visited; if the iterator
                    // cannot be created, the device is still cached, with nothing added to
                    // device.aj.
                    result = IOKitNative.IORegistryEntryGetChildIterator (service, IOKitConstants.ServicePlane, out childIterator);

                    if (result == IOReturn.I)
                    {
                        foreach (IOObject child in new IOObjectList (childIterator, false))
                        {
                            FRX childProperties;

                            if ((result = IOKitNative.IORegistryEntryCreateCFProperties (child, out childProperties, IOKitConstants.DefaultAllocator, 0)) == IOReturn.I)
                            {
                                // Children whose properties cannot be read, or that do not conform
                                // to IOKitConstants.ConformingClassName, are skipped.
                                bool conforms = IOKitNative.IOObjectConformsTo (child, IOKitConstants.ConformingClassName);

                                if (conforms)
                                {
                                    NQB.DQB descriptor = new NQB.DQB (childProperties);
                                    device.aj.Add (descriptor);
                                }
                            }
                        }
                    }

                    // Both maps are written under one lock, so a lookup never sees one updated
                    // without the other.
                    lock (devicesByPath)
                    {
                        devicesByPath [path] = device;
                        // The key is the raw handle of service, which equals the new wrapper's
                        // handle because the wrapper was built from service.DangerousGetHandle.
                        pathsByHandle [service.DangerousGetHandle ()] = device.l;
                    }

                    return device;
                }
            }

            return null;
        }

        /// <summary>
        /// Called by IOKit with new matches, and once directly from Register with refCon zero.
        /// Every service is built and cached, but a device with device.ai set is not announced.
        /// </summary>
        private static void OnDevicesAdded (IntPtr refCon, IntPtr iterator)
        {
            foreach (IOObject service in new IOObjectList (iterator, false))
            {
                NQB.LQB device = DeviceWatcher.CreateDevice (service);

                if (device != null)
                {
                    if (!device.ai)
                        DeviceWatcher.RaiseAdded (device);
                }
            }
        }

        /// <summary>
        /// For each departed service, looks up the path by raw handle, announces the removal,
        /// closes device.I and replaces it with HVB.I, then drops the handle mapping. Services that
        /// CreateDevice never recorded are ignored.
        /// </summary>
        private static void OnDevicesRemoved (IntPtr refCon, IntPtr iterator)
        {
            foreach (IOObject service in new IOObjectList (iterator, false))
            {
                IntPtr handle = service.DangerousGetHandle ();
                string path;

                bool known;

                lock (devicesByPath)
                    known = pathsByHandle.TryGetValue (handle, out path);

                if (known)
                {
                    // GetDevice normally returns the cached object, since nothing in this class
                    // removes it. If GetDevice returns null, no event is raised, but the mapping
                    // is still removed.
                    NQB.LQB device = DeviceWatcher.GetDevice (path);

                    if (device != null)
                    {
                        DeviceWatcher.RaiseRemoved (device);

                        // Closing after the event lets handlers still use device.I while they
                        // handle the removal.
                        if (device.I != null)
                        {
                            device.I.Close ();
                            device.I = HVB.I;
                        }
                    }

                    bool removed;

                    lock (devicesByPath)
                        removed = pathsByHandle.Remove (handle);
                }
            }
        }

        /// <summary>
        /// Lock-free add and remove: each loop reads the field, builds a new delegate through TVB.I
        /// and swaps it in only if the field still holds what was read. If another thread changed
        /// it in between, CompareExchange returns that newer value, which differs from current, and
        /// the loop retries.
        /// </summary>
        public static event UsbChangedHandler DeviceChanged
        {
            add
            {
                UsbChangedHandler observed, current;

                do
                {
                    current = observed = DeviceWatcher.deviceChanged;
                    observed = Interlocked.CompareExchange (ref DeviceWatcher.deviceChanged, TVB.I (current + value), observed);

                } while (!ReferenceEquals (observed, current));
            }

            remove
            {
                UsbChangedHandler observed, current;

                do
                {
                    current = observed = DeviceWatcher.deviceChanged;
                    observed = Interlocked.CompareExchange (ref DeviceWatcher.deviceChanged, TVB.I (current - value), observed);

                } while (!ReferenceEquals (observed, current));
            }
        }

        /// <summary>
        /// Whether a process of that name (without its extension) runs; ControlService asks it
        /// before it starts a program again.
        /// </summary>
        public static bool IsProcessRunning (string name)
        {
            // A null or empty name returns false without any query; otherwise any match counts, so
            // two processes with that name give a length of 2 and true.
            return !string.IsNullOrEmpty (name) && System.Diagnostics.Process.GetProcessesByName (name).Length > 0;
        }

        private static void RaiseAdded (NQB.LQB device) { DeviceWatcher.RaiseChanged (device, true); }
        private static void RaiseRemoved (NQB.LQB device) { DeviceWatcher.RaiseChanged (device, false); }

        /// <summary>
        /// Invokes event subscribers first, then the Start handler with a new NQB.KWB built from
        /// device.I, device.l and device.ac.
        /// </summary>
        private static void RaiseChanged (NQB.LQB device, bool added)
        {
            // Copying the field to a local means a concurrent remove cannot make it null between
            // the check and the call.
            UsbChangedHandler handler = deviceChanged;

            if (handler != null)
                handler (device, added);

            if (changeHandler != null)
                changeHandler (new NQB.KWB (device.I, device.l, device.ac, NQB.VQB.Z), added);
        }
    }
}
