/*
 * Settable holder for one connection: the configuration used, the address reached and a result
 * string.
 */
using BriviFen.Base;

namespace BriviFen.Models.Default
{
    public class SelmetraDeviceConnectionInfo : ISelmetraDeviceConnectionInfo, IBaseLocator
    {
        public ISelmetraDeviceConfiguration Configuration
        {
            get;
            set;
        }

        public string ConnectionAddress
        {
            get;
            set;
        }

        public string Result
        {
            get;
            set;
        }
    }
}
