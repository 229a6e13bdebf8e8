namespace ZenmeRex.Desktop.ViewModels
{
    using ZenmeRex.Base.Default;
    using ZenmeRex.Base.Interface;
    using System.Windows.Input;
    using ZenmeRex.ModelEntities;
    using static ZenmeRex.Language.LanguageLookup;

    /// <summary>
    /// Represent the rule for ThermalReportPreviewSaveViewModel Logic.
    /// </summary>
    /// <seealso cref="ZenmeRex.Base.Default.ZenmeRexCatelViewModelBase" />
    public class ThermalReportPreviewSaveViewModel : ZenmeRexCatelViewModelBase
    {
        /// <summary>
        /// Gets or sets the name of the report.
        /// </summary>
        /// <value>
        /// The name of the report.
        /// </value>
        public string ReportName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [save report].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [save report]; otherwise, <c>false</c>.
        /// </value>
        public bool SaveReport { get; set; }

        /// <summary>
        /// Gets or sets the save command.
        /// </summary>
        /// <value>
        /// The save command.
        /// </value>
        public ICommand SaveCommand { get; set; }
        /// <summary>
        /// Gets or sets the cancel command.
        /// </summary>
        /// <value>
        /// The cancel command.
        /// </value>
        public ICommand CancelCommand { get; set; }

        /// <summary>
        /// Called when [save command execute].
        /// </summary>
        /// <param name="obj">The object.</param>
        private void OnSaveCommandExecute(object obj)
        {
            // Set before closing so that whoever opened the dialog reads true once it has closed;
            // cancel leaves this at its default of false, which is how the two exits are told
            // apart.
            SaveReport = true;
            CloseViewModel(true);
        }

        /// <summary>
        /// Called when [cancel command execute].
        /// </summary>
        /// <param name="obj">The object.</param>
        private void OnCancelCommandExecute(object obj)
        {
            // Closes the same way as save; only SaveReport staying false marks this as a cancel.
            CloseViewModel(true);
        }

        /// <summary>
        /// Determines whether this instance [can execute save command] the specified object.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can execute save command] the specified object; otherwise, <c>false</c>.
        /// </returns>
        private bool CanExecuteSaveCommand(object obj)
        {
            // Only null and "" block saving; a name of spaces, such as "  ", still passes this
            // check.
            return !string.IsNullOrEmpty(ReportName);
        }

        /// <summary>
        /// Initializes the title.
        /// </summary>
        /// <param name="saveReportTemplateOptions">The save report template options.</param>
        private void InitTitle(SaveReportTemplateOptions saveReportTemplateOptions)
        {
            //if save report
            if (saveReportTemplateOptions == SaveReportTemplateOptions.SAVE_REPORT)
            {
                // Each option maps to one language key; an option not matched below leaves Title
                // as the base class set it.
                this.Title = GetString("SAVE_REPORT");
            }
            //if save report as
            else if (saveReportTemplateOptions == SaveReportTemplateOptions.SAVE_AS_REPORT)
            {
                this.Title = GetString("SAVE_REPORT_AS");
            }
            //if save template as
            else if (saveReportTemplateOptions == SaveReportTemplateOptions.SAVE_AS_TEMPLATE)
            {
                this.Title = GetString("SAVE_TEMPLATE_AS");
            }
            //if save template
            else if (saveReportTemplateOptions == SaveReportTemplateOptions.SAVE_TEMPLATE)
            {
                this.Title = GetString("SAVE_TEMPLATE");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ThermalReportPreviewSaveViewModel"/> class.
        /// </summary>
        public ThermalReportPreviewSaveViewModel(SaveReportTemplateOptions saveReportTemplateOptions = SaveReportTemplateOptions.SAVE_AS_REPORT) : base(null)
        {
            // The save command is only enabled while CanExecuteSaveCommand returns true, so
            // OnSaveCommandExecute never runs with a null or empty ReportName.
            SaveCommand = new RelayCommand(OnSaveCommandExecute, CanExecuteSaveCommand);
            CancelCommand = new RelayCommand(OnCancelCommandExecute);
            // Runs last, after the commands exist; with the default argument the title is the
            // "save report as" one.
            InitTitle(saveReportTemplateOptions);
        }
    }
}
