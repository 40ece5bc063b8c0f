namespace A
{
    using System.Collections.Generic;

    /// <summary>
    /// One resource type of a package ("string", "drawable"...) with its entries by name.
    /// </summary>
    public class TypePoolUnit
    {
        private int id;

        private PackageDesc package;

        private Dictionary<string, TypeStruct> entries = new Dictionary<string, TypeStruct>();

        public TypePoolUnit(int id, string name, PackageDesc package)
        {
            this.id = id;
            this.c_ = name;
            this.package = package;
        }

        /// <summary>The type's name.</summary>
        public string c_ { get; private set; }

        /// <summary>The entry of that name; an unknown name throws.</summary>
        public TypeStruct I(string name)
        {
            TypeStruct entry;
            if (!this.entries.TryGetValue(name, out entry))
            {
                throw new ArscFileNotFoundIDException(string.Concat("getTypeStruct:", this.c_, "/", name));
            }
            return entry;
        }

        internal void Z(TypeStruct entry)
        {
            this.entries[entry.Name] = entry;
        }

        public override string ToString()
        {
            return this.c_;
        }
    }
}
