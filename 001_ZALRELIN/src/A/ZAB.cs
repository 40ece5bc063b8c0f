namespace A
{
    using System;
    using System.IO;

    public static class ZAB
    {
        public static MMK I(YEB device, string path, BKK callback, object state)
        {
            VBB vbb = new VBB(device, path, EBB.I, callback, state);
            vbb.FB();
            return vbb;
        }

        public static MMK I(YEB device, string path, string name, BKK callback, object state)
        {
            YBB ybb = new YBB(device, new OWJ(path), name, FBB.Z, callback, state);
            ybb.FB();
            return ybb;
        }

        public static MMK Z(YEB device, string targetIdentifier, string sourceIdentifier, BKK callback, object state)
        {
            BBB bbb = new BBB(device, targetIdentifier, sourceIdentifier, callback, state);
            bbb.FB();
            return bbb;
        }

        public static MMK Z(YEB device, string targetIdentifier, BKK callback, object state) => 
            Z(device, targetIdentifier, string.Empty, callback, state);

        public static MMK AB(YEB device, string sourceIdentifier, BKK callback, object state) => 
            Z(device, string.Empty, sourceIdentifier, callback, state);

        public static bool I(string directory)
        {
            bool encrypted = false;
            try
            {
                string path = Path.Combine(directory, "com.apple.MobileBackup.plist");
                if (!File.Exists(path))
                {
                    OUK.I("Cannot find Info.plist file", NUK.Error);
                    return encrypted;
                }
                ILJ info = ILJ.I(path);
                if (info != null)
                {
                    encrypted = info.DB("IsEncrypted", false);
                }
            }
            catch (Exception exception)
            {
                OUK.I("An error occurred in FileSystem.Exists:", exception);
            }
            return encrypted;
        }
    }
}
