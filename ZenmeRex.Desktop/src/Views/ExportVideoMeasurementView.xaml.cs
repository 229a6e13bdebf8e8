/*
 * Code-behind for a styled window tied to the export-video-measurement view model. The constructor
 * passes that view model to the StyledWindow base constructor. No other members are defined, so
 * the window's behavior comes from its XAML and the view model.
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
    
    using DevExpress.Pdf;

    #endregion

    /// <summary>
    /// Interaction logic for ExportVideoMeasurementView.xaml
    /// </summary>
    public partial class ExportVideoMeasurementView : ZenmeRex.UserControls.CustomControls.StyledWindow
    {

        #region Constructors

        // ****************************************************************************
        /// <summary>
        /// .CTOR
        /// </summary>
        public ExportVideoMeasurementView(ExportVideoMeasurementViewModel exportVideoMeasurementViewModel) : base(exportVideoMeasurementViewModel)
        {
            // Builds the controls declared in the XAML. This runs after the base constructor has
            // received the view model.
            InitializeComponent();
        }
        #endregion Constructors
    }
}
