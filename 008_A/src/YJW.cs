/*
 * Process-wide COM server housekeeping: a lock count that raises Released when it returns to zero,
 * a periodic timer that forces garbage collection, a shared list of class factories, command-line
 * switch lookup, and registry writers for entries under HKEY_CLASSES_ROOT. Timer and factory
 * handling run under syncRoot, and the key names, value names and formats come from RTW's string
 * table by offset. I(int) checks a switch and starts the timer, and bq stops the timer and
 * disposes the factories.
 */
using System;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;

namespace A
{
    public static class YJW
    {
        private const int LockIncrement = 1;
        /// <summary>
        /// Changed only by Z(bool), using Interlocked under syncRoot; LockCount reads it without
        /// the lock.
        /// </summary>
        private static int lockCount;
        /// <summary>
        /// Replaced by bo and cleared by bq, both under syncRoot.
        /// </summary>
        private static System.Threading.Timer timer;
        private static EventHandler released;
        private static EJW classFactories = new EJW();
        private static readonly object syncRoot = new object();

        // Methods
        public static void I(object state)
        {
            GC.Collect();
        }

        /// <summary>
        /// Returns whether the switch named by RTW.I(147) is present, and starts the collection
        /// timer with the given period either way.
        /// </summary>
        public static bool I(int period)
        {
            bool num = bp();
            bo(period);
            return num;
        }

        /// <summary>
        /// Starts the timer with a 20000 ms period, which gives one collection every 20 seconds.
        /// </summary>
        public static void I()
        {
            bo(20000);
        }

        /// <summary>
        /// Calls WL on each registered factory in list order, then disposes any previous timer and
        /// starts a new one. The first tick and each later tick are period ms apart, so 20000 gives
        /// ticks at 20 s, 40 s and 60 s. Holding syncRoot keeps bq from interleaving with a
        /// restart.
        /// </summary>
        public static void bo(int period)
        {
            object obj = YJW.syncRoot;
            Monitor.Enter(obj);
            try
            {
                using (List<KJW>.Enumerator enumerator = YJW.ClassFactories.Items.GetEnumerator())
                {
                    KJW current;
                    while (enumerator.MoveNext())
                    {
                        current = enumerator.Current;
                        current.WL();
                    }
                }
                // Disposing the old timer first keeps a restart from leaving two timers running.
                if (timer != null)
                {
                    timer.Dispose();
                }
                timer = new System.Threading.Timer(new TimerCallback(YJW.I), null, period, period);
            }
            finally
            {
                Monitor.Exit(obj);
            }
        }

        /// <summary>
        /// Looks the switch up with - or / prefixes, ignoring case; the text after the name is
        /// discarded.
        /// </summary>
        public static bool bp()
        {
            string empty = string.Empty;
            return I(RTW.I(147), out empty);
        }

        /// <summary>
        /// Same as I(int) with a 20000 ms period.
        /// </summary>
        public static bool Z()
        {
            return I(20000);
        }

        /// <summary>
        /// Clears the timer field before disposing the old timer, then disposes every factory; the
        /// disposed factories are not removed from the list.
        /// </summary>
        public static void bq()
        {
            object obj = YJW.syncRoot;
            Monitor.Enter(obj);
            try
            {
                System.Threading.Timer current = timer;
                if (current != null)
                {
                    timer = KTW.I;
                    current.Dispose();
                }
                using (List<KJW>.Enumerator enumerator = YJW.ClassFactories.Items.GetEnumerator())
                {
                    KJW factory;
                    while (enumerator.MoveNext())
                    {
                        factory = enumerator.Current;
                        factory.Dispose();
                    }
                }
            }
            finally
            {
                Monitor.Exit(obj);
            }
        }

        public static bool I(string name, out string value)
        {
            string argument = name;
            char[] prefixes = new char[2];
            prefixes[0] = '-';
            prefixes[1] = '/';

            return YJW.FindArgument(argument, prefixes, true, out value);
        }

