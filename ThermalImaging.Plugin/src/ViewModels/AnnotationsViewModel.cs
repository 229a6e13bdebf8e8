using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using System.Xml.Linq;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.Messages;
using ThermalImaging.Plugin.Model;
using ThermalImaging.Plugin.ViewModels.Interface;
using SmartViewComponents = Selmetra.Thermography.SmartView.Components;

namespace ThermalImaging.Plugin.ViewModels
{
    /// <summary>
    /// View model for the annotation categories of one thermal image or one marker. Saved
    /// categories live in SavedAnnotationCategoryViewModelList, and a new category is built in
    /// AnnotationCategoryViewModelTemplate until it is added. Editing works on the saved entry,
    /// with a clone kept in TempSelectedCategoryViewModel for cancel.
    /// </summary>
    public class AnnotationsViewModel : ThermalImagingPluginViewModelBase, IAnnotationsViewModel, IDisposable, IPendingChanges
    {

        #region Private variables

        
        private ObservableCollection<IAnnotationCategoryViewModel> _savedAnnotationCategoryViewModelList;

        private readonly IMeasurementDetail _measurementDetail;

        private readonly IMeasurementService _measurementService;

        private readonly IUIVisualizerService _uiVisualizerService;

        private readonly IApplicationMessageService _messageService;

        private readonly IAnnotationsContainerWrapper _annotationContainer;

        private IIsiImageWrapper _thermalImage;

        private AnnotationCategoryViewModel _annotationCategoryViewModelTemplate;

        private IAnnotationCategoryViewModel _selectedCategoryViewModel;

        private IAnnotationCategoryViewModel _tempSelectedCategoryViewModel;

        private Marker _selectedMarker;

        /// <summary>
        /// Added this variable to inform anyone that pending changes are there. It is possible that 
        /// the changes are not available in Xml but in the ViewModel only. If for example the category
        /// xml is empty (because no categories were saved) and at the same time user has added a
        /// cateogry and updated it, the copy in ViewModel will have the pending changes whereas the Xml
        /// will have nothing. 
        /// 
        /// This will help us do the rebinding in case of cancel operation.
        /// </summary>
        private bool _hasPendingChanges = false;

        #endregion // Private variable 

        #region Public commands and variables

        public ICommand AddAnnotationCategoryCommand { get; }

        public ICommand ClearAnnotationCategoryCommand { get; }

        public ICommand AddAnnotationCommand { get; }

        public ICommand DeleteAnnotationCommand { get; }

        public ICommand DeleteAnnotationInEditModeCommand { get; }

        public ICommand SelectedCategoryChangeCommand { get; }

        public ICommand EditCategoryCommand { get; }

        public ICommand DeleteCategoryCommand { get; }

        public ICommand AddAnnotationInEditModeCommand { get; }

        public ICommand CancelAnnotationCategoryCommand { get; }

        public ICommand UpdateAnnotationCategoryCommand { get; }

        private bool _singleSelectCategorySelected = true;

        public ObservableCollection<IAnnotationCategoryViewModel> SavedAnnotationCategoryViewModelList
        {
            get => _savedAnnotationCategoryViewModelList;
            set
            {
                _savedAnnotationCategoryViewModelList = value;
                RaisePropertyChanged(nameof(SavedAnnotationCategoryViewModelList));
            }
        }

        public bool SingleSelectCategorySelected
        {
            get => _singleSelectCategorySelected;
            set
            {
                _singleSelectCategorySelected = value;
                RaisePropertyChanged(nameof(SingleSelectCategorySelected));
            }
        }
        /// <summary>
        /// public for data binding only 
        /// </summary>
        public AnnotationCategoryViewModel AnnotationCategoryViewModelTemplate
        {
            get => _annotationCategoryViewModelTemplate;
            set
            {
                _annotationCategoryViewModelTemplate = value;
                RaisePropertyChanged(nameof(AnnotationCategoryViewModelTemplate));
            }
        }

        /// <summary>
        /// contains the XML data of Annotations 
        /// </summary>
        public string XmlAnnotationData
        {
            // This is rebuilt on every read from the current list, so it reflects unsaved
            // in-memory edits too. It returns an empty string if generation fails.
            get => GenerateXmlDataForAnnotation(_savedAnnotationCategoryViewModelList);
        }

        public IAnnotationCategoryViewModel SelectedCategoryViewModel
        {
            get => _selectedCategoryViewModel;
            set
            {
                _selectedCategoryViewModel = value;
                RaisePropertyChanged(nameof(SelectedCategoryViewModel));
            }
        }

