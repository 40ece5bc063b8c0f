// Stands in for the compression method enum of the renamed zip library (031_A family); its value
// is SharpZipLib's CompressionMethod of the same meaning.
namespace A
{
    public enum JLM
    {
        /// <summary>Deflated.</summary>
        I = 8,
    }
}
