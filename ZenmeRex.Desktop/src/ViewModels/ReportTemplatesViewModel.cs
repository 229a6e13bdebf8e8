using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using System.Xml.Serialization;
using Catel.Collections;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;
using ZenmeRex.ModelEntities.ReportGeneration.Default;
using ZenmeRex.Services.DataAccess;
using ZenmeRex.Services.DataAccess.Default;
using ZenmeRex.Services.Messages;
using ZenmeRex.UserControls;

namespace ZenmeRex.Desktop.ViewModels
{
    /// <summary>
    /// ViewModel for the report templates list.
    /// </summary>
    public class ReportTemplatesViewModel : DataHubViewModelBase<ReportTemplateViewModel>
    {
        #region Fields
        /// <summary>
        /// The report template data controller.
        /// </summary>
        private ITemplateAccessController<ITemplate> _dataController;

        /// <summary>
        /// Collection of report template view models.
        /// </summary>
        private ObservableCollection<ReportTemplateViewModel> _collection = null;

        /// <summary>
        /// UI visualizer service used to show the template editor window.
        /// </summary>
        private IUIVisualizerService _uiVisualizerService;
        private string _searchText;
        // flag to show group action menu items
        private bool _showGroupAction = false;
        // property for Select All checkbox's state in header 
        private bool _sholdSelectAll;
        private readonly IApplicationMessageService _messageService;
        private IApplicationAuthenticationProvider _authenticationService;
        private IEnumMappingService _enumMappingService;
        // This needs to be defined as key value (here bool will be true if it is visible based on search filter)
        private readonly Dictionary<string, bool> _selctedItems = new Dictionary<string, bool>();
        #endregion
        // just a helper to detect if changed from anywhere else then UI
        private bool _fromExternalCode = true; 


        /// <summary>
        /// Constructor for ReportTemplatesViewModel.
        /// </summary>
        public ReportTemplatesViewModel()
        {
            // Set commands
            DeleteCommand = new RelayCommand(OnDeleteExecute);
            EditCommand = new RelayCommand(OnEditCommand);
            CheckCommand = new RelayCommand(OnCheckExecute);
            UnCheckCommand = new RelayCommand(OnUnCheckExecute);
            GroupDelete = new RelayCommand(OnGropuDeleteExecute);
            DuplicateCommand = new RelayCommand(OnDuplicateExecute);
            // Init variable
            _dataController = ServiceLocator.ResolveType<ITemplateAccessController<ITemplate>>();
            _authenticationService = ServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            _enumMappingService = ServiceLocator.ResolveType<IEnumMappingService>();
            _dataController.OnReportAddedEvent += DataController_OnReportAddedEvent;
            _dataController.OnReportUpdatedEvent += DataController_OnReportUpdatedEvent;
            _uiVisualizerService = ServiceLocator.ResolveType<IUIVisualizerService>();
            _messageService = ServiceLocator.ResolveType<IApplicationMessageService>();
        }
        #region Bindable Properties

        public override ObservableCollection<ReportTemplateViewModel> DataList
        {
            get
            {
                return _collection;
            }
            set
            {
                // Notifications fire only when a different collection instance is assigned. Edits
                // made inside the current collection rely on its own events.
                if (value != _collection)
                {
                    _collection = value;
                    RaisePropertyChanged("DataList");
                    RaiseCollectionChanged(_collection);
                }
            }
        }

        /// <summary>
        /// Delete command property
        /// </summary>
        public ICommand DeleteCommand { get; set; }

        /// <summary>
        /// Edit command property
        /// </summary>
        public ICommand EditCommand { get; set; }

        /// <summary>
        /// Check command property
        /// </summary>
        public ICommand CheckCommand { get; set; }

        /// <summary>
        /// Un-Check command property
        /// </summary>
        public ICommand UnCheckCommand { get; set; }

        /// <summary>
        /// Group delete command property
        /// </summary>
        public ICommand GroupDelete { get; set; }

        /// <summary>
        /// Duplicate command property
        /// </summary>
        public ICommand DuplicateCommand { get; set; }

        // show/hide group action menu item
        public bool ShowGroupAction { get => _showGroupAction; set { if (_showGroupAction != value) { _showGroupAction = value; RaisePropertyChanged(nameof(ShowGroupAction)); } } }