        /// <summary>
        /// this is temporary selected view model while updating annotaion category
        /// </summary>
        public IAnnotationCategoryViewModel TempSelectedCategoryViewModel
        {
            get => _tempSelectedCategoryViewModel;
            set
            {
                _tempSelectedCategoryViewModel = value;
                RaisePropertyChanged(nameof(TempSelectedCategoryViewModel));
            }
        }

        public bool HasPendingChanges
        {
            get => _hasPendingChanges;
            set => _hasPendingChanges = value;
        }

        #endregion Public commands and variables

        #region Constructor, destructor, and hook methods

        public AnnotationsViewModel()
        {
            AddAnnotationCategoryCommand = new RelayCommand(param => AddAnnotationCategoryCommandMethod(param), param => CanAddAnnotationCategoryCommandExecute(param));
            ClearAnnotationCategoryCommand = new RelayCommand(param => ClearAnnotationCategoryCommandMethod(param));
            AddAnnotationCommand = new RelayCommand(param => AddAnnotationCommandMethod(param));
            DeleteAnnotationCommand = new RelayCommand(param => DeleteAnnotationCommandMethod(param));
            DeleteAnnotationInEditModeCommand = new RelayCommand(param => DeleteAnnotationInEditModeCommandMethod(param));
            SelectedCategoryChangeCommand = new RelayCommand(param => SelectedCategoryChangeCommandMethod(param));
            EditCategoryCommand = new RelayCommand(param => EditCategoryCommandMethod(param));
            DeleteCategoryCommand = new RelayCommand(param => DeleteCategoryCommandMethod(param));
            AddAnnotationInEditModeCommand = new RelayCommand(param => AddAnnotationInEditModeCommandMethod(param));
            CancelAnnotationCategoryCommand = new RelayCommand(param => CancelAnnotationCategoryCommandMethod(param));
            UpdateAnnotationCategoryCommand = new RelayCommand(param => UpdateAnnotationCategoryCommandMethod(param));
            _savedAnnotationCategoryViewModelList = new ObservableCollection<IAnnotationCategoryViewModel>();
            _measurementService = this.GetServiceLocator().ResolveType<IMeasurementService>();
            _uiVisualizerService = (IUIVisualizerService)base.ServiceLocator.ResolveType(typeof(IUIVisualizerService));
            _messageService = base.ServiceLocator.ResolveType<IApplicationMessageService>();
            AnnotationCategoryViewModelTemplate = new AnnotationCategoryViewModel();
        }

        /// <summary>
        /// used for Thermal image Editor 
        /// </summary>
        /// <param name="measurementDetail"></param>
        /// <param name="isiImage"></param>
        public AnnotationsViewModel(IMeasurementDetail measurementDetail, IIsiImageWrapper isiImage) : this()
        {
            _thermalImage = isiImage;
            _measurementDetail = measurementDetail;
            // The annotation container comes from the image and is fixed for the life of this view
            // model. SaveMethod writes into it.
            _annotationContainer = _thermalImage.AnnotationsContainerWrapper;
            string xml = _annotationContainer.Annotations.Xml;
            IEnumerable<AnnotationCategory> categories = ParseXml(xml);
            LoadAnnotations(categories);

        }

        /// <summary>
        /// used for Image Marker, Object Marker and Stamp Marker
        /// </summary>
        /// <param name="selectedMarker"></param>
        public AnnotationsViewModel(Marker selectedMarker) : this()
        {
            _selectedMarker = selectedMarker;
            // A null marker gives null XML, which ends up as an empty category list instead of an
            // exception.
            IEnumerable<AnnotationCategory> categories = ParseXml(_selectedMarker?.MarkerAnnotations);
            LoadAnnotations(categories);

        }

        protected virtual void OnDispose(bool disposing)
        {

        }
        #endregion // Constructor, destructor, and hook methods

        #region Private Methods

        /// <summary>
        /// This method parses the XML containing annotation details
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        private IEnumerable<AnnotationCategory> ParseXml(string xml)
        {
            try
            {
                // XElement.Parse throws on null or malformed input, including a marker with no
                // annotations. The catch then returns null, and LoadAnnotations treats null as no
                // categories.
                var document = XElement.Parse(xml);
                var messages = document.Elements("anncat")
                    .Select(message => new AnnotationCategory
                    {
                        Name = message.Attribute("name").Value,
                        Type = message.Attribute("type").Value,
                        Annotations = message.Descendants("it").Select(item => new Annotation
                        {
                            AnnotationName = item.Value,
                            Checked = item.Attribute("checked").Value
                        })
                    }).ToList();
                return messages;
            }
            catch (Exception exception)
            {
                ZenmeRexLogger.Logger.LogException("ParseXml", exception);
                return null;
            }
        }

