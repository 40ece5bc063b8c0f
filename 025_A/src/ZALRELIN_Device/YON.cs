/*
 * Splits a device path at its last RSN separator into directory (syspath, separator kept) and name
 * (nosep). A path ending in the separator is a folder, whose own name and parent come from
 * nosepname and nosepdir.
 */
using System;
using DevicesUtilities;

namespace ZALRELIN_Device
{
    class YON
    {
        public String syspath;
        public String dirpath;
        public String nosep;
        public String nosepname;
        public String nosepdir;

        public YON(String full)
        {
            nosep = full.Substring(full.LastIndexOf(RSN.GetString(4106))+1);
            syspath = full.Substring(0, full.LastIndexOf(RSN.GetString(4106))+1);

            // A path with no separator makes this Substring throw ArgumentOutOfRangeException.
            dirpath = full.Substring(0, full.LastIndexOf(RSN.GetString(4106)));
            nosepname = dirpath.Substring(dirpath.LastIndexOf(RSN.GetString(4106))+1);
            nosepdir = dirpath.Substring(0, dirpath.LastIndexOf(RSN.GetString(4106))+1);
        }

        public String Data
        {
            get {
                return syspath + nosep;
            }
        }

        public bool IsFolder
        {
            get { return nosep.Length == 0; }
        }
    }
}
