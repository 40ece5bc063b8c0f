using System;
using System.IO;

namespace A
{
    /// <summary>
    /// Times, attributes and state of a file-system entry: LL creation, WL last write, QL last
    /// access, BL attributes, SL exists, VL virtual (not a plain local entry), NL refresh, PL the
    /// path helper for its paths.
    /// </summary>
    public interface YUX : KUX
    {
        DateTime LL { get; set; }
        DateTime WL { get; set; }
        DateTime QL { get; set; }
        FileAttributes BL { get; set; }
        bool SL { get; }
        bool VL { get; }
        void NL();
        DDN PL { get; }
    }
}
