/*
 * Turns drag-and-drop of report widgets onto a thermal report preview page into positioned widget
 * view models, and converts the page back into a ReportPageBase. OnDrop reads the dragged button
 * model and checks its id against the allowed list given to the constructor and against widgets
 * already on the page. It then builds the matching widget through one of the Generate helpers and
 * adds it to ViewModels. GetWidgetInfo walks the same ViewModels collection to serialize each
 * widget, with subclasses supplying the concrete page through GetPage. ViewModels must be assigned
 * before either path runs, and the editor service only receives change notices after InjectEditor
 * is called.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.Desktop.Services;
using ZenmeRex.Desktop.ViewModels.Report_Generation;
using ZenmeRex.Desktop.ViewModels.Template_Creation.Default;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;

namespace ZenmeRex.Desktop.ViewModels
{
    /// <summary>
    /// Page view models derive from this class and implement IWidgetStyleInfo through
    /// GetWidgetInfo; each subclass decides which widget ids may be dropped.
    /// </summary>
    public abstract class ThermalReportPreviewContentBaseViewModel : ZenmeRexViewModelBase, IWidgetStyleInfo<ReportPageBase>
    {
        /// <summary>
        /// Selection is enabled by default, while dropping starts disabled.
        /// </summary>
        private bool _isAllowToSelect = true;

        private string _id;
        private ZenmeRexViewModelBase _selectedViewModel;
        private bool _isAllowToDrop;
        private bool _shouldReload = true;
        /// <summary>
        /// Stays null until InjectEditor runs; OnReportPreviewChangedCallback is a no-op until
        /// then.
        /// </summary>
        protected IDynamicTemplateEditorService _dynamicTemplateEditorService;

        /// <summary>
        /// Widget ids this page accepts; OnDrop compares them with the dropped button's Id using
        /// exact string equality.
        /// </summary>
        private readonly IEnumerable<string> _allowedItems;

        /// <summary>
        /// Header, footer and divider placement in page units. The header sits at (10, 10) and the
        /// footer at y 796; both are 672 wide and 20 high, so the footer ends at 816, inside the
        /// 835 page height set in GetWidgetInfo.
        /// </summary>
        private const double HEADER_X_PLACEMENT = 10;
        private const double HEADER_Y_PLACEMENT = 10;
        private const double FOOTER_Y_PLACEMENT = 796;
        private const double HEADER_WIDTH = 672;
        private const double HEADER_HEIGHT = 20;
        private const double DIVIDER_HEIGHT = 30;
        /// <summary>
        /// Assigned to FooterType on both the header and the footer widget.
        /// </summary>
        private const int CUSTOM_FOOTER = 3;

        public ICommand DropCommand { get; set; }

        /// <summary>
        /// The id also becomes the page Title; allowedWidgets is stored by reference, not copied.
        /// </summary>
        protected ThermalReportPreviewContentBaseViewModel(string id, List<string> allowedWidgets)
        {
            _id = id;
            Title = id;
            // CanAllowDrop always returns true, so this command is always executable.
            OnReportTemplateChanged = new RelayCommand(OnReportPreviewChangedCallback, CanAllowDrop);
            DropCommand = new RelayCommand(OnDrop);
            _allowedItems = allowedWidgets;
        }
        /// <summary>
        /// Nothing to release; the page holds no handlers or resources of its own.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
         
        }

        /// <summary>
        /// Connects the editor service that OnReportTemplateChanged notifies; it can be swapped at
        /// any time.
        /// </summary>
        internal void InjectEditor(IDynamicTemplateEditorService dynamicTemplateEditorService)
        {
            _dynamicTemplateEditorService = dynamicTemplateEditorService;
        }
        /// <summary>
        /// Reports this page's id to the editor so the editor can track which page changed.
        /// </summary>
        private void OnReportPreviewChangedCallback(object obj)
        {
            _dynamicTemplateEditorService?.OnStatusChanged(_id);
        }

        private bool CanAllowDrop(object obj)
        {
            return true;
        }

        /// <summary>
        /// Expects the drop handler to pass a Tuple of the DataObject and the drop point; the
        /// payload must be stored under the "Data" format. Other payload types, or a button with an
        /// empty Type, are ignored.
        /// </summary>
        private void OnDrop(object obj)
        {
            var objArray = obj as Tuple<object, Point>;
            var dataObject = objArray.Item1 as DataObject;
            var dropPoint = objArray.Item2;
            var uiPartObj = dataObject.GetData("Data");
            ReportImageButtonViewModel modelData = uiPartObj as ReportImageButtonViewModel;
            if (modelData != null && !String.IsNullOrEmpty(modelData.Type))
            {
                // Empty when the dropped id is not in this page's allowed list.
                var matchedWidgetId = _allowedItems.FirstOrDefault(item => item.Equals(modelData.Id));
                // FirstOrDefault takes the first placed widget with this exact id. Text and image
                // widgets get a Guid suffix, so they never collide here. Header, footer, date and
                // divider widgets keep the bare id, so each can appear only once.
                var existingWidget = this.ViewModels.FirstOrDefault(item => item.Id.Equals(modelData.Id));

                // A widget is added only if its id is allowed and is either not on the page yet or
                // is TemplateConstants.OTHER, which may repeat. Example: a second header drop
                // finds the first header and goes to the else branch.
                if (!String.IsNullOrEmpty(matchedWidgetId) && (existingWidget == null || modelData.Id == TemplateConstants.OTHER))
                {
                        // Unknown Type strings fall through to default and add nothing, without
                        // raising OnWidgetAdded.
                        switch (modelData.Type)
                        {
                            case "Image":
                                ReportImageViewModel reportImageViewModel = new ReportImageViewModel();
                                GenerateReportImageViewModel(modelData, dropPoint, ref reportImageViewModel);
                                ViewModels.Add(reportImageViewModel);
                                break;
                            case "HeaderText":
                                {
                                    // The header and footer take their font family and colour from
                                    // the button metadata; the colour is passed as a string.
                                    var reportHeaderViewModel = new ReportHeaderFooterViewModel(modelData.MetaData.TextFontFamilyName, Convert.ToString(modelData.MetaData.ObjectColor));
                                    GenerateReportHeaderTextViewModel(modelData, dropPoint, ref reportHeaderViewModel);
                                    ViewModels.Add(reportHeaderViewModel);
                                }
                                break;
                            case "FooterText":
                                {
                                    var reportFooterViewModel = new ReportHeaderFooterViewModel(modelData.MetaData.TextFontFamilyName, Convert.ToString(modelData.MetaData.ObjectColor));
                                    GenerateReportFooterTextViewModel(modelData, dropPoint, ref reportFooterViewModel);
                                    ViewModels.Add(reportFooterViewModel);
                                }
                                break;
                            case "Text":
                                {
                                    // Info is set before GenerateReportTextViewModel, which does
                                    // not overwrite it.
                                    var reportTextViewModel = new ReportTextViewModel(modelData.MetaData.TextFontFamilyName, Convert.ToString(modelData.MetaData.ObjectColor), null);
                                    reportTextViewModel.Info = SelctionInfo.TEXT;
                                    GenerateReportTextViewModel(modelData, dropPoint, ref reportTextViewModel);
                                    // Must come after GenerateReportTextViewModel, because that
                                    // helper sets Id to the bare button id. This replaces it with
                                    // the id plus a new Guid so the same text widget can be placed
                                    // many times.
                                    reportTextViewModel.Id = modelData.Id + Guid.NewGuid();
                                    this.ViewModels.Add(reportTextViewModel);

                                }
                                break;
                            case "DateText":
                                {

                                    // A ReportDateViewModel built through the text path; it keeps
                                    // the bare id, so only one date widget is allowed.
                                    ReportTextViewModel reportTextViewModel = new ReportDateViewModel(modelData.MetaData.TextFontFamilyName, Convert.ToString(modelData.MetaData.ObjectColor), null);
                                    GenerateReportTextViewModel(modelData, dropPoint, ref reportTextViewModel);
                                    reportTextViewModel.Info = SelctionInfo.DATE;
                                    this.ViewModels.Add(reportTextViewModel);
                                }
                                break;
                            case "Divider":
                                ReportDividerViewModel reportDividerViewModel = new ReportDividerViewModel();
                                GenerateReportDividerModel(modelData, dropPoint, ref reportDividerViewModel);
                                ViewModels.Add(reportDividerViewModel);
                                break;
                            default:
                                break;
                        }
                }
                else
                {
                    // Raised when the drop is rejected. The sender is the widget already on the
                    // page, or null when the id is not allowed, so handlers can react to either
                    // case.
                    OnWidgetAdded?.Invoke(existingWidget, EventArgs.Empty);
                }

            }
        }

        /// <summary>
        /// Places the header at a fixed top position whatever the drop point, and locks it against
        /// moving and resizing.
        /// </summary>
        private void GenerateReportHeaderTextViewModel(ReportImageButtonViewModel imageButtonViewModel, Point dropPoint, ref ReportHeaderFooterViewModel reportHeaderViewModel)
        {
            reportHeaderViewModel.X = HEADER_X_PLACEMENT;
            reportHeaderViewModel.Y = HEADER_Y_PLACEMENT;
            reportHeaderViewModel.Width = HEADER_WIDTH;
            reportHeaderViewModel.Height = HEADER_HEIGHT;
            reportHeaderViewModel.IsMovable = false;
            reportHeaderViewModel.CanResize = false;
            reportHeaderViewModel.DisplatText = Convert.ToString(imageButtonViewModel.Default);
            reportHeaderViewModel.IsVisible = true;
            reportHeaderViewModel.TextFontSize = imageButtonViewModel.MetaData.TextFontSize;
            reportHeaderViewModel.TextFontWeight = imageButtonViewModel.MetaData.TextFontWeight;
            reportHeaderViewModel.Info = SelctionInfo.COMBO;
            reportHeaderViewModel.Id = imageButtonViewModel.Id;//fixed header/footer value means cannot add additional items. so no need GUID, just to retain id for loaded report
            reportHeaderViewModel.FooterType = CUSTOM_FOOTER;

        }
        /// <summary>
        /// Same as the header except for y = 796, which pins the footer to the page bottom.
        /// </summary>
        private void GenerateReportFooterTextViewModel(ReportImageButtonViewModel imageButtonViewModel, Point dropPoint, ref ReportHeaderFooterViewModel reportFooterViewModel)
        {
            reportFooterViewModel.X = HEADER_X_PLACEMENT;
            reportFooterViewModel.Y = FOOTER_Y_PLACEMENT;
            reportFooterViewModel.Width = HEADER_WIDTH;
            reportFooterViewModel.Height = HEADER_HEIGHT;
            reportFooterViewModel.DisplatText = Convert.ToString(imageButtonViewModel.Default);
            reportFooterViewModel.IsVisible = true;
            reportFooterViewModel.IsMovable = false;
            reportFooterViewModel.CanResize = false;
            reportFooterViewModel.TextFontSize = imageButtonViewModel.MetaData.TextFontSize;
            reportFooterViewModel.TextFontWeight = imageButtonViewModel.MetaData.TextFontWeight;
            reportFooterViewModel.Info = SelctionInfo.COMBO;
            reportFooterViewModel.Id = imageButtonViewModel.Id; //fixed header/footer value means cannot add additional items. so no need GUID, just to retain id for loaded report
            reportFooterViewModel.FooterType = CUSTOM_FOOTER;
        }
        /// <summary>
        /// Uses the drop point as the top-left corner, with the button's default size. The Guid
        /// suffix on the id lets any number of images coexist.
        /// </summary>
        private void GenerateReportImageViewModel(ReportImageButtonViewModel imageButtonViewModel, Point dropPoint, ref ReportImageViewModel reportImageViewModel)
        {
            reportImageViewModel.Id = imageButtonViewModel.Id + Guid.NewGuid();
            reportImageViewModel.X = dropPoint.X;
            reportImageViewModel.Y = dropPoint.Y;
            reportImageViewModel.Width = imageButtonViewModel.DefaultWidth;
            reportImageViewModel.Height = imageButtonViewModel.DefaultHeight;
            // DefaultAttach may be relative or absolute; freezing the bitmap makes it read-only
            // and shareable across threads in WPF.
            var image = new BitmapImage(new Uri(imageButtonViewModel.DefaultAttach, UriKind.RelativeOrAbsolute));
            image.Freeze();
            reportImageViewModel.Source = image;
            reportImageViewModel.IsVisible = true;
            reportImageViewModel.Info = SelctionInfo.IMAGE;

        }


        /// <summary>
        /// Shared by plain text and date widgets; callers set Info and, for plain text, a unique Id
        /// afterwards.
        /// </summary>
        private void GenerateReportTextViewModel(ReportImageButtonViewModel imageButtonViewModel, Point dropPoint, ref ReportTextViewModel reportTextViewModel)
        {
            reportTextViewModel.Id = imageButtonViewModel.Id;
            reportTextViewModel.X = dropPoint.X;
            reportTextViewModel.Y = dropPoint.Y;
            reportTextViewModel.Width = imageButtonViewModel.DefaultWidth;
            reportTextViewModel.Height = imageButtonViewModel.DefaultHeight;
            reportTextViewModel.DisplatText = Convert.ToString(imageButtonViewModel.Default);
            reportTextViewModel.IsVisible = true;
            reportTextViewModel.TextFontSize = imageButtonViewModel.MetaData.TextFontSize;
            reportTextViewModel.TextFontWeight = imageButtonViewModel.MetaData.TextFontWeight;
        }
        /// <summary>
        /// Only the vertical drop position is kept; the divider always spans the header's x of 10
        /// and width of 672.
        /// </summary>
        private void GenerateReportDividerModel(ReportImageButtonViewModel imageButtonViewModel, Point dropPoint, ref ReportDividerViewModel reportDividerViewModel)
        {
            reportDividerViewModel.Id = imageButtonViewModel.Id;
            reportDividerViewModel.X = HEADER_X_PLACEMENT;
            reportDividerViewModel.Y = dropPoint.Y;
            reportDividerViewModel.Width = HEADER_WIDTH;
            reportDividerViewModel.Height = DIVIDER_HEIGHT;
            reportDividerViewModel.Info = SelctionInfo.DIVIDER;
            reportDividerViewModel.IsVisible = true;
            reportDividerViewModel.CanResize = false;
        }

        /// <summary>
        /// Raised from the SelectedViewModel setter with the new selection and this page's Id.
        /// </summary>
        public event SelectedViewModelDelegate RaiseSelectedViewModelChanged;

        public event EventHandler OnWidgetAdded;

        public string Id
        {
            get { return _id; }
            // Changing Id does not update Title or raise a property change.
            set
            {
                _id = value;
            }
        }


        public bool IsChild { get; set; }

        /// <summary>
        /// Virtual so subclasses can supply their own storage; OnDrop and GetWidgetInfo both go
        /// through this property.
        /// </summary>
        public virtual ObservableCollection<ReportTemplateUtilizationViewModelBase> ViewModels
        {
            get { return _viewModels; }
            set
            {
                _viewModels = value;
                RaisePropertyChanged("ViewModels");
            }
        }
        private ObservableCollection<ReportTemplateUtilizationViewModelBase> _viewModels;


        public ZenmeRexViewModelBase SelectedViewModel
        {
            get
            {
                return _selectedViewModel;
            }
            set
            {
                _selectedViewModel = value;
                RaisePropertyChanged("SelectedViewModel");
                // The change is published to bound views first, then to subscribers of
                // RaiseSelectedViewModelChanged, even when the value is unchanged.
                RaiseSelectedViewModelChanged?.Invoke(value, Id);
            }
        }

        public bool IsAllowToSelect
        {
            get { return _isAllowToSelect; }
            set
            {
                _isAllowToSelect = value;
                RaisePropertyChanged("IsAllowToSelect");
            }
        }
        public ICommand OnReportTemplateChanged
        {
            get;
            set;
        }

        public bool IsAllowToDrop
        {
            get
            {
                return _isAllowToDrop;
            }
            set
            {
                _isAllowToDrop = value;
                RaisePropertyChanged("IsAllowToDrop");
            }
        }

        public bool ShouldReload
        {
            get
            {
                return _shouldReload;
            }
            set
            {
                _shouldReload = value;
                RaisePropertyChanged("ShouldReload");
            }
        }

        /// <summary>
        /// Serializes the page. GetPage supplies the concrete type, and then Title, Tag and the
        /// fixed 835 page height are set here. Tag is overwritten with this page's Id even if
        /// GetPage set one. Each non-null widget adds one tag item, in collection order.
        /// </summary>
        public virtual ReportPageBase GetWidgetInfo()
        {
            var widgetToReturn = GetPage();
            widgetToReturn.Title = this.Title;
            widgetToReturn.Tag = this.Id;
            widgetToReturn.PageHeight = 835;
            widgetToReturn.IsVisible = true;
            widgetToReturn.TagItems = new List<AdvanceReportTagItem>();
            foreach (ReportTemplateUtilizationViewModelBase report in this.ViewModels)
            {
                if (report != null)
                    widgetToReturn.TagItems.Add(report.GetWidgetInfo());
            }
            return widgetToReturn;
        }
        /// <summary>
        /// Subclasses return a new page object of their report type.
        /// </summary>
        protected abstract ReportPageBase GetPage();
    }
}
