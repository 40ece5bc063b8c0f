using System;
using System.IO;

namespace A
{
    /// <summary>
    /// 016's wrapper over the native engine's shuffle database object ECV (the third class FCV
    /// creates from iMobileDevice.dll, IVO being its type handle), which SLO keeps for shuffle
    /// models' iTunesSD. Written from SLO's four calls, as EDO wraps the artwork object ACV: the
    /// local file read into a new object, a track's entry added and taken out by the track's path,
    /// and the database written into a stream. ECV's members by their shapes: I parses a database
    /// held in memory (bytes, length), Z and DL take a path (the entries are the tracks' files:
    /// Z adds, DL takes out, a guess from their order), LL gives the length of the database and
    /// WL fills a buffer of that length, as ACV's WL and LL do for the artwork database.
    /// </summary>
    internal static class XUV
    {
        /// <summary>
        /// Reads the shuffle database at path (a local copy) into a new engine object; false, and
        /// no object, when the engine cannot be created or refuses the file.
        /// </summary>
        internal static bool I(string path, out ECV database)
        {
            database = QOO.I(FCV.I(Type.GetTypeFromHandle(IVO.I())));
            if (database == null)
            {
                return false;
            }
            byte[] data = File.ReadAllBytes(path);
            if (database.I(data, data.LongLength) != 0)
            {
                XJW.I(database);
                database = null;
                return false;
            }
            return true;
        }

        /// <summary>Takes a deleted track's entry out of the shuffle database.</summary>
        internal static bool I(ECV database, BDO track)
        {
            return database.DL(track.TL ?? string.Empty) == 0;
        }

        /// <summary>Adds an uploaded track's entry to the shuffle database.</summary>
        internal static bool Z(ECV database, DeviceTrack track)
        {
            return database.Z(track.TL ?? string.Empty) == 0;
        }

        /// <summary>Writes the shuffle database into stream; false when the engine gives none.</summary>
        internal static bool I(ECV database, Stream stream)
        {
            long length;
            if (database.LL(out length) != 0 || length <= 0L)
            {
                return false;
            }
            byte[] data = new byte[length];
            if (database.WL(data, length) != 0)
            {
                return false;
            }
            stream.Write(data, 0, data.Length);
            return true;
        }
    }
}
