// Stand-in for MonoMac's Foundation binding (MonoMac.dll, served by no registry): the members that
// 022_A's registration window binding calls. An object is a handle to a native Objective-C object;
// the messages go to the Objective-C runtime (libobjc), which only a Mac has.
using System;
using System.Runtime.InteropServices;

namespace MonoMac.Foundation
{
    /// <summary>Selects the constructor that allocates the native object without initializing it.</summary>
    public sealed class NSObjectFlag
    {
        public static readonly NSObjectFlag Empty = new NSObjectFlag();

        private NSObjectFlag()
        {
        }
    }

    public class NSObject : IDisposable
    {
        private IntPtr handle;

        /// <summary>Allocates an instance of the object's class (ClassHandle); its init is the caller's.</summary>
        public NSObject(NSObjectFlag flag)
        {
            handle = ObjCRuntime.Runtime.objc_msgSend(ClassHandle, ObjCRuntime.Selector.GetHandle("alloc"));
        }

        public NSObject(IntPtr handle)
        {
            this.handle = handle;
        }

        public IntPtr Handle
        {
            get { return handle; }
        }

        /// <summary>
        /// The address of the (receiver, class) pair that objc_msgSendSuper takes; the lookup starts
        /// at the object's class itself, so only a managed subclass's overrides are skipped.
        /// </summary>
        public IntPtr SuperHandle
        {
            get
            {
                IntPtr pair = Marshal.AllocHGlobal(2 * IntPtr.Size);
                Marshal.WriteIntPtr(pair, handle);
                Marshal.WriteIntPtr(pair, IntPtr.Size, ClassHandle);
                return pair;
            }
        }

        public virtual IntPtr ClassHandle
        {
            get { return IntPtr.Zero; }
        }

        protected bool IsDirectBinding { get; set; }

        /// <summary>Keeps the handle an init message returned; a nil one means the init failed.</summary>
        protected void InitializeHandle(IntPtr handle, string initSelector)
        {
            if (handle == IntPtr.Zero)
                throw new Exception("the native '" + initSelector + "' method returned nil for " + GetType());
            this.handle = handle;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>Sends the native object its release and forgets the handle.</summary>
        protected virtual void Dispose(bool disposing)
        {
            if (handle != IntPtr.Zero)
            {
                ObjCRuntime.Runtime.objc_msgSend(handle, ObjCRuntime.Selector.GetHandle("release"));
                handle = IntPtr.Zero;
            }
        }
    }

    public class NSCoder : NSObject
    {
        public NSCoder(IntPtr handle) : base(handle)
        {
        }
    }

    public static class NSString
    {
        /// <summary>The text of a native string (its UTF8String), or null for a nil handle.</summary>
        public static string FromHandle(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                return null;
            IntPtr utf8 = ObjCRuntime.Runtime.objc_msgSend(handle, ObjCRuntime.Selector.GetHandle("UTF8String"));
            return Marshal.PtrToStringAnsi(utf8);
        }
    }

    /// <summary>Names the Objective-C selector that a member answers.</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute(string selector)
        {
            Selector = selector;
        }

        public string Selector { get; private set; }
    }

    /// <summary>Names the Objective-C class that a managed class binds.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name, bool isWrapper)
        {
            Name = name;
            IsWrapper = isWrapper;
        }

        public string Name { get; private set; }

        public bool IsWrapper { get; private set; }
    }

    /// <summary>Marks a class as the model of an Objective-C protocol.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ModelAttribute : Attribute
    {
    }

    /// <summary>Thrown by a protocol model's member that a subclass must override.</summary>
    public class You_Should_Not_Call_base_In_This_Method : Exception
    {
    }
}
