/*
 * Holds constant GUID strings and int codes, together with three sequential-layout structs used in
 * interop.
 */
using System;
using System.Runtime.InteropServices;
namespace A
{
    public class MJW
    {
        // Fields
        public const string I = "00000001-0000-0000-C000-000000000046";
        public const string Z = "00000000-0000-0000-C000-000000000046";
        public const string DL = "00020400-0000-0000-C000-000000000046";
        /// <summary>
        /// These are stored as negative ints because each 32-bit code has its high bit set.
        /// </summary>
        public const int a = -2147221232;
        public const int b = -2147467262;
        public const int c = -2147023673;
        /// <summary>
        /// Sequential layout keeps fields in declaration order in memory, and marshaled native
        /// structures depend on that order; reordering fields or changing their types changes the
        /// layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct IJW
        {

            public int I;
            public int Z;

            public WAW f;
            public int DL;
            public int LL;
            public int WL;
            public int QL;
            public IntPtr g;
        }
        [StructLayout(LayoutKind.Sequential)]
        internal struct NJW
        {
            public int I;
            public IntPtr d;
            public IntPtr Z;
            public int e;
        }
        [StructLayout(LayoutKind.Sequential)]
        internal struct RJW
        {
            public int I;
            public int Z;

            public WAW h;
            public int DL;
            public int LL;
            public int WL;
            public int QL;
            public IntPtr i;
            public IntPtr j;
        }
    }
}
