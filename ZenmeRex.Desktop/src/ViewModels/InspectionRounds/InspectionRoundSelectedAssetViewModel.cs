/*
 * Wraps one asset chosen for an inspection round for display, building a tree of test point view
 * models the first time the expand command runs and toggling its expanded state on every later
 * run. The test points come from the TestPoints list when it has been set; otherwise the asset map
 * records of the service's current inspection are read, the root record for this asset is turned
 * into an asset, its child records into test points, and the service arranges them into a
 * hierarchy. Renames and deletions are applied to both the view model tree and the raw TestPoints
 * list by a recursive depth-first search on id that stops at the first match. Disposal disposes
 * the child view models and empties their collection.
 */
namespace ZenmeRex.Desktop.ViewModels.InspectionRounds
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;
    using Catel.IoC;
    using CommonServices.EnumMapping;
    using ZenmeRex.Base.Default;
    using ZenmeRex.ModelEntities;
    using ZenmeRex.ModelEntities.InspectionRounds;
    using ZenmeRex.ModelEntities.InspectionRounds.Default;
    using ZenmeRex.ModelEntities.VirtualizationFramework;
    using ZenmeRex.Services.Factory.Interface;
    using ZenmeRex.Services.InspectionRounds.Interface;
    using VirtualizationFrameworkViewModel;
    using VirtualizationFrameworkViewModel.Interface;
    using ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface;

    public class InspectionRoundSelectedAssetViewModel : SelectedDataFrameworkBaseViewModel, IInspectionRoundSelectedAssetViewModel
    {
        #region Fields

        /// <summary>
        /// Taken from the services factory in the constructor; expansion uses it both to arrange
        /// test points into a hierarchy and to read the inspection's asset map records.
        /// </summary>
        private readonly IInspectionRoundService _inspectionRoundService;
        private IInspectionRoundSelectedAssetModel _inspectionRoundSelectedAssetModel;
        /// <summary>
        /// Stays null until ImagePath is first read, so no preview is built for an asset whose
        /// image is never shown.
        /// </summary>
        private InspectionRoundSelectedAssetImagePreviewViewModel _inspectionRoundSelectedAssetImagePreviewViewModel;
        /// <summary>
        /// Raw test point list assigned through TestPoints; when it is non-null at first expansion
        /// it is used directly instead of the asset map records, and it is the list that the
        /// model-side update and delete helpers search.
        /// </summary>
        private IList<IIRTestPoint> _testPoints;
        /// <summary>
        /// Null until the first expansion; OnExpandCommand treats null as "tree not built yet", so
        /// once it is set the tree is never rebuilt.
        /// </summary>
        private ObservableCollection<InspectionRoundSelectedTestPointViewModel> _assetTestPoints;
        private bool _isExpanded;
        private ICommand _expandCommand;
        private AssetType _assetType;
        private bool _isSelected;
        private bool _isTestPointAvailable;
        /// <summary>
        /// Holds the hierarchy returned by the service during expansion; only its top-level entries
        /// are wrapped in view models.
        /// </summary>
        private IList<IIRTestPoint> _testpointHierarchy;
        /// <summary>
        /// Loaded only in the fallback branch of OnExpandCommand, and FillSelectedTestPoints reads
        /// it, so it must be loaded before that method is called.
        /// </summary>
        private IList<IInspectionRoundAssetMapModel> _inspectionRoundAssetMapModelList;

        #endregion Fields

        /// <summary>
        /// Resolves its services through the Catel service locator; the asset type is mapped once
        /// here from AssetTypeId, so AssetType keeps that value for the life of the object.
        /// </summary>
        public InspectionRoundSelectedAssetViewModel(IInspectionRoundSelectedAssetModel inspectionRoundSelectedAssetModel) : base(inspectionRoundSelectedAssetModel)
        {
            _inspectionRoundSelectedAssetModel = inspectionRoundSelectedAssetModel;
            _expandCommand = new RelayCommand(OnExpandCommand);
            var enumMappingService = CatelServiceLocator.ResolveType<IEnumMappingService>();
            _assetType = enumMappingService.GetAssetTypeFromId(_inspectionRoundSelectedAssetModel.AssetTypeId);
            var factory = CatelServiceLocator.ResolveType<IFcServicesFactory>();
            _inspectionRoundService = factory.GetFcService<IInspectionRoundService>();
        }

        #region IInspectionRoundSelectedAssetViewModel Members

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                // Raises the change notification on every set, even when the value is unchanged.
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Get the Asset Type
        /// </summary>
        public AssetType AssetType
        {
            get { return _assetType; }
        }

        /// <summary>
        /// Contains the test points added to this asset.
        /// </summary>
        public ObservableCollection<InspectionRoundSelectedTestPointViewModel> AssetTestPoints
        {
            get { return _assetTestPoints; }
            set
            {
                _assetTestPoints = value;
                OnPropertyChanged("AssetTestPoints");
            }
        }

        /// <summary>
        /// Gets the Expand command to expand the test points.
        /// </summary>
        public ICommand ExpandCommand => _expandCommand;

        /// <summary>
        /// Gets the serial number of the Asset.
        /// </summary>
        public string SerialNumber
        {
            get { return _inspectionRoundSelectedAssetModel.SerialNumber; }
        }

        /// <summary>
        /// Gets whether Test point is available or not.
        /// </summary>
        public bool IsTestPointAvailable
        {
            get
            {
                return _isTestPointAvailable;
            }
            set
            {
                // The equality check means a binding is notified only when the flag actually
                // flips.
                if (_isTestPointAvailable != value)
                {
                    _isTestPointAvailable = value;
                    OnPropertyChanged("IsTestPointAvailable");
                }
            }
        }

        /// <summary>
        /// Gets the image path for this Asset.
        /// </summary>
        public object ImagePath
        {
            get
            {
                // The preview is built from DefaultCompositeViewId and AssetTypeId as they are on
                // first access; later reads reuse that same preview.
                if (_inspectionRoundSelectedAssetImagePreviewViewModel == null)
                {
                    _inspectionRoundSelectedAssetImagePreviewViewModel = new InspectionRoundSelectedAssetImagePreviewViewModel(_inspectionRoundSelectedAssetModel.DefaultCompositeViewId, _inspectionRoundSelectedAssetModel.AssetTypeId);
                }

                return _inspectionRoundSelectedAssetImagePreviewViewModel.ImagePath;
            }
        }

        /// <summary>
        /// Testpoint/Asset object for passing to the canvas.
        /// </summary>
        public IList<IIRTestPoint> TestPoints
        {
            get { return _testPoints; }
            set
            {
                // No change notification is raised; the value matters only if it is set before the
                // first expansion and for the later rename and delete calls.
                _testPoints = value;
            }
        }

        /// <summary>
        /// Flag to check whether already expanded or not.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                _isExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        #endregion

        #region Command Handling

        /// <summary>
        /// Expand command to expand  and collapse the test points, if testpoints are available for this asset.
        /// </summary>
        /// <param name="obj">The current selected item to expand.</param>
        private void OnExpandCommand(object obj)
        {
            // The tree is built only on the first call: for example the first call fills
            // AssetTestPoints and sets IsExpanded true, the second finds the collection non-null
            // and only sets IsExpanded back to false.
            if (AssetTestPoints == null)
            {
                AssetTestPoints = new ObservableCollection<InspectionRoundSelectedTestPointViewModel>();
                if (_testPoints != null)
                {
                    // The service turns the flat list into a hierarchy, and each top-level entry
                    // of that result becomes one child view model.
                    _testpointHierarchy = _inspectionRoundService.RetrieveTestpointHierarchy(_testPoints);
                    foreach (IIRTestPoint testPoint in _testpointHierarchy)
                    {
                        InspectionRoundSelectedTestPointViewModel inspectionRoundSelectedAssetViewComposite = new InspectionRoundSelectedTestPointViewModel(testPoint);
                        AssetTestPoints.Add(inspectionRoundSelectedAssetViewComposite);
                    }
                }
                else
                {
                    // Fallback when no test point list was assigned: every asset map record of the
                    // service's current InspectionId is read.
                    _inspectionRoundAssetMapModelList = _inspectionRoundService.GetInspectionAssetAndParentByInspectionId(_inspectionRoundService.InspectionId);
                    IList<IIRAsset> selectedAssets = new List<IIRAsset>();
                    foreach (IInspectionRoundAssetMapModel model in _inspectionRoundAssetMapModelList)
                    {
                        // Keeps only root records, meaning ParentId null or empty, whose AssetId
                        // equals this view model's SelectedItemId; the asset is created with an
                        // empty name.
                        if (model.AssetId.Equals(SelectedItemId) && string.IsNullOrEmpty(model.ParentId))
                        {
                            IIRAsset asset = new IRAsset(model.AssetId, string.Empty, model.IsSelected);
                            selectedAssets.Add(asset);
                        }
                    }

                    // Attaches the child records of each matched asset as test points; this relies
                    // on the record list loaded just above.
                    FillSelectedTestPoints(selectedAssets);
                    // Only the first matched asset is used, so at least one root record must have
                    // matched; with none, indexing [0] throws ArgumentOutOfRangeException.
                    _testpointHierarchy = _inspectionRoundService.RetrieveTestpointHierarchy(selectedAssets[0].SelectedTestPoints);
                    foreach (IIRTestPoint testPoint in _testpointHierarchy)
                    {
                        InspectionRoundSelectedTestPointViewModel inspectionRoundSelectedAssetViewComposite = new InspectionRoundSelectedTestPointViewModel(testPoint);
                        AssetTestPoints.Add(inspectionRoundSelectedAssetViewComposite);
                    }
                }
            }

            // Runs whether or not any test points were found, so an asset with an empty tree still
            // toggles its expanded state.
            IsExpanded = !_isExpanded;
        }

        #endregion

        #region IDisposable Override

        /// <summary>
        /// Disposes each child view model before clearing the collection; nested children are
        /// reached only if each child's own Dispose handles them.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            if (_assetTestPoints != null)
            {
                foreach (InspectionRoundSelectedTestPointViewModel inspectionRoundSelectedTestPointViewModel in _assetTestPoints)
                {
                    inspectionRoundSelectedTestPointViewModel.Dispose();
                }

                _assetTestPoints.Clear();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Method to update the edited testpoints for both view
        /// </summary>
        /// <param name="assetTestPoints"></param>
        /// <param name="testPointId"></param>
        /// <param name="testPointName"></param>
        /// <returns></returns>
        private bool UpdateTestPointViewModel(ObservableCollection<InspectionRoundSelectedTestPointViewModel> assetTestPoints, string testPointId, string testPointName)
        {
            // Depth-first search: a node is checked first, then its subtree, and a true result
            // from any level ends every enclosing loop, so only the first node with a matching id
            // is renamed.
            foreach (InspectionRoundSelectedTestPointViewModel assetTestPoint in assetTestPoints)
            {
                if (assetTestPoint.SelectedItemId.Equals(testPointId))
                {
                    assetTestPoint.TestPointName = testPointName;
                    return true;
                }

                // Recursion happens only into nodes that have children, which keeps the search on
                // the branches that can still hold the id.
                if (assetTestPoint.AssetTestPoints.Count > 0)
                {
                    var updated = UpdateTestPointViewModel(assetTestPoint.AssetTestPoints, testPointId, testPointName);
                    if (updated)
                    {
                        return true;
                    }
                }

            }

            return false;
        }

        /// <summary>
        /// Method to update the edited test points model
        /// </summary>
        /// <param name="assetTestPoints"></param>
        /// <param name="testPointId"></param>
        /// <param name="testPointName"></param>
        /// <returns></returns>
        private bool UpdateTestPointModel(IList<IIRTestPoint> assetTestPoints, string testPointId, string testPointName)
        {
            // Same depth-first search as the view model version, but over the raw test points,
            // matching on Id and descending through SelectedTestPoints.
            foreach (IIRTestPoint assetTestPoint in assetTestPoints)
            {
                if (assetTestPoint.Id.Equals(testPointId))
                {
                    assetTestPoint.Name = testPointName;
                    return true;
                }

                if (assetTestPoint.SelectedTestPoints.Count > 0)
                {
                    var updated = UpdateTestPointModel(assetTestPoint.SelectedTestPoints, testPointId, testPointName);
                    if (updated)
                    {
                        return true;
                    }
                }

            }

            return false;
        }


        /// <summary>
        /// Method to delete the testpoints from the view.
        /// </summary>
        /// <param name="assetTestPoints"></param>
        /// <param name="testPointId"></param>
        /// <returns></returns>
        private bool DeleteTestPointViewModel(ObservableCollection<InspectionRoundSelectedTestPointViewModel> assetTestPoints, string testPointId)
        {
            foreach (InspectionRoundSelectedTestPointViewModel assetTestPoint in assetTestPoints)
            {
                if (assetTestPoint.SelectedItemId.Equals(testPointId))
                {
                    // The view model is disposed before it is removed, so its resources are
                    // released before the tree drops its reference to it.
                    assetTestPoint.Dispose();
                    // Removing from the collection inside the foreach is allowed here only because
                    // the method returns immediately afterwards and the enumerator is never
                    // advanced again.
                    assetTestPoints.Remove(assetTestPoint);
                    return true;
                }

                if (assetTestPoint.AssetTestPoints.Count > 0)
                {
                    var isDeleted = DeleteTestPointViewModel(assetTestPoint.AssetTestPoints, testPointId);
                    if (isDeleted)
                    {
                        return true;
                    }
                }

            }

            return false;
        }

        /// <summary>
        /// Method to delete the testpoints from the model.
        /// </summary>
        /// <param name="assetTestPoints"></param>
        /// <param name="testPointId"></param>
        /// <returns></returns>
        private bool DeleteTestPointModel(IList<IIRTestPoint> assetTestPoints, string testPointId)
        {
            foreach (IIRTestPoint assetTestPoint in assetTestPoints)
            {
                if (assetTestPoint.Id.Equals(testPointId))
                {
                    // Returning straight after Remove keeps the enumerator from being advanced
                    // over the changed list.
                    assetTestPoints.Remove(assetTestPoint);
                    return true;
                }

                if (assetTestPoint.SelectedTestPoints.Count > 0)
                {
                    var isDeleted = DeleteTestPointModel(assetTestPoint.SelectedTestPoints, testPointId);
                    if (isDeleted)
                    {
                        return true;
                    }
                }

            }

            return false;
        }
        #endregion  Private Methods

        /// <summary>
        /// Opens the ir model file. Create the asset and test points.
        /// </summary>
        private void FillSelectedTestPoints(IList<IIRAsset> selectedAssets)
        {
            // Only one level is attached: records whose ParentId equals an asset's id become its
            // test points, with an empty name and their IsSelected flag, while records that point
            // to those test points are not read.
            foreach (IIRAsset item in selectedAssets)
            {

                var selectedTestPoints = _inspectionRoundAssetMapModelList.Where(a => a.ParentId != null && a.ParentId.Equals(item.Id));
                if (selectedTestPoints != null && selectedTestPoints.Any())
                {
                    foreach (IInspectionRoundAssetMapModel map in selectedTestPoints)
                    {
                        IIRTestPoint testpoint = new IRTestPoint(map.AssetId, string.Empty, map.IsSelected, null);
                        item.SelectedTestPoints.Add(testpoint);
                    }
                }

            }
        }

        /// <summary>
        /// Update the test point details
        /// </summary>
        /// <param name="testPointId"></param>
        /// <param name="testPointName"></param>
        public void UpdateTestPointDetails(string testPointId, string testPointName)
        {
            // The view model tree and the raw list are updated separately, because the tree stays
            // null until the first expansion while the raw list may already be set.
            if (_assetTestPoints != null && _assetTestPoints.Count > 0)
            {
                UpdateTestPointViewModel(_assetTestPoints, testPointId, testPointName);
            }

            if (_testPoints != null && _testPoints.Count > 0)
            {
                UpdateTestPointModel(_testPoints, testPointId, testPointName);
            }
        }

        /// <summary>
        /// Delete the selected test point
        /// </summary>
        /// <param name="testPointId"></param>
        public void DeleteSelectedTestPoint(string testPointId)
        {
            if (_assetTestPoints != null)
            {
                // The count is read before the deletion: with one test point the count is 1, the
                // deletion runs and the branch below is skipped; with an already empty tree
                // nothing is deleted and both flags are cleared.
                int count = _assetTestPoints.Count;
                if (count > 0)
                {
                    DeleteTestPointViewModel(_assetTestPoints, testPointId);
                }
                if (count == 0)
                {
                    IsExpanded = false;
                    IsTestPointAvailable = false;
                }
            }

            // The raw list is searched separately, so the test point is also removed from what the
            // next expansion or rename will see.
            if (_testPoints != null && _testPoints.Count > 0)
            {
                DeleteTestPointModel(_testPoints, testPointId);
            }
        }

    }
}