        /// <summary>
        /// Scans every command-line argument, starting with the program path. An argument counts
        /// only if its first character is one of the prefixes and, once that character is dropped
        /// and the rest trimmed, it starts with name. The rest becomes value: name run with
        /// argument /runFast gives Fast, and -run alone gives an empty string. The first match
        /// wins.
        /// </summary>
        private static bool FindArgument(string name, char[] prefixes, bool ignoreCase, out string value)
        {
            List<char> prefixList = new List<char>(prefixes);
            string[] arguments = Environment.GetCommandLineArgs();
            StringComparison comparison = StringComparison.CurrentCulture;
            if (ignoreCase)
            {
                comparison = StringComparison.CurrentCultureIgnoreCase;
            }
            string[] array = arguments;
            for (int i = 0; i < array.Length; i++)
            {
                string x = array[i];
                if (prefixList.IndexOf(x[0]) >= 0)
                {
                    string text = x.Substring(1).Trim();
                    if (text.StartsWith(name, comparison))
                    {
                        value = text.Substring(name.Length);
                        return true;
                    }
                }
            }
            value = string.Empty;
            return false;
        }

        /// <summary>
        /// Recreates the per-id key from scratch. The old subtree is deleted, ignoring any failure
        /// such as a missing key, and then the key is created with the RTW.I(182) value set to an
        /// empty string. The id is formatted with RTW.I(179).
        /// </summary>
        public static void I(Guid id)
        {
            string keyPath = ATW.I(RTW.I(166), id.ToString(RTW.I(179)));
            try
            {
                Registry.ClassesRoot.DeleteSubKeyTree(keyPath);
            }
            catch
            {
            }
            RegistryKey key = Registry.ClassesRoot.CreateSubKey(keyPath);
            try
            {
                key.SetValue(RTW.I(182), string.Empty);
            }
            finally
            {
                if (key != null)
                {
                    key.Dispose();
                }
            }
        }

        /// <summary>
        /// Rebuilds the per-id key with name as the default value. RTW.I(240) gets the RTW.I(207)
        /// text when setOption is true and an empty string otherwise, and the RTW.I(182) value
        /// exists only when setMarker is true.
        /// </summary>
        public static void I(Guid id, string name, bool setMarker, bool setOption)
        {
            string keyPath = ATW.I(RTW.I(166), id.ToString(RTW.I(179)));
            try
            {
                Registry.ClassesRoot.DeleteSubKeyTree(keyPath);
            }
            catch
            {
            }
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(keyPath))
            {
                key.SetValue(string.Empty, name);
                string text = string.Empty;
                if (setOption)
                {
                    text = RTW.I(207);
                }
                key.SetValue(RTW.I(240), text);
                if (setMarker)
                {
                    key.SetValue(RTW.I(182), string.Empty);
                }
                else
                {
                    // Passing false means that a missing value is not an error.
                    key.DeleteValue(RTW.I(182), false);
                }
                int num;
                // Stores 2 when the type obtained from GTW.I marshals to 4 bytes or fewer, and 3
                // when it is larger.
                if (Marshal.SizeOf(Type.GetTypeFromHandle(GTW.I())) <= 4)
                {
                    num = 2;
                }
                else
                {
                    num = 3;
                }

                key.SetValue(RTW.I(251), num);
                key.SetValue(RTW.I(296), 1);
            }
        }

        /// <summary>
        /// Rebuilds the per-id key with name as both the default value and the RTW.I(313) value.
        /// </summary>
        public static void Z(Guid id, string name)
        {
            string keyPath = ATW.I(RTW.I(166), id.ToString(RTW.I(179)));
            try
            {
                Registry.ClassesRoot.DeleteSubKeyTree(keyPath);
            }
            catch
            {
            }
            RegistryKey key = Registry.ClassesRoot.CreateSubKey(keyPath);
            try
            {
                key.SetValue(string.Empty, name);
                key.SetValue(RTW.I(313), name);
            }
            finally
            {
                if (key != null)
                {
                    key.Dispose();
                }
            }
        }

        /// <summary>
        /// Registers type under its own GUID, with no application id and without the server subkey.
        /// </summary>
        public static void I(Type type)
        {
            YJW.I(type, Guid.Empty, false);
        }

        /// <summary>
        /// Rejects a null type with ArgumentException before touching the registry.
        /// </summary>
        public static void I(Type type, Guid appId, bool withServerKey)
        {
            YJW.CheckType(type, RTW.I(338));
            YJW.I(type, type.GUID, appId, withServerKey);
        }

