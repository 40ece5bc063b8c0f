/*
 * VCX wraps a file (mFile) as a deletable, streamable and movable entry. Its parent is returned as
 * a BCX, and both stream methods create a missing parent folder before touching the file. FL moves
 * the file directly, or copies it through YL and then deletes the original.
 */
using System;
using System.IO;

namespace A
{

    public class VCX : GCX, GUX, TUX, GDN, FUX, ZUX, UUX, EUX, KDN, HUX, YUX, KUX
    {
        public VCX(FileInfo file) : base(file) { }
        public VCX(string path) : base(path) { }

        //IDeletable 成员

        public virtual void IL()
        {
            // Deleting a file that does not exist does nothing.
            if (mFile.Exists)
                mFile.Delete();
        }

        //IDeletableEntry 成员

        public AUX TL
        {
            get { return new BCX(mFile.Directory); }
        }

        //IStreamableFileInfo 成员

        public virtual Stream ZL(FileOptions options)
        {
            // Creating the parent folder first keeps Create from failing on a missing folder;
            // Create truncates an existing file.
            if (!mFile.Directory.Exists)
                mFile.Directory.Create();
            return mFile.Create();
        }

        public virtual Stream GL(AKN access, FileOptions options)
        {
            if (!mFile.Directory.Exists)
                mFile.Directory.Create();

            FileMode mode;
            FileAccess fileAccess;
            FileShare share = FileShare.None;

            // Write creates or truncates the file with no sharing. Read opens or creates it
            // read-only with no sharing. ReadWrite opens or creates it and lets others read; any
            // other AKN value throws.
            switch (access)
            {
                case AKN.Write:
                    mode = FileMode.Create;
                    fileAccess = FileAccess.ReadWrite;
                    share = FileShare.None;
                    break;

                case AKN.Read:
                    mode = FileMode.OpenOrCreate;
                    fileAccess = FileAccess.Read;
                    break;

                case AKN.ReadWrite:
                    mode = FileMode.OpenOrCreate;
                    fileAccess = FileAccess.ReadWrite;
                    share = FileShare.Read;
                    break;

                default:
                    throw new ArgumentException(CDN.I(443));
            }

            return mFile.Open(mode, fileAccess, share);
        }

        //IMove 成员

        public void FL(GUX target)
        {
            // If VL is set on either side, the file is copied with overwrite through YL and then
            // deleted with IL.
            if (!VL && !target.VL)
                mFile.MoveTo(target.Z);
            else
            {
                YL(target, true);
                IL();
            }
        }
    }
}
