using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Catel.Collections;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.Desktop.Services.Assets.Default;
using ZenmeRex.Desktop.Services.Assets.Interface;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel;
using ZenmeRex.Desktop.ViewModels.Assets;
using ZenmeRex.Desktop.ViewModels.Assets.Default;
using ZenmeRex.Desktop.ViewModels.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Analytics.Default;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.Services.Analytics;
using ZenmeRex.Services.Assets;
using ZenmeRex.Services.Assets.Default;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.MixPanelAnalytics;
using ZenmeRex.Utils;
using ZenmeRex.Language;


/// <summary>
/// BaseMeasurementViewModel
/// Defines the methods and properties associated with the base
/// ViewModel: BaseMeasurementViewModel
/// </summary>
namespace ZenmeRex.Desktop.ViewModels
{
    /// <summary>
    /// provides the base class for all measurement displayed on the UI
    /// </summary>
    public class BaseMeasurementViewModel : ZenmeRexViewModelBase
    {
        #region Definitions
        private readonly IMeasurementBaseData _measurementBaseData;
        private readonly DateTime _capturedDate;
        private readonly IUIVisualizerService _uiVisualizerService;
        private readonly IAssetService _assetGroupService;
        private readonly IApplicationMessageService _messageService;
        protected readonly IMeasurementService _measurementService;
        private readonly IMixPanelAnalyticsService _mixPanelService;
        private readonly IMixPanelAnalytics _analyticsService;
        private IAssetViewModelCreator _assetViewModelCreator;

        protected readonly string _measurementDetailId;

        private const string UNGROUPED_ASSETS = "Ungrouped Assets";

        #endregion

        #region Events

        /// <summary>
        /// this event gets raised when a measurement is not found
        /// </summary>
        public static event EventHandler MeasurementNotFoundEvent;

        public static event EventHandler NotifyGroupSelection;

        #endregion

        #region Commands

        /// <summary>
        /// this command assigns an asset to a measurement file
        /// </summary>
        public ICommand AssignAssetToMeasurement { get; private set; }

        /// <summary>
        /// this command unassigns an asset from a measurement file
        /// </summary>
        public ICommand UnAssignAssetToMeasurement { get; private set; }

        /// <summary>
        ///  this command is called to view the linked asset of a measurement file
        /// </summary>
        public ICommand DisplayLinkedAsset { get; private set; }

        #endregion

        #region Public Properties

        /// <summary>
        /// Backing field for the asset view model built by the display-linked-asset command;
        /// setting it raises a change notification so the view rebinds.
        /// </summary>
        private AssetDisplayViewModel _assetDisplayViewModelInstance;
        public AssetDisplayViewModel AssetDisplayViewModelInstance
        {
            get
            {
                return _assetDisplayViewModelInstance;
            }
            set
            {
                _assetDisplayViewModelInstance = value;
                RaisePropertyChanged(nameof(AssetDisplayViewModelInstance));

            }
        }

        /// <summary>
        /// Set to true if the measurement task can be performed
        /// virtual to allow for overriding in derived classes
        /// </summary>
        public virtual bool CanEditMeasurement
        {
            get { return false; }
        }

        /// <summary>
        /// Set to true if the measurement task can be performed
        /// virtual to allow for overriding in derived classes
        /// </summary>
        public virtual bool CanRenameMeasurement
        {
            get { return false; }
        }

        /// <summary>
        /// Set to true if the measurement task can be performed
        /// virtual to allow for overriding in derived classes
        /// </summary>
        public virtual bool CanExportMeasurement
        {
            get { return true; }
        }

        /// <summary>
        /// Set to true if the measurement task can be performed
        /// virtual to allow for overriding in derived classes
        /// </summary>
        public virtual bool CanEmailMeasurement
        {
            get { return true; }
        }

        /// <summary>
        /// Set to true if the measurement file can be opened 
        /// or if it exists.
        /// virtual to allow for overriding in derived classes
        /// </summary>
        public virtual bool CanOpenFilePath
        {
            get { return true; }
        }

