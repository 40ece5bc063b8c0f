using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using A;
using Xunit;

namespace Tests
{
    public class ApkInfoTests
    {
        // A chunk: type, header size, whole size, then the header's rest and the body.
        private static byte[] Chunk(short type, byte[] header, byte[] body)
        {
            var s = new MemoryStream();
            var w = new BinaryWriter(s);
            w.Write(type); w.Write((short)(8 + header.Length)); w.Write(8 + header.Length + body.Length);
            w.Write(header); w.Write(body);
            return s.ToArray();
        }

        private static byte[] Ints(params int[] values)
        {
            var s = new MemoryStream();
            var w = new BinaryWriter(s);
            foreach (int v in values) w.Write(v);
            return s.ToArray();
        }

        private static byte[] Join(params byte[][] parts)
        {
            var s = new MemoryStream();
            foreach (var p in parts) s.Write(p, 0, p.Length);
            return s.ToArray();
        }

        // A UTF-16 string pool.
        private static byte[] Pool(params string[] strings)
        {
            var data = new MemoryStream();
            var w = new BinaryWriter(data);
            var offsets = new List<int>();
            foreach (string text in strings)
            {
                offsets.Add((int)data.Length);
                w.Write((short)text.Length); w.Write(Encoding.Unicode.GetBytes(text)); w.Write((short)0);
            }
            while (data.Length % 4 != 0) w.Write((byte)0);
            int start = 28 + 4 * strings.Length;
            return Chunk(1, Ints(strings.Length, 0, 0, start, 0), Join(Ints(offsets.ToArray()), data.ToArray()));
        }

        // An entry of a type chunk holding a plain value.
        private static byte[] Entry(int key, byte type, int data)
        {
            var s = new MemoryStream();
            var w = new BinaryWriter(s);
            w.Write((short)8); w.Write((short)0); w.Write(key);
            w.Write((short)8); w.Write((byte)0); w.Write(type); w.Write(data);
            return s.ToArray();
        }

        private static byte[] Table()
        {
            var name = new byte[256];
            Encoding.Unicode.GetBytes("com.example.demo").CopyTo(name, 0);
            byte[] types = Pool("string", "drawable");
            byte[] keys = Pool("app_name", "version", "icon");
            byte[] spec = Chunk(0x202, new byte[] { 1, 0, 0, 0, 2, 0, 0, 0 }, Ints(0, 0));
            byte[] config = Ints(28, 0, 0, 0, 0, 0, 0);
            byte[] type = Chunk(0x201, Join(new byte[] { 1, 0, 0, 0 }, Ints(2, 20 + 28 + 8), config), Join(Ints(0, 16), Entry(0, 3, 0), Entry(1, 3, 1)));
            // drawable/icon: the icon file's path in the APK.
            byte[] iconSpec = Chunk(0x202, new byte[] { 2, 0, 0, 0, 1, 0, 0, 0 }, Ints(0));
            byte[] iconType = Chunk(0x201, Join(new byte[] { 2, 0, 0, 0 }, Ints(1, 20 + 28 + 4), config), Join(Ints(0), Entry(2, 3, 2)));
            byte[] package = Chunk(0x200, Join(Ints(0x7f), name, Ints(284, 2, 284 + types.Length, 3)), Join(types, keys, spec, type, iconSpec, iconType));
            return Chunk(2, Ints(1), Join(Pool("Demo App", "1.2", "res/drawable/icon.png"), package));
        }

        private static byte[] Attribute(int ns, int name, int raw, byte type, int data)
        {
            return Join(Ints(ns, name, raw), new byte[] { 8, 0, 0, type }, Ints(data));
        }

        private static byte[] Element(int name, params byte[][] attributes)
        {
            var s = new MemoryStream();
            var w = new BinaryWriter(s);
            w.Write(-1); w.Write(name); w.Write((short)20); w.Write((short)20); w.Write((short)attributes.Length);
            w.Write((short)0); w.Write((short)0); w.Write((short)0);
            return Chunk(0x102, Ints(1, -1), Join(s.ToArray(), Join(attributes)));
        }

        private static byte[] Manifest()
        {
            byte[] pool = Pool("android", "http://schemas.android.com/apk/res/android", "manifest", "package", "versionCode",
                "versionName", "com.example.demo", "application", "label", "icon");
            return Chunk(3, new byte[0], Join(pool,
                Chunk(0x100, Ints(1, -1), Ints(0, 1)),
                Element(2, Attribute(-1, 3, 6, 3, 6), Attribute(1, 4, -1, 16, 3), Attribute(1, 5, -1, 1, 0x7f010001)),
                Element(7, Attribute(1, 8, -1, 1, 0x7f010000), Attribute(1, 9, -1, 1, 0x7f020000)),
                Chunk(0x103, Ints(1, -1), Ints(-1, 7)),
                Chunk(0x103, Ints(1, -1), Ints(-1, 2)),
                Chunk(0x101, Ints(1, -1), Ints(0, 1))));
        }

        private static readonly byte[] Icon = { 0x89, 0x50, 0x4e, 0x47, 0x0d };

        private static MemoryStream Apk()
        {
            var apk = new MemoryStream();
            using (var zip = new ZipOutputStream(apk))
            {
                zip.IsStreamOwner = false;
                foreach (var file in new[] { Tuple.Create("AndroidManifest.xml", Manifest()), Tuple.Create("resources.arsc", Table()), Tuple.Create("res/drawable/icon.png", Icon) })
                {
                    zip.PutNextEntry(new ZipEntry(file.Item1));
                    zip.Write(file.Item2, 0, file.Item2.Length);
                }
                zip.Finish();
            }
            return apk;
        }

        [Fact]
        public void AnApkGivesItsPackageVersionAndLabelFromManifestAndResourceTable()
        {
            using (var info = new ApkInfo(Apk()))
            {
                Assert.True(info.GetApkInfo());
                Assert.Equal("com.example.demo", info.PackageName);
                Assert.Equal(3, info.VersionCode);
                Assert.Equal("1.2", info.VersionName);
                Assert.Equal("Demo App", info.getAppName(null, null));
            }
        }

        // The icon the application names (@drawable/icon), read back from its file at its size.
        [Fact]
        public void TheIconIsReadBackAtItsSize()
        {
            using (var info = new ApkInfo(Apk()))
            {
                Assert.True(info.GetApkInfo());
                Assert.Equal(Icon, info.AppIcon);
            }
        }

        // The manifest alone, read from its binary tree: "package" has no namespace.
        [Fact]
        public void TheManifestAloneGivesThePackageAndVersion()
        {
            using (var info = new ApkInfo(Apk()))
            {
                Assert.True(info.GetManifestInfo());
                Assert.Equal("com.example.demo", info.PackageName);
                Assert.Equal(3, info.VersionCode);
            }
        }

        // Two type chunks read with the same configuration (here "-en-hdpi") get one shared config.
        [Fact]
        public void EqualConfigurationsShareOneConfig()
        {
            var package = new PackageDesc(null, 0x7f, "com.example.demo");
            Func<ResConfigFlags> flags = () => new ResConfigFlags(0, 0, new[] { 'e', 'n' }, new char[2], 0, 0, 240, 0, 0, 0, 0, 0, 0, 0, 0, false);
            Assert.Same(package.GetConfig(flags()), package.GetConfig(flags()));
        }
    }
}
