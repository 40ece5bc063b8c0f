
namespace A
{
    /// <summary>
    /// The null state object handed to jobs and events that take no state.
    /// </summary>
    internal static class LLN
    {
        internal static readonly object I = null;
    }
}
