/*
 * Exposes the AO app list (also through ZNP's explicit YNP property), the owning manager and that
 * manager's client connection as Syncor, which the query methods use.
 */
using UR = ZALRELIN.Device.Android.Connection;
using ZALRELIN.Device;
using A;
namespace A
{
    internal partial class IO
    {
        public AO OA
        {
            get { return _appList; }
        }

        YNP ZNP.OA
        {
            get { return _appList; }
        }

        public FV Manager
        {
            get { return _manager; }
        }

        public UR Syncor
        {
            get { return _manager.Client; }
        }

        public KIN DL
        {
            get { return KIN.Application; }
        }
    }
}
