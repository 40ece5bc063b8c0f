/*
 * CFX wraps a GDN file in a directory-like entry whose base is a BCX for path; QL returns the
 * object itself for any name, and BL opens the file through ZL and wraps the stream in an STW.
 */
using System.IO;
using System.Runtime.InteropServices.ComTypes;

namespace A
{
    public class CFX : PDN, CAW, FAW
    {
        private GDN file;

        public CFX(string path, GDN file) : base(new BCX(path))
        {
            this.file = file;
        }

        public FAW QL(string name)
        {
            return this;
        }

        public IStream BL(int options)
        {
            // The integer options are cast directly to FileOptions.
            return new STW(file.ZL((FileOptions)options), true);
        }

        public override bool OL { get { return file.SL; } }
        public override bool PL { get { return true; } }
    }
}