        #region RelayCommandMethods

        private bool CanAddAnnotationCategoryCommandExecute(object obj)
        {
            // The add command stays disabled while the template has no category name, whether null
            // or empty.
            return !string.IsNullOrEmpty(AnnotationCategoryViewModelTemplate.CategoryName);
        }

        private void AddAnnotationCategoryCommandMethod(object obj)
        {
            // Index 0 puts new categories first. The object inserted is the template itself, so
            // the template has to be replaced next, or later edits would change the saved
            // category.
            _savedAnnotationCategoryViewModelList.Insert(0, AnnotationCategoryViewModelTemplate);
            ClearAnnotationCategoryCommandMethod(null);
            HasPendingChanges = true;
            SaveMethod();
        }

        private void ClearAnnotationCategoryCommandMethod(object obj)
        {
            AnnotationCategoryViewModelTemplate = new AnnotationCategoryViewModel();
            // A fresh template keeps its default type. It is only switched to "many" when the
            // multiple-choice option is active, so the chosen type survives after an add.
            if (!SingleSelectCategorySelected) AnnotationCategoryViewModelTemplate.CategoryType = "many";
        }

        private void AddAnnotationCommandMethod(object obj)
        {
            //annotation init data to be added
            AnnotationCategoryViewModelTemplate.AnnotationList.Add(new AnnotationViewModel());
            //Added to notify the AnnotationList property to keep pace with changes in SavedAnnotationCategoryViewModelList 
            RaisePropertyChanged(nameof(AnnotationCategoryViewModelTemplate));
        }

        private void DeleteAnnotationCommandMethod(object obj)
        {
            if (obj != null)
            {
                IAnnotationViewModel annotationToDelete = obj as IAnnotationViewModel;
                AnnotationCategoryViewModelTemplate.AnnotationList.Remove(annotationToDelete);
                RaisePropertyChanged(nameof(AnnotationCategoryViewModelTemplate));
            }
        }

        private void SelectedCategoryChangeCommandMethod(object obj)
        {
            if (obj != null)
            {
                // Switching type throws away every annotation already entered in the template.
                AnnotationCategoryViewModelTemplate = new AnnotationCategoryViewModel();
                string selectOption = obj as string;

                // The choice is made by comparing against the localized label text. Any other
                // string, including a non-string argument that casts to null, is treated as
                // multiple-choice.
                if (selectOption == LanguageLookup.GetString("SINGLE_SELECT_CATEGORY"))
                {
                    AnnotationCategoryViewModelTemplate.CategoryType = "one";
                    SingleSelectCategorySelected = true;
                }
                else
                {
                    AnnotationCategoryViewModelTemplate.CategoryType = "many";
                    SingleSelectCategorySelected = false;
                }
            }
        }

        public void SaveMethod()
        {
            try
            {
                // Only the image-editor constructor sets the container, so for markers this method
                // does nothing. Their XML has to be read from XmlAnnotationData instead.
                if (_annotationContainer != null)
                {
                    // Writing the XML first rebuilds the container's categories, and the loop
                    // below then copies each checked state onto them by position.
                    _annotationContainer.Annotations.Xml = XmlAnnotationData;

                    int currentCategoryIndex = 0;
                    foreach (SmartViewComponents.AnnotationCategory category in _annotationContainer.Annotations.Categories)
                    {
                        // Categories are matched to the view models by position, so this relies on
                        // the container yielding categories in the same order as the list that
                        // produced the XML. A container holding more categories than the list
                        // throws here, and the catch below only logs it.
                        IAnnotationCategoryViewModel categoryViewModel = _savedAnnotationCategoryViewModelList[currentCategoryIndex];
                        int currentAnnotationIndex = 0;
                        foreach (IAnnotationViewModel annotation in categoryViewModel.AnnotationList)
                        {
                            // Items are also matched by position within a category. The IsChecked
                            // copy is needed on top of the "checked" attribute already written to
                            // the XML.
                            category.AnnotationItems.Item(currentAnnotationIndex).IsChecked = annotation.IsChecked;
                            currentAnnotationIndex++;
                        }
                        currentCategoryIndex++;
                    }
                }
            }
            catch (Exception exception)
            {
                ZenmeRexLogger.Logger.LogException("SaveMethod() in AnnotationsViewModel", exception);
            }
        }

