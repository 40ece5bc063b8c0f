namespace A
{
    /// <summary>
    /// The names of the steps 005's backup connection reports while it reads a device (O gives a
    /// step's name).
    /// </summary>
    internal static class G
    {
        internal enum Code
        {
            ConnDeviceFileSystem,
            ActDecodeAndAccumulate
        }

        internal static string O(Code code)
        {
            return code.ToString();
        }
    }
}
