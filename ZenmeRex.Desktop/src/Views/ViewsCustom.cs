/*
 * Code-behind for the app's windows: each dialog passes its view model to the StyledWindow base,
 * then loads its markup through InitializeComponent. The main window gets no view model from its
 * constructor and intercepts closing. If the import service reports a running download that the
 * user has not yet agreed to stop, the close is cancelled, a localized OK/Cancel prompt is
 * awaited, and on OK the download is cancelled and Close is called again.
 */
using System;
using System.Windows;
using ZenmeRex.UserControls.CustomControls;
using System.Windows.Controls;
using Catel.MVVM;
using Catel.IoC;
using Catel.Services;
using ZenmeRex.Desktop.Services;
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.Services.Messages;
using System.ComponentModel;
using ZenmeRex.Language;


namespace ZenmeRex.Desktop.Views
{
    public partial class ThermalReportPreviewSaveView : StyledWindow
    {
        /// <summary>
        /// The view model reaches the StyledWindow base before InitializeComponent loads the
        /// markup; each dialog view below follows the same pattern.
        /// </summary>
        public ThermalReportPreviewSaveView(ThermalReportPreviewSaveViewModel thermalReportPreviewSaveViewModel) : base(thermalReportPreviewSaveViewModel)
        {
            this.InitializeComponent();
        }
    }

    public partial class ThermalReportTemplateSelectionView : StyledWindow
    {
        public ThermalReportTemplateSelectionView(ThermalReportTemplateSelectionViewModel thermalReportTemplateSelectionViewModel) : base(thermalReportTemplateSelectionViewModel)
        {
            this.InitializeComponent();
        }
    }
    public partial class AboutView : StyledWindow
    {
        public AboutView(AboutViewModel viewModel) : base(viewModel)
        {
            this.InitializeComponent();
        }
    }
    public partial class ActivateToolSuccessView : StyledWindow
    {
        public ActivateToolSuccessView(ActivateToolSuccessViewModel viewModel) : base(viewModel)
        {
            this.InitializeComponent();
        }
    }
    public partial class ActivateToolView : StyledWindow
    {
        public ActivateToolView(ActivateToolViewModel viewModel) : base(viewModel)
        {
            this.InitializeComponent();
        }
    }
    public partial class EditProfileView : StyledWindow
    {
        public EditProfileView(EditProfileViewModel viewModel) : base(viewModel)
        {
            this.InitializeComponent();
        }
    }
    public partial class ExportMeasurementView : StyledWindow
    {
        public ExportMeasurementView(ExportMeasurementViewModel exportMeasurementViewModel) : base(exportMeasurementViewModel)
        {
            this.InitializeComponent();
        }
    }
    public partial class FeatureTogglesUpdateView : StyledWindow
    {
        public FeatureTogglesUpdateView(FeatureTogglesUpdateViewModel viewModel) : base(viewModel)
        {
            this.InitializeComponent();
        }
    }
    public partial class MainView : StyledWindow
    {
        public MainView() : base(null)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set only after the user picks OK, so the re-entrant Close call skips the prompt; it is
        /// never cleared, so the check is skipped for this instance from then on.
        /// </summary>
        private bool _downloadCloseConfirmed;

        /// <summary>
        /// While a download runs, closing is held back before the first await; once the user
        /// confirms, the download is stopped and the window is closed again.
        /// </summary>
        protected override async void OnClosing(CancelEventArgs e)
        {
            // A view model already marked closed skips the download check entirely.
            if (ViewModel.IsClosed)
            {
                base.OnClosing(e);
                return;
            }
            var importService = ServiceLocator.Default.ResolveType<IImportService>();
            if (importService.IsDownloading && !_downloadCloseConfirmed)
            {
                // Cancel has to be set before the first await, because the closing event has
                // returned by the time the awaited prompt completes.
                e.Cancel = true;
                base.OnClosing(e);
                var result = await ServiceLocator.Default.ResolveType<IApplicationMessageService>().Show(LanguageLookup.GetString("CANT_CLOSE_APP_BECAUSE_DOWNLOAD_IN_PROGRESS"), LanguageLookup.GetString("DOWNLOAD_PROGRESS"), MessageButton.OKCancel, MessageImage.None);
                if (result == MessageResult.Cancel)
                {
                    // Cancel keeps the window open and lets the download continue.
                    return;
                }
                if (result == MessageResult.OK)
                {
                    ServiceLocator.Default.ResolveType<IImportService>().CancelDownload();
                    _downloadCloseConfirmed = true;
                    // Close re-enters OnClosing; with the flag set, control falls through to the
                    // base handler and the window closes.
                    Close();
                }
                // Any result other than OK also leaves the window open.
                return;
            }
            base.OnClosing(e);
        }
    }
}
