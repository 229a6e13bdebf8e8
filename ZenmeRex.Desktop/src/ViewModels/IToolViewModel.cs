/*
 * Declares a connected-tool view model. Capability flags gate menu operations, registration,
 * remote control, live data, tool info and firmware updates. Commands cover those actions plus
 * download, memory clearing and the manual, alongside the ITool, IKnownTool and IWirelessDevice in
 * use. Direct Execute methods cover the same actions, and CanUpdateFirmwareExecute returns a bool.
 */
using System.Windows.Input;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Tools;

namespace ZenmeRex.Desktop.ViewModels
{
    public interface IToolViewModel
    {
        ICommand ActivateTool { get; set; }
        bool CanPerformMenuOperation { get; set; }
        bool CanRegisterTool { get; set; }
        bool CanRemoteControl { get; set; }
        bool CanRemoteControlAndAnalysis { get; set; }
        bool CanShowToolInfo { get; set; }
        bool CanViewLiveData { get; set; }
        ICommand ClearMemory { get; set; }
        ICommand CnxLiveData { get; set; }
        EnableType CurrentRadioType { get; set; }
        ICommand Download { get; set; }
        bool EnableFirmwareUpdate { get; set; }
        bool IsCameraDiagnosticScope { get; }
        bool IsDisconecting { get; set; }
        IKnownTool KnownTool { get; set; }
        EnableType NextRadioType { get; }
        ICommand RegisterThermalImager { get; set; }
        ICommand RemoteControlCommand { get; set; }
        bool SupportsRegistration { get; }
        ITool Tool { get; set; }
        ICommand ToolInfoCommand { get; set; }
        ICommand UpdateFirmwareCommand { get; set; }
        ICommand ViewManual { get; set; }
        string ViewManualText { get; }
        IWirelessDevice WirelessDevice { get; set; }
        /// <summary>
        /// Get-only, unlike every other command here, which all have setters.
        /// </summary>
        ICommand ActivateRadio { get; }
        bool CanUpdateFirmwareExecute();
        void DownloadFromTool();
        void OnActivateToolExecute();
        void OnClearMemoryExecute();
        void OnDownloadExecute();
        void OnViewManualExecute();
        void RegisterThermalImagerExecute();
        void ShowToolInfoExecute();
        void UpdateFirmwareExecute();
    }
}
