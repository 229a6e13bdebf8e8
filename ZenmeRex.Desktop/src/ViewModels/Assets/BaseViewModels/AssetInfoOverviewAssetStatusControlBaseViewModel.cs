/*
 * Base for the asset status panel. It lists every severity status from the enum mapping service
 * and lets the user pick one. The first selection after construction is only stored. Each later
 * selection opens a modal update-status dialog. Cancelling the dialog restores the previous item,
 * with the notification deferred on the UI thread. Saving copies the dialog's description and
 * color into this view model and stamps the modifier and time. It then calls the
 * UpdateDbWithNewStatusChange hook, which is empty here, for derived classes to persist the
 * change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenmeRex.Desktop.ViewModels.Assets.Default;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Utils;
using ZenmeRex.Base.Default;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Desktop.ViewModels.Assets.Helper;
using ZenmeRex.Utils.Interface;
using ZenmeRex.Services.Assets;
using System.Windows;
using System.Windows.Threading;
using Catel.IoC;
using Catel.Services;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels.Assets.BaseViewModels
{
    /// <summary>
    /// Derived classes supply _model and override UpdateDbWithNewStatusChange to save a status
    /// change.
    /// </summary>
    public class AssetInfoOverviewAssetStatusControlBaseViewModel : ZenmeRexViewModelBase
    {
        /// <summary>
        /// Subtracted from the width reported by the loaded command. For example, 400 becomes 360.
        /// </summary>
        const double REDUCE_WIDTH = 40;

        #region private members

        protected IApplicationAuthenticationProvider _authProvider;
        protected IEnumMappingService _enumMappingService;
        protected IAssetService _assetService;


        /// <summary>
        /// Backs SeverityColor and is replaced with the dialog's color after a saved change.
        /// </summary>
        protected AssetSeverityColor _severityColor;
        /// <summary>
        /// Backs AssetStatusSelectedItem. It is already set to the new choice while the dialog is
        /// open and is restored to the previous choice if the dialog is cancelled.
        /// </summary>
        protected AssetInfoOverviewMiddlePaneAssetStatusViewModel _assetSelectedItem;
        protected List<AssetInfoOverviewMiddlePaneAssetStatusViewModel> _assetStatusItems;
        protected IAssetSeverity assetSeverity;
        /// <summary>
        /// The asset passed to the update-status dialog and the source of ModifiedBy after a save.
        /// </summary>
        protected AssetViewModel _model;
        protected AssetInfoOverviewMiddlePaneAssetStatusViewModel _previuosSelectedItem;

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the status list once, one item per status and color pair, in the order the
        /// mapping service returns them.
        /// </summary>
        public AssetInfoOverviewAssetStatusControlBaseViewModel(IAsyncUtilsSingleton asyncUtilsSingleton, IAssetsViewModelCreator assetsViewModelCreator)
        {
            _asyncUtilsSingleton = asyncUtilsSingleton;
            _assetsViewModelCreator = assetsViewModelCreator;
            _enumMappingService = ServiceLocatorExtensions.ResolveType<IEnumMappingService>(CatelServiceLocator);
            _authProvider = ServiceLocatorExtensions.ResolveType<IApplicationAuthenticationProvider>(CatelServiceLocator);
            _assetService = ServiceLocatorExtensions.ResolveType<IAssetService>(CatelServiceLocator);

            // Makes the first assignment to AssetStatusSelectedItem skip the dialog, so setting
            // the initial status does not prompt the user.
            _isInitialLoad = true;

            List<Tuple<AssetSeverityStatus, AssetSeverityColor>> AssetSeverityStatusList = _enumMappingService.GetAllAssetStatusWithSeverityId();

            AssetStatusItems = new List<AssetInfoOverviewMiddlePaneAssetStatusViewModel>();

            // A single helper instance is shared by all the status items.
            IAssetHelper assetHelper = new AssetHelper();

            foreach (var item in AssetSeverityStatusList)
            {
                AssetInfoOverviewMiddlePaneAssetStatusViewModel assetInfoOverviewMiddlePaneAssetStatusViewModel =
                    new AssetInfoOverviewMiddlePaneAssetStatusViewModel(item.Item1, item.Item2, assetHelper);

                AssetStatusItems.Add(assetInfoOverviewMiddlePaneAssetStatusViewModel);
            }

            //Register
            _uiVisualizerService = ServiceLocator.Default.ResolveType<IUIVisualizerService>();

            // The parameter is passed to AssetStatusInfoLoadedMethod unchanged.
            AssetStatusInfoLoaded = new RelayCommand((param) => AssetStatusInfoLoadedMethod(param));
        }

        /// <summary>
        /// Show UpdateAssetStatusUserControlView based on user selection of the Asset Severity Status from the combobox
        /// and update DB data and Save description associated wiht that status through 
        /// Override UpdateDbWithNewStatusChange() method
        /// </summary>

        #endregion

        #region Presentation Members

        public AssetInfoOverviewMiddlePaneAssetStatusViewModel AssetStatusSelectedItem
        {
            get
            {
                return _assetSelectedItem;
            }

            set
            {
                // A null selection returns early: the stored item stays as it is and no change is
                // raised.
                if (value == null)
                {
                    return;
                }

                if (value == null)
                {
                    return;
                }
                // The previous item is kept so that a cancelled dialog can put it back.
                AssetInfoOverviewMiddlePaneAssetStatusViewModel origValue = _assetSelectedItem;
                _assetSelectedItem = value;

                // Only the first non-null assignment takes this branch. Every later one opens the
                // dialog.
                if (_isInitialLoad)
                {
                    _isInitialLoad = false;
                }
                else
                {
                    // The dialog view model gets the chosen status, its color and the current
                    // asset.
                    AssetCrudOperations.AssetCrud.UpdateAssetStatusUserControlViewModel updateAssetStatusUserControlViewModelInstance
                        = _assetsViewModelCreator.CreateUpdateAssetStatusUserControlViewModel(value.SeverityStatus, value.SeverityColor, _model);

                    // The view is registered just before the modal dialog is shown and
                    // unregistered once it returns, so the mapping exists only while this dialog
                    // is open.
                    _uiVisualizerService.Register<AssetCrudOperations.AssetCrud.UpdateAssetStatusUserControlViewModel, Views.Assets.AssetCrud.UpdateAssetStatusView>(true);
                    _uiVisualizerService.ShowDialog(updateAssetStatusUserControlViewModelInstance);
                    _uiVisualizerService.Unregister(typeof(AssetCrudOperations.AssetCrud.UpdateAssetStatusUserControlViewModel).FullName);

                    // The restore is queued on the UI thread at ContextIdle priority instead of
                    // running inline. The bound control therefore reads the old item back after
                    // the current selection change has been handled.
                    if (!updateAssetStatusUserControlViewModelInstance.IsSaveperformed)
                    {
                        _asyncUtilsSingleton.ExecuteAsyncOnUIThread(() =>
                        {
                            _assetSelectedItem = origValue;
                            OnPropertyChanged(nameof(AssetStatusSelectedItem));
                        }, DispatcherPriority.ContextIdle);
                        // Returning here skips both the save hook and the change notification at
                        // the end of the setter.
                        return;
                    }

                    // The values are copied before the hook is called, so
                    // UpdateDbWithNewStatusChange gets the description and color that were just
                    // saved.
                    AssetStatusDescription = updateAssetStatusUserControlViewModelInstance.StatusDescription;
                    ModifiedBy = _model?.AssetModifiedBy;
                    // The current UTC time converted to local time, so the timestamp shows in the
                    // user's time zone.
                    ModifiedDateTime = DateTime.UtcNow.ToLocalTime();
                    SeverityColor = updateAssetStatusUserControlViewModelInstance.SeverityColor;
                    UpdateDbWithNewStatusChange(AssetStatusDescription, SeverityColor);
                }

                // Reached on the initial load and after a saved change.
                OnPropertyChanged(nameof(AssetStatusSelectedItem));
            }
        }


        protected string _assetStatusDescription = string.Empty;
        public string AssetStatusDescription
        {
            get { return _assetStatusDescription; }
            set
            {
                _assetStatusDescription = value;
                RaisePropertyChanged(nameof(AssetStatusDescription));
            }
        }

        protected string _modifedBy = string.Empty;
        public string ModifiedBy
        {
            get { return _modifedBy; }
            set
            {
                _modifedBy = value;
                RaisePropertyChanged(nameof(ModifiedBy));
            }
        }

        /// <summary>
        /// Replaced with the dialog's color after each saved status change.
        /// </summary>
        public AssetSeverityColor SeverityColor
        {
            get { return _severityColor; }
            set
            {
                _severityColor = value;
                RaisePropertyChanged(nameof(SeverityColor));
            }
        }

        private DateTime _modifiedDateTime;
        public DateTime ModifiedDateTime
        {
            get
            {
                return _modifiedDateTime;
            }
            set
            {
                _modifiedDateTime = value;
                RaisePropertyChanged(nameof(ModifiedDateTime));
            }
        }

        /// <summary>
        /// Filled once in the constructor, then emptied and set to null in OnDispose.
        /// </summary>
        public List<AssetInfoOverviewMiddlePaneAssetStatusViewModel> AssetStatusItems
        {
            get { return _assetStatusItems; }
            set
            {
                _assetStatusItems = value;
                RaisePropertyChanged(nameof(AssetStatusItems));
            }
        }

        public ICommand AssetStatusInfoLoaded { get; set; }

        /// <summary>
        /// Set by AssetStatusInfoLoadedMethod to the reported width minus REDUCE_WIDTH.
        /// </summary>
        private double _asssetStatusInfoWidth;
        public double AsssetStatusInfoWidth
        {
            get { return _asssetStatusInfoWidth; }
            set
            {
                _asssetStatusInfoWidth = value;
                RaisePropertyChanged(nameof(AsssetStatusInfoWidth));
            }
        }

        /// <summary>
        /// True from construction until the first non-null selection is stored.
        /// </summary>
        private bool _isInitialLoad;
        private IUIVisualizerService _uiVisualizerService;
        private IAsyncUtilsSingleton _asyncUtilsSingleton;
        private IAssetsViewModelCreator _assetsViewModelCreator;

        /// <summary>
        /// Make sure the items within this status control are getting disposed in the proper order in the propery order
        /// </summary>
        /// <param name="disposing"></param>
        protected override void OnDispose(bool disposing)
        {
            // The list is emptied before the property is set to null, so anyone still holding the
            // old list reference also sees it empty.
            AssetStatusItems.Clear();
            AssetStatusItems = null;
        }


        #endregion

        #region Protected Methods

        /// <summary>
        /// Will save the changes on UpdateAssetStatus view <see cref="AssetStatusSelectedItem" />
        /// </summary>
        /// <param name="description"></param>
        /// <param name="severityColor"></param>
        protected virtual void UpdateDbWithNewStatusChange(string description, AssetSeverityColor severityColor)
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// To reduce some space between asset info and remarks section
        /// </summary>
        /// <param name="value"></param>
        private void AssetStatusInfoLoadedMethod(object value)
        {
            AsssetStatusInfoWidth = Convert.ToDouble(value) - REDUCE_WIDTH;
        }

        #endregion Private Methods

    }
}
