/*
 * Code-behind for a WPF user control whose constructor loads the companion XAML and adds no other
 * logic.
 */
using System.Windows;
using System.Windows.Controls;
using ZenmeRex.Desktop.ViewModels;

namespace ZenmeRex.Desktop.UserControls.InspectionRounds
{
    /// <summary>
    ///     Interaction logic for CreateInspectionRoundAssetInfoUserControl.xaml
    /// </summary>
    public partial class CreateInspectionRoundAssetInfoUserControl : UserControl
    {
        #region Constructors

        public CreateInspectionRoundAssetInfoUserControl()
        {
            // Must run first so the named elements from the markup exist.
            InitializeComponent();            
        }

        #endregion
    }
}
