/*
 * Per-package index built while a resource table is decoded: type structs by ResId, type pools by
 * name, and one shared ResConfig for each distinct configuration. Decoding registers items through
 * the Add methods, which reject duplicates with ApkDecoderException. GetTypeStruct returns null
 * for an unknown ResId, while GetTypePool throws ArscFileNotFoundIDException for an unknown name.
 */
using System.Collections.Generic;

namespace A
{
    public class PackageDesc
    {
        private ResourceFile resourceFile;

        private int packageId;

        private string packageName;

        private Dictionary<ResId, TypeStruct> typeStructs = new Dictionary<ResId, TypeStruct>();

        /// <summary>
        /// Interns configurations, so flags with the same qualifier text map to one ResConfig.
        /// </summary>
        private Dictionary<ResConfigFlags, ResConfig> configs = new Dictionary<ResConfigFlags, ResConfig>();

        private Dictionary<string, TypePoolUnit> typePools = new Dictionary<string, TypePoolUnit>();

        private NF valueFactory;

        public PackageDesc(ResourceFile res, int packageId, string packageName)
        {
            this.resourceFile = res;
            this.packageId = packageId;
            this.packageName = packageName;
        }

        public bool HasTypeStruct(ResId typeId)
        {
            return this.typeStructs.ContainsKey(typeId);
        }

        public TypeStruct GetTypeStruct(ResId typeId)
        {
            TypeStruct result;
            if (this.typeStructs.ContainsKey(typeId))
            {
                result = this.typeStructs[typeId];
            }
            else
            {
                result = null;
            }
            return result;
        }

        public ResConfig GetConfig(ResConfigFlags configFlags)
        {
            ResConfig config;
            if (this.configs.ContainsKey(configFlags))
            {
                config = this.configs[configFlags];
            }
            else
            {
                config = new ResConfig(configFlags);
                // The first request for a configuration creates and stores it, so later calls
                // return the same instance.
                this.configs.Add(configFlags, config);
            }
            return config;
        }

        public TypePoolUnit GetTypePool(string typeIndex)
        {
            TypePoolUnit typePoolUnit;
            // Both a missing name and a stored null throw, so callers such as ApkInfo get either a
            // pool or an exception, never null.
            if (!this.typePools.TryGetValue(typeIndex, out typePoolUnit) || typePoolUnit == null)
            {
                throw new ArscFileNotFoundIDException(string.Concat("getTypeSpecUnitHeader:", typeIndex));
            }
            return typePoolUnit;
        }

        public ResourceFile GetResourceFile()
        {
            return this.resourceFile;
        }

        public int GetPackageId()
        {
            return this.packageId;
        }

        public string PackageName
        {
            get
            {
                return this.packageName;
            }
        }

        public void AddTypeStruct(TypeStruct typeStruct)
        {
            try
            {
                // Keyed by the struct's ResId, which compares by its full Id only.
                this.typeStructs.Add(typeStruct.GetId(), typeStruct);
            }
            catch (System.Exception)
            {
                throw new ApkDecoderException(string.Format("addTypeStruct:{0}", typeStruct));
            }
        }

        public void AddTypePool(TypePoolUnit typePoolUnit)
        {
            try
            {
                // Keyed by the pool's c_ string, which is the key GetTypePool later looks up.
                this.typePools.Add(typePoolUnit.c_, typePoolUnit);
            }
            catch (System.Exception)
            {
                throw new ApkDecoderException(string.Format("addTypepoolunit:{0}", typePoolUnit));
            }
        }

        public NF GetValueFactory()
        {
            // Created on the first request and reused afterwards, one per package.
            if (this.valueFactory == null)
            {
                this.valueFactory = new NF(this);
            }
            return this.valueFactory;
        }
    }
}