        private void LoadAnnotations(IEnumerable<AnnotationCategory> categories)
        {
            if (categories != null)
            {
                foreach (var currentCategory in categories)
                {
                    AnnotationCategoryViewModel annotationCategoryViewModel = new AnnotationCategoryViewModel(currentCategory);
                    IAnnotationCategoryViewModel categoryViewModel = annotationCategoryViewModel.PopulateAnnotation();
                    _savedAnnotationCategoryViewModelList.Add(categoryViewModel);
                }

                RaisePropertyChanged(nameof(SavedAnnotationCategoryViewModelList));
            }
        }

        private void EditCategoryCommandMethod(object obj)
        {
            if (obj != null && obj is FrameworkElement && (obj as FrameworkElement).DataContext is IAnnotationCategoryViewModel)
            {
                IAnnotationCategoryViewModel categoryViewModel = (obj as FrameworkElement).DataContext as IAnnotationCategoryViewModel;

                // undo any pending changes that were added
                UndoPendingChangesIfAny();

                SelectedCategoryViewModel = categoryViewModel;
                SelectedCategoryViewModel.InEditMode = true;
                // The clone is taken after InEditMode is set, so it is in edit mode too.
                // UndoPendingChangesIfAny checks that flag to decide whether anything needs
                // restoring.
                TempSelectedCategoryViewModel = (SelectedCategoryViewModel.Clone()) as IAnnotationCategoryViewModel;
            }
        }

        private async void DeleteCategoryCommandMethod(object obj)
        {
            // undo any pending changes that were added
            UndoPendingChangesIfAny();

            // This uses an "as" cast without a type check. A non-FrameworkElement argument throws
            // NullReferenceException here.
            if (obj != null && (obj as FrameworkElement).DataContext as AnnotationCategoryViewModel != null)
            {
                // The method is async void because it is a command handler. Nothing can await it,
                // and exceptions from the dialog are not caught here.
                var confirmDelete = await _messageService.Show(LanguageLookup.GetString
                    ("CONFIRM_DELETE_CATEGORY"), LanguageLookup.GetString("DELETE_CATEGORY"), MessageButton.YesNo, MessageImage.None);
                if (confirmDelete == MessageResult.Yes)
                {
                    AnnotationCategoryViewModel selectedCategoryVM = (obj as FrameworkElement).DataContext as AnnotationCategoryViewModel;
                    // The entry is looked up by CategoryId, since the undo above may have put the
                    // clone in the list in place of the bound instance.
                    IAnnotationCategoryViewModel categoryToRemove = _savedAnnotationCategoryViewModelList
                        .FirstOrDefault(x => x.CategoryId.Equals(selectedCategoryVM.CategoryId));
                    _savedAnnotationCategoryViewModelList.Remove(categoryToRemove);
                    RaisePropertyChanged(nameof(SavedAnnotationCategoryViewModelList));
                    HasPendingChanges = true;
                    SaveMethod();
                }
            }
        }

        private void AddAnnotationInEditModeCommandMethod(object obj)
        {
            SelectedCategoryViewModel.AnnotationList.Add(new AnnotationViewModel());
            //Added to notify the AnnotationList property to keep pace with changes in SavedAnnotationCategoryViewModelList 
            RaisePropertyChanged(nameof(SelectedCategoryViewModel));
        }

        private void DeleteAnnotationInEditModeCommandMethod(object obj)
        {
            if (obj != null)
            {
                IAnnotationViewModel annotationToDelete = obj as IAnnotationViewModel;
                SelectedCategoryViewModel.AnnotationList.Remove(annotationToDelete);
                RaisePropertyChanged(nameof(SelectedCategoryViewModel));
            }
        }

        private void CancelAnnotationCategoryCommandMethod(object obj)
        {
            // disable the edit mode 
            TempSelectedCategoryViewModel.InEditMode = false;

            // find the index of the category that was updated 
            int indexOfSelectedCategory = _savedAnnotationCategoryViewModelList.IndexOf(SelectedCategoryViewModel);
            // Nothing is written if the selected instance is no longer in the list.
            if (indexOfSelectedCategory != -1)
                _savedAnnotationCategoryViewModelList[indexOfSelectedCategory] = TempSelectedCategoryViewModel;

            // empty the temp view model
            TempSelectedCategoryViewModel = null;
        }