        /// <summary>
        /// Creates or opens the class key for classId and points it at the file that holds type's
        /// assembly. The RTW.I(354) subtree is deleted, and RTW.I(383) is recreated with that path
        /// as an expandable string. The RTW.I(410) subkey, with its DWORD 1 and a formatted path,
        /// is written when withServerKey is true and deleted otherwise. RTW.I(494) always gets a
        /// formatted path, and the application id is written only when ZTW.I returns true for appId
        /// and Guid.Empty.
        /// </summary>
        public static void I(Type type, Guid classId, Guid appId, bool withServerKey)
        {
            using (RegistryKey registryKey = Registry.ClassesRoot.CreateSubKey(ATW.I(RTW.I(341), classId.ToString(RTW.I(179)))))
            {
                string location = Assembly.GetAssembly(type).Location;
                try
                {
                    // Any failure, including a missing subtree, is ignored, so registration can
                    // run repeatedly.
                    registryKey.DeleteSubKeyTree(RTW.I(354));
                }
                catch
                {
                }
                RegistryKey subKey = registryKey.CreateSubKey(RTW.I(383));
                try
                {
                    subKey.SetValue(string.Empty, location, RegistryValueKind.ExpandString);
                }
                finally
                {
                    if (subKey != null)
                    {
                        subKey.Dispose();
                    }
                }
                if (withServerKey)
                {
                    using (RegistryKey registryKey2 = registryKey.CreateSubKey(RTW.I(410)))
                    {
                        registryKey2.SetValue(RTW.I(429), 1, RegistryValueKind.DWord);
                        registryKey2.SetValue(RTW.I(444), string.Format(RTW.I(471), location), RegistryValueKind.ExpandString);
                    }
                }
                else
                {
                    try
                    {
                        registryKey.DeleteSubKeyTree(RTW.I(410));
                    }
                    catch
                    {
                    }
                }
                registryKey.SetValue(RTW.I(494), string.Format(RTW.I(525), location), RegistryValueKind.ExpandString);
                if (ZTW.I(appId, Guid.Empty))
                {
                    registryKey.SetValue(RTW.I(544), appId.ToString(RTW.I(179)));
                }
            }
        }

        /// <summary>
        /// Same class-key update as the four-argument I, except that the RTW.I(383) subtree is
        /// deleted rather than recreated and the RTW.I(354) subtree is left alone.
        /// </summary>
        public static void Z(Type type, Guid appId, bool withServerKey)
        {
            YJW.CheckType(type, RTW.I(338));
            RegistryKey classKey = Registry.ClassesRoot.CreateSubKey(ATW.I(RTW.I(341), type.GUID.ToString(RTW.I(179))));
            try
            {
                string location = Assembly.GetAssembly(type).Location;
                try
                {
                    classKey.DeleteSubKeyTree(RTW.I(383));
                }
                catch
                {
                }
                if (withServerKey)
                {
                    using (RegistryKey registryKey = classKey.CreateSubKey(RTW.I(410)))
                    {
                        registryKey.SetValue(RTW.I(429), 1, RegistryValueKind.DWord);
                        registryKey.SetValue(RTW.I(444), string.Format(RTW.I(471), location), RegistryValueKind.ExpandString);
                    }
                }
                else
                {
                    try
                    {
                        classKey.DeleteSubKeyTree(RTW.I(410));
                    }
                    catch
                    {
                    }
                }
                classKey.SetValue(RTW.I(494), string.Format(RTW.I(525), location), RegistryValueKind.ExpandString);
                if (ZTW.I(appId, Guid.Empty))
                {
                    classKey.SetValue(RTW.I(544), appId.ToString(RTW.I(179)));
                }
            }
            finally
            {
                if (classKey != null)
                {
                    classKey.Dispose();
                }
            }
        }

        /// <summary>
        /// Only deletes the RTW.I(354) subtree and writes the application id when ZTW.I returns
        /// true for appId and Guid.Empty; the other class-key values stay as they are.
        /// </summary>
        public static void I(Type type, Guid appId)
        {
            YJW.CheckType(type, RTW.I(338));
            RegistryKey classKey = Registry.ClassesRoot.CreateSubKey(ATW.I(RTW.I(341), type.GUID.ToString(RTW.I(179))));
            try
            {
                string location = Assembly.GetAssembly(type).Location;
                try
                {
                    classKey.DeleteSubKeyTree(RTW.I(354));
                }
                catch
                {
                }
                if (ZTW.I(appId, Guid.Empty))
                {
                    classKey.SetValue(RTW.I(544), appId.ToString(RTW.I(179)));
                }
            }
            finally
            {
                if (classKey != null)
                {
                    classKey.Dispose();
                }
            }
        }