        // for 'Select All Checkbox's state
        public bool ShouldSelectAll { get => _sholdSelectAll;
            // Assigning this from the UI ticks or unticks every visible custom template through
            // SelectAllIfNeeded. Assignments from CheckGroupActionStatus skip that step.
            set {
                if (_sholdSelectAll != value)
                {
                    _sholdSelectAll = value;
                    RaisePropertyChanged(nameof(ShouldSelectAll));
                    SelectAllIfNeeded(_sholdSelectAll);
                }
            }
        }

        #endregion
        #region Login

        /// <summary>
        /// Method to initialize the viewmodel.        
        /// </summary>                
        private async void FetchAndDisplayRecords()
        {
            try
            {
                // Get data from data controller
                var templates = await _dataController.GetRecordsWithObjScope();
                // Convert model to view model
                ObservableCollection<ReportTemplateViewModel> templateViewModels = CreateReportTemplates(templates);
                // Set data list
                DataList = templateViewModels;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("ReportTemplatesViewModel : Problem Loading Data", ex);
            }
        }

        /// <summary>
        /// create List data on ReportTemplateViewModel from ITemplate
        /// </summary>
        /// <param name="templates"></param>
        /// <returns>List<ReportTemplateViewModel></returns>
        private ObservableCollection<ReportTemplateViewModel> CreateReportTemplates(IEnumerable<ITemplate> templates)
        {
            // An empty or null source returns null rather than an empty collection, so DataList
            // stays null and callers check for that.
            if (templates != null && templates.Count() > 0)
            {
                var templateViewModels = new ObservableCollection<ReportTemplateViewModel>();
                // maintain order default template followed by custom templates
                var defaultTemplates = templates
                    .OrderByDescending(x => x.IsDefaultTemplate);
                foreach (var temp in defaultTemplates)
                {
                    ReportTemplateViewModel tvm = new ReportTemplateViewModel(temp, DeleteCommand, EditCommand, CheckCommand, UnCheckCommand, DuplicateCommand);
                    templateViewModels.Add(tvm);
                }
                return templateViewModels;
            }
            else
            {
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Loads the report templates when the item is first selected.
        /// </summary>
        protected override void OnItemFirstSelected()
        {
            // Fetch records from source & display
            FetchAndDisplayRecords();
        }

        /// <summary>
        /// Event handler to delete a record from the database.
        /// </summary>
        /// <param name="param"></param>
        private void OnDeleteExecute(object param)
        {
            // Without a message service the result is null, which is not Yes, so nothing is
            // deleted.
            MessageResult? result = _messageService?.Show(LanguageLookup.GetString("DELETE_CONFIRMATION"),
                LanguageLookup.GetString("DELETE_TEMPLATE"), MessageButton.YesNo).Result;
            if (result == MessageResult.Yes)
            {
                // Get the record identifier
                string id = param as string;

                if (!string.IsNullOrEmpty(id))
                {
                    // Validate the collection
                    if (null != DataList)
                    {
                        // Find the corresponding model & delete
                        var viewModel = DataList.Where(item => item.Id.Equals(id)).FirstOrDefault();
                        var model = viewModel?.Model;
                        if (model != null)
                        {
                            // The item leaves the list only when the controller reports a
                            // deletion. Its selection entry is still dropped whenever the item
                            // exists and is ticked.
                            if (_dataController.Delete(model) > 0)
                            {
                                DataList.Remove(viewModel);
                            }
                        }
                        if(viewModel != null && viewModel.IsSelected)
                        {
                            _selctedItems.Remove(id);
                        }
                    }
                    CheckGroupActionStatus();
                }
            }
        }

        /// <summary>
        /// Edit a report
        /// </summary>
        /// <param name="param"></param>
        private async void OnEditCommand(object param)
        {
            string id = param as string;
            // Validate the object & collection
            if (!string.IsNullOrEmpty(id) && null != DataList)
            {
                var template = await _dataController.GetPerticular(id);
                LaunchEditWindow(template);
            }
        }

        /// <summary>
        /// If valid template for edit then launch into editor
        /// </summary>
        /// <param name="template"></param>
        private void LaunchEditWindow(ITemplate template)
        {
            // The editor opens only for a template that exists and has non-empty content.
            // Otherwise the edit request does nothing.
            if (template != null && template.Content != null && template.Content.Length > 0)
            {
                ReportTemplateCreatorViewModel templateViewModel = new ReportTemplateCreatorViewModel(template.Id, template);
                _uiVisualizerService.ShowDialog(templateViewModel);
            }
        }

        /// <summary>
        /// Checks whether the title or subtitle of the report contains the search text.
        /// </summary>
        /// <param name="report"></param>
        /// <param name="searchText"></param>
        private bool TitleAndSubtitleFilter(IDataSkeleton report, string searchText)
        {
            if (!string.IsNullOrEmpty(searchText))
            {
                // Find the search text
                string text = searchText.ToLower();
                // Matching is case-insensitive by lowering both sides and accepts a match in
                // either the title or the subtitle. A null or empty search text matches every
                // template.
                if (((report.Title != null && !string.IsNullOrEmpty(report.Title) && report.Title?.ToLower().IndexOf(text) != -1)) ||
                    ((report.SubTitle != null && !string.IsNullOrEmpty(report.SubTitle) && report.SubTitle?.ToLower().IndexOf(text) != -1)))
                { return true; }
                else { return false; }
            }
            else
            {
                // This return true only when _searchText is null or empty
                return true;
            }
        }

        protected override void OnSearchRequested(object obj)
        {
            _searchText = obj as string;
            ApplySearchFilter(_searchText);
            // Visibility changes alter both the group menu state and the Select All state, so they
            // are recomputed after filtering.
            CheckGroupActionStatus();
        }

        protected override void ApplySearchFilter(string searchText)
        {
            if (string.IsNullOrEmpty(searchText))
            {
                if (DataList != null)
                {
                    try
                    {
                        // Since Search is not needed Make Everything true
                        // preserving IsVisible property in _selctedItems Dictionary
                        var enumrator = _selctedItems.ToArray();
                        foreach (var kv in enumrator)
                        {
                            _selctedItems[kv.Key] = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                    }
                    // making all hidden templates visible again
                    DataList.Where(item => !item.IsVisible ).ForEach(item => { item.IsVisible = true; });

                }
            }
            else
            {
                // Reset all to false
                if (DataList != null)
                {
                    // setting all selected items to not visible before matching
                    var enumrator = _selctedItems.ToArray();
                    foreach (var kv in enumrator)
                    {
                        // preserving IsVisible property in _selctedItems Dictionary
                        _selctedItems[kv.Key] = false;
                    }
                    
                    DataList.ForEach(item => 
                    {
                        // match against search criteria
                        if (item.Model != null)
                        {
                            bool isVisible = TitleAndSubtitleFilter(item.Model, searchText);
                            // preserving IsVisible property in _selctedItems Dictionary
                            if (_selctedItems.ContainsKey(item.Id))
                                _selctedItems[item.Id] = isVisible;
                            item.IsVisible = isVisible;
                        }

                    });
                }
            }
        }

        /// <summary>
        /// Event handler for check menu item.
        /// </summary>
        /// <param name="obj"></param>
        private void OnCheckExecute(object obj)
        {
            string id = obj as string;
            if(!string.IsNullOrEmpty(id))
            {
                // A repeated tick for the same id is ignored, which keeps the dictionary free of
                // duplicate keys.
                if(!_selctedItems.ContainsKey(id))
                {
                    _selctedItems.Add(id, true);
                }

                CheckGroupActionStatus();
            }
           
        } 

        /// <summary>
        /// Event handler for un-check menu item.
        /// </summary>
        /// <param name="obj"></param>
        private void OnUnCheckExecute(object obj)
        {
            string id = obj as string;
            if (!string.IsNullOrEmpty(id))
            {
                if (_selctedItems.ContainsKey(id))
                {
                    _selctedItems.Remove(id);
                }

                CheckGroupActionStatus();
            }
        }

        private async void OnDuplicateExecute(object obj)
        {
            if (obj != null)
            {
                try
                {
                    string id = obj as string;
                    // Validate the object & collection
                    if (!string.IsNullOrEmpty(id) && null != DataList)
                    {
                        var reportTemplate = await _dataController.GetPerticular(id);
                        reportTemplate = GetDuplicateOf(reportTemplate);                      
                    }
                }
                catch (Exception e)
                {
                    ZenmeRexLogger.Logger.LogException("OnDuplicateExecute ", e);
                    _messageService?.Show(LanguageLookup.GetString("ERROR_CREATING_TEMPLATE"),
                        LanguageLookup.GetString("STR_ERROR"), MessageButton.OKCancel, MessageImage.None);
                }
            }
        }

        /// <summary>
        /// Duplicate the template from given one
        /// </summary>
        /// <param name="template"></param>
        /// <returns></returns>
        private ITemplate GetDuplicateOf(ITemplate template)
        {
            if (template != null)
            {
                // Only ReportTemplate instances with non-empty content are duplicated. Any other
                // input returns null and inserts nothing.
                if (template is ReportTemplate item)
                {
                    var templateData = GetTemplateData(item.Content);
                    if (!string.IsNullOrEmpty(templateData))
                    {
                        // The copy gets a new GUID both on the record and inside its serialized
                        // content. The content is decoded from UTF-32, deserialized, given the new
                        // id, serialized again and encoded back to UTF-32, so it stays in the same
                        // encoding as the source.
                        var dupID = Guid.NewGuid().ToString();
                        var reportMode = CreateReportMode(templateData);                  
                        reportMode.Id = dupID;
                        string data = Serialise(reportMode);
                        var value = System.Text.Encoding.UTF32.GetBytes(data);
                        // Create a duplicate with new Id and set content
                        var duplicateReport = item.GetDuplicate(dupID, value);
                        duplicateReport.LastModifiedBy = _authenticationService.CurrentUser.Email;
                        // The copy is stamped with the current user and marked Dirty before
                        // insertion. It reaches the list through OnReportAddedEvent, not through
                        // this method.
                        duplicateReport.ObjectStatusId = _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Dirty);
                        // Insert duplicate into data controller
                        this._dataController.Insert(duplicateReport);
                        return duplicateReport;
                    }
                }
            }
            return null;
        }

        private string Serialise(AdvanceReportBasic templateInfo)
        {
            try
            {
                var serializationHelper = new SerializationHelper();
                return serializationHelper.SaveAsString(typeof(AdvanceReportBasic), templateInfo);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private string GetTemplateData(byte[] content)
        {
            return Encoding.UTF32.GetString(content);
        }

        private AdvanceReportBasic CreateReportMode(string data)
        {
            AdvanceReportBasic rep = null;
            if (!String.IsNullOrEmpty(data))
            {
                using (StringReader reader = new StringReader(data))
                {
                    // DTDs are prohibited, so content that contains one makes Deserialize throw.
                    // OnDuplicateExecute catches that and shows an error.
                    using (XmlTextReader xmlReader = new XmlTextReader(reader) { Normalization = false, DtdProcessing = DtdProcessing.Prohibit })
                    {
                        System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(AdvanceReportBasic));
                        rep = (AdvanceReportBasic)serializer.Deserialize(xmlReader);
                    }
                }
            }
            return rep;
        }

        private void OnGropuDeleteExecute(object obj)
        {
            // As with single delete, anything but Yes, including a missing message service, leaves
            // every template in place.
            MessageResult? result = _messageService?.Show(LanguageLookup.GetString("ARE_YOU_SURE_YOU_WANT_TO_DELETE_SELECTED_TEMPLATES"),
                LanguageLookup.GetString("DELETE_TEMPLATE"), MessageButton.YesNo).Result;
            if (result == MessageResult.Yes)
            {
                if (DataList != null && _selctedItems != null && _selctedItems.Count > 0)
                {
                    // This has to be List and Not ObservableCollecton
                    List<string> itemsDeleted = new List<string>();
                    // Ids are collected in itemsDeleted and removed only after the loop, because
                    // removing keys from _selctedItems while enumerating it throws. A ticked
                    // template is deleted only if it is visible under the current search and the
                    // data controller reports at least one row deleted.
                    foreach(var pair in _selctedItems)
                    {
                        string id = pair.Key;
                        // Find the corresponding model & delete
                        var viewModel = DataList.Where(item => item.Id.Equals(id)).FirstOrDefault();
                        var model = viewModel?.Model;
                        if (model != null && viewModel.IsVisible && _dataController.Delete(model) > 0)
                        {
                            // only visible templates are deleted
                            DataList.Remove(viewModel);
                            itemsDeleted.Add(viewModel.Id);
                        }
                    }

                    // remove all from selection
                    foreach(string id in itemsDeleted)
                    {
                        _selctedItems.Remove(id);
                    }

                    CheckGroupActionStatus();
                }
            }
        }

        /// <summary>
        /// this function checks which items are selected, how many are there, display or hide group action and displays light bold colour as applicable
        /// </summary>
        private void CheckGroupActionStatus()
        {
            // The flag is cleared while this method writes ShouldSelectAll, so the property setter
            // does not call SelectAllIfNeeded and tick every visible template as a side effect. It
            // is set back to true at the end so that a user ticking the header checkbox still
            // selects all.
            _fromExternalCode = false;
            if (DataList != null && DataList.Count > 0)
            {
                // group actions are shown when more than one visible item is selected
                ShowGroupAction = _selctedItems?.Where(item => item.Value).Count() > 1;
                
                // we are checking how many checkboxes are getting displayed (here checking for IsVisible flag) so that we can satisfy 'ShouldSelectAll' status based on search result
                int freq = DataList.Where(item => item.IsVisible && item.IsCustomTemplate).Count();
                if (freq != 0 && _selctedItems.Count >= freq)
                {
                    ShouldSelectAll = true;
                }
                else
                {
                    ShouldSelectAll = false;
                }
            }
            else
            {
                // With no templates, ShouldSelectAll keeps its previous value and only the group
                // menu is hidden.
                ShowGroupAction = false;
            }

            _fromExternalCode = true;
        }

        /// <summary>
        /// This function selects or deselects all custom templates which are currently visible
        /// </summary>
        /// <param name="value"></param>
        private void SelectAllIfNeeded(bool value)
        {
            if (_fromExternalCode)
            {
                // Select all checkboxes means select all items on screen one by one
                DataList?.Where(item => item.IsVisible && item.IsCustomTemplate).ForEach(item =>
                {
                    item.IsSelected = value;
                });
            }
        }

        private void DataController_OnReportUpdatedEvent(object sender, ITemplate template)
        {
            if (template != null)
            {
                if (DataList == null)
                    return;

                // The handler works on a copy so that it can sort and then replace DataList as a
                // whole. Templates not in the list are ignored.
                List<ReportTemplateViewModel> dataList = DataList.ToList<ReportTemplateViewModel>();
                var dataViewModel = dataList.Where(item => item.Id.Equals(template.Id)).FirstOrDefault();
                if (dataViewModel != null)
                {
                    // Update data & model on view model
                    dataViewModel.SetTitle(template.Title);
                    dataViewModel.SubTitle = template.SubTitle;
                    dataViewModel.LastModified = template.LastModified;
                    dataViewModel.LastModifiedBy = template.LastModifiedBy;
                    dataViewModel.SetModel(template);
                    // Visibility is recomputed because the new title or subtitle may change
                    // whether the template matches the active search.
                    dataViewModel.IsVisible = TitleAndSubtitleFilter(dataViewModel.Model, _searchText);
                    CheckGroupActionStatus();
                    // The second OrderBy becomes the primary key, so templates with
                    // IsCustomTemplate false come first. Because the sort is stable, LastModified
                    // descending remains the order within each group. A new collection is assigned
                    // so the DataList setter raises change notifications.
                    DataList = new ObservableCollection<ReportTemplateViewModel>(dataList.OrderByDescending(x => x.LastModified).OrderBy(x => x.IsCustomTemplate));
                }
                dataList = null;
            }
        }

        private void DataController_OnReportAddedEvent(object sender, ITemplate template)
        {
            if (template != null)
            {
                // A template added before the first load creates the list, so later loads and
                // events have a collection to work with.
                if(DataList == null)
                {
                    DataList = new ObservableCollection<ReportTemplateViewModel>();
                }

                List<ReportTemplateViewModel> dataList = DataList.ToList<ReportTemplateViewModel>();
                ReportTemplateViewModel dataViewModel = new ReportTemplateViewModel(template, DeleteCommand, EditCommand, CheckCommand, UnCheckCommand, DuplicateCommand);
                // Update data & model on view model
                dataViewModel.IsVisible = TitleAndSubtitleFilter(dataViewModel.Model, _searchText);
                dataList.Insert(0, dataViewModel);                
                // Same ordering as after an update, so the position given by Insert(0) is
                // overridden by the sort.
                DataList = new ObservableCollection<ReportTemplateViewModel>(dataList.OrderByDescending(x => x.LastModified).OrderBy(x => x.IsCustomTemplate));
                // While Select All is ticked, a newly added template that passes the filter is
                // ticked too. Add throws if its id is already in the selection.
                if (dataViewModel.IsVisible && _sholdSelectAll)
                {
                    dataViewModel.IsSelected = _sholdSelectAll;
                    _selctedItems.Add(dataViewModel.Id, dataViewModel.IsVisible);
                    CheckGroupActionStatus();
                }
                dataList = null;
            }
        }
        public void InitForTest()
        {
        }

    }
}
