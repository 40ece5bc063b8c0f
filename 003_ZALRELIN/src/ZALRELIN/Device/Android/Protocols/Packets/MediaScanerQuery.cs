using A;

namespace ZALRELIN.Device.Android.Protocols.Packets
{
    /// <summary>
    /// The path sits under a mediascanner element, next to the fields inherited from IQQuery.
    /// </summary>
    public class MediaScanerQuery : IQQuery
    {
        public struct Mediascanner
        {
            public string path;
        }
        /// <summary>
        /// A struct, so it is always present and written even when path is null.
        /// </summary>
        public MediaScanerQuery.Mediascanner mediascanner;

        public MediaScanerQuery(string path)
            : base(IJ.I(7275))
        {
            this.mediascanner.path = path;
        }
    }
}
