/*
 * Drives the template editor's side panel by choosing a settings view model for the selected
 * graphic or page and exposing it as ViewModel. SetSelection and SetPropertiesStatus replace
 * ViewModel and attach handlers to the new child. Each child's data updates are relayed as
 * OnUpdateRequested. The commands given to children raise OnUpdateRequested, OnDeleteRequested or
 * OnDeletePageRequested directly. _lastSelectedPageInfo stores the most recent page view model, so
 * clearing a graphic selection brings that page's options back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Catel.IoC;
using ZenmeRex.ModelEntities;
using System.Windows.Media;
using ZenmeRex.Utils;
using ZenmeRex.ModelEntities.Membership;
using System.Windows.Input;
using ZenmeRex.Desktop.Services;
using System.Runtime.CompilerServices;
using static ZenmeRex.Desktop.ViewModels.Template_Creation.Default.EditorInfoViewModelBase;
using System.Data;
using ZenmeRex.Language;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    public class TemplateEditorInfoViewModel : EditorInfoViewModelBase
    {
        private ISampleDataService _sampleData = null;
        private readonly string _userName;
        public TemplateEditorInfoViewModel(string id, string title, IEnumerable<string> basicSetList, IEnumerable<string> imageInfoSetList, IEnumerable<string> markerInfoSetList, IEnumerable<string> irImage = null) : base(null, id)
        {
            _sampleData = (ISampleDataService)CatelServiceLocator.ResolveType(typeof(ISampleDataService));
            var applicationAuthenticationProvider = (IApplicationAuthenticationProvider)CatelServiceLocator.ResolveType(typeof(IApplicationAuthenticationProvider));
            // The user's full name is read once here and is later passed to every header or footer
            // selection view model.
            _userName = applicationAuthenticationProvider.CurrentUser.FullName;
            // All three commands only raise events; the owner of this view model does the update,
            // deletion and page removal.
            Command = new RelayCommand(OnExecuteCommand);
            DeleteCommand = new RelayCommand(OnDeleteExecuteCommand);
            DeletePageCommand = new RelayCommand(OnDeletePageExecuteCommand);
        }
        public ICommand Command { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand DeletePageCommand { get; set; }


        /// <summary>
        /// Raises PropertyChanged on every assignment so the panel rebuilds around the new child,
        /// including when it becomes null.
        /// </summary>
        public IPageDecoratorCommand ViewModel
        {
            get
            {
                return _viewModel;
            }

            set
            {
                _viewModel = value;
                RaisePropertyChanged(nameof(ViewModel));
            }
        }



        private void OnExecuteCommand(object data)
        {          
            OnUpdateRequested?.Invoke(this,data);
        }


        private void OnDeleteExecuteCommand(object data)
        {
            OnDeleteRequested?.Invoke(this,data);
        }

        private void OnDeletePageExecuteCommand(object data)
        {
            // Only a non-empty string id raises OnDeletePageRequested; any other parameter is
            // ignored.
            var id = data as string;

            if(!string.IsNullOrEmpty(id))
            {
                OnDeletePageRequested?.Invoke(this, id);
            }
        }

    

        private void ViewModel_OnItemStatusChanged(string id, string token, bool value)
        {
            // Only the "FooterText" token is forwarded; status changes for any other token are
            // dropped.
            if (string.Equals(token ,"FooterText"))
            {         
                RaiseFooterStatusChangeEvent(id, value);
            }
        }

        protected override void OnDispose(bool disposing)
        {
            // Handlers are removed from the current child before base cleanup, so that child no
            // longer calls into this instance.
            UnSubscribeEvents();
            base.OnDispose(disposing);
        }

        public override event EventHandler<object> OnUpdateRequested;
        public override event EventHandler<object> OnDeleteRequested;
        public override event EventHandler<string> OnDeletePageRequested;
        public override event EventHandler<object> OnMeasurementUpdateRequested;

        private IPageDecoratorCommand _viewModel;

        public override void NotifyItemAdded(ITemplateGraphic graphic)
        {
            if (graphic != null)
            {
                // Only a footer tag has an effect; the cover page option then stops reporting that
                // the template has no footer.
                if (graphic.Tag.Equals(TemplateConstants.PAGE_FOOTER))
                {
                    // a footer has been added, so need to update the cover page drop down 
                    var coverPage = _lastSelectedPageInfo as CoverPageSelectionViewModel;

                    // Nothing happens when the last selected page is not a
                    // CoverPageSelectionViewModel, for example an appendix page.
                    if (coverPage != null)
                    {
                        coverPage.HasNoFooter = false;
                    }
                }
            }

        }


        public override void SetSelection(ITemplateGraphic graphic)
        {

            // The previous child's handlers are detached first, so a replaced child cannot keep
            // raising updates through this instance.
            UnSubscribeEvents();

            // A null graphic means deselection: the last page view model comes back, and only an
            // appendix page gets OnDataUpdated again, as SetPropertiesStatus does.
            if (graphic == null)
            {
                ViewModel = _lastSelectedPageInfo;
                if (ViewModel != null)
                {
                    ViewModel.OnItemStatusChanged += ViewModel_OnItemStatusChanged;
                    if (ViewModel != null && ViewModel is AppendixPageViewModel)
                    {
                        ViewModel.OnDataUpdated += ViewModel_OnDataUpdated; ;
                    }
                }
                return;
            }


            // Each case builds a new child from the graphic's Tag and Data. Every case except
            // CHECK also relays the child's OnDataUpdated.
            switch (graphic.Info)
            {
                case SelctionInfo.TEXT:
                ViewModel = new TextSelectionViewModel(graphic.Tag, TemplateConstants.OTHER,graphic.Data?.ToString(), DeleteCommand);
                ViewModel.OnDataUpdated += ViewModel_OnDataUpdated;
                break;

            case SelctionInfo.DATE:
                ViewModel = new DateSelectionViewModel(graphic.Tag,graphic.Tag, graphic.Data?.ToString(), DeleteCommand);
                ViewModel.OnDataUpdated += ViewModel_OnDataUpdated;
                break;

            case SelctionInfo.IMAGE:
                ViewModel = new ImageSelectionViewModel(graphic.Tag,"Image", graphic.Data as Brush, graphic, DeleteCommand);
                ViewModel.OnDataUpdated += ViewModel_OnDataUpdated;
                break;

            case SelctionInfo.CHECK:
                // The footer child gets Command rather than an OnDataUpdated subscription, so its
                // updates reach OnUpdateRequested through OnExecuteCommand.
                ViewModel = new FooterSelectionViewModel(graphic.Tag, graphic.Data.ToString() , Command,DeleteCommand);
                break;

            case SelctionInfo.COMBO:
                var vc = new HeaderOrFooterSelectionViewModel(graphic.Tag, graphic.Tag, graphic.Data.ToString(), _userName, graphic, Command, DeleteCommand);
                ViewModel = vc;
                // SelectedIndex is set after construction from the graphic's Flag, so the combo
                // opens on the stored choice.
                vc.SelectedIndex = (graphic.Flag);
                ViewModel.OnDataUpdated += ViewModel_OnDataUpdated;
                break;
            case SelctionInfo.DIVIDER:
                ViewModel = new DividerSelectionViewModel(graphic.Tag, graphic.Tag, DeleteCommand);
                ViewModel.OnDataUpdated += ViewModel_OnDataUpdated;
                break;
                case SelctionInfo.IR_IMAGE:
                    // graphic must be a GraphicObject here, or the cast throws. For a default IR
                    // image, ViewModel keeps its previous value with its handlers already removed.
                    if(!((GraphicObject)graphic).IsDefault)
                 {
                    ViewModel = new IrImageSelectionViewModel(graphic.Tag, graphic.Tag, DeleteCommand);
                    ViewModel.OnDataUpdated += ViewModel_OnDataUpdated;
      
                 }
                   
                    break;
                case SelctionInfo.OTHER:
                    // OTHER is handled as a deselection and shows the last page's options.
                    SetSelection(null);

                    break;

                // Unlisted kinds leave ViewModel unchanged but with its handlers detached.
                default:
                    
                    break;
            }
        }

        private void ViewModel_OnDataUpdated(object sender, object e)
        {          
            // The sender passed on is the child view model, not this instance, so listeners can
            // tell which editor changed.
            OnUpdateRequested?.Invoke(sender, e);
        }



        /// <summary>
        /// Removing a handler that is not attached has no effect, so this is harmless to call
        /// repeatedly.
        /// </summary>
        public void UnSubscribeEvents()
        {
            if (ViewModel != null)
            {
                ViewModel.OnDataUpdated -= ViewModel_OnDataUpdated;
                ViewModel.OnItemStatusChanged -= ViewModel_OnItemStatusChanged;
            }
        }



        // keeps track of last selected page for de-selection scenario
        IPageDecoratorCommand _lastSelectedPageInfo = null;


        /// <summary>
        /// Builds the options view model for a page. The id selects the page kind, and values must
        /// hold a bool under that id. Appendix pages also need a string under PAGE_TITLE, and a
        /// value of another type makes the cast throw. When the key is missing, vm stays null: the
        /// panel is cleared but _lastSelectedPageInfo is left as it was.
        /// </summary>
        public override void SetPropertiesStatus(string id, Dictionary<string, object> values)
        {
            if (!String.IsNullOrEmpty(id) && values != null)
            {
                IPageDecoratorCommand vm = null; 
                switch (id)
                {
                    case "CoverPageId":
                        if (values.ContainsKey("CoverPageId"))
                        {
                            // For example, values {"CoverPageId": true} builds a cover page
                            // options view model created with true.
                            var isVisible = ((bool)values["CoverPageId"]);
                            vm = _lastSelectedPageInfo = new CoverPageSelectionViewModel(id, LanguageLookup.GetString("COVER_PAGE_OPTIONS"), isVisible, false);
                        }
                        break;
                    case "TocPageId":
                        if (values.ContainsKey("TocPageId"))
                        {
                            var isVisible = ((bool)values["TocPageId"]);
                            vm = _lastSelectedPageInfo = new CoverPageSelectionViewModel(id, LanguageLookup.GetString("TABLE_OF_CONTENT_OPTIONS"), isVisible, false);
                        }
                        break;
                    case "SummaryPageID":
                        if (values.ContainsKey("SummaryPageID"))
                        {
                            var isVisible = ((bool)values["SummaryPageID"]);
                            vm = _lastSelectedPageInfo = new CoverPageSelectionViewModel(id, LanguageLookup.GetString("REPORT_SUMMARY_OPTIONS"), isVisible,false);
                        }
                        break;
                    case "OtherPageId":
                        if (values.ContainsKey("OtherPageId"))
                        {
                            var isVisible = ((bool)values["OtherPageId"]);
                            var title = (string)values[TemplateConstants.PAGE_TITLE];
                            vm = _lastSelectedPageInfo = new AppendixPageViewModel(id, LanguageLookup.GetString("NEW_PAGE_OPTIONS"), isVisible,false, title, DeletePageCommand);
                            vm.OnDataUpdated += ViewModel_OnDataUpdated;
                        }
                        break;
                    case "MeasurementPageId":
                        // The measurement page needs no entry in values and is always created for
                        // this id.
                        vm = _lastSelectedPageInfo = new MeasurementPageSelectionViewModel(id, LanguageLookup.GetString("COVER_PAGE_OPTIONS"));
                        break;
                    // Any other id is treated as an appendix page. For example, id "Page3" with
                    // values {"Page3": false, PAGE_TITLE: "Notes"} builds an appendix page with
                    // visibility false and the title "Notes".
                    default:
                        if (values.ContainsKey(id))
                        {
                            bool isVisible = ((bool)values[id]);
                            var title = (string)values[TemplateConstants.PAGE_TITLE];
                            vm = _lastSelectedPageInfo = new AppendixPageViewModel(id, LanguageLookup.GetString("NEW_PAGE_OPTIONS"), isVisible, false, title, DeletePageCommand);
                            vm.OnDataUpdated += ViewModel_OnDataUpdated;
                        }
                        break;

                }

                // Only OnItemStatusChanged is attached here; OnDataUpdated was attached above, and
                // only for appendix pages.
                ViewModel = vm;
                if (ViewModel != null)
                {
                    ViewModel.OnItemStatusChanged += ViewModel_OnItemStatusChanged;
                }


            }
        }

        public override void Notify(object sender, string data)
        {
            
        }
    }
}
