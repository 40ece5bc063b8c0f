using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

namespace A
{
    internal partial class CameraRollManifestWriter : YMN
    {
        JVL device;
        GUX output;
        BinaryWriter writer;
        /// <summary>
        /// Pre-incremented in WriteRecord, so the first record gets id 1, the second 2, and so on;
        /// it is never reset.
        /// </summary>
        uint lastItemId = 0;
        const string CameraRollDomain = "CameraRollDomain";

        public CameraRollManifestWriter(JVL ctx, GUX s)
        {
            this.device = ctx;
            this.output = s;
        }

        /// <summary>
        /// Returns HWL instead of this writer when the stream's XL equals the given name, compared
        /// without regard to case.
        /// </summary>
        public static YMN Create(JVL ctx, GUX s)
        {
            if (string.Equals(((KUX)s).XL, KOL.I(13424), StringComparison.OrdinalIgnoreCase)) {
                return new HWL(ctx, s);
            }
            return new CameraRollManifestWriter(ctx, s);
        }

        /// <summary>
        /// Opens the output for sequential access and runs YV while the stream is open; the using
        /// block closes the stream before success is logged. On any exception it logs, calls IL on
        /// the output and rethrows, so the method either returns true or throws.
        /// </summary>
        protected override bool I(object ctx)
        {
            bool done = false;

            JKN.I(KOL.I(22209), MKN.Info);
            try {
                using (Stream stream = ((GDN)output).ZL(FileOptions.SequentialScan)) {
                    writer = new BinaryWriter(stream);
                    YV();
                }
                JKN.I(KOL.I(22242), MKN.Info);
                done = true;
            }
            catch (Exception ex) {
                JKN.I(KOL.I(22283), ex);
                ((FUX)output).IL();
                throw;
            }
            return done;
        }

        /// <summary>
        /// Order of output: three directory records, then file records, then subdirectory records,
        /// then photo-database records; any set ZL check ends the method early, leaving a partial
        /// manifest.
        /// </summary>
        void WriteEntries()
        {
            WriteDirectory(KOL.I(15417), string.Empty, VQL.Unspecified, 0x41C9);
            WriteDirectory(KOL.I(15417), KOL.I(22320), VQL.Unspecified, 0x41E8);
            WriteDirectory(KOL.I(15417), KOL.I(22331), VQL.Unspecified, 0x41E8);

            if (base.ZL) {
                return;
            }

            IList<RVL.IVL> files = ListMediaFiles();

            foreach (RVL.IVL file in files) {
                if (base.ZL) {
                    return;
                }
                // Entries whose qr is null or empty are skipped.
                if (!string.IsNullOrEmpty(file.qr)) {
                    WriteFileEntry(KOL.I(15417), KOL.I(22320), file, 0);
                }
            }
            if (base.ZL) {
                return;
            }

            IList<string> dirs = ListSubDirectories();

            foreach (string name in dirs) {
                if (base.ZL) {
                    return;
                }

                // Each subdirectory name is joined under the same root used for the file entries
                // and written with the 0x41ED mode.
                WriteDirectory(KOL.I(15417), KEN.DL(KOL.I(22320), name), VQL.Unspecified, 0x41ED);
            }

            try {
                string dbId = string.Empty;
                IList<SWL.VWL> dbFiles = VNL.I;
                // True when the device version is 8.3 or later, e.g. 9.0 gives true and 8.2 false;
                // it decides in WritePhotoEntry whether device file times replace database times.
                bool isIos83 = device.I.I.CompareTo(new Version(8, 3)) >= 0;
                lock (device.I(ZALRELIN.Device.IOS.Protocols.AMDeviceResKey.Photo)) {
                    lock (device.I(ZALRELIN.Device.IOS.Protocols.AMDeviceResKey.Photo)) {
                        XWL ctx = new XWL(device, true, null, MSL.I);
                        // If NB fails or plst.I is false, dbId stays empty and dbFiles keeps
                        // VNL.I.
                        if (NB(ctx)) {
                            using (SWL plst = ctx.YV) {
                                if (plst.I) {
                                    dbId = plst.I();
                                    dbFiles = plst.ads();
                                }
                            }
                        }
                    }
                }
                if (dbFiles != null) {
                    foreach (SWL.VWL dbFile in dbFiles) {
                        if (base.ZL) {
                            return;
                        }
                        WritePhotoEntry(KOL.I(15417), KOL.I(22320), dbFile, dbId, isIos83);
                    }
                }
            }
            catch (Exception ex) {
                // Failures while reading or writing photo entries are only logged here, so the
                // caller still sees success with the entries written so far.
                JKN.Z(KOL.I(22352), ex);
            }
        }

