using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace A
{
    /// <summary>
    /// A readable entry: LL opens a COM stream over its content (the argument is a size or mode
    /// hint that the entries may ignore).
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface EAW
    {
        IStream LL(int size);
    }
}