        /// <summary>
        /// returns the measurement detail Id
        /// </summary>
        public virtual string MeasurementDetailId
        {
            get
            {

                // Reads the detail id live from the data object, while the assign/unassign calls
                // use the copy taken in the constructor; derived classes overriding this do not
                // change what those calls send.
                return _measurementBaseData.MeasurementDetailId;

            }
        }

        public virtual DateTime? CaptureDate
        {
            get
            {
                // Wrapped into a nullable only for the return type; the stored capture date itself
                // is never null.
                return _capturedDate;
            }
        }

        /// <summary>
        /// gets the date this measurement would be grouped under
        /// </summary>
        public virtual DateTime GroupingDate
        {
            get
            {
                // Drops the time of day so that all measurements captured on the same calendar day
                // share one group key.
                return _capturedDate.Date;
            }
        }

        public virtual MeasurementCategory MeasurementCategory
        {
            get
            {
                // Base measurements report an unknown category; derived view models are expected
                // to override this so the selection registry records the real category.
                return MeasurementCategory.Unknown;
            }
        }



        public virtual string MeasurementGroupId
        {
            get;
        }


        private bool _isSelected;
        /// <summary>
        /// Gets or sets the flag indicating the item has been selected
        /// </summary>
        public virtual bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // The field is updated first so the registry add or remove below follows the new
                // value.
                _isSelected = value;

                if (_isSelected)
                {
                    // Selection is mirrored into a process-wide registry keyed by detail id, so
                    // the selection persists beyond this view model instance.
                    SelectedMeasurements.Instance.Add(MeasurementDetailId, MeasurementCategory);
                }
                else
                {
                    SelectedMeasurements.Instance.Remove(MeasurementDetailId);
                }

                OnPropertyChanged(nameof(IsSelected));