        /// <summary>
        /// Times start from the database record; when useDeviceTimes is set and afl finds the file,
        /// all three come from the device instead. A creation time left at MinValue is replaced by
        /// the modification time inside WriteRecord.
        /// </summary>
        void WritePhotoEntry(string domain, string root, SWL.VWL photo, string dbId, bool useDeviceTimes)
        {
            string path = KEN.DL(photo.directory, photo.filename);
            DateTime creationtime = DateTime.MinValue;
            DateTime modificationtime = photo.Z;
            DateTime accesstime = photo.I;
            if (useDeviceTimes)
            {
                RVL.IVL file = device.I.afl(path);
                if (file != null)
                {
                    creationtime = file.qu;
                    modificationtime = file.qt;
                    accesstime = file.qs;
                }
            }

            // metaatr is the count of properties written after the record: seven always, plus one
            // each for trashed and location data; e.g. trashed 2 with location data gives 9.
            int metaatr = 7;
            if (photo.trashed > 0)
            {
                metaatr += 1;
            }
            if (photo.locationdata != null)
            {
                metaatr += 1;
            }

            // The record's path is the database directory and filename joined under root.
            WriteRecord(domain, KEN.DL(root, path), creationtime, modificationtime, accesstime, (ulong)photo.filesize, 0x81A4, VQL.UntilFirstUserAuthentication, metaatr);
            WriteProperty(KOL.I(24581), (ushort)photo.assetype);
            WriteProperty(KOL.I(24636), (ushort)0);
            WriteProperty(KOL.I(24701), CYN.Z(SWL.I(photo.uid)));
            WriteProperty(KOL.I(24746), (object)dbId);
            WriteProperty(KOL.I(24809), (object)photo.originfilename);
            WriteProperty(KOL.I(24878), QVL.Z(new CRX((object)photo.DL)));
            WriteProperty(KOL.I(24933), QVL.Z(new CRX((object)photo.I)));
            if (photo.trashed > 0)
            {
                WriteProperty(KOL.I(25006), (ushort)photo.trashed);
            }
            if (photo.locationdata != null)
            {
                WriteProperty(KOL.I(25057), photo.locationdata);
            }
        }

        void AddPaths(IList<string> paths, RVL.IVL[] files)
        {
            foreach (RVL.IVL file in files)
            {
                paths.Add(file.qr);
            }
        }

        /// <summary>
        /// Returns only the qr names of the entries QL lists for the given folder with the MVL.DL
        /// flag.
        /// </summary>
        IList<string> ListSubDirectories()
        {
            List<string> names = new List<string>();
            RVL.IVL[] dirs = device.I.QL((GJN)this, KOL.I(22417), MVL.DL, false);
            AddPaths(names, dirs);
            return names;
        }

        /// <summary>
        /// Each folder's own entry is added first if afl finds it, then its listed contents; early
        /// returns on ZL hand back whatever was collected so far.
        /// </summary>
        IList<RVL.IVL> ListMediaFiles()
        {
            List<RVL.IVL> result = new List<RVL.IVL>();

            RVL.IVL root = device.I.afl(KOL.I(22426));
            if (root != null)
            {
                result.Add(root);
            }
            if (base.ZL) {
                return result;
            }

            RVL.IVL[] files = device.I.QL((GJN)this, KOL.I(22426), MVL.Z | MVL.DL, KOL.I(22445), true);
            result.AddRange(files);
            if (base.ZL) {
                return result;
            }

            root = device.I.afl(KOL.I(22454));
            if (root != null)
            {
                result.Add(root);
            }
            if (base.ZL) {
                return result;
            }

            files = device.I.QL((GJN)this, KOL.I(22454), MVL.Z | MVL.DL, true);
            result.AddRange(files);
            if (base.ZL) {
                return result;
            }

            files = device.I.QL((GJN)this, KOL.I(22487), MVL.Z | MVL.DL, true);
            result.AddRange(files);
            if (base.ZL) {
                return result;
            }

            files = device.I.QL((GJN)this, KOL.I(22508), MVL.Z | MVL.DL, true);
            result.AddRange(files);

            return result;
        }

        /// <summary>
        /// Directory records use the current local time for all three timestamps, size 0 and no
        /// properties.
        /// </summary>
        void WriteDirectory(string domain, string path, VQL protection, int mode)
        {
            DateTime now = DateTime.Now;
            WriteRecord(domain, path, now, now, now, 0, mode, protection, 0);
        }

        /// <summary>
        /// Only entries of type MVL.DL or MVL.Z produce a record; any other type writes nothing.
        /// Directories get size 0 and VQL.Unspecified, files their qq size and VQL.NoProtection.
        /// </summary>
        void WriteFileEntry(string domain, string root, RVL.IVL file, int metaatr)
        {
            string path = KEN.DL(root, file.qr);
            if (file.I == MVL.DL)
            {
                WriteRecord(domain, path, file.qu, file.qt, file.qs, 0, 0x41ED, VQL.Unspecified, metaatr);
            }
            else if (file.I == MVL.Z)
            {
                WriteRecord(domain, path, file.qu, file.qt, file.qs, (ulong)file.qq, 0x81A4, VQL.NoProtection, metaatr);
            }
        }

