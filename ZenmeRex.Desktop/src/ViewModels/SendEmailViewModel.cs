/*
 * Backs a dialog that emails a set of measurements. The constructor takes the measurement headers
 * and details, resolves its services and wires the CloseView and Send commands.
 * CalculateAttachmentSizeAndSetLabels adds up the on-disk size of the image measurement files and
 * fills the label texts. Send shows a progress dialog and exports each detail as a PNG on a
 * background thread, recording each path in a shared list. It then hands that list to the email
 * service, logs an analytics event, deletes the listed files and closes the view. The Close
 * command and OnClosed also delete the files in that list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Catel;
using Catel.Collections;
using Catel.IoC;
using Catel.Logging;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Analytics.Default;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Analytics;
using ZenmeRex.Services.Emails;
using ZenmeRex.Services.ExportMeasurement;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.MixPanelAnalytics;
using ZenmeRex.Services.Settings;
using ZenmeRex.Services.Tools;
using ZenmeRex.UserControls;
using ZenmeRex.UserControls.ViewModels;
using ZenmeRex.Utils;
using ZenmeRex.Language;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.SmartView.Components;
using ZenmeRex.Logger;

namespace ZenmeRex.Desktop.ViewModels
{
    /// <summary>
    /// Expects CalculateAttachmentSizeAndSetLabels to be called by its owner to fill the labels and
    /// EnableIS2. The constructor does not call it.
    /// </summary>
    public class SendEmailViewModel : ZenmeRexCatelViewModelBase
    {
        /// <summary>
        /// Event name for the analytics track built in GetLogTrack.
        /// </summary>
        private const string SHARE_MEASUREMENT = "Share Measurement";
        /// <summary>
        /// Added to the "Share Type" analytics value only when SendIs2Files is true.
        /// </summary>
        private const string THERMALIMAGES_IS2  = "ThermalImagesIS2";
        /// <summary>
        /// Always the first entry of the "Share Type" analytics value.
        /// </summary>
        private const string MEASUREMENT_DATA_JPEG = "MeasurementDataJPEG";
        private readonly IEmailService _emailService;
        private readonly IToolManager _toolManager;
        private readonly IMixPanelAnalytics _analyticsService;
        private readonly IApplicationAuthenticationProvider _authenticationProvider;
        private readonly IMixPanelAnalyticsService _mixPanelService;
        private readonly IMembershipService _membershipService;
        /// <summary>
        /// Paths of exported PNG files. ExportImageForEmailAttachment fills it, SendEmail passes it
        /// on and DeleteEmailedMeasurements removes the files. Nothing in this class clears it.
        /// </summary>
        private List<string> _selectedMeasurementsforEmail;
        private readonly IExportMeasurement _exportMeasurement;
        private readonly IUIVisualizerService _uiVisualizerService;
        /// <summary>
        /// Set only while OnSendExecute runs and cleared at its end. UpdateProgress does nothing
        /// while it is null.
        /// </summary>
        private ProgressDialogViewModel _progressViewModel;

        #region Constrcutor

        /// <summary>
        /// Initializes a new instance of the SendEmailViewModel class.
        /// </summary>
        public SendEmailViewModel(IEnumerable<IMeasurementHeader> measurementHeaders, IEnumerable<IMeasurementDetail> measurementDetails)
        {
            // Catel's Argument.IsNotNull throws when either collection is null, so the rest of the
            // class can enumerate both without null checks.
            Argument.IsNotNull(() => measurementHeaders);
            Argument.IsNotNull(() => measurementDetails);

            _emailService = this.ServiceLocator.ResolveType<IEmailService>();
            _toolManager = this.ServiceLocator.ResolveType<IToolManager>();
            _analyticsService = this.ServiceLocator.ResolveType<IMixPanelAnalytics>();
            _authenticationProvider = this.ServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            // The analytics service used for the event properties comes from the services factory,
            // not straight from the service locator.
            var services = this.ServiceLocator.ResolveType<IFcServicesFactory>();
            _mixPanelService = services.GetFcService<IMixPanelAnalyticsService>();
            _membershipService = this.ServiceLocator.ResolveType<IMembershipService>();
            _exportMeasurement = this.ServiceLocator.ResolveType<IExportMeasurement>();
            _uiVisualizerService = this.ServiceLocator.ResolveType<IUIVisualizerService>();
            MeasurementHeaders = measurementHeaders;
            MeasurementDetails = measurementDetails;
            _selectedMeasurementsforEmail = new List<string>();
            // Both commands ignore their parameter and call the async void handlers below.
            this.CloseView = new RelayCommand((param =>  this.OnCloseViewExecute()));
            this.Send = new RelayCommand((param => this.OnSendExecute()));
        }

        /// <summary>
        /// Exports each detail on a thread-pool thread and always returns true. A detail that fails
        /// is logged and skipped without incrementing the counter. For example, with 3 details
        /// where the second fails, progress is reported as (1,3) and then (2,3), so it never
        /// reaches the total.
        /// </summary>
        public async Task<bool> ExportImageForEmailAttachment(Action<int, int> updateProgress)
        {
            List<IsiImage> isiImageList = new List<IsiImage>();
            try
            {
                await Task.Run(() =>
                {
                    int currentCount = 0;
                    foreach (IMeasurementDetail measurementDetail in MeasurementDetails)
                    {
                        try
                        {
                            // The loaded image can be null. It is then not added for unloading,
                            // but it is still passed to the exporter.
                            IsiImage isiImage = ImageLoader.LoadImage(measurementDetail.MeasFilePath, null, false);
                            if (isiImage != null)
                                isiImageList.Add(isiImage);
                            // The path is appended even when the export returns it for an image
                            // that failed to load. The PNG content depends on
                            // IncludeTemperatureScale at this moment.
                            string exportedPngFilePath = _exportMeasurement.ExportThermalImageAsPng(measurementDetail, isiImage, IncludeTemperatureScale);
                            _selectedMeasurementsforEmail.Add(exportedPngFilePath);
                            currentCount = currentCount + 1;
                            // Count() enumerates MeasurementDetails again on every report.
                            updateProgress?.Invoke(currentCount, MeasurementDetails.Count());
                        }
                        catch (Exception ex)
                        {
                            ZenmeRexLogger.Logger.LogException("ExportImageForEmailAttachment_1", ex);
                        }
                        finally
                        {
                            // Runs after every detail, success or failure, so at most one loaded
                            // image is held at a time.
                            foreach (IsiImage isi in isiImageList)
                            {
                                ImageLoader.UnloadImage(isi);
                            }
                            isiImageList.Clear();
                        }
                    }
                });
            }
            catch(Exception ex)
            {
                // Catches failures that escape the per-detail handling. The method still returns
                // true.
                ZenmeRexLogger.Logger.LogException("ExportImageForEmailAttachment_2", ex);
            }

            return true;
        }

        /// <summary>
        /// On an empty header list both All calls return true, so EnableIS2 becomes false and the
        /// label chooses the thermal-image wording.
        /// </summary>
        public void CalculateAttachmentSizeAndSetLabels()
        {
            bool onlyThermalImages = MeasurementHeaders.All(x => x.MeasurementType.MeasurementCategory == MeasurementCategory.Image);
            bool onlyIr = MeasurementHeaders.All(x => x.MeasurementType.MeasurementCategory == MeasurementCategory.Thermometer);

            // IS2 files can be offered unless every header is a thermometer measurement. A mix of
            // image and thermometer headers leaves it enabled.
            EnableIS2 = !onlyIr;

            double totalSizeOfIs2FilesOnDisk = 0;
            string is2FilesSize;
            try
            {
                // Sums only details whose header is in the image category. GetFileSizeOnDisk
                // returns 0 for an unreadable file, so a missing file lowers the total without an
                // error.
                totalSizeOfIs2FilesOnDisk =
                    MeasurementDetails.Where(x =>
                        MeasurementHeaders.Any(h => h.MeasHeaderId == x.MeasHeaderId && h.MeasurementType.MeasurementCategory == MeasurementCategory.Image)).Sum(x => GetFileSizeOnDisk(x.MeasFilePath));
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("CalculateAttachmentSizeAndSetLabels", ex);
            }

            // On an exception the total stays 0, and that zero is still formatted into the label.
            is2FilesSize = FileUtils.ConvertBytesToString(totalSizeOfIs2FilesOnDisk, "({0:0.#} {1})");

            SetTexts(onlyThermalImages, is2FilesSize);
        }

        #endregion
        #region Properties

        public IEnumerable<IMeasurementHeader> MeasurementHeaders { get; private set; }

        public IEnumerable<IMeasurementDetail> MeasurementDetails { get; private set; }

        private string _selectedItemsText;
        /// <summary>
        /// Every setter in this region stores the value and raises PropertyChanged, even when the
        /// value has not changed.
        /// </summary>
        public string SelectedItemsText
        {
            get
            {
                return _selectedItemsText;
            }
            set
            {
                _selectedItemsText = value;
                this.RaisePropertyChanged("SelectedItemsText");
            }
        }

        private bool _copyToMe;
        /// <summary>
        /// Passed to the email service as its last argument.
        /// </summary>
        public bool CopyToMe
        {
            get
            {
                return _copyToMe;
            }
            set
            {
                _copyToMe = value;
                this.RaisePropertyChanged("CopyToMe");
            }
        }

        private bool _includeTemperatureScale;
        /// <summary>
        /// Read during export, so it must be set before Send runs.
        /// </summary>
        public bool IncludeTemperatureScale
        {
            get
            {
                return _includeTemperatureScale;
            }
            set
            {
                _includeTemperatureScale = value;
                this.RaisePropertyChanged("IncludeTemperatureScale");
            }
        }

        private bool _sendIs2Files;
        /// <summary>
        /// Passed to the email service and also decides whether the IS2 share type is logged.
        /// </summary>
        public bool SendIs2Files
        {
            get
            {
                return _sendIs2Files;
            }
            set
            {
                _sendIs2Files = value;
                this.RaisePropertyChanged("SendIs2Files");
            }
        }

        private string _pngFilesText;
        public string PngFilesText
        {
            get
            {
                return _pngFilesText;
            }
            set
            {
                _pngFilesText = value;
                this.RaisePropertyChanged(nameof(PngFilesText));
            }
        }

        private string _is2FilesText;
        public string Is2FilesText
        {
            get
            {
                return _is2FilesText;
            }
            set
            {
                _is2FilesText = value;
                this.RaisePropertyChanged("Is2FilesText");
            }
        }

        private bool _enableIS2;
        /// <summary>
        /// Set by CalculateAttachmentSizeAndSetLabels.
        /// </summary>
        public bool EnableIS2
        {
            get
            {
                return _enableIS2;
            }
            set
            {
                _enableIS2 = value;
                this.RaisePropertyChanged("EnableIS2");
            }
        }
        #endregion

        #region Activities

        /// <summary>
        /// Must run after ExportImageForEmailAttachment, because until then the PNG path list is
        /// empty.
        /// </summary>
        private void SendEmail()
        {
            _emailService.SendEmail(MeasurementHeaders, MeasurementDetails, SendIs2Files, IncludeTemperatureScale, _selectedMeasurementsforEmail, CopyToMe);
        }

        /// <summary>
        /// Uses singular text keys for one detail and plural keys for more. With zero details every
        /// label keeps its previous value.
        /// </summary>
        private void SetTexts(bool onlyThermalImages, string is2FilesSize)
        {
            if (MeasurementDetails.Count() == 1)
            {
                SelectedItemsText = onlyThermalImages ? //check if everything in the headers are thermal images
                                                        // Show 'thermal image'
                                        LanguageLookup.GetString(LanguageLookup.COUNT_SELECTED_THERMAL_IMAGE, 1) :
                                        // Show 'measurement' if there is only IR/DMM measurement(s)
                                        LanguageLookup.GetString(LanguageLookup.SELECTED_MEASUREMENT, 1);

                PngFilesText = LanguageLookup.GetString(LanguageLookup.SEND_PNG_FILES);

                Is2FilesText = LanguageLookup.GetString(LanguageLookup.SEND_IS2_FILE, is2FilesSize);
            }
            else if (MeasurementDetails.Count() > 1)
            {
                SelectedItemsText = onlyThermalImages ? //check if everything in the headers are thermal images
                                                        // Show 'thermal image(s)
                                                        LanguageLookup.GetString(LanguageLookup.COUNT_SELECTED_THERMAL_IMAGES, MeasurementDetails.Count()) :
                                                        // Show 'measurement(s) if there is mixture of thermal images with IR/DMM measurements
                                                        LanguageLookup.GetString(LanguageLookup.SELECTED_MEASUREMENTS, MeasurementDetails.Count());

                PngFilesText = LanguageLookup.GetString(LanguageLookup.SEND_PNG_FILES);

                Is2FilesText = LanguageLookup.GetString(LanguageLookup.SEND_IS2_FILES, is2FilesSize);
            }
        }

        /// <summary>
        /// Opens the file with FileShare.ReadWrite so a file another process has open for writing
        /// can still be measured. Returns the length in bytes, or 0 on any failure.
        /// </summary>
        private static long GetFileSizeOnDisk(string path)
        {
            try
            {
                using (var fileStream = FileUtils.CreateFileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    return fileStream.Length;
                }

            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetFileSizeOnDisk", ex);
                return 0;
            }
        }

        /// <summary>
        /// The path list is never cleared, so this deletes the same paths again after Send or
        /// CloseView has already deleted them.
        /// </summary>
        protected override void OnClosed(bool? result)
        {
            DeleteEmailedMeasurements(_selectedMeasurementsforEmail);
            base.OnClosed(result);
        }

        /// <summary>
        /// LogAsync is not awaited, so this catch only sees exceptions thrown before its first
        /// asynchronous step.
        /// </summary>
        private void LogShareMeasurements()
        {
            try
            {
                var logTrack = GetLogTrack();
                _analyticsService.LogAsync(LogTypes.AppEvent, logTrack);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("LogShareMeasurements", ex);
            }
        }

        /// <summary>
        /// Merges super-set, product and tool information, then adds the shared count and the send
        /// types. Dictionary.Add throws if either of those two keys was already merged in;
        /// LogShareMeasurements catches and logs that.
        /// </summary>
        private LogTrack GetLogTrack()
        {
            LogTrack logTrack = new LogTrack
            {
                Event = SHARE_MEASUREMENT
            };

            Dictionary<string, object> superSetInformationDict = new Dictionary<string, object>();
            superSetInformationDict.AddRange(_mixPanelService.GetSuperSetInformation(false).ToDictionary(x => x.Key, x => x.Value), true);
            superSetInformationDict.AddRange(_mixPanelService.GetProductInformation().ToDictionary(x => x.Key, x => x.Value), true);

            // Builds one model-name and device-type pair per detail, with duplicates kept.
            var toolDescriptionList = MeasurementDetails.Select(x => new Tuple<string, string>(x.ModelName, x.DeviceType)).ToList();

            superSetInformationDict.AddRange(_mixPanelService.GetToolsInformation(toolDescriptionList).ToDictionary(x => x.Key, x => x.Value), true);

            superSetInformationDict.Add("# of Shared Measurements", MeasurementDetails.Count());

            var listOfSendTypes = new List<string> { MEASUREMENT_DATA_JPEG };
            if (SendIs2Files)
                listOfSendTypes.Add(THERMALIMAGES_IS2);
            superSetInformationDict.Add("Share Type", listOfSendTypes);

            logTrack.Properties = superSetInformationDict;

            return logTrack;
        }

        /// <summary>
        /// Checks for null again inside the UI-thread callback, because OnSendExecute may clear
        /// _progressViewModel between scheduling and execution.
        /// </summary>
        private void UpdateProgress(int currentCount, int totalCount)
        {
            if (_progressViewModel == null)
                return;

            AsyncUtils.ExecuteOnAsyncUIThread(() =>
            {
                if (_progressViewModel == null)
                    return;
                _progressViewModel.TotalCount = totalCount;
                _progressViewModel.CurrentCount = currentCount;
            });

        }

        #endregion

        #region CloseView
        public ICommand CloseView { get; set; }
        /// <summary>
        /// async void, so an exception from CloseViewModel is not returned to the command that
        /// invoked it.
        /// </summary>
        public async void OnCloseViewExecute()
        {
            {
                DeleteEmailedMeasurements(_selectedMeasurementsforEmail);
                await this.CloseViewModel(false);
            }
        }
        #endregion

        #region Send
        public ICommand Send { get; set; }
        /// <summary>
        /// The order matters: the progress dialog is shown before export, export fills the path
        /// list, the email is sent with that list, and only after that are the files deleted.
        /// </summary>
        public async void OnSendExecute()
        {
            {
                _progressViewModel = new ProgressDialogViewModel(null, LanguageLookup.GetString(LanguageLookup.CALCULATE_ATTACHMENT_SIZE), false, true);
                
                // ShowDialogAsync is not awaited, so export starts while the dialog is still open.
                AsyncUtils.ExecuteOnUIThread(() =>
                {
                    _uiVisualizerService.ShowDialogAsync(_progressViewModel);
                });

                // Resets the progress display to zero out of the total before export begins.
                UpdateProgress(0, MeasurementDetails.Count());
                await ExportImageForEmailAttachment(UpdateProgress);
                SendEmail();
                LogShareMeasurements();
                DeleteEmailedMeasurements(_selectedMeasurementsforEmail);
                // Closing with true after the files have been deleted means OnClosed runs over the
                // same path list a second time.
                await this.CloseViewModel(true);
                // From here on, any progress update still queued returns without touching the
                // dialog.
                _progressViewModel = null;

            }
        }

        /// <summary>
        /// Deletes each path through FileUtils and leaves the list as it is.
        /// </summary>
        private void DeleteEmailedMeasurements(List<string> selectedMeasurementsforEmail)
        {
            foreach (string fileFullPath in selectedMeasurementsforEmail)
            {
                FileUtils.DeleteFile(fileFullPath);
            }
        }

        #endregion

    }

}
