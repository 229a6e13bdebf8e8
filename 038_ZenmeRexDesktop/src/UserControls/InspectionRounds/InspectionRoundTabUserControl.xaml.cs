using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.InspectionRounds
{
    public partial class InspectionRoundTabUserControl : UserControl
    {
        public InspectionRoundTabUserControl()
        {
            InitializeComponent();
        }
    }
}