        /// <summary>
        /// Fields go out in a fixed order: key, path, LNL.I, hash, LNL.I, 16-bit flags, then 32-bit
        /// zero, item id and 501 twice, then three times, 64-bit size and two single bytes. A null
        /// hash is written as the 65535 marker.
        /// </summary>
        void WriteRecord(string key, string path, DateTime creationtime, DateTime modificationtime, DateTime accesstime, ulong size, int flags, VQL protection, int metaatr, byte[] hash = null)
        {
            Write(key);
            Write(path);
            Write(LNL.I);
            WriteData(hash);
            uint itemid = ++lastItemId;
            Write(LNL.I);
            Write(RYN.I((ushort)flags));
            Write(RYN.Z(0u));
            Write(RYN.Z(itemid));
            Write(RYN.Z(501u));
            Write(RYN.Z(501u));
            // A MinValue creation time is replaced by the modification time before encoding.
            if (creationtime == DateTime.MinValue)
            {
                creationtime = modificationtime;
            }
            // Times are converted by GYN.VL and cast to uint, so values outside that range are cut
            // to 32 bits.
            Write(RYN.Z((uint)GYN.VL(modificationtime)));
            Write(RYN.Z((uint)GYN.VL(creationtime)));
            Write(RYN.Z((uint)GYN.VL(accesstime)));
            Write(RYN.Z(size));
            Write((byte)protection);
            Write((byte)metaatr);
        }

        /// <summary>
        /// A null array writes nothing; a set ZL stops the loop after the properties already
        /// written.
        /// </summary>
        void WriteProperties(BQL.QQL[] properties)
        {
            if (properties != null)
            {
                foreach (BQL.QQL property in properties)
                {
                    if (base.ZL) {
                        return;
                    }
                    WriteProperty(property.I, property.kw);
                }
            }
        }

        /// <summary>
        /// Chooses an encoding by the value's runtime type in the order tested; a type not listed,
        /// or null, becomes null and is written as the 65535 marker. Calls whose argument is typed
        /// byte[] bind to the other overload instead.
        /// </summary>
        void WriteProperty(string name, object value)
        {
            byte[] data;
            if (value as byte? != null)
            {
                data = new byte[] {
                    (byte)value
                };
            }
            else if (value as short? != null)
            {
                data = WKN.I((short)value);
            }
            else if (value as int? != null)
            {
                data = WKN.I((int)value);
            }
            else if (value as ushort? != null)
            {
                data = WKN.I((ushort)value);
            }
            else if (value as uint? != null)
            {
                data = WKN.Z((uint)value);
            }
            else if (value as string != null)
            {
                data = Encoding.UTF8.GetBytes((string)value);
            }
            else if (value as Guid? != null)
            {
                data = CYN.Z((Guid)value);
            }
            else
            {
                data = null;
            }
            WriteProperty(name, data);
        }

        /// <summary>
        /// A null name writes neither the name nor the value.
        /// </summary>
        void WriteProperty(string name, byte[] value)
        {
            if (name != null)
            {
                Write(name);
                WriteData(value);
            }
        }

        void Write(byte[] data) {
            writer.Write(data);
        }

        void Write(byte value) {
            writer.Write(value);
        }

        void WriteData(byte[] data)
        {
            if (data != null)
            {
                // Blobs over 65534 bytes are truncated; e.g. 70000 bytes write the prefix 65534
                // and the first 65534 bytes, keeping 65535 free to mean null.
                int length = Math.Min(65534, data.Length);
                writer.Write(RYN.I((ushort)length));
                writer.Write(data, 0, length);
            }
            else
            {
                writer.Write(RYN.I((ushort)65535));
            }
        }

        void Write(string text)
        {
            if (text != null)
            {
                // The limit applies to UTF-8 bytes, not characters, so truncation can split a
                // multibyte character.
                byte[] data = Encoding.UTF8.GetBytes(text);
                int length = Math.Min(65534, data.Length);
                writer.Write(RYN.I((ushort)length));
                writer.Write(data, 0, length);
            }
            else
            {
                writer.Write(RYN.I((ushort)65535));
            }
        }
    }

    /// <summary>
    /// Manifest.mbdb (the rest of the class is in BackupManifest.cs)
    /// </summary>
    public partial class BackupManifest
    {
        /// <summary>
        /// Tries the first name; if its SL is false, the second stream is used when its SL is true
        /// or the device major version is below 10, otherwise the first is returned anyway.
        /// </summary>
        public static GUX OpenManifestStream(JVL ctx, AUX device)
        {
            GUX stm;

            string name = KOL.I(13424);
            stm = device.DW(name);
            if (!((YUX)stm).SL)
            {
                name = KOL.I(13397);
                GUX stm1 = device.DW(name);
                if (((YUX)stm1).SL)
                {
                    stm = stm1;
                }
                else if (ctx.I.I.Major < 10) {
                    stm = stm1;
                }
            }
            return stm;
        }
    }
}
