/*
 * Remote display variant that also resolves its streamable device through GeminiToolType. It
 * returns null for any other tool type and adds no state of its own.
 */
using ZenmeRex.Services.Tools;
using BriviFen.Models;

namespace ThermalImaging.Plugin.ViewModels
{
    public class RemoteDisplayOrionViewModel : RemoteDisplayViewModel
    {
        protected override ISelmetraStreamableDevice GetWiFiStreamableDevice()
        {
            if (_toolType is GeminiToolType geminiToolType)
            {
                return geminiToolType.GetStreamableDeviceForCurrentTool();
            }
            return null;
        }

        public RemoteDisplayOrionViewModel(IRemoteToolType toolType, string CameraModel = null) : base(toolType, CameraModel)
        {

        }
    }
}
