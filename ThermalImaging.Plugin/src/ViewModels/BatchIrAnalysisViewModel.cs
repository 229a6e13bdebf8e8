/*
 * Drives a batch-edit screen that shows up to six thermal images at a time from a larger
 * selection. Display changes made on the selected image (palette, saturation, range, autoscale,
 * ultra contrast, markers) are copied to every displayed image and recorded in the model's change
 * history. Paging right or left swaps the current page with a buffer prefetched by the model.
 * ValidMeaurementIDStatusDict marks which ids belong to pages already passed, and it decides which
 * ids come next and which repeat buttons stay enabled. Saving runs the model's SaveAllImages on a
 * BackgroundWorker behind a progress dialog. Closing writes pending previews, releases every image
 * buffer and forces garbage collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.OAImageImplementation;
using Selmetra.Thermography.SmartView.Components;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Analytics.Default;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models;
using ZenmeRex.Services.Analytics;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.MixPanelAnalytics;
using ZenmeRex.Services.SoftwareUpdate;

using ThermalImaging.Plugin.Controls;
using ThermalImaging.Plugin.Model;

using RestSharp.Authenticators;

using System.Windows.Controls;
using System.Windows.Media;

using Image = System.Windows.Controls.Image;
using Rectangle = System.Windows.Shapes.Rectangle;
using ZenmeRex.Services.Messages;
using ZenmeRex.Language;
using System.Diagnostics;
using ZenmeRex.Utils;
using Catel.Collections;
using System.Collections;
using System.Collections.Concurrent;

namespace ThermalImaging.Plugin.ViewModels
{
    public class BatchIrAnalysisViewModel : ThermalImagingPluginViewModelBase
    {
        /// <summary>
        /// Page size: the number of measurements loaded, displayed and prefetched at once, and the
        /// threshold used to decide when a repeat button has reached the last page.
        /// </summary>
        private const int InitialCount = 6;
        /// <summary>
        /// Starts true so the window is usable; the paging actions set it false while they run and
        /// restore it in their finally blocks.
        /// </summary>
        private bool _batchEditWindowEnable = true;
        private readonly IMembershipService _membershipService;
        private readonly ISoftwareUpdateManager _softwareUpdateManager;
        private readonly IMixPanelAnalytics _analyticsService;
        private readonly IApplicationAuthenticationProvider _authenticationProvider;
        private readonly IMixPanelAnalyticsService _mixPanelService;
        /// <summary>
        /// Counts non-null assignments to BatchSelectedImageSource; the setter replays autoscale to
        /// the new selection only when this reaches exactly 2.
        /// </summary>
        private int _batchEditSelectionCount = 0;
        /// <summary>
        /// Layout constants: the thumbnail width is (container width - 35) / 6 and the height is
        /// the container height - 10.
        /// </summary>
        private const int THRITY_FIVE = 35;
        private const int SIX = 6;
        private const int TEN = 10;
        /// <summary>
        /// Event name given to the analytics LogTrack after each save.
        /// </summary>
        private const string BATCH_EDIT = "Batch Edit";
        private readonly IApplicationMessageService _messageService;
        private IrImageSourceViewModel _selectedIrImageSourceModel;
        private bool _isDisplayMarker;
        private ICommand _saveCommand;
        private ICommand _batchMeasuermentSelectionCommand;
        private ICommand _loadedCommand;
        private ICommand _sizeChangedCommand;
        /// <summary>
        /// Last image reported by the view's selection binding; it is kept when a later selection
        /// parameter is not a MutliBindingParamter.
        /// </summary>
        private IrImageSourceViewModel _currentselectedImageModel;
        private int _currentSelectedIndex;
        /// <summary>
        /// Holds the paging buffers, status dictionary, change history and save logic;
        /// ClearInstances disposes it and sets it to null when the window closes.
        /// </summary>
        private BatchEditModel _modelInstance;
        private ICommand _repeatRightClicked;
        private ICommand _repeatLeftClicked;
        private string _numberOfMeasurementsSelected;
        private string _batchEditSelectedImageName;
        private string _batchEditSelectedImageModifiedDateTime;
        /// <summary>
        /// Started just before the save worker runs and read when it completes, so the progress
        /// dialog can show the elapsed seconds.
        /// </summary>
        private Stopwatch _stopwatch;
        private SaveProgressSpinViewModel _saveProgressModel;
        private bool _isLeftEnable;
        private bool _isRightEnable;
        private bool _isEnableSave;
        /// <summary>
        /// Created only in the constructor's allowed branch; DoWork and Worker_RunWorkerCompleted
        /// are attached there.
        /// </summary>
        private BackgroundWorker _worker;
        private bool _shouldShowLoading;
        private string _progressStatus;

        /// <summary>
        /// Deserializes the selected image's measurement file with a SecureLoader rooted at that
        /// file's folder and reports whether it holds a single-frame super resolution dataset. A
        /// null dictionary counts as false.
        /// </summary>
        private bool CheckIfSuperResolutionImage()
        {
            SecureLoader loader = null;

            try
            {
                loader = new SecureLoader(System.IO.Path.GetDirectoryName(BatchSelectedImageSource.MeasurementDetail.MeasFilePath));

                var dictionary = loader.SecureDeserialize(BatchSelectedImageSource.MeasurementDetail.MeasFilePath, null, false);

                // The && short-circuits, so the dataset helper never sees a null dictionary.
                return (dictionary != null && DictionaryBufferHelpers.SuperResDatasetForSingleFrameExists_Gemini(-1, dictionary));
            }
            finally
            {
                loader = null;
            }
        }

        /// <summary>
        /// Receives the new high range boxed in sender, pushes it to every displayed image, marks
        /// the batch dirty and stores it in the change history so later pages and the save use the
        /// same value.
        /// </summary>
        private void BatchIrAnalysisViewModel_RaiseHighRangeChangedEvent(object sender, EventArgs e)
        {
            if (sender == null)
                return;
            // Unboxing: sender must be a boxed double, or this cast throws InvalidCastException.
            var highRange = (double)sender;

            IsEnableSave = true;
            foreach (var model in IrImageSourceModels)
            {
                model.HighRange = highRange;
                // nameof(model.Source) evaluates to the string "Source", so this raises a "Source"
                // change on this view model once per image, not on the image model.
                RaisePropertyChanged(nameof(model.Source));
            }
            // Add on the first change and overwrite afterwards, so the history keeps one entry per
            // change type holding the latest value.
            if (!_modelInstance.ImageChangeHistoryDict.ContainsKey(BatchEditModel.ImageChangeType.HighRange))
            {
                _modelInstance.ImageChangeHistoryDict.Add(BatchEditModel.ImageChangeType.HighRange, highRange);
            }
            else
                _modelInstance.ImageChangeHistoryDict[BatchEditModel.ImageChangeType.HighRange] = highRange;
        }

        /// <summary>
        /// Handles the view's selection command. It takes the image and index from a
        /// MutliBindingParamter and makes the image the batch selection only if its MeasDetailId
        /// matches one on the current page. It then hooks the image's change events and syncs its
        /// marker display with IsDisplaymarker.
        /// </summary>
        private void BatchMeasurementSelectionChanged(object param)
        {
            try
            {
                if (param == null)
                    return;

                // A parameter of another type leaves the previously stored selection in place and
                // runs the rest against it.
                var parameter = param as MutliBindingParamter;
                if (parameter != null)
                {
                    _currentselectedImageModel = parameter.ImageSource;
                    _currentSelectedIndex = parameter.SelectedIndex;
                }
                // An image whose _model is null is not selectable.
                if (_currentselectedImageModel == null || _currentselectedImageModel._model == null)
                    return;

                if (_currentselectedImageModel != null)
                {
                    // The comparison uses MeasDetailId, so a selection event for an image that is
                    // no longer on the page is ignored.
                    foreach (var item in IrImageSourceModels)
                    {
                        if (item.MeasurementDetail.MeasDetailId == _currentselectedImageModel.MeasurementDetail.MeasDetailId)
                        {
                            BatchSelectedImageSource = _currentselectedImageModel;
                        }
                    }
                }

                if (BatchSelectedImageSource != null)
                {
                    // Change events must be hooked before the user edits the selected image, or
                    // its edits would not spread to the other images.
                    AttachEvents();
                    BatchSelectedImageSource.IsDisplayMarker = IsDisplaymarker;
                    BatchSelectedImageSource.LoadMarkers(IsDisplaymarker);
                }
            }
            catch (Exception ex)
            {
                // Logs the current selection's measurement file path with the exception and
                // rethrows, so the caller still sees the failure.
                ZenmeRexLogger.Logger.LogException("BatchEditException:" +
                                                        "\nMethodName: BatchMeasurementSelectionChanged" +
                                                        "\nImagePath:" + BatchSelectedImageSource.MeasurementDetail.MeasFilePath +
                                                        "\nExceptionDetail:", ex);
                throw;
            }
        }

        /// <summary>
        /// Subscribes this view model to the six change events of the selected image; each handler
        /// copies the change to the whole page and records it. Without a selection it does nothing.
        /// </summary>
        private void AttachEvents()
        {
            if (BatchSelectedImageSource == null)
                return;
            BatchSelectedImageSource.RaisePaletteChangedEvent += BatchIrAnalysisViewModel_RaisePaletteChangedEvent;
            BatchSelectedImageSource.RaiseSaturationChangedEvent += BatchIrAnalysisViewModel_RaiseSaturationChangedEvent;
            BatchSelectedImageSource.RaiseLowRangeChangedEvent += BatchIrAnalysisViewModel_RaiseLowRangeChangedEvent;
            BatchSelectedImageSource.RaiseHighRangeChangedEvent += BatchIrAnalysisViewModel_RaiseHighRangeChangedEvent;
            BatchSelectedImageSource.RaiseAutoscaleChangedEvent += SelectedImageSourceModel_RaiseAutoscaleChangedEvent;
            BatchSelectedImageSource.RaiseUltraContrastChangedEvent += BatchIrAnalysisViewModel_RaiseUltraContrastChangedEvent;
        }

        /// <summary>
        /// sender carries the new ultra contrast flag as a boxed bool. The flag is stored in the
        /// history, then set only on displayed images whose IsiImage implements IRadiometricPalette
        /// and supports ultra contrast.
        /// </summary>
        private void BatchIrAnalysisViewModel_RaiseUltraContrastChangedEvent(object sender, EventArgs e)
        {
            if (sender == null)
                return;
            var ultraContrast = (bool)sender;
            IsEnableSave = true;
            if (!_modelInstance.ImageChangeHistoryDict.ContainsKey(BatchEditModel.ImageChangeType.UltraContrast))
            {
                _modelInstance.ImageChangeHistoryDict.Add(BatchEditModel.ImageChangeType.UltraContrast, ultraContrast);
            }
            else
                _modelInstance.ImageChangeHistoryDict[BatchEditModel.ImageChangeType.UltraContrast] = ultraContrast;
            foreach (var model in IrImageSourceModels)
            {
                // Images that are not radiometric get neither the flag nor a "Source"
                // notification.
                if (model.Image is IRadiometricPalette)
                {
                    var hassupportUltraContrast = (model.Image as IRadiometricPalette).SupportsUltracontrast;
                    if (hassupportUltraContrast)
                    {
                        model.UltraContrastEnabled = ultraContrast;
                    }
                    RaisePropertyChanged(nameof(model.Source));
                }
            }
        }

        /// <summary>
        /// Runs only when there are unsaved changes and the user confirms. It shows the progress
        /// dialog without awaiting it and queues every displayed image's IsiImageSourceModel into
        /// the model's save list. It then starts the background save and clears the dirty flag.
        /// </summary>
        private void SaveCommandMethod(object param)
        {
            try
            {
                if (IsEnableSave)
                {
                    // Any answer other than Yes leaves the edits unsaved and IsEnableSave still
                    // true.
                    var result = _messageService.ShowContinueCancelMessage(SaveCancelMessageButton.SaveCancel);
                    if (result != MessageResult.Yes)
                    {
                        return;
                    }
                    HasSavedChanges = true;
                    _stopwatch = Stopwatch.StartNew();
                    _saveProgressModel = new SaveProgressSpinViewModel();
                    // ShowDialogAsync is not awaited, so the worker starts while the dialog is
                    // still opening; the dialog is told the result later through
                    // OnWorkerCompleted.
                    ServiceLocator.ResolveType<IUIVisualizerService>().ShowDialogAsync(_saveProgressModel);

                    // Only images whose SourceModel is an IsiImageSourceModel are queued; null
                    // entries and other model types are skipped.
                    foreach (IrImageSourceViewModel irImageSourceViewModel in IrImageSourceModels)
                    {
                        if (irImageSourceViewModel != null && irImageSourceViewModel.SourceModel != null)
                        {
                            var batchItem = irImageSourceViewModel.SourceModel as IsiImageSourceModel;
                            if (batchItem != null)
                                _modelInstance.itemSourceMeasIDs.Add(batchItem);
                        }
                    }
                    // The save itself runs on a background thread through DoWork; completion comes
                    // back through Worker_RunWorkerCompleted.
                    _worker.RunWorkerAsync();

                    // Cleared right after starting, so the Save button stays off until a new edit
                    // sets it again.
                    IsEnableSave = false;
                }
            }
            catch (Exception ex)
            {

                ZenmeRexLogger.Logger.LogException("BatchEditException:" +
                                           "\nMethodName: SaveCommandMethod" +
                                           "\n" +
                                           "\nExceptionDetail:", ex);
                throw;
            }
        }

        /// <summary>
        /// Same flow as the high range handler for the low range: sender must be a boxed double,
        /// the value is recorded and then applied to every displayed image.
        /// </summary>
        private void BatchIrAnalysisViewModel_RaiseLowRangeChangedEvent(object sender, EventArgs e)
        {
            if (sender == null)
                return;
            var lowRange = (double)sender;
            IsEnableSave = true;
            if (!_modelInstance.ImageChangeHistoryDict.ContainsKey(BatchEditModel.ImageChangeType.LowRange))
            {
                _modelInstance.ImageChangeHistoryDict.Add(BatchEditModel.ImageChangeType.LowRange, lowRange);
            }
            else
                _modelInstance.ImageChangeHistoryDict[BatchEditModel.ImageChangeType.LowRange] = lowRange;
            foreach (var model in IrImageSourceModels)
            {
                model.LowRange = lowRange;
                RaisePropertyChanged(nameof(model.Source));
            }
        }

        /// <summary>
        /// sender must be a Saturation instance; any other object is ignored without marking the
        /// batch dirty or touching the history.
        /// </summary>
        private void BatchIrAnalysisViewModel_RaiseSaturationChangedEvent(object sender, EventArgs e)
        {
            if (sender == null)
                return;
            // The as-cast gives null for other types, which the next check turns into an early
            // return.
            var saturation = sender as ZenmeRex.ModelEntities.ThermalImaging.Plugin.Saturation;
            if (saturation == null)
                return;
            IsEnableSave = true;
            if (!_modelInstance.ImageChangeHistoryDict.ContainsKey(BatchEditModel.ImageChangeType.Saturation))
            {
                _modelInstance.ImageChangeHistoryDict.Add(BatchEditModel.ImageChangeType.Saturation, saturation);
            }
            else
                _modelInstance.ImageChangeHistoryDict[BatchEditModel.ImageChangeType.Saturation] = saturation;
            foreach (var model in IrImageSourceModels)
            {
                model.Saturation = saturation;
                RaisePropertyChanged(nameof(model.Source));
            }
        }

        /// <summary>
        /// Applies the autoscale flag to every displayed image and records it. Only a call with
        /// null EventArgs marks the batch dirty, which lets code pass a non-null EventArgs to push
        /// autoscale without enabling Save.
        /// </summary>
        private void SelectedImageSourceModel_RaiseAutoscaleChangedEvent(object sender, EventArgs e)
        {
            var isAutoScale = (bool)sender;
            // sender is unboxed without a null check, so it must always be a boxed bool.
            if (e == null)
                IsEnableSave = true;
            foreach (var model in IrImageSourceModels)
            {
                model.IsAutoScale = isAutoScale;
                RaisePropertyChanged(nameof(model.Source));
            }
            if (!_modelInstance.ImageChangeHistoryDict.ContainsKey(BatchEditModel.ImageChangeType.AutoScale))
            {
                _modelInstance.ImageChangeHistoryDict.Add(BatchEditModel.ImageChangeType.AutoScale, isAutoScale);
            }
            else
                _modelInstance.ImageChangeHistoryDict[BatchEditModel.ImageChangeType.AutoScale] = isAutoScale;

        }

        /// <summary>
        /// A sender that is not an ImageSourcePaletteModel still marks the batch dirty, and a null
        /// palette is then stored in the history and applied to every image.
        /// </summary>
        private void BatchIrAnalysisViewModel_RaisePaletteChangedEvent(object sender, EventArgs e)
        {
            if (sender == null)
                return;
            var palette = sender as ImageSourcePaletteModel;

            ImageSourcePaletteModel paletteModel = null;
            IsEnableSave = true;

            // Copies the palette only when the cast worked, so paletteModel stays null for any
            // other sender type.
            if (palette != null)
            {
                paletteModel = palette;
            }
            if (!_modelInstance.ImageChangeHistoryDict.ContainsKey(BatchEditModel.ImageChangeType.Palette))
            {
                _modelInstance.ImageChangeHistoryDict.Add(BatchEditModel.ImageChangeType.Palette, paletteModel);
            }
            else
                _modelInstance.ImageChangeHistoryDict[BatchEditModel.ImageChangeType.Palette] = paletteModel;
            foreach (var model in IrImageSourceModels)
            {
                model.Palette = paletteModel;
                RaisePropertyChanged(nameof(model.Source));
            }
        }

        /// <summary>
        /// Reverses AttachEvents on the current selection; it requires BatchSelectedImageSource to
        /// be non-null.
        /// </summary>
        private void DetachEvents()
        {
            BatchSelectedImageSource.RaisePaletteChangedEvent -= BatchIrAnalysisViewModel_RaisePaletteChangedEvent;
            BatchSelectedImageSource.RaiseSaturationChangedEvent -= BatchIrAnalysisViewModel_RaiseSaturationChangedEvent;
            BatchSelectedImageSource.RaiseLowRangeChangedEvent -= BatchIrAnalysisViewModel_RaiseLowRangeChangedEvent;
            BatchSelectedImageSource.RaiseHighRangeChangedEvent -= BatchIrAnalysisViewModel_RaiseHighRangeChangedEvent;
            BatchSelectedImageSource.RaiseAutoscaleChangedEvent -= SelectedImageSourceModel_RaiseAutoscaleChangedEvent;
            BatchSelectedImageSource.RaiseUltraContrastChangedEvent -= BatchIrAnalysisViewModel_RaiseUltraContrastChangedEvent;
        }

        /// <summary>
        /// Sizes the thumbnails from the view's loaded parameters: element 0 is the container width
        /// and element 1 the height. The result is written to the selected image and then copied to
        /// every displayed image.
        /// </summary>
        private void LoadedCommandAction(object obj)
        {
            // AvailableWidth and AvailableHeight store into the selected image, so nothing is
            // sized before a selection exists.
            if (BatchSelectedImageSource == null)
                return;
            object[] values = obj as object[];
            if (values != null)
            {
                // Six thumbnails share the width after a 35-unit margin: a 1235-wide container
                // gives (1235 - 35) / 6 = 200 per image, and a height of 610 gives 600.
                AvailableWidth = (Convert.ToDouble(values[0]) - THRITY_FIVE) / SIX;
                AvailableHeight = Convert.ToDouble(values[1]) - TEN;
                foreach (var model in IrImageSourceModels)
                {
                    model.AvailableHeight = AvailableHeight;
                    model.AvailableWidth = AvailableWidth;
                }
            }
        }

        /// <summary>
        /// Same sizing as LoadedCommandAction, run on every size change so thumbnails follow the
        /// window.
        /// </summary>
        private void SizeChangedCommandAction(object obj)
        {
            object[] values = obj as object[];
            if (values != null)
            {
                AvailableWidth = (Convert.ToDouble(values[0]) - THRITY_FIVE) / SIX;
                AvailableHeight = Convert.ToDouble(values[1]) - TEN;
                foreach (var model in IrImageSourceModels)
                {
                    model.AvailableHeight = AvailableHeight;
                    model.AvailableWidth = AvailableWidth;
                }
            }
        }

        /// <summary>
        /// Moves to the next page. It marks the current page as passed, keeps it in PreviuosModels
        /// for a later left move, and builds view models from the prefetched DisplayItems that
        /// match the next ids. It then reapplies the change history, selects the first image and
        /// prefetches the page after. The window is disabled while it runs, and any exception is
        /// logged, not rethrown.
        /// </summary>
        private async void RepeatRightAction(object obj)
        {
            try
            {
                BatchEditWindowEnable = false;
                var isRepeatButtonDisbale = false;
                if (_modelInstance != null)
                {
                    #region Edge Condition: If all the items are already processed

                    // Every id already marked passed means there is no next page, so only the
                    // right button is turned off.
                    if (_modelInstance.ValidMeaurementIDStatusDict.All(x => x.Value))
                    {
                        SetRepeatButtonEnableProperty(false, RepeatButton.Right);
                        return;
                    }

                    #endregion

                    // Both buttons are off during the swap so a second click cannot start an
                    // overlapping page change.
                    SetRepeatButtonEnableProperty(false, RepeatButton.LeftRight);
                    // The current page must be marked true before the next ids are looked up,
                    // because GetNextSetOfItems starts at the first false entry.
                    UpdateDictStatusForItemSource(true); //Prevent buffered point corruption

                    // If 6 or fewer ids are still unpassed, the page about to load is the last.
                    // Example: 14 ids with 6 passed leaves 8 false, so right stays on; after the
                    // second page 2 are false, so right is turned off.
                    if (IsRepeatButtonStatusToBeChanged(false))
                    {
                        isRepeatButtonDisbale = true;
                        SetRepeatButtonEnableProperty(false, RepeatButton.Right);
                    }

                    var holder = new List<IrImageSourceViewModel>();
                    IList<IMeasurementDetail> nextSetItems = new List<IMeasurementDetail>();
                    // Waits for the model's prefetch to finish before DisplayItems is read.
                    var items = await _modelInstance.ReadyItems;
                    // The older backward buffer is released and emptied first, then refilled with
                    // the models now leaving the screen.
                    UnloadAndClearImageInstance(_modelInstance.PreviuosModels);
                    foreach (var previuosItem in IrImageSourceModels)
                    {
                        _modelInstance.PreviuosModels.Add(previuosItem.SourceModel as IsiImageSourceModel);
                    }
                    // Called without skipping the status update, so the model may mark these ids
                    // while returning them.
                    nextSetItems = GetNextSetOfItems();

                    #region Load ImageSouces

                    // Only prefetched models whose id is in the next set become view models, in
                    // DisplayItems order.
                    foreach (var item in _modelInstance.DisplayItems)
                    {
                        if (nextSetItems.Any(x => x.MeasDetailId == item.MeasurementDetailId))
                        {
                            CreateViewModels(holder, item);
                        }
                    }

                    #endregion

                    // true marks the new page as passed and copies each file name and modified
                    // date onto its view model.
                    UpdateDictForCurrentItems(nextSetItems, holder, true);
                    // The collection is cleared and refilled, not replaced, so bindings to
                    // IrImageSourceModels keep working.
                    IrImageSourceModels.Clear();
                    AddNewItemsToItemSource(holder);

                    //Load First/BatchSelectedITem with all properties 
                    ApplyLastSetImageProperties();

                    // With no images loaded there is nothing to select, and the buttons stay off
                    // until the finally block only re-enables the window.
                    if (IrImageSourceModels.Count == 0)
                        return;

                    /*// Fires up Autoscale and sets the property on Selected Object */

                    BatchSelectedImageSource = IrImageSourceModels.FirstOrDefault();

                    if (BatchSelectedImageSource == null)
                        return;

                    if (IsDisplaymarker)
                        BatchSelectedImageSource.LoadMarkers(IsDisplaymarker);
                    else
                        BatchSelectedImageSource.MarkerControls.Clear();
                    // With skipUpdateStatus true, the page after next is looked up without
                    // changing its status; those ids are only prefetched here.
                    var nextSixItems = GetNextSetOfItems(true);

                    // Prefetches into DisplayItems, which the next right move will await and
                    // consume.
                    _modelInstance.PrepareNextItems(nextSixItems, BatchEditModel.PickImages.DisplayItems);
                    // The right button is restored only when the check above did not mark this as
                    // the last page; left is always restored because a previous page now exists.
                    if (!isRepeatButtonDisbale)
                        SetRepeatButtonEnableProperty(true, RepeatButton.Right);
                    SetRepeatButtonEnableProperty(true, RepeatButton.Left);

                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in RepeatRightAction", ex);
            }
            finally
            {
                // Runs on every exit, including early returns and logged exceptions, so the window
                // is never left disabled.
                BatchEditWindowEnable = true;
            }
        }

        /// <summary>
        /// Wraps a prefetched model in a new IrImageSourceViewModel with its stored rotation angle
        /// and the current marker setting, then appends it to holder.
        /// </summary>
        private void CreateViewModels(IList<IrImageSourceViewModel> holder, IsiImageSourceModel item)
        {
            var angle = 0f;
            // TryGetValue sets angle to 0 when the id has no stored rotation.
            _modelInstance._imageAngleDictionary.TryGetValue(item.MeasurementDetailId, out angle);
            IrImageSourceViewModel tmodel = null;
            tmodel = new IrImageSourceViewModel(item, angle);
            if (tmodel != null)
                tmodel.IsDisplayMarker = IsDisplaymarker;
            holder.Add(tmodel);

        }

        /// <summary>
        /// Finds the first id not yet marked passed and asks the model for up to six valid
        /// measurements reading forward from that index. When every id is passed it returns an
        /// empty list.
        /// </summary>
        private IList<IMeasurementDetail> GetNextSetOfItems(bool skipUpdateStatus = false)
        {
            IList<IMeasurementDetail> Items = new List<IMeasurementDetail>();
            for (int i = 0; i < _modelInstance.ValidMeaurementIDStatusDict.Count; i++)
            {
                // The index is the position in the dictionary's enumeration order, which
                // GetValidMeasurementFromAllIDs also takes as a start position.
                if (_modelInstance.ValidMeaurementIDStatusDict.ElementAt(i).Value == false)
                {

                    Items = _modelInstance.GetValidMeasurementFromAllIDs(InitialCount, i, BatchEditModel.ReadDirection.Forward, skipUpdateStatus);
                    break;
                }
            }
            // Returns the model's list, or the empty list when the loop found no false entry.
            return Items;
        }

        /// <summary>
        /// Moves to the previous page; it mirrors RepeatRightAction with the buffers swapped. The
        /// current page is marked unpassed and moved into DisplayItems for a later right move. View
        /// models are built from PreviuosModels matching the previous ids, and the page before is
        /// prefetched into PreviuosModels.
        /// </summary>
        private async void RepeatLeftAction(object obj)
        {
            try
            {
                BatchEditWindowEnable = false;
                var isRepeatButtonDisbale = false;
                if (_modelInstance != null)
                {
                    #region Edge Condition: If all the items are already processed

                    // No id marked passed means the first page is already showing, so only the
                    // left button is turned off.
                    if (_modelInstance.ValidMeaurementIDStatusDict.All(x => !x.Value))
                    {
                        SetRepeatButtonEnableProperty(false, RepeatButton.Left);
                        return;
                    }

                    #endregion

                    SetRepeatButtonEnableProperty(false, RepeatButton.LeftRight);
                    // Unmarking the current page makes the first false entry its first item, which
                    // GetPreviousItems uses to step back one index.
                    UpdateDictStatusForItemSource(false); //Prevent buffered point corruption

                    // If 6 or fewer ids stay marked passed, the target is the first page. Example:
                    // 14 ids on page two gives 12 true; unmarking six leaves 6, so left is turned
                    // off.
                    if (IsRepeatButtonStatusToBeChanged(true))
                    {
                        isRepeatButtonDisbale = true;
                        SetRepeatButtonEnableProperty(false, RepeatButton.Left);
                    }

                    IList<IMeasurementDetail> previuosItems = new List<IMeasurementDetail>();
                    // holder is cleared right after construction, so it starts empty.
                    var holder = new List<IrImageSourceViewModel>(IrImageSourceModels);
                    holder.Clear();
                    // This call has no arguments, so C# binds it to the parameterless
                    // GetPreviousItems overload instead of the one with the optional flag.
                    previuosItems = GetPreviousItems();
                    if (previuosItems == null)
                        return;

                    var items = await _modelInstance.ReadyItems;

                    // The forward buffer is released and refilled with the models leaving the
                    // screen, so a right move can show them again.
                    UnloadAndClearImageInstance(_modelInstance.DisplayItems);
                    foreach (var item in IrImageSourceModels)
                    {
                        _modelInstance.DisplayItems.Add(item.SourceModel as IsiImageSourceModel);
                    }
                    #region Load ImageSouces
                    // Only backward-buffer models whose id is among the previous items become view
                    // models.
                    foreach (var item in _modelInstance.PreviuosModels)
                    {
                        if (previuosItems.Any(x => x.MeasDetailId == item.MeasurementDetailId))
                        {
                            CreateViewModels(holder, item);
                        }
                    }
                    #endregion

                    // The default false unmarks the loaded page, so the first false entry is now
                    // its first item for the next GetPreviousItems call.
                    UpdateDictForCurrentItems(previuosItems, holder);
                    IrImageSourceModels.Clear();
                    AddNewItemsToItemSource(holder);

                    //Load First/BatchSelectedITem with all properties 
                    ApplyLastSetImageProperties();

                    if (IrImageSourceModels.Count == 0)
                        return;

                    /*// Fires up Autoscale and sets the property on Selected Object */

                    BatchSelectedImageSource = IrImageSourceModels[0];

                    // Indexing [0] is reached only after the count check above, so the collection
                    // is not empty here.
                    if (BatchSelectedImageSource == null)
                        return;

                    if (IsDisplaymarker)
                        BatchSelectedImageSource.LoadMarkers(IsDisplaymarker);
                    else
                        BatchSelectedImageSource.MarkerControls.Clear();
                    // Passes true so the page before is looked up without unmarking the current
                    // page; it is only prefetched.
                    var previousSixItems = GetPreviousItems(true);

                    // Fills PreviuosModels, the buffer the next left move awaits and reads.
                    _modelInstance.PrepareNextItems(previousSixItems, BatchEditModel.PickImages.PreviuosItems);
                    if (!isRepeatButtonDisbale)
                        SetRepeatButtonEnableProperty(true, RepeatButton.Left);
                    SetRepeatButtonEnableProperty(true, RepeatButton.Right);
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in RepeatLeftAction", ex);
            }
            finally
            {
                BatchEditWindowEnable = true;
            }
        }

        /// <summary>
        /// Releases each model's image instance through the model and then empties the list, so the
        /// buffer can be refilled.
        /// </summary>
        private void UnloadAndClearImageInstance(IList<IsiImageSourceModel> buffer)
        {
            foreach (var previuosItem in buffer)
            {
                _modelInstance.ClearImageInstance<IsiImageSourceModel>(previuosItem);
            }
            buffer.Clear();
        }

        /// <summary>
        /// Finds the page before the current one. It starts from the entry just before the first
        /// unmarked id and reads up to six backward. When every id is marked it starts just before
        /// the current page at the end. skipUpdateStatus true is passed on as the model's skip flag
        /// and leaves the statuses unchanged.
        /// </summary>
        private IList<IMeasurementDetail> GetPreviousItems(bool skipUpdateStatus = false)
        {
            IList<IMeasurementDetail> Items = new List<IMeasurementDetail>();
            bool status = false;
            if (skipUpdateStatus)
                status = true;

            for (int i = 0; i < _modelInstance.ValidMeaurementIDStatusDict.Count; i++)
            {
                if (_modelInstance.ValidMeaurementIDStatusDict.ElementAt(i).Value == false)
                {
                    // i - 1 is the last passed entry before the current page; when the first entry
                    // is already false this passes -1.
                    Items = _modelInstance.GetValidMeasurementFromAllIDs(InitialCount, i - 1, BatchEditModel.ReadDirection.Backward, status);
                    break;
                }

                // This is reached only when entry i is true, so an all-true dictionary is handled
                // on the first pass.
                if (_modelInstance.ValidMeaurementIDStatusDict.All(x => x.Value))
                {
                    // Example: 14 ids with the last 2 showing gives 14 - 1 - 2 = 11, the last
                    // entry before that page.
                    var previousItemIndex = _modelInstance.ValidMeaurementIDStatusDict.Count - 1 - IrImageSourceModels.Count;
                    if (!status)
                    {
                        //Update the status with already cached items
                        foreach (var model in IrImageSourceModels)
                        {
                            _modelInstance.ValidMeaurementIDStatusDict[model.MeasurementDetailId] = false;
                        }
                    }
                    // The flag is forwarded, so a lookup done only for prefetching does not change
                    // statuses inside the model.
                    Items = _modelInstance.GetValidMeasurementFromAllIDs(InitialCount, previousItemIndex, BatchEditModel.ReadDirection.Backward, status);
                    break;
                }
            }
            return Items;
        }

        /// <summary>
        /// Sets every displayed image's id to the given status: true marks the page as passed
        /// before moving right, false unmarks it before moving left.
        /// </summary>
        private void UpdateDictStatusForItemSource(bool Status)
        {
            if (IrImageSourceModels == null)
                return;

            foreach (var model in IrImageSourceModels)
            {
                _modelInstance.ValidMeaurementIDStatusDict[model.MeasurementDetailId] = Status;

            }
        }

        /// <summary>
        /// Counts the status entries equal to valueTobeChecked and returns true when there are six
        /// or fewer, meaning one more page in that direction exhausts them.
        /// </summary>
        private bool IsRepeatButtonStatusToBeChanged(bool valueTobeChecked)
        {
            List<string> processedItems = new List<string>();
            foreach (KeyValuePair<string, bool> item in _modelInstance.ValidMeaurementIDStatusDict)
            {
                if (item.Value == valueTobeChecked)
                {
                    processedItems.Add(item.Key);
                }
            }
            // Exactly six counts as the last page: 6 > 6 is false, so the method returns true.
            return processedItems.Count > InitialCount ? false : true;
        }

        /// <summary>
        /// Lets the model apply the recorded change history to each newly loaded view model, so
        /// paged-in images show the edits made on earlier pages.
        /// </summary>
        private void ApplyLastSetImageProperties()
        {
            foreach (var model in IrImageSourceModels)
            {
                _modelInstance.ApplyChangesToViewModel(model);
            }
        }

        /// <summary>
        /// Copies the current thumbnail size onto each new view model before adding it, so the
        /// images appear at the same size as the page they replace.
        /// </summary>
        private void AddNewItemsToItemSource(IList<IrImageSourceViewModel> holder)
        {
            foreach (var model in holder)
            {
                model.AvailableHeight = AvailableHeight;
                model.AvailableWidth = AvailableWidth;
                IrImageSourceModels.Add(model);
            }
        }

        /// <summary>
        /// Loads image models for the given items and sets each id's status to isRightDirection,
        /// whether or not the load worked. Loaded images get the file name and capture date. A
        /// backward load inserts each image at the front of holder, so a backward read comes out in
        /// display order.
        /// </summary>
        private void LoadImageForCurrentItems(IList<IMeasurementDetail> Items, IList<IrImageSourceViewModel> holder, bool isRightDirection = false)
        {
            bool status = isRightDirection ? true : false;
            var measIdList = Items;

            foreach (IMeasurementDetail currentItem in Items)
            {
                var imageModel = _modelInstance.LoadImageModels(currentItem);
                if (imageModel == null)
                {
                    _modelInstance.ValidMeaurementIDStatusDict[currentItem.MeasDetailId] = status;
                }
                else
                {
                    _modelInstance.ValidMeaurementIDStatusDict[currentItem.MeasDetailId] = status;
                    imageModel.SelectedImageName = currentItem.OriginalFileName;
                    var modifiedDate = currentItem.CaptureDate;
                    imageModel.SelectedImageModifiedDateTime = currentItem.CaptureDate.ToString();
                    // Inserting at index 0 reverses the order in which the items were read.
                    if (!isRightDirection)
                        holder.Insert(0, imageModel);
                    else
                        holder.Add(imageModel);
                }
            }
        }

        /// <summary>
        /// Sets each view model's id to the direction status and copies the file name and modified
        /// date from the item with the same id. Every view model in holder must have a matching
        /// entry in Items, or indexing [0] on the empty match list throws.
        /// </summary>
        private void UpdateDictForCurrentItems(IList<IMeasurementDetail> Items, IList<IrImageSourceViewModel> holder, bool isRightDirection = false)
        {
            bool status = isRightDirection ? true : false;
            foreach (var imageModel in holder)
            {
                if (imageModel == null)
                {
                    _modelInstance.ValidMeaurementIDStatusDict[imageModel.MeasurementDetailId] = status;
                }
                else
                {
                    _modelInstance.ValidMeaurementIDStatusDict[imageModel.MeasurementDetailId] = status;
                    // The name is looked up by MeasDetailId, so the display text follows the id
                    // and not the position in Items.
                    imageModel.SelectedImageName = Items.Where(x => x.MeasDetailId == imageModel.MeasurementDetailId).Select(y => y.OriginalFileName).ToList()[0];
                    // The date shown comes from ModifiedDate and is formatted with the current
                    // culture's default ToString.
                    imageModel.SelectedImageModifiedDateTime = Items.Where(x => x.MeasDetailId == imageModel.MeasurementDetailId).Select(y => y.ModifiedDate).ToList()[0].ToString();
                }
            }
        }

        /// <summary>
        /// Same lookup as GetPreviousItems(bool) with no skip flag. In the all-passed case the
        /// displayed ids are always reset to false before reading backward, and the model's default
        /// status handling applies.
        /// </summary>
        private IList<IMeasurementDetail> GetPreviousItems()
        {
            IList<IMeasurementDetail> Items = new List<IMeasurementDetail>();
            for (int i = 0; i < _modelInstance.ValidMeaurementIDStatusDict.Count; i++)
            {
                if (_modelInstance.ValidMeaurementIDStatusDict.ElementAt(i).Value == false)
                {
                    Items = _modelInstance.GetValidMeasurementFromAllIDs(InitialCount, i - 1, BatchEditModel.ReadDirection.Backward);
                    break;
                }

                if (_modelInstance.ValidMeaurementIDStatusDict.All(x => x.Value))
                {
                    var previousItemIndex = _modelInstance.ValidMeaurementIDStatusDict.Count - 1 - IrImageSourceModels.Count;
                    //Update the status with already cached items
                    foreach (var model in IrImageSourceModels)
                    {
                        _modelInstance.ValidMeaurementIDStatusDict[model.MeasurementDetailId] = false;
                    }
                    Items = _modelInstance.GetValidMeasurementFromAllIDs(InitialCount, previousItemIndex, BatchEditModel.ReadDirection.Backward);
                    break;
                }
            }
            return Items;
        }

        /// <summary>
        /// LeftRight sets both buttons and Left sets only the left one; any other value sets only
        /// the right one.
        /// </summary>
        private void SetRepeatButtonEnableProperty(bool status, RepeatButton repeatButton)
        {

            if (repeatButton == RepeatButton.LeftRight)
            {
                IsLeftEnable = status;
                IsRightEnable = status;
            }
            else if (repeatButton == RepeatButton.Left)
            {
                IsLeftEnable = status;
            }
            else
                IsRightEnable = status;
        }

        /// <summary>
        /// Runs after the background save and stops the stopwatch. It reports Other when the model
        /// flagged an out-of-memory failure or the worker threw, and Success otherwise. It then
        /// logs analytics and passes the result and elapsed seconds to the progress dialog.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _stopwatch.Stop();
            BatchSaveresult result;
            // The out-of-memory flag is reset here so it does not affect the next save's result.
            if (_modelInstance.isOutOfmemoryExcpetion)
            {
                result = BatchSaveresult.Other;
                _modelInstance.isOutOfmemoryExcpetion = false;
            }
            else if (e.Error != null)
            {
                result = BatchSaveresult.Other;
            }
            else
                result = BatchSaveresult.Success;
            IsEnableSave = false;
            LogBatchEditActions();
            // Elapsed seconds are passed as text, for example "3.52" for a save of about three and
            // a half seconds.
            _saveProgressModel.OnWorkerCompleted(result, _stopwatch.Elapsed.TotalSeconds.ToString());
        }

        /// <summary>
        /// Sends the batch edit event to analytics; a failure is only logged so it cannot break
        /// save completion.
        /// </summary>
        private void LogBatchEditActions()
        {
            try
            {
                var properties = GetLogTrack();


                _analyticsService.LogAsync(ZenmeRex.ModelEntities.LogTypes.BATCH_EDIT, properties);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("LogBatchEditActions", ex);
            }
        }
        /// <summary>
        /// Builds the analytics record: the event name plus a property dictionary merged from the
        /// service's super set and product information.
        /// </summary>
        private LogTrack GetLogTrack()
        {
            var logTracker = new LogTrack() { Event = BATCH_EDIT };

            // add super set properties
            var dictionary = new Dictionary<string, object>();
            dictionary.AddRange(_mixPanelService.GetSuperSetInformation(false), true);
            dictionary.AddRange(_mixPanelService.GetProductInformation(), true);

            logTracker.Properties = dictionary;
            return logTracker;
        }

        /// <summary>
        /// Decides batch editing from the images on the first page. MUSE and TiX5xx cameras form
        /// one group and every other family the other; ImageCombination records which groups
        /// appear. Only a mix of both groups is refused. An empty page sets no combination and is
        /// allowed.
        /// </summary>
        private bool IsBatchEditAllowed()
        {
            var museMeasurementDetail = IrImageSourceModels.FirstOrDefault(item => (item.CameraFamily == IR_CAMERA_FAMILY.MUSE
                                                                                 || item.CameraFamily == IR_CAMERA_FAMILY.TiX5xx));

            var irMeasurementDetail = IrImageSourceModels.FirstOrDefault(item => (item.CameraFamily != IR_CAMERA_FAMILY.MUSE
                                                                                    && item.CameraFamily != IR_CAMERA_FAMILY.TiX5xx));

            if (museMeasurementDetail != null && irMeasurementDetail == null)
                ImageCombination = ImageCombinations.MuseImage;
            if (irMeasurementDetail != null && museMeasurementDetail == null)
                ImageCombination = ImageCombinations.IrImage;
            if (museMeasurementDetail != null && irMeasurementDetail != null)
                ImageCombination = ImageCombinations.Mixed;

            // True unless both groups are present, so a page holding only one group is allowed.
            return (museMeasurementDetail != null && irMeasurementDetail != null) ? false : true;
        }
        /// <summary>
        /// Bound to the left repeat button; SetRepeatButtonEnableProperty is the main writer.
        /// </summary>
        public bool IsLeftEnable
        {
            get
            {
                return _isLeftEnable;
            }
            set
            {
                _isLeftEnable = value;
                RaisePropertyChanged(nameof(IsLeftEnable));

            }
        }

        /// <summary>
        /// Dirty flag: the change handlers set it, saving clears it, and it decides whether Save
        /// runs and whether closing asks to discard.
        /// </summary>
        public bool IsEnableSave
        {
            get
            {
                return _isEnableSave;
            }
            set
            {
                _isEnableSave = value;
                RaisePropertyChanged(nameof(IsEnableSave));

            }
        }

        public bool IsRightEnable
        {
            get
            {
                return _isRightEnable;
            }
            set
            {
                _isRightEnable = value;
                RaisePropertyChanged(nameof(IsRightEnable));

            }
        }

        /// <summary>
        /// Together with ProgressStatus it drives the in-window busy indicator set by
        /// ShowProgresss.
        /// </summary>
        public bool ShouldShowLoading
        {
            get
            {
                return _shouldShowLoading;
            }
            set
            {
                _shouldShowLoading = value;
                RaisePropertyChanged(nameof(ShouldShowLoading));

            }
        }

        public string ProgressStatus
        {
            get
            {
                return _progressStatus;
            }
            set
            {
                _progressStatus = value;
                RaisePropertyChanged(nameof(ProgressStatus));

            }
        }

        /// <summary>
        /// Builds the model from all valid measurements and selected ids, then loads the first page
        /// of up to six images. If the page mixes camera groups, it releases everything and
        /// disposes the model, leaving BatchEditAllowed false. Otherwise it selects the first
        /// image, hooks its events, prepares the save worker, sets the repeat buttons and starts
        /// prefetching page two.
        /// </summary>
        public BatchIrAnalysisViewModel(IList<IMeasurementDetail> validMeasurementDetails, IList<string> selectedItems)
        {
            _modelInstance = new BatchEditModel(validMeasurementDetails, selectedItems);
            NumberOfMeasurementsSelected = selectedItems.Count.ToString() + " " + LanguageLookup.GetString("BATCHEDIT_SELECTED_MEASUREMENT");
            // The first page always starts at index 0 reading forward.
            IList<IMeasurementDetail> Items = _modelInstance.GetValidMeasurementFromAllIDs(InitialCount, 0, BatchEditModel.ReadDirection.Forward);
            _messageService = this.GetServiceLocator().ResolveType<IApplicationMessageService>();

            IrImageSourceModels = new ObservableCollection<IrImageSourceViewModel>();
            foreach (var item in Items)
            {
                var imageModel = _modelInstance.LoadImageModels(item);
                if (imageModel == null)
                {
                    // An id whose image fails to load is still marked passed, so paging skips it
                    // like a shown one.
                    _modelInstance.ValidMeaurementIDStatusDict[item.MeasDetailId] = true;
                }
                else
                {
                    _modelInstance.ValidMeaurementIDStatusDict[item.MeasDetailId] = true;
                    IrImageSourceModels.Add(imageModel);
                    //Mixpanal inject
                    _softwareUpdateManager = base.ServiceLocator.ResolveType(typeof(ISoftwareUpdateManager)) as ISoftwareUpdateManager;
                    _membershipService = base.ServiceLocator.ResolveType(typeof(IMembershipService)) as IMembershipService;
                    _analyticsService = base.ServiceLocator.ResolveType(typeof(IMixPanelAnalytics)) as IMixPanelAnalytics;
                    _authenticationProvider = base.ServiceLocator.ResolveType(typeof(IApplicationAuthenticationProvider)) as IApplicationAuthenticationProvider;
                    // services
                    var fcServicesFactory = ServiceLocator.ResolveType<IFcServicesFactory>();
                    _mixPanelService = fcServicesFactory.GetFcService<IMixPanelAnalyticsService>();
                }
            }
            // Must run after the page is filled, because it classifies the loaded images.
            BatchEditAllowed = IsBatchEditAllowed();
            if (BatchEditAllowed)
            {
                // This is the first assignment to the selection, so the setter's selection count
                // becomes 1 and no autoscale replay happens yet.
                BatchSelectedImageSource = IrImageSourceModels.FirstOrDefault();
                if (BatchSelectedImageSource == null)
                    return;
                var selectedModel = BatchSelectedImageSource;
                if (selectedModel == null)
                    return;
                selectedModel.MeasurementDetail.IsSelected = true;
                AttachEvents();
                // Starts from the selected image's palette ultra contrast mode; false when the
                // image or palette is missing.
                IsUltraContrast = selectedModel.IrImg?.Palette?.Settings.UltraContrastMode == true ? true : false;
                // Setting a value other than the initial false runs the IsDisplaymarker setter,
                // which marks the batch dirty and records history; the line further down resets
                // the dirty flag.
                IsDisplaymarker = selectedModel.IsDisplayMarker;
                // WorkerReportsProgress is on, but only DoWork and the completion handler are
                // attached here.
                _worker = new BackgroundWorker();
                _worker.WorkerReportsProgress = true;
                _worker.DoWork += DoWork;
                _worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
                // With six or fewer ids everything fits on one page, so both buttons are off;
                // otherwise only right is on and left keeps its default false.
                if (_modelInstance.ValidMeaurementIDStatusDict.Count <= InitialCount)
                {
                    SetRepeatButtonEnableProperty(false, RepeatButton.LeftRight);
                }
                else
                    SetRepeatButtonEnableProperty(true, RepeatButton.Right);
                // Prefetch positions come from the input list: with 20 measurements this takes
                // entries 6 to 11 into DisplayItems.
                _modelInstance.PrepareNextItems(validMeasurementDetails.Skip(InitialCount).Take(InitialCount).ToList(), BatchEditModel.PickImages.DisplayItems);
                // Clears any dirty state caused by initial property assignments above, so opening
                // the window never enables Save by itself.
                IsEnableSave = false;
            }
            else
            {
                // A refused mixed batch has its loaded images released right away, since the
                // window will not be used for editing.
                foreach (var item in IrImageSourceModels)
                {
                    _modelInstance.ClearImageInstance(item);
                }
                IrImageSourceModels.Clear();
                _modelInstance.Dispose();
            }
        }

        /// <summary>
        /// Runs SaveAllImages on the worker's thread; an exception thrown here reaches
        /// Worker_RunWorkerCompleted as e.Error.
        /// </summary>
        private void DoWork(object sender, DoWorkEventArgs e)
        {
            _modelInstance.SaveAllImages();
        }

        /// <summary>
        /// Bound to the window's enabled state; paging and closing turn it off while they work.
        /// </summary>
        public bool BatchEditWindowEnable
        {
            get
            {
                return _batchEditWindowEnable;
            }
            set
            {
                _batchEditWindowEnable = value;
                RaisePropertyChanged(nameof(BatchEditWindowEnable));

            }
        }

        #region ViewModel Properties
        /// <summary>
        /// The displayed page, at most six images; the paging actions clear and refill it, and
        /// ClearInstances sets it to null on close.
        /// </summary>
        public ObservableCollection<IrImageSourceViewModel> IrImageSourceModels { get; set; }

        /// <summary>
        /// Palettes and Saturations come from the selected image and are null while nothing is
        /// selected.
        /// </summary>
        public IEnumerable<ImageSourcePaletteModel> Palettes => BatchSelectedImageSource?.Palettes;

        public IEnumerable<ZenmeRex.ModelEntities.ThermalImaging.Plugin.Saturation> Saturations => BatchSelectedImageSource?.Saturations;
        /// <summary>
        /// Reads through to the selected image without a null check, so it needs a selection.
        /// </summary>
        public ObservableCollection<MarkerControl> MarkerControls
        {
            get
            {
                return BatchSelectedImageSource.MarkerControls;
            }
        }

        /// <summary>
        /// Stored on the selected image, not in this view model; the layout commands then copy the
        /// value to every displayed image.
        /// </summary>
        public double AvailableWidth
        {
            get
            {
                return BatchSelectedImageSource.AvailableWidth;
            }
            set
            {
                BatchSelectedImageSource.AvailableWidth = value;
                RaisePropertyChanged(nameof(AvailableWidth));
            }
        }

        public double AvailableHeight
        {
            get
            {
                return BatchSelectedImageSource.AvailableHeight;
            }
            set
            {
                BatchSelectedImageSource.AvailableHeight = value;
                RaisePropertyChanged(nameof(AvailableHeight));
            }
        }

        /// <summary>
        /// Top-left alignment for a super resolution image outside PiP mode, centred otherwise.
        /// Each read deserializes the measurement file again through CheckIfSuperResolutionImage.
        /// </summary>
        public VerticalAlignment MarkerCanvasVerticalAlignment
        {
            get
            {
                return CheckIfSuperResolutionImage() && !BatchSelectedImageSource.IsPipModeSet ?
                                                                                    VerticalAlignment.Top : VerticalAlignment.Center;
            }
        }

        public HorizontalAlignment MarkerCanvasHorizontalAlignment
        {
            get
            {
                return CheckIfSuperResolutionImage() && !BatchSelectedImageSource.IsPipModeSet ?
                                                                                    HorizontalAlignment.Left : HorizontalAlignment.Center;
            }
        }
        /// <summary>
        /// Setting it changes only the selected image directly; the palette event that image raises
        /// is what spreads the change to the rest of the page.
        /// </summary>
        public ImageSourcePaletteModel Palette
        {
            get
            {
                return BatchSelectedImageSource != null ? BatchSelectedImageSource.Palette : null;
            }
            set
            {
                if (BatchSelectedImageSource != null)
                {
                    BatchSelectedImageSource.Palette = value;
                    RaisePropertyChanged(nameof(Palette));
                    // nameof here yields "Source", so the notification is raised under that name
                    // on this view model.
                    RaisePropertyChanged(nameof(BatchSelectedImageSource.Source));
                }
            }
        }

        public ZenmeRex.ModelEntities.ThermalImaging.Plugin.Saturation Saturation
        {
            get
            {
                return BatchSelectedImageSource != null ? BatchSelectedImageSource.Saturation : null;
            }
            set
            {
                if (BatchSelectedImageSource != null)
                {
                    BatchSelectedImageSource.Saturation = value;
                    RaisePropertyChanged(nameof(Saturation));
                    RaisePropertyChanged(nameof(BatchSelectedImageSource.Source));
                }
            }
        }

        /// <summary>
        /// Turns marker display on or off for the selected image, reloads its markers, marks the
        /// batch dirty and records the value so later pages get it.
        /// </summary>
        public bool IsDisplaymarker
        {
            get
            {
                return _isDisplayMarker;
            }
            set
            {
                // Setting the same value returns early, so it does not mark the batch dirty.
                if (value == _isDisplayMarker)
                    return;

                _isDisplayMarker = value;
                BatchSelectedImageSource.IsDisplayMarker = value;
                BatchSelectedImageSource.LoadMarkers(value);
                RaisePropertyChanged(nameof(IsDisplaymarker));
                IsEnableSave = true;
                // The indexer adds the entry the first time and overwrites it after that.
                _modelInstance.ImageChangeHistoryDict[BatchEditModel.ImageChangeType.DisplayMarker] = value;
            }
        }

        /// <summary>
        /// The centre point, so render transforms on the marker canvas pivot around its middle.
        /// </summary>
        public System.Windows.Point MarkerCanvasRenderTransformOrigin
        {
            get
            {
                return new System.Windows.Point(0.5, 0.5);
            }
        }

        public double Width
        {
            get
            {
                return BatchSelectedImageSource.Width;
            }
        }

        public double Height
        {
            get
            {
                return BatchSelectedImageSource.Height;
            }
        }

        public IsiImage Image
        {
            get
            {
                return BatchSelectedImageSource.Image;
            }
        }

        /// <summary>
        /// The setter also refreshes LowRange and HighRange, which change when autoscale is
        /// toggled.
        /// </summary>
        public bool IsAutoScale
        {
            get
            {
                return BatchSelectedImageSource != null ? BatchSelectedImageSource.IsAutoScale : false;
            }
            set
            {
                BatchSelectedImageSource.IsAutoScale = value;
                RaisePropertyChanged(nameof(IsAutoScale));
                RaisePropertyChanged("LowRange");
                RaisePropertyChanged("HighRange");
                RaisePropertyChanged(nameof(BatchSelectedImageSource.Source));
            }
        }

        /// <summary>
        /// False when the selected image is not radiometric; otherwise true only if every displayed
        /// image supports ultra contrast, with non-radiometric images counting as unsupported.
        /// </summary>
        public bool IsUltraContrastEnabled
        {
            get
            {
                var irImage = BatchSelectedImageSource?.Image as IRadiometricPalette;
                if (irImage == null)
                {
                    return false;
                }
                // The ?? turns images without IRadiometricPalette into false, so a single such
                // image disables the option for the page.
                bool isUltraContrast = IrImageSourceModels.All(model => (model.Image as IRadiometricPalette)?.SupportsUltracontrast ?? false);
                return (irImage != null && isUltraContrast);
            }
        }

        /// <summary>
        /// Writes the flag to the selected image only; spreading it to the page relies on the
        /// image's ultra contrast event.
        /// </summary>
        public bool IsUltraContrast
        {
            get
            {

                return BatchSelectedImageSource != null ? BatchSelectedImageSource.UltraContrastEnabled : false;
            }
            set
            {
                if (BatchSelectedImageSource != null)
                {
                    BatchSelectedImageSource.UltraContrastEnabled = value;
                    // nameof yields "UltraContrastEnabled", so bindings to IsUltraContrast are not
                    // notified by this line.
                    RaisePropertyChanged(nameof(BatchSelectedImageSource.UltraContrastEnabled));
                    RaisePropertyChanged(nameof(Palette));
                    RaisePropertyChanged(nameof(BatchSelectedImageSource.Source));
                }
            }
        }

        /// <summary>
        /// Null assignments are ignored, so the selection can only be cleared through the backing
        /// field. Each non-null assignment loads the image's stored rotation angle and copies its
        /// name and date into the header properties. It then refreshes every binding that reads the
        /// selection.
        /// </summary>
        public IrImageSourceViewModel BatchSelectedImageSource
        {
            get { return _selectedIrImageSourceModel; }
            set
            {
                if (value != null)
                {
                    _batchEditSelectionCount++;
                    var angle = 0f;
                    _selectedIrImageSourceModel = value;
                    // On exactly the second selection, the handler is hooked just long enough to
                    // push the current autoscale value to the page. The non-null EventArgs keeps
                    // that push from marking the batch dirty.
                    if (_batchEditSelectionCount == 2)
                    {
                        _selectedIrImageSourceModel.RaiseAutoscaleChangedEvent += SelectedImageSourceModel_RaiseAutoscaleChangedEvent;
                        _selectedIrImageSourceModel.RaiseAutoscaleChange(IsAutoScale, new EventArgs());
                        _selectedIrImageSourceModel.RaiseAutoscaleChangedEvent -= SelectedImageSourceModel_RaiseAutoscaleChangedEvent;
                    }
                    BatchEditSelectedImageName = value.SelectedImageName;
                    // The angle stays 0 when no rotation is stored for this id.
                    _modelInstance.ImageAngleDictionary.TryGetValue(_selectedIrImageSourceModel.MeasurementDetailId, out angle);
                    _selectedIrImageSourceModel.RotationAngle = angle;
                    BatchEditSelectedImageModifiedDateTime = value.SelectedImageModifiedDateTime;
                    RaisePropertyChanged(nameof(BatchSelectedImageSource));
                    RaisePropertyChanged(nameof(IsUltraContrastEnabled));
                    RaisePropertyChanged(nameof(Palette));
                    RaisePropertyChanged(nameof(Palettes));
                    RaisePropertyChanged(nameof(Saturation));
                    RaisePropertyChanged(nameof(IsAutoScale));
                }
            }
        }



        public string NumberOfMeasurementsSelected
        {
            get { return _numberOfMeasurementsSelected; }
            set
            {
                _numberOfMeasurementsSelected = value;
                RaisePropertyChanged(nameof(NumberOfMeasurementsSelected));
            }
        }

        /// <summary>
        /// Set by IsBatchEditAllowed; stays at its default when the first page has no images.
        /// </summary>
        public ImageCombinations ImageCombination { get; set; }

        public string BatchEditSelectedImageName
        {
            get
            {
                return _batchEditSelectedImageName;
            }
            set
            {
                _batchEditSelectedImageName = value;
                RaisePropertyChanged(nameof(BatchEditSelectedImageName));
            }
        }

        public string BatchEditSelectedImageModifiedDateTime
        {
            get
            {
                return _batchEditSelectedImageModifiedDateTime;
            }
            set
            {
                _batchEditSelectedImageModifiedDateTime = value;
                RaisePropertyChanged(nameof(BatchEditSelectedImageModifiedDateTime));

            }
        }
        /// <summary>
        /// Set once in the constructor; false means the page mixed camera groups and the model was
        /// already disposed.
        /// </summary>
        public bool BatchEditAllowed { get; set; }

        /// <summary>
        /// Set when a save is confirmed, even if the background save later fails.
        /// </summary>
        public bool HasSavedChanges { get; set; }

        #endregion

        #region ViewModel Commands

        /// <summary>
        /// Each command is created on first read and reused afterwards.
        /// </summary>
        public ICommand SaveCommand => _saveCommand ?? (_saveCommand = new RelayCommand(SaveCommandMethod));

        public ICommand LoadedCommand => _loadedCommand ?? (_loadedCommand = new RelayCommand(LoadedCommandAction));

        public ICommand SizeChangedCommand => _sizeChangedCommand ?? (_sizeChangedCommand = new RelayCommand(SizeChangedCommandAction));

        public ICommand BatchMesuermentSelectionCommand => _batchMeasuermentSelectionCommand ?? (_batchMeasuermentSelectionCommand = new RelayCommand(BatchMeasurementSelectionChanged));

        //Bindings to forward and backward  buttons of BatchIRAnalysisView for scrolling to next and previous images
        public ICommand RepeatLeftClicked => _repeatLeftClicked ?? (_repeatLeftClicked = new RelayCommand(RepeatLeftAction));

        public ICommand RepeatRightClicked => _repeatRightClicked ?? (_repeatRightClicked = new RelayCommand(RepeatRightAction));
        #endregion

        #region Methods
        /// <summary>
        /// Window closing handler. With unsaved edits it asks to discard and cancels the close
        /// unless the answer is Yes. It then saves pending preview updates, releases every image
        /// instance in the page and both buffers, and tears down the view model. Failures are
        /// logged and the close continues.
        /// </summary>
        public void BatchIrAnalysisView_Closing(object sender, CancelEventArgs args)
        {
            // With no unsaved edits the prompt is skipped.
            if (IsEnableSave)
            {
                var result = _messageService.ShowContinueCancelMessage(SaveCancelMessageButton.DiscardCancel);
                if (result != MessageResult.Yes)
                {
                    args.Cancel=true;
                    return;
                }
            }
            try
            {
                BatchEditWindowEnable = false;
                ShowProgresss(true, LanguageLookup.GetString("PLEASE_WAIT_WHILE_CLEARING_CACHE"));

                #region Cleanup ImageInstance and classes 
                // Dispatcher.Invoke blocks until this work finishes at ContextIdle priority, so
                // the progress text is set before cleanup and ClearInstances runs only after every
                // buffer is released.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // Preview images queued by the model are written to the database before their
                    // instances are released.
                    foreach (var item in _modelInstance.OnCloseItemsForPreviewUpdate)
                    {
                        _modelInstance.SaveImageToDB(item as IsiImageSourceModel);
                    }
                    foreach (var item in IrImageSourceModels)
                    {
                        _modelInstance.ClearImageInstance<IrImageSourceViewModel>(item);
                    }
                    foreach (var item in _modelInstance.PreviuosModels)
                    {
                        _modelInstance.ClearImageInstance<IsiImageSourceModel>(item);
                    }
                    foreach (var item in _modelInstance.DisplayItems)
                    {
                        _modelInstance.ClearImageInstance<IsiImageSourceModel>(item);
                    }
                }), DispatcherPriority.ContextIdle);
                // Hides the busy indicator before the view model's references are dropped.
                ShowProgresss(false, "");
                ClearInstances();
                #endregion
            }
            catch (Exception ex)
            {
                // Exceptions are logged but not rethrown, so a cleanup failure does not block the
                // window from closing.
                ZenmeRexLogger.Logger.LogException("ClearImageInstanceWhileClose:", ex);
            }

        }

        /// <summary>
        /// Final teardown: releases marker instances, drops every model reference, disposes the
        /// model and forces a full garbage collection. The view model cannot be used afterwards
        /// because IrImageSourceModels and _modelInstance are null.
        /// </summary>
        private void ClearInstances()
        {
            #region Clear Marker Instances
            for (int i = 0; i < IrImageSourceModels.Count; i++)
            {
                _modelInstance.ClearMarkerInstances(IrImageSourceModels[i]);
                IrImageSourceModels[i]._model = null;
            }
            IrImageSourceModels.Clear();
            _selectedIrImageSourceModel = null;
            _currentselectedImageModel = null;
            // Any later access to IrImageSourceModels after this point throws, so this must be the
            // last use of the view model.
            IrImageSourceModels = null;
            _modelInstance.Dispose();
            _modelInstance = null;
            _saveProgressModel = null;
            _worker = null;

            // Collect, wait for finalizers, then collect again, so objects freed by finalizers are
            // also reclaimed before the window goes away.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();

            #endregion
        }
        #endregion

        /// <summary>
        /// Sets the busy flag and its status text together; the closing handler passes true with a
        /// message and later false with an empty string.
        /// </summary>
        public void ShowProgresss(bool inProgress, string staus)
        {
            ShouldShowLoading = inProgress;
            ProgressStatus = staus;

        }

        /// <summary>
        /// Selects which repeat button SetRepeatButtonEnableProperty changes; LeftRight changes
        /// both.
        /// </summary>
        private enum RepeatButton
        {
            Left,
            Right,
            LeftRight
        }
    }
}
