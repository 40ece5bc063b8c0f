/*
 * Adds an id, a duration and artist, album, genre and year fields to MediaRecord.
 */
using System.Xml.Serialization;

namespace ZALRELIN.Device.WinPhone.Serialization
{
    internal class PlayableMediaRecord : MediaRecord
    {
        public long Id;
        public double Duration;
        public string Artist;
        public string Album;
        public string Genre;
        public int Year;
    }
}