        /// <summary>
        /// Deletes the whole class key for type's GUID. A null type throws from CheckType before
        /// the try, while registry failures such as an absent key are only written to Trace.
        /// </summary>
        public static void Z(Type type)
        {
            YJW.CheckType(type, RTW.I(338));
            try
            {
                string format = RTW.I(341);
                Guid gUID = type.GUID;

                string keyPath = ATW.I(format, gUID.ToString(RTW.I(179)));
                Registry.ClassesRoot.DeleteSubKeyTree(keyPath);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
        }

        private static void CheckType(Type type, string paramName)
        {
            if ((object)type == null)
            {
                throw new ArgumentException(RTW.I(555), paramName);
            }
        }

        /// <summary>
        /// Adjusts the lock count under syncRoot and returns the new value. When that value is 0,
        /// Released fires after the lock is released, so handlers run without holding it. For
        /// example, two live JJW objects give a count of 2, and disposing both yields 1 and then 0,
        /// with the second call raising Released. Reaching 0 by incrementing from -1 raises it as
        /// well.
        /// </summary>
        public static int Z(bool increment)
        {
            int result;
            object obj = YJW.syncRoot;
            Monitor.Enter(obj);
            try
            {
                if (increment)
                {
                    result = Interlocked.Increment(ref YJW.lockCount);
                }
                else
                {
                    result = Interlocked.Decrement(ref YJW.lockCount);
                }
            }
            finally
            {
                Monitor.Exit(obj);
            }
            if (result == 0)
            {
                YJW.OnReleased(EventArgs.Empty);
            }
            return result;
        }

        /// <summary>
        /// Forwards to Z(bool) and returns the new count.
        /// </summary>
        public static int DL(bool increment)
        {
            int count = YJW.Z(increment);
            return count;
        }

        /// <summary>
        /// Starts a one-shot timer; after interval ms its handler disposes it and decrements the
        /// lock count once. The checked cast from int to double cannot overflow.
        /// </summary>
        public static void Z(int interval)
        {
            System.Timers.Timer timer = new System.Timers.Timer();
            timer.AutoReset = false;
            timer.Interval = checked((double)interval);
            timer.Start();
            timer.Elapsed += new ElapsedEventHandler(YJW.OnTimerElapsed);
        }

        /// <summary>
        /// HTW.I recovers the firing timer from sender, so the timer is disposed before the count
        /// drops.
        /// </summary>
        private static void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            System.Timers.Timer elapsedTimer = HTW.I(sender);
            elapsedTimer.Dispose();
            YJW.DL(false);
        }

        /// <summary>
        /// Reads the field once into a local, so a concurrent remove between the null check and the
        /// call cannot clear the delegate being invoked; handlers receive null as the sender.
        /// </summary>
        private static void OnReleased(EventArgs e)
        {
            EventHandler handler = YJW.released;
            if (handler != null)
            {
                handler(null, e);
            }
        }

        /// <summary>
        /// One EJW for the whole process; bo and bq visit the factories added here.
        /// </summary>
        public static EJW ClassFactories
        {
            get
            {
                return YJW.classFactories;
            }
        }

        /// <summary>
        /// Unlocked read of the current count.
        /// </summary>
        public static int LockCount
        {
            get
            {
                return YJW.lockCount;
            }
        }

        /// <summary>
        /// Lock-free subscription: each accessor builds the combined or reduced delegate from the
        /// value it read and installs it with CompareExchange only if the field still holds that
        /// value. Otherwise it retries with the newer value, so concurrent adds and removes are not
        /// lost. TTW.I turns the Delegate result back into an EventHandler.
        /// </summary>
        public static event EventHandler Released
        {
            add
            {
                EventHandler current = YJW.released;
                EventHandler previous;
                do
                {
                    previous = current;

                    current = Interlocked.CompareExchange<EventHandler>(ref YJW.released, TTW.I(Delegate.Combine(previous, value)), current);
                }
                while ((object)current != (object)previous);
            }
            remove
            {
                EventHandler current = YJW.released;
                EventHandler previous;
                do
                {
                    previous = current;
                    current = Interlocked.CompareExchange<EventHandler>(ref YJW.released, TTW.I(Delegate.Remove(previous, value)), current);
                }
                while ((object)current != (object)previous);
            }
        }
    }
}
