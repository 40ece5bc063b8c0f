/*
 * Exceptions derived from MobileDeviceException: ServiceStartException, thrown when Service fails
 * to start a service, also keeps the service name; LockdownException adds nothing.
 */
namespace ZALRELIN.Device.IOS.Sync
{
    public sealed class ServiceStartException : MobileDeviceException
    {
        string _serviceName;

        internal ServiceStartException(string message, string serviceName, int errorCode) : base(message, errorCode)
        {
            _serviceName = serviceName;
        }

        public string ServiceName => _serviceName;
    }

    public sealed class LockdownException : MobileDeviceException
    {
        public LockdownException(string message, int errorCode) : base(message, errorCode)
        {
        }
    }
}
