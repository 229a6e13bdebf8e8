/*
 * Drives an asset list that can switch into an edit mode, where assets are picked by checkbox and
 * then deleted or moved to another container. The picked assets are kept as IDs in
 * _selectedAssetIds. The IDs come from the static AssetViewModel selection event and from the
 * select-all checkbox, which asks the asset service for every matching ID, including rows not yet
 * loaded. The picks are applied again to rows that arrive later through paging or collection adds.
 * Two flags keep these paths from feeding back into each other: one stops the select-all setter
 * from touching rows, and the other stops row changes from editing the ID list. A two-minute timer
 * loads more assets in the background while fewer than 30 are listed, and it shares a busy flag
 * with container reloads.
 */
using GalaSoft.MvvmLight;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using Catel;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Desktop.Properties;
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface;
using ZenmeRex.Desktop.Views.Assets.AssetCrud;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.VirtualizationFramework.Default;
using ZenmeRex.Services.Assets.Default;
using ZenmeRex.Services.Messages;

// ReSharper disable PossibleMultipleEnumeration

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
  public class AssetEditListViewModel : BaseAssetListViewModel, IAssetEditListViewModel
  {
    #region CLASS LEVEL VARIABLES

    /// <summary>
    /// Backing value of the select-all checkbox, set by the user or by
    /// ResetAllSelectedBasedOnTotalAssetCount when the number picked equals the total.
    /// </summary>
    private bool _isAllAssetSelected;

    /// <summary>
    /// While true, AssetViewModel_OnAssetSelectionChanged ignores row selection changes, so bulk
    /// updates to IsSelected do not add or remove IDs one by one.
    /// </summary>
    private bool _isSelectChildFromParent;

    /// <summary>
    /// Move dialog view model; it exists only while MoveCommandMethod shows the dialog.
    /// </summary>
    private AssetContainerMoveViewModel _assetContainerMoveViewModel;

    /// <summary>
    /// Raised after a successful delete with the list of deleted asset IDs.
    /// </summary>
    public event AssetDeleted AssetDeletedEvent;

    private readonly IApplicationMessageService _applicationMessageService;

    /// <summary>
    /// When true, setting IsAllAssetSelected also selects or deselects every row; internal code
    /// sets it false around its own writes so that only the checkbox changes.
    /// </summary>
    private bool _isSelectAllFromExtCode = true;

    /// <summary>
    /// IDs of assets picked in edit mode; after select-all it can hold IDs of assets that are not
    /// yet loaded into AssetList.
    /// </summary>
    private List<string> _selectedAssetIds;

    /// <summary>
    /// Number of assets the service reports for the container and filters, compared with the number
    /// of picked IDs to decide the select-all state.
    /// </summary>
    private int _totalAssetCount;

    private IUIVisualizerService _uiVisualizerService;

    /// <summary>
    /// Confirmation dialog view model, set by the test constructor or created on demand, and reset
    /// to null after each delete attempt.
    /// </summary>
    private AssetDeleteConfirmationViewModel _assetDeleteConfirmationViewModel;

    #endregion CLASS LEVEL VARIABLES

    private bool _isScrollVisbile = false;

    /// <summary>
    /// Two-minute timer that loads more assets in the background; it stops itself once 30 or more
    /// rows are listed and is restarted by each container reload.
    /// </summary>
    private Timer _assetLoadTimer;

    /// <summary>
    /// Busy flag shared by UpdateAssetListByContainer and the timer handler so that a reload and a
    /// background load do not run together.
    /// </summary>
    private bool _assetLoadflag = false;

    public bool IsScrollVisbile
    {
      get
      {
        return _isScrollVisbile;
      }
      set
      {
        _isScrollVisbile = value;
        RaisePropertyChanged(nameof(IsScrollVisbile));
        // When the scrollbar is shown, the checkbox is shifted 12 units left; otherwise it has no
        // margin.
        if (value)
        {
          this.CheckBoxMargin = new Thickness(-12, 0, 0, 0);
        }
        else
        {
          this.CheckBoxMargin = new Thickness(0, 0, 0, 0);
        }
      }
    }

    public ICommand AddAssetGroupCommand { get; }

    public ICommand AssetEditDoneCommand { get; }

    public ICommand AssetDeleteCommand { get; }

    public ICommand MoveCommand { get; }

    public bool IsAllAssetSelected
    {
      get { return _isAllAssetSelected; }
      set
      {
        _isAllAssetSelected = value;
        // Only user-driven changes reach SelectAllAssets; internal resets turn this flag off first
        // so that existing picks are kept.
        if (_isSelectAllFromExtCode)
        {
          SelectAllAssets(value);
        }

        RaisePropertyChanged(nameof(IsAllAssetSelected));
      }
    }

    public override bool IsAssetListEditSelected
    {
      get
      {
        return _isAssetListEditSelected;
      }
      set
      {
        _isAssetListEditSelected = value;
        // Entering edit mode with select-all on clears it, and because propagation is normally on,
        // this also unchecks every loaded row and empties the ID list through
        // SelectAllAssets(false).
        if (value && IsAllAssetSelected)
        {
          IsAllAssetSelected = false;
        }

        RaisePropertyChanged("IsAssetListEditSelected");
      }
    }

    private Thickness _checkBoxMargin = new Thickness(0, 0, 0, 0);

    public Thickness CheckBoxMargin
    {
      get
      {
        return _checkBoxMargin;
      }
      set
      {
        _checkBoxMargin = value;
        this.RaisePropertyChanged(nameof(CheckBoxMargin));
      }
    }

    #region CONSTRUCTOR

    /// <summary>
    /// AssetEditListViewModel
    /// </summary>
    /// <param name="frameworkViewModel"></param>
    public AssetEditListViewModel(IFrameworkViewModel<IAsset, AssetViewModel> frameworkViewModel)
      : base(frameworkViewModel)
    {
      IsAssetTabSearchTextEmpty = true;
      AssetEditDoneCommand = new RelayCommand(param =>
       {
         this.AssetEditDoneCommandMethod();
       });

      // Delete and Move are enabled only while at least one asset ID is picked.
      AssetDeleteCommand = new RelayCommand(param => this.AssetDeleteCommandMethod(), param => CanExecuteDeleteMoveCommandMethod());
      MoveCommand = new RelayCommand(param => this.MoveCommandMethod(), param => CanExecuteDeleteMoveCommandMethod());
      AddAssetGroupCommand = new RelayCommand(OnAddAssetExecute);
      // OnAssetSelectionChanged is static, so this instance hears selection changes from every
      // AssetViewModel; OnDispose removes the handler.
      AssetViewModel.OnAssetSelectionChanged += AssetViewModel_OnAssetSelectionChanged;
      _applicationMessageService = CatelServiceLocator.ResolveType<IApplicationMessageService>();
      _selectedAssetIds = new List<string>();
      _uiVisualizerService = this.GetServiceLocator().ResolveType<IUIVisualizerService>();
      // Marks rows that are added later, for example by paging, as checked when their IDs are
      // already picked.
      AssetList.CollectionChanged += AssetList_CollectionChanged;
      StartAssetLoadTimer();
    }

    /// <summary>
    /// AssetEditListViewModel for UI test
    /// </summary>
    /// <param name="frameworkViewModel"></param>
    public AssetEditListViewModel(IFrameworkViewModel<IAsset, AssetViewModel> frameworkViewModel, AssetDeleteConfirmationViewModel assetDeleteConfirmationViewModel)
      : base(frameworkViewModel)
    {
      // Unlike the other constructor, this one gives the first delete the supplied confirmation
      // view model. It does not set IsAssetTabSearchTextEmpty, watch AssetList for added rows or
      // start the load timer.
      AssetEditDoneCommand = new RelayCommand(param =>
       {
         this.AssetEditDoneCommandMethod();
       });

      AssetDeleteCommand = new RelayCommand(param => this.AssetDeleteCommandMethod(), param => CanExecuteDeleteMoveCommandMethod());
      MoveCommand = new RelayCommand(param => this.MoveCommandMethod(), param => CanExecuteDeleteMoveCommandMethod());
      AddAssetGroupCommand = new RelayCommand(OnAddAssetExecute);
      AssetViewModel.OnAssetSelectionChanged += AssetViewModel_OnAssetSelectionChanged;
      _applicationMessageService = CatelServiceLocator.ResolveType<IApplicationMessageService>();
      _selectedAssetIds = new List<string>();
      _uiVisualizerService = this.GetServiceLocator().ResolveType<IUIVisualizerService>();
      _assetDeleteConfirmationViewModel = assetDeleteConfirmationViewModel;
    }

    #endregion CONSTRUCTOR

    #region PUBLIC METHODS

    /// <summary>
    /// Updates the selected asset
    /// </summary>
    public override void UpdateSelectedAssetDetails()
    {
      try
      {
        // Reloads the asset from the service into a temporary view model that only supplies fresh
        // values and is disposed at the end.
        var updatedAsset = new AssetViewModel(_assetService.GetSelectedAssetDetails(_selectedAsset.AssetId));
        AssetDisplayViewModel updatedAssetDisplay = updatedAsset.AssetDisplayViewModelInstance;
        // An asset opened from search results is refreshed by running the search again instead of
        // patching a row.
        if (_isAssetTabSearchResultAssetClicked)
        {
          GetAssetTabSearchResults();
          _isAssetTabSearchResultAssetClicked = false;
        }
        else
        {
          // Otherwise the changed fields are copied onto the existing row, so the list updates in
          // place without a reload.
          _selectedAsset.AssetModifiedDate = updatedAsset.AssetModifiedDate;
          _selectedAsset.AssetDisplayViewModelInstance.AssetDescription = updatedAssetDisplay.AssetDescription;
          _selectedAsset.AssetDisplayViewModelInstance.AssetNumber = updatedAssetDisplay.AssetNumber;
          _selectedAsset.AssetType = updatedAsset.AssetType;
          _selectedAsset.AssetDisplayViewModelInstance.SeverityColor = updatedAssetDisplay.SeverityColor;
          _selectedAsset.AssetDisplayViewModelInstance.ImagePath = updatedAssetDisplay.ImagePath;
          DeselectSelected?.Invoke(null, null);
        }

        updatedAsset.Dispose();
      }
      catch (Exception ex)
      {
        // Any failure, such as having no selected asset, is logged and not rethrown.
        ZenmeRexLogger.Logger.LogException("Exception in UpdateSelectedAssetDetails", ex);
      }
    }

    #endregion PUBLIC METHODS

    #region EVENT

    public event EventHandler DeselectSelected;

    #endregion EVENT

    #region PUBLIC OVERRIDES

    /// <summary>
    /// Performs the search operation
    /// </summary>
    public override void OnAssetTabSearchCommandExecute()
    {
      // Edit-mode picks are dropped first because the search replaces the rows they refer to.
      ClearEditSelectedAssets();
      base.OnAssetTabSearchCommandExecute();
      // An empty search returns to the container's normal list and title.
      if (string.IsNullOrEmpty(AssetTabSearchText))
      {
        IsSearchResultGroups = false;
        UpdateAssetListByContainer(ContainerId);
        ListTitle = AssetContainerTitle;
      }
    }

    /// <summary>
    /// Updates the asset list
    /// </summary>
    /// <param name="assetContainerId"></param>
    /// <returns></returns>
    public override bool UpdateAssetListByContainer(string assetContainerId)
    {
      // Waits in one-second steps while a background load from the timer holds the flag, blocking
      // the calling thread meanwhile.
      while (_assetLoadflag)
        System.Threading.Thread.Sleep(1000);

      _assetLoadflag = true;
      // Edit mode, select-all and the ID list are cleared before the base reload, so no picks
      // carry over from the previous container.
      IsAssetListEditSelected = false;
      if (IsAllAssetSelected)
      {
        ResetSelectAllMethod();
      }

      _selectedAssetIds.Clear();
      bool ret = base.UpdateAssetListByContainer(assetContainerId);
      // The total is read again with the current filters so that select-all comparisons match the
      // new list.
      _totalAssetCount = _assetService.GetTotalAssetsCount(ContainerId, _framewrokFilterPropertiesList);
      IsFeatureToggleEnabled = !_featureToggleService.IsFeatureToBeToggled("Asset Tagging");
      _assetLoadflag = false;

      // Background loading resumes for the new container, since the timer stops once 30 rows are
      // listed.
      _assetLoadTimer?.Start();  // restart the timer

      return ret;
    }

    #endregion PUBLIC OVERRIDES

    #region PROTECTED OVERRIDES

    /// <summary>
    /// Leaves edit mode, unchecks select-all without touching rows, and empties the ID list.
    /// </summary>
    private void ClearEditSelectedAssets()
    {
      this.IsAssetListEditSelected = false;
      if (this.IsAllAssetSelected)
      {
        ResetSelectAllMethod();
      }

      this._selectedAssetIds.Clear();
    }

    /// <summary>
    /// AddAssetExecute
    /// </summary>
    /// <param name="obj"></param>
    private void OnAddAssetExecute(object obj)
    {
      RaiseAddAssetNotificationEvent();
    }

    /// <summary>
    /// Handles asset filter selection change event
    /// </summary>
    /// <param name="args">List of FrameworkVmAssetFilterProperties</param>
    protected override void AssetFilterControlViewModel_AssetFilterSelectionChangeEvent(List<FrameworkVmAssetFilterProperties> args)
    {
      // The checkbox is unchecked with propagation off, so SelectAllAssets does not run before the
      // base handler applies the new filters.
      _isSelectAllFromExtCode = false;
      IsAllAssetSelected = false;
      _isSelectAllFromExtCode = true;
      base.AssetFilterControlViewModel_AssetFilterSelectionChangeEvent(args);
    }

    /// <summary>
    /// OnAssetClickCommandExecute
    /// </summary>
    /// <param name="obj"></param>
    protected override void OnAssetClickCommandExecute(object obj)
    {
      _selectedAsset = obj as AssetViewModel;
      if (_selectedAsset == null)
      {
        return;
      }

      // In edit mode a click only toggles the row's selection and does not open the asset.
      if (IsAssetListEditSelected)
      {
        _selectedAsset.IsSelected = !_selectedAsset.IsSelected;
        DeselectSelected?.Invoke(null, null);
        return;
      }
      else
      {
        // Outside edit mode the asset is opened with the current container path attached.
        _selectedAsset.AssetContainerPath = AssetContainerPath;
        this.RaiseAssetListSelectionChangedEvent();
      }
    }

    /// <summary> Asset tab search results click method. </summary>
    ///
    /// <param name="obj"> The object to process. </param>
    protected override void OnAssetTabSearchResultClick(object obj)
    {
      var assetClicked = obj as AssetViewModel;
      if (assetClicked == null)
        return;

      // Test-type results open the container of the matching group; asset results open the asset
      // itself, with its own hierarchy path.
      if (AssetTabSearchByType == SearchByType.Test)
      {
        this.RaiseSearchResultContainerClick(assetClicked.GroupSearchResultContainerId);
      }
      else if (AssetTabSearchByType == SearchByType.Assets)
      {
        _selectedAsset = assetClicked;
        _selectedAsset.AssetContainerPath = _selectedAsset.ContainerHierarchyPath;
        RaiseAssetListSelectionChangedEvent();
        // This flag makes the next UpdateSelectedAssetDetails rerun the search instead of patching
        // a row.
        _isAssetTabSearchResultAssetClicked = true;
      }
    }

    /// <summary>
    /// Cleanup
    /// </summary>
    protected override void OnDispose(bool disposing)
    {
      // The static event would otherwise keep this instance reachable and keep feeding its ID
      // list.
      AssetViewModel.OnAssetSelectionChanged -= AssetViewModel_OnAssetSelectionChanged;
      if (_assetLoadTimer != null)
      {
        // A new delegate for the same method and target compares equal, so this removes the
        // handler added in StartAssetLoadTimer.
        _assetLoadTimer.Elapsed -= new ElapsedEventHandler(AssetLoadTimer_Elapsed);
      }
      _selectedAssetIds?.Clear();
      if (AssetList != null)
      {
        AssetList.CollectionChanged -= AssetList_CollectionChanged;
      }
      base.OnDispose(disposing);
    }

    protected override void OnFetchMoreExecute(object obj)
    {
      // After the base loads the next page, selection is applied again with the child guard on, so
      // the ID list is not changed row by row.
      base.OnFetchMoreExecute(obj);
      _isSelectChildFromParent = true;
      if (this.IsAllAssetSelected)
      {
        // With select-all on, every loaded row, including the new page, is checked.
        foreach (AssetViewModel assetModel in this.AssetList)
        {
          assetModel.IsSelected = true;
        }
      }
      else
      {
        // Otherwise only rows whose IDs are already picked are checked again.
        foreach (var item in _selectedAssetIds)
        {
          AssetViewModel assetModel = AssetList.Where(x => x.AssetId == item).FirstOrDefault();
          if (assetModel != null)
          {
            assetModel.IsSelected = true;
          }
        }

        // The total is refreshed before the comparison: for example, a total of 40 with 40 IDs
        // picked keeps select-all checked, while 39 picked leaves it unchecked.
        _totalAssetCount = _assetService.GetTotalAssetsCount(ContainerId, _framewrokFilterPropertiesList);

        ResetAllSelectedBasedOnTotalAssetCount();
      }
      _isSelectChildFromParent = false;
    }

    #endregion PROTECTED OVERRIDES

    #region PRIVATE METHODS

    /// <summary>
    /// AssetEditDoneCommandMethod
    /// </summary>
    private void AssetEditDoneCommandMethod()
    {
      // Each loaded row is unchecked, and then the ID list is emptied as well, which also drops
      // IDs whose rows are not loaded.
      this.AssetList.ToList().ForEach(x =>
      {
        x.IsSelected = false;
        return;
      });
      _selectedAssetIds.Clear();
      IsAssetListEditSelected = false;
    }

    /// <summary>
    /// AssetDeleteCommandMethod
    /// </summary>
    private void AssetDeleteCommandMethod()
    {
      // The test constructor's view model is used once; otherwise a new one is created for each
      // delete.
      if (_assetDeleteConfirmationViewModel == null)
      {
        _assetDeleteConfirmationViewModel = new AssetDeleteConfirmationViewModel();
      }

      // Shows the number of picked IDs, which after select-all includes assets not yet loaded.
      _assetDeleteConfirmationViewModel.AssetCount = Convert.ToString(_selectedAssetIds.Count);
      // The view is registered only while the modal dialog is shown and is unregistered by its
      // full type name afterwards.
      _uiVisualizerService.Register(typeof(AssetDeleteConfirmationViewModel), typeof(AssetDeleteConfirmationView));
      _uiVisualizerService.ShowDialog(_assetDeleteConfirmationViewModel);
      _uiVisualizerService.Unregister("ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud.AssetDeleteConfirmationViewModel");
      if (_assetDeleteConfirmationViewModel.DeleteMessageResult == MessageResult.OK)
      {
        string confirmationString = string.Empty;
        // Rows are removed only if the service reports success; IDs without a loaded row find
        // nothing to remove.
        if (_assetService.DeleteSelectedAssetsContainerId(_selectedAssetIds))
        {
          foreach (var item in _selectedAssetIds)
          {
            AssetList.Remove(AssetList.Where(x => x.AssetId == item).FirstOrDefault());
          }

          // The count and the event use the IDs before the list is cleared, so both see every
          // deleted ID.
          confirmationString = LanguageLookup.GetString("ASSETS_DELETED", _selectedAssetIds.Count);
          RaiseConfirmationEventMethod(confirmationString);
          AssetDeletedEvent?.Invoke(_selectedAssetIds);
          _selectedAssetIds.Clear();
          if (IsAllAssetSelected)
          {
            ResetSelectAllMethod();
          }
        }
      }
      // Dropping the reference means the next delete starts from a fresh dialog state.
      _assetDeleteConfirmationViewModel = null;
    }

    /// <summary>
    /// Unchecks select-all with propagation off, so row selections and the ID list are left as they
    /// are.
    /// </summary>
    private void ResetSelectAllMethod()
    {
      _isSelectAllFromExtCode = false;
      IsAllAssetSelected = false;
      _isSelectAllFromExtCode = true;
    }

    /// <summary>
    /// CanExecuteDeleteMoveCommandMethod
    /// </summary>
    /// <returns></returns>
    private bool CanExecuteDeleteMoveCommandMethod()
    {
      // True while at least one asset ID is picked, including IDs added by select-all for rows not
      // yet loaded.
      if (CheckAssetSelectedMethod())
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// CheckAssetSelectedMethod
    /// </summary>
    /// <returns></returns>
    private bool CheckAssetSelectedMethod()
    {
      if (_selectedAssetIds.Count() > 0)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// MoveCommandMethod
    /// </summary>
    private void MoveCommandMethod()
    {
      // The title names the single picked asset, or uses the plural text when more than one is
      // picked.
      string title = this.GetTitleFromAssetList();
      this._assetContainerMoveViewModel = new AssetContainerMoveViewModel(title);
      // The handler is attached only for the life of the modal dialog, which raises it with the
      // chosen target container.
      _assetContainerMoveViewModel.RaiseMoveAssetSelection += AssetContainerMoveViewModel_RaiseMoveAssetSelection;
      _assetContainerMoveViewModel.PreviousContainerId = ContainerId;
      _uiService.Register<AssetContainerMoveViewModel, AssetContainerMoveView>();
      _uiService.ShowDialog(_assetContainerMoveViewModel);
      _uiService.Unregister("ZenmeRex.Desktop.ViewModels.Assets.Default.AssetContainerMoveViewModel");
      _assetContainerMoveViewModel.RaiseMoveAssetSelection -= AssetContainerMoveViewModel_RaiseMoveAssetSelection;
      _assetContainerMoveViewModel = null;
    }

    /// <summary>
    /// GetTitleFromAssetList
    /// </summary>
    /// <returns></returns>
    private string GetTitleFromAssetList()
    {
      if (_selectedAssetIds.Count() == 1)
      {
        // The description is taken from the loaded row that has the picked ID.
        var assetDescription = AssetList.Where(selectedAsset => selectedAsset.AssetId == _selectedAssetIds[0]).Select(selectedAsset => selectedAsset.AssetDisplayViewModelInstance.AssetDescription);
        return LanguageLookup.GetString("MOVE_ASSET", assetDescription.ToList()[0]);
      }

      return LanguageLookup.GetString("MOVE_ASSETS");
    }

    /// <summary>
    /// Moves the selected assets to the chosen container
    /// </summary>
    private void AssetContainerMoveViewModel_RaiseMoveAssetSelection(string newContainerId, string newContainerName)
    {
      string confirmationString = string.Empty;
      // Rows leave this list only after the service moves the IDs to newContainerId.
      if (_assetService.UpdateSelectedAssetsContainerId(_selectedAssetIds, newContainerId))
      {
        foreach (var item in _selectedAssetIds)
        {
          AssetList.Remove(AssetList.Where(x => x.AssetId == item).FirstOrDefault());
        }

        // The message gets the moved count, the target name and the current container title, all
        // read before the IDs are cleared.
        confirmationString = LanguageLookup.GetString("ASSETS_MOVED", _selectedAssetIds.Count, newContainerName, AssetContainerTitle);
        RaiseConfirmationEventMethod(confirmationString);
        _selectedAssetIds.Clear();
        if (this.IsAllAssetSelected)
        {
          ResetSelectAllMethod();
        }
      }
    }

    /// <summary>
    /// Select All ON/OFF
    /// </summary>
    /// <param name="value"></param>
    private void SelectAllAssets(bool value)
    {
      // Rows are updated with the child guard on, so their selection events do not change the ID
      // list set here.
      if (AssetList != null)
      {
        _isSelectChildFromParent = true;
        // Turning select-all off only empties the list and unchecks loaded rows.
        _selectedAssetIds.Clear();
        if (value)
        {
          // Select-all takes every matching ID from the service, not just loaded rows: with 120
          // assets and 30 loaded, this gives 120 IDs and a total of 120, so later pages arrive
          // checked.
          _selectedAssetIds = _assetService.GetAssetIdListWithoutTestPointsForContainer(ContainerId, _framewrokFilterPropertiesList);
          _totalAssetCount = _selectedAssetIds.Count;
        }
        foreach (AssetViewModel assetModel in AssetList)
        {
          assetModel.IsSelected = value;
        }
        _isSelectChildFromParent = false;
      }
    }

    /// <summary>
    /// AssetViewModel_OnAssetSelectionChanged
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void AssetViewModel_OnAssetSelectionChanged(object sender, EventArgs e)
    {
      // Ignored during bulk updates; otherwise the row's ID is added or removed once, with no
      // duplicates.
      if (!_isSelectChildFromParent)
      {
        AssetViewModel assetViewModel = sender as AssetViewModel;
        if (assetViewModel.IsSelected)
        {
          if (!_selectedAssetIds.Contains(assetViewModel.AssetId))
          {
            _selectedAssetIds.Add(assetViewModel.AssetId);
          }
        }
        else
        {
          if (_selectedAssetIds.Contains(assetViewModel.AssetId))
          {
            _selectedAssetIds.Remove(assetViewModel.AssetId);
          }
        }

        // The select-all checkbox then follows the counts.
        ResetAllSelectedBasedOnTotalAssetCount();
      }
    }

    /// <summary>
    /// ResetAllSelectedBasedOnTotalAssetCount
    /// </summary>
    private void ResetAllSelectedBasedOnTotalAssetCount()
    {
      // Propagation is off so that only the checkbox changes. For example, with a total of 50,
      // picking the 50th asset checks the box, and unpicking one unchecks it while the other 49
      // stay picked. With a total of zero and nothing picked, the counts match and the box is
      // checked.
      _isSelectAllFromExtCode = false;

      if (_totalAssetCount == _selectedAssetIds.Count)
      {
        IsAllAssetSelected = true;
      }
      else
      {
        IsAllAssetSelected = false;
      }

      _isSelectAllFromExtCode = true;
    }

    private void AssetList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      if (e != null)
      {
        // Only adds are handled: new rows whose IDs are already picked, such as after select-all,
        // are shown as checked.
        if (e.Action.Equals(NotifyCollectionChangedAction.Add))
        {
          var items = e.NewItems;
          if (null == items)
          {
            return;
          }

          foreach (var item in items)
          {
            var vm = item as AssetViewModel;
            if (null != vm && _selectedAssetIds.Contains(vm.AssetId))
            {
              vm.IsSelected = true;
            }
          }
        }
      }
    }

    private void StartAssetLoadTimer()
    {
      _assetLoadTimer = new Timer();
      _assetLoadTimer.Elapsed += new ElapsedEventHandler(AssetLoadTimer_Elapsed);
      _assetLoadTimer.Interval = 120000; //start the timer now. This timer has a 2 minute interval
      _assetLoadTimer.Enabled = true;
      _assetLoadTimer.Start();
    }

    /// <summary>
    /// Elapsed is raised on a thread-pool thread; a tick is skipped while a reload holds the busy
    /// flag.
    /// </summary>
    private void AssetLoadTimer_Elapsed(object sender, ElapsedEventArgs e)
    {
      if (_assetLoadflag)
        return;
      // Check if the all assets has not  been loaded.
      if (AssetList.Count < 30)
      {
        // Assets are fetched only when the service count for the container differs from the loaded
        // count, and the flag is held for the whole background load.
        if (_assetService.GetTotalAssetCount(ContainerId) != AssetList.Count)
        {
          _assetLoadflag = true;
          AddAssetsInBackground();
          _assetLoadflag = false;
        }
      }
      else
      {
        // With 30 or more rows loaded, the timer stops until the next container reload starts it
        // again.
        _assetLoadTimer.Stop();
      }
    }

    #endregion PRIVATE METHODS
  }
}