        private void UpdateAnnotationCategoryCommandMethod(object obj)
        {

            // disable the edit mode 
            SelectedCategoryViewModel.InEditMode = false;
            // The edits were made directly on the saved instance, so saving it is enough and the
            // clone is just discarded.
            HasPendingChanges = true;

            // Once the changes have been made to the object, serialize the object into XML
            SaveMethod();

            // empty the temp view model
            TempSelectedCategoryViewModel = null;
        }

        #endregion

        #endregion

        #region Xml generation Methods 
        /// <summary>
        /// This method is responsible to create the XML data that will be saved for thermal image annotations.
        /// </summary>
        /// <param name="annotationCategoryViewModelList"></param>
        /// <returns></returns>
        public string GenerateXmlDataForAnnotation(ObservableCollection<IAnnotationCategoryViewModel> annotationCategoryViewModelList)
        {

            // An empty string is the result on failure, so callers cannot tell a failure apart
            // from an XML string with no content.
            string xml = "";
            try
            {
                //first step is to create a document element
                XmlDocument doc = new XmlDocument();

                //Create XML Root Node
                XmlNode anncat_root = doc.AppendChild(doc.CreateElement("annotations"));

                foreach (IAnnotationCategoryViewModel viewModelObject in annotationCategoryViewModelList)
                {
                    XmlNode anncat_node = anncat_root.AppendChild(doc.CreateElement("anncat"));

                    //To add anncat name attribute 
                    XmlAttribute anncatNameAttribute = anncat_node.Attributes.Append(doc.CreateAttribute("name"));

                    //To add attribute value 
                    anncatNameAttribute.InnerText = viewModelObject.CategoryName;

                    //To add anncat type attribute 
                    XmlAttribute anncatTypeAttribute = anncat_node.Attributes.Append(doc.CreateAttribute("type"));

                    //To add attribute value 
                    anncatTypeAttribute.InnerText = viewModelObject.CategoryType;

                    foreach (IAnnotationViewModel annotation in viewModelObject.AnnotationList)
                    {
                        XmlNode itemNode = anncat_node.AppendChild(doc.CreateElement("it"));

                        //To add check attribute 
                        XmlAttribute checkAttribute = itemNode.Attributes.Append(doc.CreateAttribute("checked"));

                        //To add attribute value 
                        checkAttribute.InnerText = annotation.IsChecked.ToString();

                        //To add Annotatio text
                        itemNode.InnerText = annotation.AnnotationName;

                    }

                }

                // InnerXml has no XML declaration, only the annotations root element.
                xml = doc.InnerXml;
            }
            catch (Exception exception)
            {
                ZenmeRexLogger.Logger.LogException("Exception in GenerateXMLDataForAnnotation", exception);
            }
            return xml;
        }
        #endregion

        #region public interface methods
        /// <summary>
        /// This method will undo any pending changes that had made in the view model. There might
        /// be cases where the temp view model will have the changes but the XML saved would not.
        /// We need to undo those changes if user hits cancel. 
        /// 
        /// Steps: 
        /// 1. For edits, get the temp ViewModel and close the edit mode (for all cases)
        /// 2. select the copy of the model using the temp model's ID value
        /// 3. find the index of the copy
        /// 4. assign the temp is view model to the copy
        /// </summary>
        public void UndoPendingChangesIfAny()
        {
            if (TempSelectedCategoryViewModel != null && TempSelectedCategoryViewModel.InEditMode)
            {
                TempSelectedCategoryViewModel.InEditMode = false;
                // The lookup uses CategoryId rather than the reference. The saved instance and its
                // clone are different objects and match only by ID.
                IAnnotationCategoryViewModel selectedCategoryViewModel = _savedAnnotationCategoryViewModelList
                    .FirstOrDefault(x => x.CategoryId.Equals(TempSelectedCategoryViewModel.CategoryId));
                int selectedCategoryViewModelIndex = _savedAnnotationCategoryViewModelList.IndexOf(selectedCategoryViewModel);
                // If no category has that ID, FirstOrDefault returns null, IndexOf gives -1 and
                // nothing is restored.
                if (selectedCategoryViewModelIndex != -1)
                    _savedAnnotationCategoryViewModelList[selectedCategoryViewModelIndex] = TempSelectedCategoryViewModel;
            }
        }

        /// <summary>
        /// Performs any additional disposal of members.
        /// </summary>
        public void Dispose()
        {
            // Clearing the list raises a collection change on views that may still be bound to it.
            _savedAnnotationCategoryViewModelList.Clear();
            OnDispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
