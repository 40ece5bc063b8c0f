/*
 * One named resource entry within a type of a package, holding one KeyStruct per configuration.
 * The keys are ResConfigFlags, which compare by qualifier text. Decoding adds keys with AddKey,
 * and ApkInfo reads them back through GetKeys.
 */
using System.Collections.Generic;

namespace A
{
    public class TypeStruct
    {
        private ResId id;

        private string name;

        private PackageDesc package;

        private TypePoolUnit typePool;

        private Dictionary<ResConfigFlags, KeyStruct> keys = new Dictionary<ResConfigFlags, KeyStruct>();

        public TypeStruct(ResId typeId, string typeName, PackageDesc pkg, TypePoolUnit typePool)
        {
            this.id = typeId;
            this.name = typeName;
            this.package = pkg;
            this.typePool = typePool;
        }

        public Dictionary<ResConfigFlags, KeyStruct>.ValueCollection GetKeys()
        {
            // Returns the dictionary's live value view, not a copy, in the dictionary's
            // enumeration order; ApkInfo takes the first value as a version name.
            return this.keys.Values;
        }

        /// <summary>
        /// ResConfigFlags compares by qualifier text, so this matches a key of the default
        /// configuration.
        /// </summary>
        public bool HasDefaultKey()
        {
            return this.keys.ContainsKey(new ResConfigFlags());
        }

        public string GetFullName(PackageDesc currentPkg, bool ignoreType)
        {
            // The package part is dropped when this entry belongs to currentPkg. PackageDesc does
            // not override Equals, so this test is reference equality.
            bool inCurrentPkg = this.GetPackage().Equals(currentPkg);
            return this.GetFullName(inCurrentPkg, ignoreType);
        }

        public string GetFullName(bool ignorePkg, bool ignoreType)
        {
            string packagePart = (!ignorePkg) ? string.Concat(this.GetPackage().PackageName, ":") : string.Empty;
            // A slash separates the type from the name, for example "pkg:string/app_name".
            string typePart = (!ignoreType) ? string.Concat(this.GetTypePool().c_, "/") : string.Empty;
            return string.Concat(packagePart, typePart, this.Name);
        }

        public ResId GetId()
        {
            return this.id;
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        public PackageDesc GetPackage()
        {
            return this.package;
        }

        public TypePoolUnit GetTypePool()
        {
            return this.typePool;
        }

        public void AddKey(KeyStruct keyStruct)
        {
            this.AddKey(keyStruct, false);
        }

        public void AddKey(KeyStruct keyStruct, bool overlap)
        {
            ResConfigFlags flags = keyStruct.GetConfig().GetFlags();
            try
            {
                this.keys.Add(flags, keyStruct);
            }
            catch (System.Exception)
            {
                if (!overlap)
                {
                    throw new ApkDecoderException(string.Format("in:{0},id:{1}", this, flags));
                }
            }
        }

        public override string ToString()
        {
            string[] parts = new string[] { this.id.ToString(), "(", this.typePool.ToString(), ",", this.name };
            return string.Concat(parts);
        }
    }
}
