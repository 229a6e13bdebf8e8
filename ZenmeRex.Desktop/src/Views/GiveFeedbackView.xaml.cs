/*
 * Code-behind for a styled feedback window. The constructor hands its view model to the
 * StyledWindow base constructor. It then builds the XAML-defined content and adds no further
 * members.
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
    /// Interaction logic for GiveFeedbackView.xaml
    /// </summary>
    public partial class GiveFeedbackView : ZenmeRex.UserControls.CustomControls.StyledWindow
    {

        #region Constructors

        // ****************************************************************************
        /// <summary>
        /// .CTOR
        /// </summary>
        public GiveFeedbackView(GiveFeedbackViewModel giveFeedbackViewModel) : base(giveFeedbackViewModel)
        {
            // Runs after the base constructor, so anything the base did with the view model is
            // already in place.
            InitializeComponent();
        }

        #endregion Constructors
    }
}
