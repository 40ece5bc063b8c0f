namespace A
{
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Decodes a resource table (resources.arsc): the value strings, then each package with its
    /// type and key strings, type specs and typed entries for each configuration.
    /// </summary>
    public class MF
    {
        private KF reader;

        private Stream stream;

        private ResourceFile resourceFile;

        private GF values;

        private MF(Stream stream, ResourceFile resourceFile)
        {
            this.stream = stream;
            this.reader = new KF(stream);
            this.resourceFile = resourceFile;
        }

        /// <summary>
        /// Reads the whole table. The flags ask for the spec flags' offsets and for keeping broken
        /// entries; no caller reads either, and entries are read as they stand.
        /// </summary>
        public static MF.RF I(Stream stream, bool findFlagsOffsets, bool keepBroken, ResourceFile resourceFile)
        {
            MF decoder = new MF(stream, resourceFile);
            return new MF.RF(decoder.ReadTable());
        }

        private PackageDesc[] ReadTable()
        {
            LF table = LF.I(this.reader, this.stream);
            if (table.Type != LF.Table)
            {
                throw new ApkDecoderException(string.Format("not a resource table: chunk type {0}", table.Type));
            }
            int packageCount = this.reader.et();
            this.stream.Position = table.Start + table.HeaderSize;
            this.values = GF.I(this.reader);
            PackageDesc[] packages = new PackageDesc[packageCount];
            for (int i = 0; i < packageCount; i++)
            {
                packages[i] = this.ReadPackage();
            }
            return packages;
        }

        private PackageDesc ReadPackage()
        {
            LF chunk = LF.I(this.reader, this.stream);
            if (chunk.Type != LF.TablePackage)
            {
                throw new ApkDecoderException(string.Format("not a package: chunk type {0}", chunk.Type));
            }
            int id = this.reader.et();
            string name = this.reader.Z(128, true);
            int typeStrings = this.reader.et();
            this.reader.et();
            int keyStrings = this.reader.et();
            PackageDesc package = new PackageDesc(this.resourceFile, id, name);
            this.stream.Position = chunk.Start + typeStrings;
            GF types = GF.I(this.reader);
            this.stream.Position = chunk.Start + keyStrings;
            GF keys = GF.I(this.reader);
            Dictionary<int, TypePoolUnit> pools = new Dictionary<int, TypePoolUnit>();
            while (this.stream.Position < chunk.End)
            {
                LF part = LF.I(this.reader, this.stream);
                if (part.Type == LF.TableTypeSpec)
                {
                    int typeId = this.reader.er();
                    TypePoolUnit pool = new TypePoolUnit(typeId, types.I(typeId - 1), package);
                    pools[typeId] = pool;
                    package.AddTypePool(pool);
                }
                else if (part.Type == LF.TableType)
                {
                    this.ReadType(part, package, pools, keys);
                }
                this.stream.Position = part.End;
            }
            this.stream.Position = chunk.End;
            return package;
        }

        private void ReadType(LF chunk, PackageDesc package, Dictionary<int, TypePoolUnit> pools, GF keys)
        {
            int typeId = this.reader.er();
            this.reader.DL(3);
            int entryCount = this.reader.et();
            int entriesStart = this.reader.et();
            ResConfig config = package.GetConfig(this.ReadConfig());
            this.stream.Position = chunk.Start + chunk.HeaderSize;
            int[] offsets = this.reader.eu(entryCount);
            TypePoolUnit pool = pools[typeId];
            NF factory = package.GetValueFactory();
            for (int i = 0; i < entryCount; i++)
            {
                if (offsets[i] == -1)
                {
                    continue;
                }
                this.stream.Position = chunk.Start + entriesStart + offsets[i];
                FK entry = FK.I(this.reader);
                ResId resId = new ResId(package.GetPackageId() << 24 | typeId << 16 | i);
                TypeStruct typeStruct = package.GetTypeStruct(resId);
                if (typeStruct == null)
                {
                    typeStruct = new TypeStruct(resId, keys.I(entry.Key), package, pool);
                    package.AddTypeStruct(typeStruct);
                    pool.Z(typeStruct);
                }
                XF value;
                if (entry.IsComplex)
                {
                    int parent = this.reader.et();
                    int count = this.reader.et();
                    EF<int, PF>[] items = DU.I(count);
                    for (int j = 0; j < count; j++)
                    {
                        int itemName = this.reader.et();
                        items[j] = new EF<int, PF>(itemName, this.ReadValue(factory));
                    }
                    value = factory.I(parent, items);
                }
                else
                {
                    value = this.ReadValue(factory);
                }
                typeStruct.AddKey(new KeyStruct(config, typeStruct, value), true);
            }
        }

        private PF ReadValue(NF factory)
        {
            this.reader.es();
            this.reader.er();
            int type = this.reader.er();
            int data = this.reader.et();
            string text = type == (int)TK.AK.String ? this.values.I(data) : null;
            return factory.I(type, data, text);
        }

        /// <summary>Reads a configuration (its size first); fields past what is known are skipped.</summary>
        private ResConfigFlags ReadConfig()
        {
            int size = this.reader.et();
            short mcc = this.reader.es();
            short mnc = this.reader.es();
            char[] language = new char[] { (char)this.reader.er(), (char)this.reader.er() };
            char[] country = new char[] { (char)this.reader.er(), (char)this.reader.er() };
            byte orientation = this.reader.er();
            byte touchscreen = this.reader.er();
            short density = this.reader.es();
            byte keyboard = this.reader.er();
            byte navigation = this.reader.er();
            byte inputFlags = this.reader.er();
            this.reader.er();
            short screenWidth = this.reader.es();
            short screenHeight = this.reader.es();
            short sdkVersion = this.reader.es();
            this.reader.es();
            int read = 28;
            byte screenLayout = 0;
            byte uiMode = 0;
            if (size >= 32)
            {
                screenLayout = this.reader.er();
                uiMode = this.reader.er();
                this.reader.es();
                read = 32;
            }
            if (size > read)
            {
                this.reader.DL(size - read);
            }
            return new ResConfigFlags(mcc, mnc, language, country, orientation, touchscreen, density, keyboard, navigation, inputFlags, screenWidth, screenHeight, sdkVersion, screenLayout, uiMode, false);
        }

        /// <summary>The decoded table.</summary>
        public class RF
        {
            private PackageDesc[] packages;

            internal RF(PackageDesc[] packages)
            {
                this.packages = packages;
            }

            public PackageDesc[] I()
            {
                return this.packages;
            }
        }
    }
}
