namespace ZALRELIN.Device
{
    /// <summary>The shell verb that asks Windows to run a program elevated.</summary>
    internal static class NotifyService
    {
        public const string ELEVATE_NAME = "runas";
    }
}
