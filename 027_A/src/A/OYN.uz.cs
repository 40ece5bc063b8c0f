/*
 * Provides process-wide application services from static state: a message loop, exit and exception
 * hooks, and cached path, company, product and version strings. Run records the current thread id,
 * then calls PumpMessage repeatedly until exitRequested becomes true; ExitThread sets it, and so
 * does a message whose value is 0x12. When JEN.LL is false, the loop and the pump do nothing. The
 * name and version properties fill their fields lazily under syncRoot, trying an entry-assembly
 * attribute first, then the file version info, then the entry type's namespace or a fixed string.
 * ThreadException and Idle are raised from the pump, and their handlers are swapped in without a
 * lock.
 */
namespace A
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;
    using System.Text;
    using System.Threading;

    public static class ApplicationHelper
    {
        /// <summary>
        /// Set by ExitThread or PumpMessage and never cleared, so once it is true any later Run
        /// returns without pumping.
        /// </summary>
        private static bool exitRequested;
        /// <summary>
        /// Written by Run before its loop starts and read by ExitThread; if ExitThread is called
        /// before Run, it passes 0.
        /// </summary>
        private static int threadId;
        private static string executablePath;
        private static string startupPath;
        private static string companyName;
        private static string productName;
        /// <summary>
        /// Holds the FileVersionInfo as an object; GetVersionInfo fills it once.
        /// </summary>
        private static object versionInfo;
        private static string productVersion;
        private static System.Type entryType;
        /// <summary>
        /// Guards the lazy fields filled by GetVersionInfo, GetEntryType, CompanyName, ProductName
        /// and ProductVersion. Monitor locks are re-entrant, so these members can call each other
        /// while holding it. ExecutablePath and StartupPath fill their caches without this lock.
        /// </summary>
        private static object syncRoot = new object();
        /// <summary>
        /// Backing delegates for the two events; each is copied to a local before invoking, so a
        /// handler removed on another thread cannot leave a null to call.
        /// </summary>
        private static ThreadExceptionEventHandler threadException;
        private static EventHandler idle;

        public static void ExitThread()
        {
            exitRequested = true;
            if (JEN.LL)
            {
                // Passes the recorded thread id and 18 to OEN.I; 18 is the same number (0x12) that
                // PumpMessage compares against before setting exitRequested.
                OEN.I(threadId, 18, 0, 0);
            }
        }

        public static void PumpMessage()
        {
            if (JEN.LL)
            {
                // The message struct is filled in by the OEN.I call below and reused by every
                // later step.
                OEN.MSG msg = default(OEN.MSG);
                // When this call returns true, msg is processed; when it returns false, Idle is
                // raised and OEN.I() is called instead.
                if (OEN.I(ref msg, OEN.az, 0, 0, 0))
                {
                    // The unicode flag picks between the DL and Z members for both calls that
                    // follow, so both steps use the same variant. It is true only when AFN.I of
                    // the window handle and IntPtr.Zero and OEN.I on that handle both return true.
                    bool unicode = AFN.I(msg.hwnd, IntPtr.Zero) && OEN.I(new HandleRef(null, msg.hwnd));
                    if (unicode)
                    {
                        OEN.DL(ref msg, OEN.az, 0, 0);
                    }
                    else
                    {
                        OEN.Z(ref msg, OEN.az, 0, 0);
                    }
                    // A message with value 0x12 is not passed on; it only sets exitRequested, so
                    // Run's loop ends after this pass.
                    if (msg.message != 0x12)
                    {
                        OEN.I(ref msg);
                        // An exception thrown by the DL or Z call is caught and handed to
                        // OnThreadException; if no handler is subscribed, the exception is dropped
                        // and the loop continues.
                        try
                        {
                            if (unicode)
                            {
                                OEN.DL(ref msg);
                            }
                            else
                            {
                                OEN.Z(ref msg);
                            }
                        }
                        catch (Exception exception)
                        {
                            OnThreadException(exception);
                        }
                    }
                    else
                    {
                        exitRequested = true;
                    }
                }
                else
                {
                    OnIdle(EventArgs.Empty);
                    OEN.I();
                }
            }
        }

        public static void Run()
        {
            if (JEN.LL)
            {
                // threadId is stored before the loop begins, so ExitThread called during the loop
                // has this thread's id to pass.
                threadId = OEN.es();
                while (!exitRequested)
                {
                    PumpMessage();
                }
            }
        }

        public static void OnThreadException(Exception exception)
        {
            // The sender passed to handlers is the current thread, not this class; the Idle raise
            // below follows the same pattern.
            ThreadExceptionEventHandler handler = threadException;
            if (handler != null)
            {
                handler(Thread.CurrentThread, new ThreadExceptionEventArgs(exception));
            }
        }

        public static void OnIdle(EventArgs e)
        {
            EventHandler handler = idle;
            if (handler != null)
            {
                handler(Thread.CurrentThread, e);
            }
        }

        internal static string GetFullPath(string path)
        {
            string str = path;
            // Only the Path.GetFullPath result is returned; that call throws for null or malformed
            // paths.
            str = Path.GetFullPath(path);
            return str;
        }

        private static FileVersionInfo GetVersionInfo()
        {
            lock (syncRoot)
            {
                // The FileVersionInfo is read once; later calls reuse the cached object.
                if (versionInfo == null)
                {
                    // The entry type's module file is preferred, and ExecutablePath is used only
                    // when no entry type is found. ExecutablePath is then read while syncRoot is
                    // held, although it takes no lock itself.
                    System.Type type = GetEntryType();
                    if (type != null)
                    {
                        versionInfo = FileVersionInfo.GetVersionInfo(type.Module.FullyQualifiedName);
                    }
                    else
                    {
                        versionInfo = FileVersionInfo.GetVersionInfo(ExecutablePath);
                    }
                }
            }
            // The cached object is passed through JFN.I before it is returned.
            return JFN.I(versionInfo);
        }

        private static System.Type GetEntryType()
        {
            lock (syncRoot)
            {
                // If there is no entry assembly, entryType stays null and the lookup is repeated
                // on every call.
                if (entryType == null)
                {
                    Assembly entryAssembly = Assembly.GetEntryAssembly();
                    if (entryAssembly != null)
                    {
                        // The type that declares the entry-point method; its namespace and module
                        // feed the name fallbacks and GetVersionInfo.
                        entryType = entryAssembly.EntryPoint.ReflectedType;
                    }
                }
            }
            return entryType;
        }

        public static string GetLocalPath(string uriString)
        {
            Uri uri = new Uri(uriString);
            // The Uri's LocalPath and Fragment are both passed to MFN.I, rather than LocalPath
            // alone.
            return MFN.I(uri.LocalPath, uri.Fragment);
        }

        public static string ExecutablePath
        {
            get
            {
                // Filled once without syncRoot; concurrent first calls may each compute it, and
                // the last write is kept.
                if (executablePath == null)
                {
                    Assembly entryAssembly = Assembly.GetEntryAssembly();
                    if (entryAssembly != null)
                    {
                        string escapedCodeBase = entryAssembly.EscapedCodeBase;
                        Uri uri2 = new Uri(escapedCodeBase);
                        // When the code base's scheme matches WFN.I(1), GetLocalPath converts it
                        // to a path; any other scheme is kept as a URI string.
                        if (RFN.I(uri2.Scheme, WFN.I(1)))
                        {
                            executablePath = GetLocalPath(escapedCodeBase);
                        }
                        else
                        {
                            executablePath = uri2.ToString();
                        }
                    }
                    else if (JEN.LL)
                    {
                        // A 260-character buffer is passed to OEN.I along with its capacity, and
                        // the text it holds afterwards is expanded by GetFullPath.
                        StringBuilder lpModuleName = new StringBuilder(260);
                        OEN.I(OEN.az, lpModuleName, lpModuleName.Capacity);
                        executablePath = GetFullPath(lpModuleName.ToString());
                    }
                    else
                    {
                        // Used when there is no entry assembly and JEN.LL is false.
                        executablePath = GetFullPath(Process.GetCurrentProcess().MainModule.FileName);
                    }
                }
                // This check runs on every read, cached or not, but only when the stored value
                // parses as a URI whose scheme matches WFN.I(1); Demand throws SecurityException
                // if the caller lacks PathDiscovery.
                Uri uri = new Uri(executablePath);
                if (RFN.I(uri.Scheme, WFN.I(1)))
                {
                    new FileIOPermission(FileIOPermissionAccess.PathDiscovery, executablePath).Demand();
                }
                return executablePath;
            }
        }

        public static string StartupPath
        {
            get
            {
                // Cached without syncRoot, like ExecutablePath; the stored value is the directory
                // of the module path, not the path itself.
                if (startupPath == null)
                {
                    if (JEN.LL)
                    {
                        StringBuilder lpModuleName = new StringBuilder(260);
                        OEN.I(OEN.az, lpModuleName, lpModuleName.Capacity);
                        startupPath = Path.GetDirectoryName(lpModuleName.ToString());
                    }
                    else
                    {
                        startupPath = Path.GetDirectoryName(GetFullPath(Process.GetCurrentProcess().MainModule.FileName));
                    }
                }
                // Unlike ExecutablePath, this PathDiscovery demand runs on every call regardless
                // of scheme.
                new FileIOPermission(FileIOPermissionAccess.PathDiscovery, startupPath).Demand();
                return startupPath;
            }
        }

        public static string CompanyName
        {
            get
            {
                lock (syncRoot)
                {
                    // Only null triggers a lookup; if the fallbacks end with an empty string it is
                    // cached, but if they end with null the search repeats on the next call.
                    if (companyName == null)
                    {
                        Assembly entryAssembly = Assembly.GetEntryAssembly();
                        if (entryAssembly != null)
                        {
                            // Reads the attributes of the type that NFN.I identifies and uses the
                            // first one's Company value when OFN.I reports more than zero entries.
                            object[] customAttributes = entryAssembly.GetCustomAttributes(System.Type.GetTypeFromHandle(NFN.I()), false);
                            if (customAttributes != null)
                            {
                                if (OFN.I(customAttributes) > 0)
                                {
                                    companyName = IFN.I(customAttributes[0]).Company;
                                }
                            }
                        }
                        // The attribute value is used as it is, while the file version value is
                        // trimmed; an empty result from either source falls through to the next
                        // one.
                        if ((companyName == null) || (companyName.Length == 0))
                        {
                            companyName = GetVersionInfo().CompanyName;
                            if (companyName != null)
                            {
                                companyName = companyName.Trim();
                            }
                        }
                        if ((companyName == null) || (companyName.Length == 0))
                        {
                            System.Type type2 = GetEntryType();
                            if (type2 != null)
                            {
                                string namespace2 = type2.Namespace;
                                // With no namespace, the product name stands in, which may run
                                // ProductName's own lookup while syncRoot is already held.
                                if (string.IsNullOrEmpty(namespace2))
                                {
                                    companyName = ProductName;
                                }
                                else
                                {
                                    // Takes the namespace up to the first occurrence of WFN.I(10),
                                    // or the whole namespace when it does not occur; if it occurs
                                    // at index 0, the result is empty and that empty string is
                                    // cached.
                                    int index = namespace2.IndexOf(WFN.I(10));
                                    if (index != -1)
                                    {
                                        companyName = namespace2.Substring(0, index);
                                    }
                                    else
                                    {
                                        companyName = namespace2;
                                    }
                                }
                            }
                        }
                    }
                }
                return companyName;
            }
        }

        public static string ProductName
        {
            get
            {
                lock (syncRoot)
                {
                    if (productName == null)
                    {
                        Assembly entryAssembly = Assembly.GetEntryAssembly();
                        if (entryAssembly != null)
                        {
                            object[] customAttributes = entryAssembly.GetCustomAttributes(System.Type.GetTypeFromHandle(SFN.I()), false);
                            if (customAttributes != null)
                            {
                                if (OFN.I(customAttributes) > 0)
                                {
                                    productName = XFN.I(customAttributes[0]).Product;
                                }
                            }
                        }
                        if ((productName == null) || (productName.Length == 0))
                        {
                            productName = GetVersionInfo().ProductName;
                            if (productName != null)
                            {
                                productName = productName.Trim();
                            }
                        }
                        if ((productName == null) || (productName.Length == 0))
                        {
                            System.Type type2 = GetEntryType();
                            if (type2 != null)
                            {
                                string namespace2 = type2.Namespace;
                                // With no namespace, the entry type's own name is used.
                                if (string.IsNullOrEmpty(namespace2))
                                {
                                    productName = type2.Name;
                                }
                                else
                                {
                                    // Takes the text after the last occurrence of WFN.I(10). For
                                    // example, in a 10-character namespace whose last occurrence
                                    // is at index 6, Substring(7) gives the final 3 characters.
                                    int index = namespace2.LastIndexOf(WFN.I(10));
                                    // The index < Length - 1 test keeps the name from being empty
                                    // when the occurrence is the final character; in that case, as
                                    // when there is no occurrence, the whole namespace is used.
                                    if ((index != -1) && (index < (namespace2.Length - 1)))
                                    {
                                        productName = namespace2.Substring(index + 1);
                                    }
                                    else
                                    {
                                        productName = namespace2;
                                    }
                                }
                            }
                        }
                    }
                }
                return productName;
            }
        }

        public static string ProductVersion
        {
            get
            {
                lock (syncRoot)
                {
                    if (productVersion == null)
                    {
                        Assembly entryAssembly = Assembly.GetEntryAssembly();
                        if (entryAssembly != null)
                        {
                            // The first matching attribute's InformationalVersion is used when one
                            // is present.
                            object[] customAttributes = entryAssembly.GetCustomAttributes(System.Type.GetTypeFromHandle(VFN.I()), false);
                            if (customAttributes != null)
                            {
                                if (OFN.I(customAttributes) > 0)
                                {
                                    productVersion = PFN.I(customAttributes[0]).InformationalVersion;
                                }
                            }
                        }
                        if ((productVersion == null) || (productVersion.Length == 0))
                        {
                            productVersion = GetVersionInfo().ProductVersion;
                            if (productVersion != null)
                            {
                                productVersion = productVersion.Trim();
                            }
                        }
                        // When neither the attribute nor the file version supplies a value,
                        // WFN.I(13) is stored instead.
                        if ((productVersion == null) || (productVersion.Length == 0))
                        {
                            productVersion = WFN.I(13);
                        }
                    }
                }
                return productVersion;
            }
        }

        public static event ThreadExceptionEventHandler ThreadException
        {
            add
            {
                ThreadExceptionEventHandler handler2;
                ThreadExceptionEventHandler handler = threadException;
                do
                {
                    handler2 = handler;
                    // Lock-free add: the combined delegate (passed through BFN.I) is stored only
                    // if the field still holds the value last read. Otherwise CompareExchange
                    // returns the newer delegate, and the loop retries with it.
                    handler = Interlocked.CompareExchange<ThreadExceptionEventHandler>(ref threadException, (ThreadExceptionEventHandler) BFN.I(Delegate.Combine((Delegate) handler2, (Delegate) value)), handler);
                }
                while (handler != handler2);
            }
            remove
            {
                ThreadExceptionEventHandler handler2;
                ThreadExceptionEventHandler handler = threadException;
                do
                {
                    handler2 = handler;
                    // Removal uses the same retry loop; removing a handler that is not subscribed
                    // leaves the invocation list unchanged.
                    handler = Interlocked.CompareExchange<ThreadExceptionEventHandler>(ref threadException, (ThreadExceptionEventHandler) BFN.I(Delegate.Remove((Delegate) handler2, (Delegate) value)), handler);
                }
                while (handler != handler2);
            }
        }

        public static event EventHandler Idle
        {
            add
            {
                EventHandler handler2;
                EventHandler handler = idle;
                do
                {
                    handler2 = handler;
                    // Same compare-and-retry loop as ThreadException, with the combined delegate
                    // passed through QFN.I.
                    handler = Interlocked.CompareExchange<EventHandler>(ref idle, (EventHandler) QFN.I(Delegate.Combine((Delegate) handler2, (Delegate) value)), handler);
                }
                while (handler != handler2);
            }
            remove
            {
                EventHandler handler2;
                EventHandler handler = idle;
                do
                {
                    handler2 = handler;
                    handler = Interlocked.CompareExchange<EventHandler>(ref idle, (EventHandler) QFN.I(Delegate.Remove((Delegate) handler2, (Delegate) value)), handler);
                }
                while (handler != handler2);
            }
        }
    }
}
