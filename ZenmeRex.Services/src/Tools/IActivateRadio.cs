/*
 * Declares one query that reports whether the Wi-Fi radio is activated on a given tool.
 */
using ZenmeRex.Services.Tools.Default;
using ZenmeRex.ModelEntities;
using System.Windows;

namespace ZenmeRex.Services.Tools
{
    public interface IActivateRadio
    {
        bool GetWifiRadioActivationStatus(ITool tool);
    }
}
