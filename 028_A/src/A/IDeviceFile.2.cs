/*
 * Read-only view of a device file: its id, name, path, size and time.
 */
namespace A
{
    using System;

    public interface IDeviceFile
    {
        int Id { get; }

        string Name { get; }

        string Path { get; }

        long Size { get; }

        DateTime Time { get; }
    }
}
