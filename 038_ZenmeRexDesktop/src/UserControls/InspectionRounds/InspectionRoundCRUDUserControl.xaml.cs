using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.InspectionRounds
{
    /// <summary>
    /// Interaction logic for InspectionRoundCRUDUserControl.xaml
    /// </summary>
    public partial class InspectionRoundCRUDUserControl : UserControl
    {
        /// <summary>
        /// Loads an empty grid; this control shows nothing until content is added to the XAML.
        /// </summary>
        public InspectionRoundCRUDUserControl()
        {
            InitializeComponent();
        }
    }
}
