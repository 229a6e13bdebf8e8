/*
 * Pairs a connection address and its device configuration with a settable Result string.
 */
using BriviFen.Base;

namespace BriviFen.Models
{
    internal interface ISelmetraDeviceConnectionInfo : IBaseLocator
    {
        string Result { get; set; }

        string ConnectionAddress { get; }

        ISelmetraDeviceConfiguration Configuration { get; }
    }
}
