namespace A
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    internal class KAB
    {
        private List<string> names;

        public KAB(int type, bool sorted)
        {
            this.names = new List<string>();
            if (sorted)
            {
                IAB.Z(type, new IAB.VZ(this.OnName), IntPtr.Zero);
            }
            else
            {
                IAB.I(type, new IAB.VZ(this.OnName), IntPtr.Zero);
            }
        }

        public List<string> I =>
            this.names;

        private void OnName(IntPtr item, IntPtr state)
        {
            NameEntry entry = (NameEntry) Marshal.PtrToStructure(item, typeof(NameEntry));
            string name = IAB.I(entry.Name, false);
            this.names.Add(name);
        }

        private struct NameEntry
        {
            public int Type;
            public int Alias;
            public IntPtr Name;
            public IntPtr Data;
        }
    }
}
