/*
 * A view model for one asset row or tree item, built from an IAsset. The constructor resolves
 * services, derives the container path, display model and child count, and exposes selection and
 * expansion for binding. Selecting any instance raises the static OnAssetSelectionChanged, shared
 * by all instances, with that instance as sender. Test points load lazily: ShowTestPoints with
 * true fetches them through the data access layer, adds the second level of the built hierarchy to
 * AssetTestPoints and raises the static OnTestPointsAdded.
 */
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface.Assets;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Assets.Defualt;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Catel.Collections;
using Catel.IoC;
using Catel.MVVM;
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Assets;
using ZenmeRex.Services.Assets.Default;
using ZenmeRex.Services.FeatureToggle;
using GalaSoft.MvvmLight;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class AssetViewModel : ZenmeRexViewModelBase
    {
        private bool _isSelected;

        private AssetType _assetType;

        private DateTime _assetModifiedDate;

        private readonly IFeatureToggleService _featureToggleService;
        private IAssetService _assetService;
        private IAssetDataAccessLayer _assetDAL;
        private bool _isExpanded;

        /// <summary>
        /// Static events keep every subscriber referenced until it unsubscribes, whichever instance
        /// raised them.
        /// </summary>
        public static event EventHandler OnAssetSelectionChanged;
        public static event EventHandler OnTestPointsAdded;

        private void OnShowTestPoints(bool isChecked)
        {
            // Loads only when checked and nothing is loaded yet, so checking again adds no
            // duplicates. Unchecking leaves the loaded items in place.
            if (isChecked && !AssetTestPoints.Any())
            {

                IList<IAsset> testPoints = _assetDAL.GetAssetTestPointsOnAssetIdOrgIdBasedOnObjectStatusId(AssetId);

                AssetTestPointSelectionViewModel rootModel = new AssetTestPointSelectionViewModel(AssetId);

                rootModel.PopulateChildren(testPoints, string.Empty);
                // Only the grandchildren of the root are collected, and the root's direct children
                // are not added themselves.
                foreach (var model in rootModel.Children)
                {
                    AssetTestPoints.AddRange(model.Children);
                }

                OnTestPointsAdded?.Invoke(this, new EventArgs());

            }
        }

        public AssetViewModel(IAsset iAsset)
        {
            var enumMappingService = CatelServiceLocator.ResolveType<IEnumMappingService>();
            var authenticationProvider = CatelServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            _featureToggleService = CatelServiceLocator.ResolveType<IFeatureToggleService>();
            _assetService = this.GetServiceLocator().ResolveType<IAssetService>();
            AssetId = iAsset.AssetId;
            SearchResultCount = iAsset.SearchResultCount;
            AssetType = enumMappingService.GetAssetTypeFromId(iAsset.AssetTypeId);
            var containers = _assetService.GetContainerPathById(iAsset.ContainerId);
            // A single container gives "Ungrouped Assets". For longer paths the first entry is
            // dropped and the rest are joined with ">", so ["Root","Plant","Line2"] becomes
            // "Plant>Line2". A null or empty result leaves the path null.
            if (containers?.Count == 1)
            {
                ContainerHierarchyPath = "Ungrouped Assets";
            }
            else if (containers?.Count > 1)
            {
                containers.RemoveAt(0);
                foreach (var container in containers)
                {
                    ContainerHierarchyPath = string.IsNullOrEmpty(ContainerHierarchyPath)
                        ? ContainerHierarchyPath + container
                        : ContainerHierarchyPath + ">" + container;
                }
            }

            // An entry with no AssetId stands for a container in group search results, so only
            // then is its container id kept.
            GroupSearchResultContainerId = iAsset.AssetId == null ? iAsset.ContainerId : null;

            AssetModifiedDate = iAsset.ModifiedDate.ToLocalTime();
            // An empty or null LastModifiedBy falls back to the signed-in user's full name, which
            // is null when there is no current user.
            AssetModifiedBy = string.IsNullOrEmpty(iAsset.LastModifiedBy) ? authenticationProvider.CurrentUser?.FullName : iAsset.LastModifiedBy;
            IAssetDisplayModel assetDisplayModel = new AssetDisplayModel
            {
                AssetId = iAsset.AssetId,
                AssetDescription = iAsset.AdminDesc,
                AssetNumber = iAsset.AssetNum,
                AssetSeverityColorId = iAsset.AssetSeverityColorId,
                AssetTypeId = iAsset.AssetTypeId,
                DefaultCompositeViewId = iAsset.DefaultCompositeViewId,
                AssetSerialNumber = iAsset.SerialNumber
            };

            AssetDisplayViewModelInstance = new AssetDisplayViewModel(assetDisplayModel);
            // Set to the inverse of IsFeatureToBeToggled for "Asset Tagging".
            AssetDisplayViewModelInstance.IsFeatureToggleEnabled = !_featureToggleService.IsFeatureToBeToggled("Asset Tagging");
            AssetTestPoints = new ObservableCollection<AssetTestPointSelectionViewModel>();

            IDatabaseAccessFactory dalFactory = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();
            _assetDAL = dalFactory.GetDataAccessLayer<IAssetDataAccessLayer>();
            // Counted once here and never refreshed, so loading test points later does not change
            // TotalAssetAndTestPoints. The same data access layer instance serves
            // OnShowTestPoints.
            TotalAssetAndTestPoints = _assetDAL.GetActiveChildAssetIds(AssetId).Count;


        }

        public string ParentAssetId { get; set; }

        public AssetDisplayViewModel AssetDisplayViewModelInstance { get; set; }

        public string AssetContainerPath { get; set; }
        public string AssetId { get; private set; }

        public AssetType AssetType
        {
            get { return _assetType; }
            set
            {
                _assetType = value;
                RaisePropertyChanged("AssetType");
            }
        }

        public DateTime AssetModifiedDate
        {
            get { return _assetModifiedDate; }
            set
            {
                _assetModifiedDate = value;
                RaisePropertyChanged("AssetModifiedDate");
            }
        }

        public string AssetModifiedBy { get; private set; }

        public string ContainerHierarchyPath { get; private set; }
        public string GroupSearchResultContainerId { get; private set; }

        public long SearchResultCount { get; private set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            // The setter raises PropertyChanged and the static event on every assignment, even
            // when the value is unchanged.
            set
            {
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
                OnAssetSelectionChanged?.Invoke(this, new EventArgs());
            }
        }

        public ICommand ShowTestPoints
        {
            // Each read creates a new Command, so every binding evaluation gets its own instance
            // that wraps the same handler.
            get { return new Command<bool>(OnShowTestPoints); }
        }

        public ObservableCollection<AssetTestPointSelectionViewModel> AssetTestPoints { get; set; }

        public int TotalAssetAndTestPoints { get; }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }

        public void CleanUp()
        {

        }
    }
}
