using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace A
{
    /// <summary>
    /// A writable entry: BL opens a COM stream to write its content (the argument is a size or
    /// mode hint that the entries may ignore).
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface FAW
    {
        IStream BL(int size);
    }
}
