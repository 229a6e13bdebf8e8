/*
 * Styled window for the thermal image report. Its view model goes to the StyledWindow base
 * constructor. After the XAML loads, the view model is subscribed to the window's Closing event.
 */
namespace ZenmeRex.Desktop.Views
{
    #region Using Directives


    using System.Windows;
    using System.Windows.Controls;
    using Catel.MVVM;

    using ZenmeRex.Desktop.ViewModels;

    using DevExpress.Xpf.Core;

    using DevExpress.Mvvm.UI.Interactivity;

    #endregion

    /// <summary>
    /// Interaction logic for ThermalImageReportView.xaml
    /// </summary>
    public partial class ThermalImageReportView : ZenmeRex.UserControls.CustomControls.StyledWindow
    {

        #region Constructors

        // ****************************************************************************
        /// <summary>
        /// .CTOR
        /// </summary>
        public ThermalImageReportView(ThermalImageReportViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();

            // Reads DataContext rather than the constructor argument; the type check skips
            // subscription when it is null or another type. The handler receives CancelEventArgs
            // and so can veto closing.
            if(DataContext is ThermalImageReportViewModel)
                this.Closing += (DataContext as ThermalImageReportViewModel).ReportViewClosing;
        }

        #endregion Constructors
    }
}
