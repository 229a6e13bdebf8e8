/*
 * Backs the templates sub-tab. It loads the template list from the DevExpress report service
 * obtained through the services factory. It reloads the whole list when the service announces an
 * added template or after the user confirms a deletion. It turns the search text into a filter
 * expression string exposed through SearchExpression, and the search runs only through
 * OnSearchCommand, not on each text change. Dispose detaches the service event and drops the
 * collection.
 */
using Catel.IoC;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.ViewModels.DevExpressReports.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.DevExpressReports.Interface;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.DevExpressReports.Interface;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.Messages;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using ZenmeRex.Language;

namespace ZenmeRex.Desktop.ViewModels.DevExpressReports.Default
{
    /// <summary>
    /// This view model is used to manage the filtering of template subtab.
    /// </summary>
    public class TemplatesSubTabViewModel : ZenmeRexCatelViewModelBase, ITemplatesSubTabViewModel, IDisposable
    {
        public ICommand OnSearchCommand { get; set; }

        private string _searchText;
        /// <summary>
        /// Format pattern for the filter: {0} receives the escaped search text inside a
        /// single-quoted literal.
        /// </summary>
        private const string SearchRegex = "Contains([Name], '{0}')";
        private string _searchExpression;
        private ObservableCollection<IDevExpressTemplateReportCommonData> _templatesCollection;
        IDevExpressReportService _devExpressReportService;
        private readonly IApplicationMessageService _messageService;

        /// <summary>
        /// Doubling apostrophes keeps the text inside the quoted literal, so O'Neil becomes
        /// Contains([Name], 'O''Neil'). Null or empty text sets SearchExpression to an empty
        /// string.
        /// </summary>
        private void OnSearchRequested()
        {
            if (!string.IsNullOrEmpty(SearchText))
            {
                SearchExpression = string.Format(SearchRegex, SearchText.Replace("'", "''"));
            }
            else
            {
                SearchExpression = string.Empty;
            }
        }

        /// <summary>
        /// Replaces the collection instance rather than editing it, so bindings pick up the new
        /// list through the TemplatesCollection change notification.
        /// </summary>
        private void LoadTemplates()
        {
            var templates = _devExpressReportService.FetchDevExpressTemplates();
            TemplatesCollection = new ObservableCollection<IDevExpressTemplateReportCommonData>(templates);
        }

        private void DevExpressReportService_OnTemplateAddedEvent(object sender, EventArgs e)
        {
            LoadTemplates();
        }

        /// <summary>
        /// Ignores arguments that are not template items. It deletes only after a Yes answer to the
        /// confirmation box, then reloads so the list matches the service.
        /// </summary>
        private void OnDeleteTemplate(object template)
        {
            var devExpressReportTemplate = template as IDevExpressTemplateReportCommonData;
            if (devExpressReportTemplate == null) return;
            var messageResult = _messageService.Show(string.Format(LanguageLookup.GetString("TEMPLATE_DELETE_CONFIRMATION_MESSAGE", devExpressReportTemplate.Name)),
                LanguageLookup.GetString("DELETE_TEMPLATE"),
                MessageButton.YesNo, MessageImage.None);
            if (messageResult.Result == MessageResult.Yes)
            {
                _devExpressReportService.DeleteTemplate(devExpressReportTemplate);
                LoadTemplates();
            }
        }

        /// <summary>
        /// The initial load runs before the template-added handler is attached; the delete command
        /// is created last, after the message service it uses has been resolved.
        /// </summary>
        public TemplatesSubTabViewModel()
            : base(null)
        {
            OnSearchCommand = new RelayCommand((x) => OnSearchRequested());
            var serviceFactory = ServiceLocator.ResolveType<IFcServicesFactory>();
            _devExpressReportService = serviceFactory.GetFcService<IDevExpressReportService>();
            LoadTemplates();
            _devExpressReportService.OnDevExpressTemplateAddition += DevExpressReportService_OnTemplateAddedEvent;
            _messageService = ServiceLocator.ResolveType<IApplicationMessageService>();
            DeleteTemplate = new RelayCommand(OnDeleteTemplate);
        }

        public ICommand DeleteTemplate { get; }
        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                // Notifies only on a real change; SearchExpression is not recomputed here and
                // waits for OnSearchCommand.
                if (_searchText != value)
                {
                    _searchText = value;
                    RaisePropertyChanged(nameof(SearchText));
                }
            }
        }

        public string SearchExpression
        {
            get
            {
                return _searchExpression;
            }
            set
            {
                _searchExpression = value;
                RaisePropertyChanged(nameof(SearchExpression));
            }
        }

        public ObservableCollection<IDevExpressTemplateReportCommonData> TemplatesCollection
        {
            get
            {
                return _templatesCollection;
            }
            set
            {
                _templatesCollection = value;
                RaisePropertyChanged(nameof(TemplatesCollection));
            }
        }

        /// <summary>
        /// Detaches from the service's addition event so this instance stops reloading, then clears
        /// the collection.
        /// </summary>
        public void Dispose()
        {
            _devExpressReportService.OnDevExpressTemplateAddition -= DevExpressReportService_OnTemplateAddedEvent;
            TemplatesCollection = null;
        }
    }
}
