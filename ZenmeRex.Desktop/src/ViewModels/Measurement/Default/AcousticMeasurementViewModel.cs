/*
 * Presents one acoustic image measurement from its tile data and reaches the stored file through
 * the acoustic measurement service, which maps the measurement detail id to a file path. The
 * rename and open-location commands first confirm that the file exists, and raise the base
 * not-found event when it does not. Asset assignment and removal are forwarded to the service with
 * the current UTC time. The preview image is decoded lazily from the tile's bytes and cached. The
 * category and capability flags are fixed: image, renameable, not exportable, not emailable.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Catel.IoC;
using Catel.Services;
using ZenmeRex.Desktop.Helpers;
using ZenmeRex.Desktop.ViewModels.Measurement.Interface;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.Services.AcousticMeasurements;
using ZenmeRex.Services.AcousticMeasurements.Interface;
using ZenmeRex.Services.Factory;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.ProcessExecutor.Default;
using ZenmeRex.Services.ProcessExecutor.Interface;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using ZenmeRex.ModelEntities.Membership;

namespace ZenmeRex.Desktop.ViewModels.Measurement.Default
{
    public class AcousticMeasurementViewModel : BaseMeasurementViewModel, IAcousticMeasurementViewModel
    {
        #region Private Data members

        private BitmapSource _preview;
        private IAcousticMeasurementTileData _acousticMeasurementTileData;
        private IApplicationMessageService _messageService;
        private IFileUtilInstance _fileUtilInstance;
        private IAcousticMeasurementService _acousticMeasurementService;
        #endregion

        void SelectFileInExplorer(string filePath)
        {
            // Starts explorer.exe with /select, which opens the containing folder with the file
            // highlighted.
            IProcessExecutor proc = new ProcessExecutor();
            var startInfo = new ProcessStartInfo("explorer.exe", $"/select, {filePath}");

            proc.StartProcess(startInfo);
        }

        public void OnRenameMeasurementExecute()
        {
            // Stops before the rename dialog when the file behind the detail id is gone, and
            // reports it through the not-found event instead.
            if (!CheckIfMeasurementExists())
            {
                RaiseMeasurementNotFoundEvent(this);
                return;
            }

            IUIVisualizerService _uiVisualizerService = ServiceLocator.Default.ResolveType<IUIVisualizerService>();
            var measurementRenameViewModel = new MeasurementRenameViewModel(_acousticMeasurementService.RetrieveMeasurementPathByDetailId(_measurementDetailId), this, FileUtilInstance.Instance);
            _uiVisualizerService.ShowDialog(measurementRenameViewModel);
        }

        public void OnOpenFilePathExecute()
        {
            string filePath = _acousticMeasurementService.RetrieveMeasurementPathByDetailId(_measurementDetailId);
            // Checks through the injected file utility, whereas CheckIfMeasurementExists uses the
            // shared FileUtilInstance.Instance.
            if (_fileUtilInstance.FileExists(filePath))
            {
                SelectFileInExplorer(filePath);
            }
            else
            {
                RaiseMeasurementNotFoundEvent(this);
            }

        }

        public override bool CheckIfMeasurementExists()
        {
            string measurementPath = string.Empty;
            measurementPath = _acousticMeasurementService.RetrieveMeasurementPathByDetailId(_measurementDetailId);
            return FileUtilInstance.Instance.FileExists(measurementPath);
        }

        public override void UpdateMeasurementDetailWithAssetInfo(string measurementAssetId)
        {
            // Passes the base's MeasurementAssetName along with the asset id, stamped with the
            // current UTC time.
            _acousticMeasurementService.AssignAssetToMeasurement(_measurementDetailId, measurementAssetId, MeasurementAssetName, DateTime.UtcNow);
        }

        public override void UnAssignAssetToMeasurementDetail()
        {
            _acousticMeasurementService.UnAssignAssetToMeasurement(_measurementDetailId, DateTime.UtcNow);
        }

        #region Constructors

        /// <summary>
        /// Uses the shared file utility singleton; the two-argument overload accepts another
        /// implementation.
        /// </summary>
        public AcousticMeasurementViewModel(IAcousticMeasurementTileData acousticMeasurementTileData)
            : this(acousticMeasurementTileData, FileUtilInstance.Instance)
        {
        }

        public AcousticMeasurementViewModel(IAcousticMeasurementTileData acousticMeasurementTileData, IFileUtilInstance fileUtilInstance)
            : base(acousticMeasurementTileData)
        {
            _acousticMeasurementTileData = acousticMeasurementTileData;
            _fileUtilInstance = fileUtilInstance;
            RenameMeasurement = new RelayCommand(param => OnRenameMeasurementExecute());
            OpenFilePath = new RelayCommand(param => OnOpenFilePathExecute());
            _acousticMeasurementService = this.GetServiceLocator().ResolveType<IFcServicesFactory>().GetFcService<IAcousticMeasurementService>();
           var _applicationAuthenticationProvider = this.GetServiceLocator().ResolveType<IApplicationAuthenticationProvider>();
            // MeasurementCategory is overridden below to always return Image, so in effect only
            // the cloud flag decides; otherwise AssetVisibility keeps the base's value.
            if (MeasurementCategory == MeasurementCategory.Image && _acousticMeasurementTileData.FcCloudMeasurement == FcCloudMeasurement.Yes)
            {
                AssetVisibility = true;
            }
        }

        #endregion Constructors

        #region Properties

        public ICommand RenameMeasurement { get; }
        public ICommand OpenFilePath { get; }

        public override bool CanRenameMeasurement
        {
            get
            {
                return true;
            }
        }

        public override MeasurementCategory MeasurementCategory
        {
            get { return MeasurementCategory.Image; }
        }

        public override bool CanExportMeasurement
        {
            get { return false; }
        }

        public override bool CanEmailMeasurement
        {
            get { return false; }
        }

        /// <summary>
        /// Get method of Acoustic measurement preview image - BitmapSource
        /// </summary>
        public BitmapSource Preview
        {
            get
            {
                // Caches the decoded image. When the tile has no bytes, or decoding fails,
                // _preview stays null and the next read tries again.
                if (_preview == null)
                {
                    byte[] previewBytes = _acousticMeasurementTileData?.Preview;

                    try
                    {
                        if (previewBytes != null && previewBytes.Length > 0)
                        {
                            var ms = new MemoryStream(previewBytes);
                            BitmapImage bi = new BitmapImage();
                            bi.BeginInit();
                            bi.StreamSource = ms;
                            // OnLoad reads the whole stream during EndInit, so the image no longer
                            // depends on the MemoryStream afterwards.
                            bi.CacheOption = BitmapCacheOption.OnLoad;
                            bi.EndInit();
                            // Freezing makes the bitmap immutable, so it can be read from threads
                            // other than the one that created it.
                            bi.Freeze();
                            _preview = bi;
                        }
                    }
                    catch (Exception exception)
                    {
                        // A decode failure is logged, and the getter returns null rather than
                        // throwing to the binding.
                        ZenmeRexLogger.Logger.LogException("In Acoustic Image Preview : ", exception);
                    }

                }
                return _preview;
            }
        }

        public override string MeasurementGroupId
        {
            get
            {
                // May be null or empty; AcousticMeasurementInfoControlViewModel then asks the
                // service for the group id.
                return _acousticMeasurementTileData.MeasurementGroupId;
            }
        }
        #endregion Properties
    }
}
