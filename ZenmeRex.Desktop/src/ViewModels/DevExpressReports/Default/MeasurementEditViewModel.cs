/*
 * Opens the edit dialog that fits a report measurement's concrete type and reports whether
 * anything was saved or changed. The constructor resolves the measurement, acoustic, Cnx and
 * dialog services. EditMeasurement resets their modified flags, checks that the measurement still
 * exists and then branches on the type. Thermal data goes through MeasurementViewModel's own edit
 * flow, and the measurements tab is told to refresh previews or assets. Acoustic, non-thermal and
 * insulation data are wrapped in ReportMeasurementEditViewModel and shown as a dialog. Callers
 * read IsSaveRequested and IsMeasurementAssetModified after the call returns.
 */
using System;
using System.Collections.Generic;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.Services.DevExpressReports.Interface;
using ZenmeRex.Desktop.ViewModels.Cnx;
using ZenmeRex.Desktop.ViewModels.DevExpressReports.Interface;
using ZenmeRex.Desktop.ViewModels.Measurement.Default;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Measurements.DevExpressReports;
using ZenmeRex.Services.AcousticMeasurements.Interface;
using ZenmeRex.Services.CnxMeasurementService.Interface;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.Messages;
using ZenmeRex.Utils;
using ZenmeRex.Language;

namespace ZenmeRex.Desktop.ViewModels.DevExpressReports.Default
{
    public class MeasurementEditViewModel : ZenmeRexCatelViewModelBase, IMeasurementEditViewModel, IDisposable
    {
        #region fields

        private IApplicationMessageService _applicationMessageService;

        private IMeasurementService _measurementService;

        private IAcousticMeasurementService _acousticMeasurementService;

        private IUIVisualizerService _uiVisualizerService;

        private ICnxMeasurementService _cnxMeasurementService;

        #endregion fields

        /// <summary>
        /// Used for every "measurement no longer exists" case except a missing insulation
        /// measurement, which returns without a message.
        /// </summary>
        private void ShowMeasurementNotExistMessage()
        {
            _applicationMessageService.ShowInformation(LanguageLookup.GetString("THIS_MEASUREMENT_IS_DELETED"), LanguageLookup.GetString("EDIT_MEASUREMENT"));
        }

        public MeasurementEditViewModel()
        {
            this._measurementService = this.ServiceLocator.ResolveType<IMeasurementService>();
            this._applicationMessageService = this.ServiceLocator.ResolveType<IApplicationMessageService>();
            this._acousticMeasurementService = this.ServiceLocator.ResolveType<IFcServicesFactory>().GetFcService<IAcousticMeasurementService>();
            this._uiVisualizerService = this.ServiceLocator.ResolveType<IUIVisualizerService>();
            this._cnxMeasurementService = this.ServiceLocator.ResolveType<IFcServicesFactory>().GetFcService<ICnxMeasurementService>();
            IsSaveRequested = false;
        }

        #region methods

