/*
 * Owns a tool plugin wrapper and an engine manager wrapper; both are created in the constructor
 * and disposed together in Dispose. ShowUpdateFirmwareDialog builds a new firmware update form on
 * each call, passes it the shared engine manager and the zip path, and shows it modally. When that
 * form closes, its Closed event is relayed to FirmwareUpdateFormClosed subscribers with no
 * arguments.
 */
using Selmetra.Thermography.SmartView.PTIToolPlugin;
using ZenmeRex.Logger;
using ZenmeRex.OpenAccessWrapper.CommonDelegates;
using ZenmeRex.OpenAccessWrapper.PocketThermalImager.Interface;
using System;
using System.Windows.Forms;

namespace ZenmeRex.OpenAccessWrapper.PocketThermalImager.Default
{
    public class PocketThermalImageContainer : IPocketThermalImageContainer
    {
        private readonly IPocketThermalImagerToolPluginWrapper _pocketThermalImagerToolPluginWrapper;
        private readonly IPocketThermalImagerEngineManagerWrapper _pocketThermalImagerEngineManagerWrapper;
        private FirmwareUpdateForm _firmwareUpdateForm;
        private event FirmwareUpdateFormClose _firmwareUpdateFormClosed;
        public PocketThermalImageContainer()
        {
            _pocketThermalImagerToolPluginWrapper = new PocketThermalImagerToolPluginWrapper();
            _pocketThermalImagerEngineManagerWrapper = new PocketThermalImagerEngineManagerWrapper();


        }
        /// <summary>
        /// Reads from the most recently shown form, so ShowUpdateFirmwareDialog must have been
        /// called first.
        /// </summary>
        public string ActiveControlText => _firmwareUpdateForm.ActiveControl.Text;

        public event FirmwareUpdateFormClose FirmwareUpdateFormClosed
        {
            add => _firmwareUpdateFormClosed += value;
            remove
            {
                _firmwareUpdateFormClosed -= value;
                // Also unhooks the form, if the dialog has been shown.
                if (_firmwareUpdateForm != null)
                    _firmwareUpdateForm.Closed -= Closed;
            }
        }

        public IPocketThermalImagerToolPluginWrapper PocketThermalImagerToolPluginWrapper => _pocketThermalImagerToolPluginWrapper;

        public IPocketThermalImagerEngineManagerWrapper PocketThermalImagerEngineManagerWrapper => _pocketThermalImagerEngineManagerWrapper;

        public void ShowUpdateFirmwareDialog(string zipFilestream)
        {
            ZenmeRexLogger.Logger.LogDebug("PocketThermalImageContainer: ShowUpdateFirmwareDialog");

            _firmwareUpdateForm = new FirmwareUpdateForm
            {
                Manager = _pocketThermalImagerEngineManagerWrapper.EngineManager,
                ZipFile = zipFilestream,
            };

            _firmwareUpdateForm.Closed += Closed;
            // ShowDialog blocks until the user closes the form, so Closed has already been relayed
            // by the time this method returns.
            _firmwareUpdateForm.ShowDialog();
        }

        private void Closed(object sender, EventArgs e)
        {
            // Subscribers receive no sender or event data, only the notice that the form closed.
            _firmwareUpdateFormClosed?.Invoke();
        }

        public void Dispose()
        {
            // Only the form reference is cleared here; after that the two wrappers are disposed in
            // turn.
            _firmwareUpdateForm = null;
            _pocketThermalImagerToolPluginWrapper.Dispose();
            _pocketThermalImagerEngineManagerWrapper.Dispose();
        }
    }
}
