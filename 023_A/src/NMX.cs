using System;

namespace A
{
    /// <summary>
    /// This part's hidden string table (the XML property-list element names and messages of OMX,
    /// VMX and XmlHelper). Its encrypted resource is not in the repository and nothing in the
    /// part or its family holds it, so every lookup fails plainly.
    /// </summary>
    internal static class NMX
    {
        internal static string I(int index)
        {
            throw new NotSupportedException("hidden string table NMX: resource absent");
        }
    }
}
