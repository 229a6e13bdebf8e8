/*
 * Runs the tile view's group actions (batch edit, asset link and compare) against the selection
 * held in the SelectedMeasurements singleton, checking it before handing off to inherited
 * operations. Each handler raises DeleteUnavailableMeasurements before it counts the selection. If
 * measurements remain, it resets SelectedFilePath and raises UpdateFileSelection before acting; if
 * none remain, it shows a warning. Thermal images and videos take their own path: edit opens a
 * single one through the Cnx measurement service, and compare refuses them. Asset assignment
 * accepts only some categories and needs the measurements to be stored in the cloud.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Desktop.Services.Assets.Interface;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel;
using ZenmeRex.Desktop.ViewModels.Cnx;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.CnxMeasurementService.Interface;

namespace ZenmeRex.Desktop.ViewModels.FolderView
{
    public class TileViewGroupActionsViewModel : GroupActionsViewModel
    {
        #region Private Fields

        /// <summary>
        /// Resolved once in the constructor through the services factory and used only by
        /// EditCNXMeasurement.
        /// </summary>
        private ICnxMeasurementService _cnxMeasurementService;

        #endregion

        #region Constructor

        public TileViewGroupActionsViewModel(IAssetViewModelCreator assetViewModelCreator) : base(assetViewModelCreator)
        {
            // Binds the inherited command properties to this class's handlers, so the tile view's
            // buttons run the checks below.
            BatchEdit = new Command(TileEditExecute);
            GroupAssetLink = new Command(TileAssetExecute);
            Compare = new Command(TileCompareExecute);
            _cnxMeasurementService = this.GetServiceLocator().ResolveType<IFcServicesFactory>().GetFcService<ICnxMeasurementService>();
        }

        #endregion

        #region Private Methods

        private void EditCNXMeasurement()
        {
            // Only the first id in Measurements is passed on, because this path is reached only
            // when exactly one selected pair exists. If the service returns null, nothing is
            // shown.
            var cnxMeasurement = _cnxMeasurementService.RetrieveCnxMeasurementByDetailIds(SelectedMeasurements.Instance.Measurements.FirstOrDefault());
            if (cnxMeasurement != null)
            {
                BaseMeasurementViewModel measurementViewModel = new CnxMeasurementViewModel(cnxMeasurement);
                ShowDetailsMeasurement(measurementViewModel);
            }
        }

        private void TileEditExecute()
        {
            // Any thermal image or video in the selection turns away from batch edit. For example,
            // a thermal image on its own opens its details, but a thermal image selected with a
            // report shows the unsupported message.
            if (SelectedMeasurements.Instance.SelectedPairs.ToList().Exists(x => x.Value == MeasurementCategory.ThermalImage || x.Value == MeasurementCategory.Video))
            {
                if (SelectedMeasurements.Instance.SelectedPairs.Count() > 1)
                {
                    _messageService.Show(LanguageLookup.GetString("THERMAL_IMAGE_SUPPORT_MSG"), LanguageLookup.GetString("GROUP_ACTIONS"), MessageButton.OK, MessageImage.Information);
                    return;
                }
                else
                {
                    EditCNXMeasurement();
                    return;
                }
            }

            // Subscribers are given null sender and args. The count is read afterwards, so a
            // selection they empty out ends in the warning instead of an edit.
            DeleteUnavailableMeasurements?.Invoke(null, null);

            if (SelectedMeasurements.Instance.Measurements.Count > 0)
            {
                SelectedFilePath = new List<string>();
                UpdateFileSelection?.Invoke(null, null);
                OnBatchEditExecute();
                //report refresh after edit
                UpdatePreview?.Invoke(null, null);
            }
            else
            {
                _messageService.Show(LanguageLookup.GetString("NO_MEASUREMENT_REPORT"), LanguageLookup.GetString("FILE_NOT_FOUND_CAPTION"), MessageButton.OK, MessageImage.Warning);
            }
        }

        private void TileAssetExecute()
        {
            DeleteUnavailableMeasurements?.Invoke(null, null);

            if (SelectedMeasurements.Instance.Measurements.Count > 0)
            {
                SelectedFilePath = new List<string>();
                UpdateFileSelection?.Invoke(null, null);
                AssignAsset();
            }
            else
            {
                _messageService.Show(LanguageLookup.GetString("NO_MEASUREMENT_REPORT"), LanguageLookup.GetString("FILE_NOT_FOUND_CAPTION"), MessageButton.OK, MessageImage.Warning);
            }
        }

        private void TileCompareExecute()
        {
            if (SelectedMeasurements.Instance.SelectedPairs.ToList().Exists(x => x.Value == MeasurementCategory.ThermalImage || x.Value == MeasurementCategory.Video))
            {
                // This reads Instance.Count rather than SelectedPairs. With fewer than two items
                // the user is asked to select two; otherwise the thermal/video message is shown.
                // Both branches return without comparing.
                if (SelectedMeasurements.Instance.Count < 2)
                {
                    _messageService.Show(LanguageLookup.GetString("SELECT_TWO_MEAS_MSG"), LanguageLookup.GetString("GROUP_ACTIONS"), MessageButton.OK, MessageImage.Information);
                }
                else
                {
                    _messageService.Show(LanguageLookup.GetString("THERMAL_IMAGE_SUPPORT_MSG"), LanguageLookup.GetString("GROUP_ACTIONS"), MessageButton.OK, MessageImage.Information);
                }
                return;
            }

            DeleteUnavailableMeasurements?.Invoke(null, null);

            if (SelectedMeasurements.Instance.Measurements.Count > 0)
            {
                SelectedFilePath = new List<string>();
                UpdateFileSelection?.Invoke(null, null);
                OnCompareExecute();
            }
            else
            {
                _messageService.Show(LanguageLookup.GetString("NO_MEASUREMENT_REPORT"), LanguageLookup.GetString("FILE_NOT_FOUND_CAPTION"), MessageButton.OK, MessageImage.Warning);
            }
        }

        private void AssignAsset()
        {
            // Projects each pair to its key, the measurement id passed to the cloud checks.
            Func<KeyValuePair<string, MeasurementCategory>, string> iDs = c => c.Key;

            // Blocks assignment if any pair falls outside IRReport, ThermalImage, Video and
            // AcousticMeasurement. An IRReport plus one pair of any other category is enough to
            // show the message.
            if (SelectedMeasurements.Instance.SelectedPairs.ToList().Exists(x => x.Value != MeasurementCategory.IRReport && x.Value != MeasurementCategory.ThermalImage && x.Value != MeasurementCategory.Video && !(x.Value == MeasurementCategory.AcousticMeasurement)))
            {
                _messageService.Show(LanguageLookup.GetString("THERMAL_IMAGE_SUPPORT_MSG"), LanguageLookup.GetString("GROUP_ACTIONS"), MessageButton.OK, MessageImage.Information);
                return;
            }

            IEnumerable<string> eeVeeMeasurementIds = SelectedMeasurements.Instance.SelectedPairs.Where(x => x.Value == MeasurementCategory.IRReport).Select(iDs);
            IEnumerable<string> acousticMeasurementIds = SelectedMeasurements.Instance.SelectedPairs.Where(x => x.Value == MeasurementCategory.AcousticMeasurement).Select(iDs);
            // && binds tighter than ||, so each service is asked only when its id list is
            // non-empty. Both lists are deferred LINQ queries, evaluated again for Any and for the
            // service call.
            if (eeVeeMeasurementIds.Any() && _measurementService.IsAnyMeasurementInNonCloud(eeVeeMeasurementIds) || acousticMeasurementIds.Any() && _acousticMeasurementService.IsAnyAcousticMeasurementInNonCloud(acousticMeasurementIds))
            {
                _messageService.Show(LanguageLookup.GetString("GROUP_ASSET_ASSIGN_CLOUD"), LanguageLookup.GetString("GROUP_ACTIONS"), MessageButton.OK, MessageImage.Information);
                return;
            }
            // Gets a list copy of the pairs. The coachmark update runs only after a successful
            // assignment.
            OnGroupAssetAssign(SelectedMeasurements.Instance.SelectedPairs.ToList());

            UpdateCoachmarkGroupAction();
        }

        #endregion

        #region Event

        /// <summary>
        /// All three events are raised with null sender and null args.
        /// </summary>
        public event EventHandler UpdateFileSelection;

        public event EventHandler DeleteUnavailableMeasurements;

        public event EventHandler UpdatePreview;

        #endregion
    }
}
