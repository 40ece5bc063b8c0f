using System;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
namespace A
{
    [ComVisible(false)]
    public class KJW : FJW, IDisposable
    {
        private Type type;
        private Guid classId;
        private int cookie;
        /// <summary>
        /// Registers itself in the global factory list on construction. name and connectionType are
        /// not stored.
        /// </summary>
        public KJW(System.Type type, Guid classId, string name, RegistrationConnectionType connectionType)
        {
            this.type = type;
            this.classId = classId;
            // -1 marks the factory as not registered.
            this.cookie = -1;
            YJW.ClassFactories.I(this);
        }
        ~KJW()
        {
            I(false);
        }
        public void Dispose()
        {
            I(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void I(bool disposing)
        {
            if (disposing)
            {
                LL();
            }
        }

        public void LL()
        {
            // Resets the cookie to -1 if it is set, so calling this again has no further effect.
            int current = this.cookie;
            if (current != -1)
            {
                this.cookie = -1;
            }
        }

        public void WL()
        {
        }

        /// <summary>
        /// Always returns 0, whatever the current lock count is.
        /// </summary>
        public int Z(bool increment)
        {
            int num = 0;
            YJW.Z(increment);
            return num;
        }

        /// <summary>
        /// Aggregation is refused with an HRESULT. Only the class id and two fixed interface ids
        /// are accepted.
        /// </summary>
        public int DL([MarshalAs(UnmanagedType.Interface)] object outer, Guid iid, [MarshalAs(UnmanagedType.Interface)] out object result)
        {
            Trace.WriteLine(RTW.I(618));
            result = null;
            if (outer != null)
            {
                Marshal.ThrowExceptionForHR(-2147221232);
            }
            if (FTW.I(iid, this.classId) || FTW.I(iid, new Guid(RTW.I(681))) || FTW.I(iid, new Guid(RTW.I(754))))
            {
                ConstructorInfo constructor = type.GetConstructor(CTW.I(0));
                if ((object)constructor != null)
                {
                    result = constructor.Invoke(UTW.I(0));
                }
                else
                {
                    // Reached when the type has no public parameterless constructor.
                    Marshal.ThrowExceptionForHR(-2147467262);
                }
            }
            else
            {
                Marshal.ThrowExceptionForHR(-2147467262);
            }
            return 0;
        }
    }
}
