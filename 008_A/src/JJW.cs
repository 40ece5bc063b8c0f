/*
 * Base for COM-visible objects that keep YJW's process-wide lock count current. Constructing one
 * increments the count, and disposing or finalizing it decrements the count, so the count reaching
 * zero raises YJW.Released. The registration hooks forward to YJW to write or delete the class's
 * registry entries.
 */
using System;
using System.Runtime.InteropServices;
using Syromex.COM;
namespace A
{
    public class JJW : NAW, IComObjectAlive, AJW, TJW, HJW
    {
        protected GJW k;
        public JJW()
        {
            int num = YJW.Z(true);
        }

        protected override void I(bool disposing)
        {
            int num = YJW.Z(false);
        }

        /// <summary>
        /// Returns false for a null type and throws NotSupportedException for a type whose GUID is
        /// empty; otherwise it builds a KJW and returns true.
        /// </summary>
        public static bool IW(System.Type type, RegistrationConnectionType connectionType)
        {
            if (type != null)
            {
                if (!type.GUID.Equals(Guid.Empty))
                {
                    KJW kJW = new KJW(type, type.GUID, type.Name, connectionType);
                    return true;
                }
                throw new NotSupportedException(string.Format(RTW.I(48), type.Name));
            }
            return false;
        }

        [ComRegisterFunction]
        private static void RegisterClass(System.Type type)
        {
            YJW.I(type);
        }

        [ComUnregisterFunction]
        private static void UnregisterClass(System.Type type)
        {
            YJW.Z(type);
        }

        public ZJW Z
        {
            get
            {
                return ZJW.DL;
            }
        }

        public GJW DL
        {
            get
            {
                return this.k;
            }
        }
    }

}