                // Group listeners are told after every change, including setting the same value
                // again, so group check states can be recomputed.
                if (NotifyGroupSelection != null)
                {
                    // Raised with no sender and no arguments; handlers must not depend on either.
                    NotifyGroupSelection(null, null);
                }
            }
        }

        /// <summary>
        /// private variable holding the helper used to build the fully
        /// qualified container.  eg "North > North California > San Fransico"
        /// </summary>
        private string _selectedPath = string.Empty;


        /// <summary>
        /// Gets or sets the name of the measurement file
        /// </summary>
        public virtual string FileName
        {
            get
            {
                return _measurementBaseData.MeasurementFileName;
            }
            set
            {
                _measurementBaseData.MeasurementFileName = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// status, active or deleted
        /// </summary>
        public virtual ObjectStatus ObjectStatus { get; set; }

        /// <summary>
        /// returns the measurment type of the measurement file
        /// </summary>
        public MeasurementTypeVariants MeasurementType { get; set; }


        /// <summary>
        /// This property holds the Assigned Asset
        /// </summary>
        public virtual string MeasurementAssetName
        {
            get
            {
                return _measurementBaseData.MeasurementAssetName;
            }
            set
            {
                _measurementBaseData.MeasurementAssetName = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This propertys holds the full path of the assigned asset location
        /// </summary>
        public virtual string MeasurementContainerPath
        {
            get
            {
                return _measurementBaseData.MeasurementContainerPath;
            }
            set
            {
                _measurementBaseData.MeasurementContainerPath = value;
                RaisePropertyChanged();
            }
        }

        public virtual string ModelName
        {
            get
            {
                // Null-conditional because the parameterless constructor leaves the data object
                // unset.
                return _measurementBaseData?.ModelName;
            }
        }

        /// <summary>
        /// hides the model name if null or empty
        /// </summary>
        public Visibility ModelNameVisibility
        {
            get
            {
                // Both null and empty model names collapse the label, so no blank row is shown.
                if (string.IsNullOrEmpty(ModelName))
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }


        /// <summary>
        /// holds the visibility value for the asset UIElement of the measurement file
        /// </summary>
        private bool _isAssetVisible;
        public bool AssetVisibility
        {
            get
            {
                return _isAssetVisible;
            }

            set
            {
                _isAssetVisible = value;
                RaisePropertyChanged();
            }
        }

        public string MeasFilePath { get; set; }

        /// <summary>
        /// returns the Asset Id of the measurement
        /// virtual to allow for overriding in derived classes
        /// </summary>
        public virtual string MeasurementAssetId
        {
            get
            {
                return _measurementBaseData.MeasurementAssetId;
            }
        }


        /// <summary>
        /// returns the Asset description of the measurement
        /// </summary>
        public string MeasurementAssetDescription
        {
            get
            {
                return _measurementBaseData.MeasurementAssetDescription;
            }
        }

        /// <summary>
        /// returns the Container Id of the asset assigned
        /// to the measurement
        /// </summary>
        public string MeasAssetContainerId
        {
            get
            {
                return _measurementBaseData.MeasAssetContainerId;
            }
        }

        /// <summary>
        /// returns the Container Description of the asset assigned
        /// to the measurement
        /// </summary>
        public string MeasAssetContainerDescription
        {
            get
            {
                return _measurementBaseData.MeasAssetContainerDescription;
            }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new object of the BaseMeasurementViewModel class.
        /// </summary>
        public BaseMeasurementViewModel(IMeasurementBaseData measurementBaseData)
        {
            // This overload always uses the shared creator instance; the other overload takes one
            // as a parameter so it can be substituted.
            _assetViewModelCreator = AssetViewModelCreator.Instance;
            _measurementBaseData = measurementBaseData;
            _capturedDate = _measurementBaseData.DateCaptured;
            MeasurementType = _measurementBaseData.MeasurementType;
            ObjectStatus = ObjectStatus.Active;
            _measurementDetailId = _measurementBaseData.MeasurementDetailId;
            // Only this overload copies the file path; with the two-argument constructor
            // MeasFilePath stays null.
            MeasFilePath = _measurementBaseData.MeasFilePath;

            _uiVisualizerService = this.CatelServiceLocator.ResolveType<IUIVisualizerService>();
            _assetGroupService = this.CatelServiceLocator.ResolveType<IAssetService>();
            _messageService = this.CatelServiceLocator.ResolveType<IApplicationMessageService>();
            _measurementService = this.CatelServiceLocator.ResolveType<IMeasurementService>();
            // The analytics service comes from the service factory rather than straight from the
            // locator, unlike the other services.
            _mixPanelService = this.CatelServiceLocator.ResolveType<IFcServicesFactory>().GetFcService<IMixPanelAnalyticsService>();
            _analyticsService = this.CatelServiceLocator.ResolveType<IMixPanelAnalytics>();

            AssignAssetToMeasurement = new RelayCommand(param => AssignAssetToMeasurementExecute());
            UnAssignAssetToMeasurement = new RelayCommand(param => UnAssignAssetToMeasurementExecute());
            DisplayLinkedAsset = new RelayCommand(param => DisplayLinkedAssetExecute());
        }

        public BaseMeasurementViewModel(IMeasurementBaseData measurementBaseData,IAssetViewModelCreator assetViewModelCreator)
        {
            _assetViewModelCreator = assetViewModelCreator;
            _measurementBaseData = measurementBaseData;
            _capturedDate = _measurementBaseData.DateCaptured;
            MeasurementType = _measurementBaseData.MeasurementType;
            ObjectStatus = ObjectStatus.Active;
            _measurementDetailId = _measurementBaseData.MeasurementDetailId;

            _uiVisualizerService = this.CatelServiceLocator.ResolveType<IUIVisualizerService>();
            _assetGroupService = this.CatelServiceLocator.ResolveType<IAssetService>();
            _messageService = this.CatelServiceLocator.ResolveType<IApplicationMessageService>();
            _measurementService = this.CatelServiceLocator.ResolveType<IMeasurementService>();
            _mixPanelService = this.CatelServiceLocator.ResolveType<IFcServicesFactory>().GetFcService<IMixPanelAnalyticsService>();
            _analyticsService = this.CatelServiceLocator.ResolveType<IMixPanelAnalytics>();

            AssignAssetToMeasurement = new RelayCommand(param => AssignAssetToMeasurementExecute());
            UnAssignAssetToMeasurement = new RelayCommand(param => UnAssignAssetToMeasurementExecute());
            DisplayLinkedAsset = new RelayCommand(param => DisplayLinkedAssetExecute());
        }

        /// <summary>
        /// DO NOT USE THIS!!!!
        /// ONLY BY DETAILED MEASUREMENT CONSTRUCTOR
        /// COMPLETELY CALLING THE STATIC CONSTRUCTOR
        /// </summary>
        public BaseMeasurementViewModel()
        {

        }
        #endregion

        #region Methods

        /// <summary>
        /// generates the full path. eg "North > North California > San Fransico"
        /// </summary>
        private string GeneratePath(AssetContainerViewModel viewModel)
        {
            // Recursion stops at the root container: a node with no parent adds nothing, so the
            // root name never appears in the path.
            if (viewModel.Parent != null)
            {

                // The first (deepest) container starts the path even if it is the ungrouped-assets
                // container; only ancestors with that name are skipped.
                if (string.IsNullOrEmpty(_selectedPath))
                {
                    _selectedPath = viewModel.Name;
                }
                else
                {
                    if (viewModel.Name != UNGROUPED_ASSETS)
                    {
                        // Ancestors are prepended, so the path reads from the top down, e.g.
                        // selecting "San Fransico" under "North California" under "North" under
                        // the root gives "North>North California>San Fransico".
                        _selectedPath = viewModel.Name + ">" + _selectedPath;
                    }
                }

                // The return value is ignored because the result is gathered in the shared field.
                GeneratePath(viewModel.Parent);
            }

            return _selectedPath;
        }

        /// <summary>
        /// assigns an asset to a measurement file
        /// </summary>
        private void AssignAssetToMeasurementExecute()
        {
            // Clears the result of any earlier assignment, since GeneratePath appends onto this
            // field.
            _selectedPath = string.Empty;

            var assetVM = _assetViewModelCreator.CreateAssetAssignViewModel() ;

            // Blocks until the dialog closes; the selection is read afterwards from the dialog
            // view model's state.
            _uiVisualizerService.ShowDialog((IViewModel)assetVM, null);

            var selectedAsset = assetVM.AssetsMainDisplayInstance.AssetListViewModel.SelectedTestPoint;
            var selectedAssetPath = assetVM.AssetsMainDisplayInstance.AssetListViewModel.SelectedTestPointPath;

            // A null test point means the dialog was dismissed without a choice, so nothing is
            // saved, but the dialog is still cleaned up below.
            if (selectedAsset != null)
            {
                MeasurementContainerPath = GeneratePath(assetVM.AssetsMainDisplayInstance.AssetConatinerHeirarchyViewModel.SelectedContainer);

                // The asset name and the analytics event are only updated when a path is
                // available; the save below still runs without them, keeping the previous asset
                // name.
                if (!string.IsNullOrEmpty(selectedAssetPath))
                {

                    MeasurementAssetName = selectedAssetPath;

                    var measurementDetailODA = _measurementService.GetMeasurementDetailModelNameDeviceType(new List<string>() { _measurementBaseData.MeasurementDetailId });
                    // The tool details for the event are looked up only for this one measurement
                    // id.
                    var logTrack = GetLogTrack(measurementDetailODA.ToList(), selectedAsset.AssetId);
                    _analyticsService.LogAsync(LogTypes.ASSET, logTrack);
                }

                // Persists after the container path and asset name are set, because the save reads
                // both properties.
                UpdateMeasurementDetailWithAssetInfo(selectedAsset.AssetId);

                // Clears the selection held by the dialog model so that reusing it does not
                // pre-select this asset.
                assetVM.AssetsMainDisplayInstance.AssetListViewModel.SelectedTestPoint = null;
                assetVM.AssetsMainDisplayInstance.AssetConatinerHeirarchyViewModel.PerformCleanUp(true);

                _messageService.Show(string.Format(LanguageLookup.GetString("ASSIGN_ASSET_SAVE_MESSAGE"), MeasurementAssetName),
                        LanguageLookup.GetString("SAVE_SUCCESSFUL"), MessageButton.OKCancel, MessageImage.None);
            }

            // Runs whether or not an asset was chosen.
            assetVM.CleanUp();
        }

        /// <summary>
        /// unassigns an asset to a measurement file
        /// </summary>
        private void UnAssignAssetToMeasurementExecute()
        {
            // Nothing changes unless the user answers Yes.
            var result = _messageService.Show(LanguageLookup.GetString("UNASSIGN_ASSET_MESSAGE", FileName, MeasurementAssetName), LanguageLookup.GetString("UNASSIGN_ASSET_CONFIRMATION"), MessageButton.YesNo);
            if (result.Result == MessageResult.Yes)
            {
                // The displayed name is cleared before persisting. The container path is left as
                // it is.
                MeasurementAssetName = null;
                UnAssignAssetToMeasurementDetail();

                // The returned result is discarded.
                _measurementService.GetMeasurementDetailModelNameDeviceType(new List<string> { _measurementBaseData.MeasurementDetailId });

            }
        }

        /// <summary>
        /// Display Linked Asset the measurement file
        /// </summary>
        private void DisplayLinkedAssetExecute()
        {
            GetAssetByMeasurementDetailId(_measurementDetailId);

            if (NotifyGroupSelection != null)
            {
                NotifyGroupSelection(null, null);
            }
        }

        /// <summary>
        /// this method creates an asset viewmodel to display
        /// </summary>
        private void GetAssetByMeasurementDetailId(string measurementDetailId)
        {
            // The lookup is filtered by measurement type as well as the detail id.
            var assetgroup = _assetGroupService.GetAssetByMeasurementDetailId(measurementDetailId,MeasurementType);

            AssetDisplayViewModelInstance = new AssetDisplayViewModel(assetgroup);
        }

        /// <summary>
        /// this method add any extrfa display that the 
        /// measurement type have to the Custom Template
        /// </summary>
        public virtual void AddUpExtraData()
        {}

        /// <summary>
        /// this method removes any extra display that the measurement type have 
        /// from the Custom Template
        /// </summary>
        public virtual void RemoveExtraData()
        {}


        /// <summary>
        /// invoked when user assigns a new asset to measurement file
        /// </summary>
        public virtual void UpdateMeasurementDetailWithAssetInfo(string measurementAssetId)
        {
            // Uses the current asset name and container path properties, so callers must set them
            // first. The timestamp is in UTC, and the category is always local, whatever the
            // override of MeasurementCategory says.
            _measurementService.AssignAssetToMeasurement(_measurementDetailId, measurementAssetId,
                MeasurementAssetName, MeasurementContainerPath, DateTime.UtcNow, MeasurementCategory.MeasurementCategoryLocal);
        }

        /// <summary>
        /// unassigns an asset from a measurement file
        /// </summary>
        public virtual void UnAssignAssetToMeasurementDetail()
        {
            // Always sent with the local category and a UTC timestamp, like the assign call.
            _measurementService.UnAssignAssetToMeasurement(_measurementDetailId, DateTime.UtcNow, MeasurementCategory.MeasurementCategoryLocal);
        }

        /// <summary>
        /// raises the MeasurementNotFoundEvent
        /// </summary>
        protected void RaiseMeasurementNotFoundEvent(BaseMeasurementViewModel viewModel)
        {
            // The event is static: handlers hear about every measurement, and the sender
            // identifies which one.
            if (MeasurementNotFoundEvent != null)
            {
                MeasurementNotFoundEvent(viewModel, new EventArgs());
            }
        }

        public virtual bool CheckIfMeasurementExists()
        {
            // The base assumes the file exists; derived classes override this to check.
            return true;
        }

        private LogTrack GetLogTrack(List<Tuple<string, string>> toolNames, string assetId)
        {
            LogTrack logTrack = new LogTrack
            {
                Event = "Assign Measurements to Asset"
            };

            var properties = new Dictionary<string, object>();
            // Passing true allows later sets to overwrite matching keys, so asset values override
            // super-set values and tool values override both. The casts will throw if a service
            // returns a different dictionary type.
            properties.AddRange(_mixPanelService.GetSuperSetInformation(false), true);
            properties.AddRange(_mixPanelService.GetAssetInformation(assetId), true);
            properties.AddRange(_mixPanelService.GetToolsInformation(toolNames), true);

            logTrack.Properties = properties;

            return logTrack;
        }

        #endregion
    }
}