        /// <summary>
        /// True when the thermal edit flow asked to save, or when any service flagged asset or data
        /// changes during the edit. The final check in EditMeasurement sets it.
        /// </summary>
        public bool IsSaveRequested
        {
            get; set;
        }
        /// <summary>
        /// Assigned from the service's asset-changed flag only in the thermal branch. Every other
        /// branch leaves it at the false set at the start of EditMeasurement.
        /// </summary>
        public bool IsMeasurementAssetModified
        {
            get; set;
        }
        /// <summary>
        /// The flags on the services and IsMeasurementAssetModified are reset first, so the final
        /// check reflects only changes made during this edit. IsSaveRequested is not reset here, so
        /// an early return leaves it at its earlier value.
        /// </summary>
        public void EditMeasurement(IMeasurementData measurement)
        {
            string measurementDetailId = measurement.MeasurementId;
            _measurementService.IsMeasurementAssetChanged = false;
            _measurementService.IsDataModified = false;
            _acousticMeasurementService.IsDataModified = false;
            IsMeasurementAssetModified = false;

            // This database check by detail Id applies to every measurement type before the type
            // branches.
            if (!_measurementService.IsReportEditMeasurementExist(measurementDetailId))
            {
                ShowMeasurementNotExistMessage();
                return;
            }

            if (measurement is ThermalMeasurementData)
            {
                string measurementPath = _measurementService.RetriveMeasurementFilePathByMeasurementDetailId(measurementDetailId);
                // Thermal and non-thermal measurements also need their file to exist on disk.
                if (!FileUtilInstance.Instance.FileExists(measurementPath))
                {
                    ShowMeasurementNotExistMessage();
                    return;
                }

                MeasurementViewModel viewModel = new MeasurementViewModel(this._measurementService.GetMeasurementData(measurementPath));

                // Runs the thermal edit on the Measurements tab. Its save request and the
                // service's asset flag are read right after this call.
                viewModel.OnEditMeasurementExecute(EditWindowTabSelection.Measurements, null);
                IsSaveRequested = viewModel.IsSaveRequested;
                IsMeasurementAssetModified = _measurementService.IsMeasurementAssetChanged;

                if (IsSaveRequested || _measurementService.IsMeasurementAssetChanged)
                {
                    // The first registered MeasurementsTabViewModel receives the updates for this
                    // one detail Id.
                    MeasurementsTabViewModel parentViewModel =
                    (MeasurementsTabViewModel)ViewModelManager.GetFirstOrDefaultInstance(typeof(MeasurementsTabViewModel));

                    if (IsSaveRequested)
                    {
                        // Refreshes the preview of only the edited measurement.
                        parentViewModel.UpdatePreviewForBatchEdit(new List<string> { measurementDetailId });
                    }

                    if (_measurementService.IsMeasurementAssetChanged)
                    {
                        // Applies the asset name and container path chosen in the edit view model
                        // to this measurement.
                        parentViewModel.UpdateAsset(viewModel.MeasurementAssetName, viewModel.MeasurementContainerPath, new List<string> { measurementDetailId });
                    }
                }
            }
            else if (measurement is AcousticMeasurementData)
            {
                string measurementPath = _acousticMeasurementService.RetrieveMeasurementPathByDetailId(measurementDetailId);
                IAcousticMeasurementTileData acousticData = this._acousticMeasurementService.GetAcousticMeasurementData(measurementPath);
                // For acoustic data, a null result counts as deleted; no file check is made on the
                // path.
                if (acousticData == null)
                {
                    ShowMeasurementNotExistMessage();
                    return;
                }

                AcousticMeasurementViewModel viewModel = new AcousticMeasurementViewModel(acousticData);
                ReportMeasurementEditViewModel reportMeasurementEditViewModel = new ReportMeasurementEditViewModel();
                reportMeasurementEditViewModel.MeasurementViewModel = viewModel;
                _uiVisualizerService.ShowDialog(reportMeasurementEditViewModel);
            }
            else if (measurement is NonThermalMeasurementData)
            {
                string measurementPath = _measurementService.RetriveMeasurementFilePathByMeasurementDetailId(measurementDetailId);
                if (!FileUtilInstance.Instance.FileExists(measurementPath))
                {
                    ShowMeasurementNotExistMessage();
                    return;
                }

                BaseMeasurementViewModel viewModel = new MeasurementViewModel(this._measurementService.GetMeasurementData(measurementPath));
                ReportMeasurementEditViewModel reportMeasurementEditViewModel = new ReportMeasurementEditViewModel();
                reportMeasurementEditViewModel.MeasurementViewModel = viewModel;
                _uiVisualizerService.ShowDialog(reportMeasurementEditViewModel);
            }
            else if (measurement is InsulationMeasurementData)
            {
                // A null result returns without a message and skips the final flag check.
                IEeVeeMeasurementRequiredOnly eeVeeMeasurement = this._cnxMeasurementService.RetrieveCnxMeasurementByDetailIds(measurementDetailId);
                if(eeVeeMeasurement == null)
                {
                    return;
                }
                BaseMeasurementViewModel viewModel = new CnxMeasurementViewModel(eeVeeMeasurement);
                ReportMeasurementEditViewModel reportMeasurementEditViewModel = new ReportMeasurementEditViewModel();
                reportMeasurementEditViewModel.MeasurementViewModel = viewModel;
                _uiVisualizerService.ShowDialog(reportMeasurementEditViewModel);
            }

            // Non-thermal branches do not set IsSaveRequested themselves, so the service flags are
            // checked here. For example, an acoustic dialog that set IsDataModified makes
            // IsSaveRequested true.
            if (this._measurementService.IsMeasurementAssetChanged || _measurementService.IsDataModified || _acousticMeasurementService.IsDataModified)
            {
                IsSaveRequested = true;
            }

        }

        #endregion methods

        /// <summary>
        /// Releases the service references; EditMeasurement cannot be used after this.
        /// </summary>
        public void Dispose()
        {
            IsSaveRequested = false;
            _measurementService = null;
            _applicationMessageService = null;
            _acousticMeasurementService = null;
            _uiVisualizerService = null;
            _cnxMeasurementService = null;
        }
    }
}
