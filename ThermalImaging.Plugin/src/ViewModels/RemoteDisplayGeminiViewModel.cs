/*
 * Remote display for Gemini tools. It adds a bindable flag for a memory option and resolves the
 * streamable device from the tool type passed to the base constructor.
 */
using ZenmeRex.Services.Tools;
using BriviFen.Models;

namespace ThermalImaging.Plugin.ViewModels
{
    public class RemoteDisplayGeminiViewModel : RemoteDisplayViewModel
    {
        private bool _isDisplayMemoryOption = false;

        public RemoteDisplayGeminiViewModel(IRemoteToolType toolType, string CameraModel = null) : base(toolType, CameraModel)
        {

        }

        public bool IsDisplayMemoryOption
        {
            get { return _isDisplayMemoryOption; }
            set { _isDisplayMemoryOption = value; RaisePropertyChanged(nameof(IsDisplayMemoryOption)); }
        }

        protected override ISelmetraStreamableDevice GetWiFiStreamableDevice()
        {
            // A device is returned only when the tool type is a GeminiToolType. For any other tool
            // type the result is null.
            if (_toolType is GeminiToolType geminiToolType)
            {
                return geminiToolType.GetStreamableDeviceForCurrentTool();
            }
            return null;
        }
    }
}
