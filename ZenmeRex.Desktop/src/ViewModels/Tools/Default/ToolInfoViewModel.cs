/*
 * Builds the display text for one connected tool: a page title, a localized camera name, a
 * description, the serial number and the firmware text. The constructor sets the plain properties
 * once and then calls LoadFirmwareInfo, which either copies the tool's firmware version at once
 * or, for a Gemini socket tool without one, starts a background fetch. FirmWareInfo is the only
 * property that raises a change notification, so it is the one value the view can see change after
 * construction.
 */
using Catel.MVVM;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.Services.Tools;
using ZenmeRex.Utils;
using System;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Windows;
using ZenmeRex.ModelEntities;

namespace ZenmeRex.Desktop.ViewModels.Tools.Default
{
    /// <summary>
    /// Details of a connected tool. The firmware text can arrive later from a background fetch.
    /// </summary>
    public class ToolInfoViewModel : ViewModelBase
    {
        #region Properties

        public string PageTitle { get; set; }
        public string CameraName { get; set; }
        public string DeviceDescription { get; set; }

        public string SerialNumber { get; set; }
        private string _firmWareInfo;
        public string FirmWareInfo
        {
            get
            {
                return _firmWareInfo;
            }
            set
            {
                _firmWareInfo = value;
                RaisePropertyChanged("FirmWareInfo");
            }
        }

        #endregion

        public ToolInfoViewModel(ITool tool)
        {
            // The model is used as the title; when it is empty the serial number is used, which
            // must then be non-null or Contains throws.
            PageTitle = string.IsNullOrEmpty(tool.Model) ? tool.SerialNumber : tool.Model;
            // A title containing DS70 gets the diagnostic scope name; any other tool except an
            // EnergyBox gets the infrared camera name, and an EnergyBox leaves CameraName null.
            if (PageTitle.Contains("DS70"))
            {
                CameraName = LanguageLookup.GetString("SELMETRA_DIAGNOSTIC_SCOPE", new[] { PageTitle });
            }
            else if (tool.ConnectedToolType != ConnectedToolType.EnergyBox) 
            {
                CameraName = LanguageLookup.GetString("SELMETRA_INFRARED_CAMERA", new[] { PageTitle });
            }
            DeviceDescription = PageTitle;
            SerialNumber = tool.SerialNumber;
            LoadFirmwareInfo(tool);
        }

        /// <summary>
        /// Firmware text is LOADING while the async fetch runs, and is never left null.
        /// </summary>
        private void LoadFirmwareInfo(ITool tool)
        {
            if (!string.IsNullOrEmpty(tool.FirmwareVersion))
            {
                FirmWareInfo = tool.FirmwareVersion;
                return;
            }
            if (tool.Channel == CommunicationChannel.GeminiSocket)
            {
                var toolType = tool.ToolType;
                // Only a GeminiToolType can fetch the version; any other tool type falls through
                // to the final assignment and shows empty text.
                if (toolType is ThermalImaging.Plugin.GeminiToolType geminiToolType)
                {
                    FirmWareInfo = LanguageLookup.GetString("LOADING");
                    // The fetch runs off the UI thread; property updates are marshalled back
                    // through the dispatcher.
                    Task.Run(async () =>
                    {
                        try
                        {
                            var firmware = await geminiToolType.GetFirmwareVersionAsync(tool);
                            Application.Current.Dispatcher.Invoke(() =>
                              {
                                  // A null or empty result still replaces the LOADING text, so the
                                  // placeholder does not stay on screen.
                                  if (!string.IsNullOrEmpty(firmware))
                                  {
                                      FirmWareInfo = firmware;
                                  }
                                  else
                                  {
                                      FirmWareInfo = string.Empty;
                                  }
                              });

                        }
                        catch(Exception e)
                        {
                            ZenmeRexLogger.Logger.LogException("LoadFirmwareInfo() - Failed to fetch firmware information", e);
                            // The placeholder is cleared on failure too, so the user sees empty
                            // text rather than LOADING.
                            Application.Current.Dispatcher.Invoke(() =>
                                  {
                                      FirmWareInfo = string.Empty;
                                  });
                        }
                    });
                    // Returns while the fetch is still running, so FirmWareInfo reads LOADING
                    // until the dispatcher update lands.
                    return;
                }
            }
            // Reached only when there is no version and no fetch, so null becomes empty text.
            FirmWareInfo = tool.FirmwareVersion ?? string.Empty;
        }       
    }
}
