/*
 * Groups the pocket thermal imager plugin wrapper and engine manager wrapper with the active
 * control text and a firmware update dialog.
 */
using ZenmeRex.OpenAccessWrapper.CommonDelegates;
using System;

namespace ZenmeRex.OpenAccessWrapper.PocketThermalImager.Interface
{
    public interface IPocketThermalImageContainer : IDisposable
    {
        string ActiveControlText { get; }
        /// <summary>
        /// Uses the parameterless FirmwareUpdateFormClose delegate, while the Gemini manager uses
        /// an EventHandler event.
        /// </summary>
        event FirmwareUpdateFormClose FirmwareUpdateFormClosed;

        IPocketThermalImagerToolPluginWrapper PocketThermalImagerToolPluginWrapper { get; }
        IPocketThermalImagerEngineManagerWrapper PocketThermalImagerEngineManagerWrapper { get; }

        void ShowUpdateFirmwareDialog(string zipFilestream);
    }
}
