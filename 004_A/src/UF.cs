namespace A
{
    using System;

    /// <summary>
    /// The hidden string table of the APK reader DLL. Its encrypted resource is not in the
    /// repository, so every lookup fails plainly.
    /// </summary>
    sealed class UF
    {
        internal static string I(int index)
        {
            throw new NotSupportedException("hidden string table UF: resource absent");
        }
    }
}
