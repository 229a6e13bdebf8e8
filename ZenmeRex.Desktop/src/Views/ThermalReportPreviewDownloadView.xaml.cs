/*
 * Code-behind for a styled window tied to the thermal report preview-and-download view model. The
 * constructor passes that view model to the StyledWindow base constructor, then builds the
 * XAML-defined content. No further members are defined, so the behavior lives in the XAML and the
 * view model.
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

    using System.Xml.Serialization;

using DevExpress.XtraReports.UI;
    #endregion

    /// <summary>
    /// Interaction logic for ThermalReportPreviewDownloadView.xaml
    /// </summary>
    public partial class ThermalReportPreviewDownloadView : ZenmeRex.UserControls.CustomControls.StyledWindow
    {

        #region Constructors

        // ****************************************************************************
        /// <summary>
        /// .CTOR
        /// </summary>
        public ThermalReportPreviewDownloadView(ThermalReportPreviewDownloadViewModel thermalReportPreviewDownloadViewModel) : base(thermalReportPreviewDownloadViewModel)
        {
            // Runs after the base constructor has received the view model, so XAML elements are
            // created afterwards.
            InitializeComponent();
        }
        #endregion Constructors
    }
}
