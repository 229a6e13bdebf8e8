using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ZenmeRex.Desktop.UserControls
{
    public partial class MeasurementsTab
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MeasurementsTab"/> class.
        /// </summary>
        public MeasurementsTab()
        {
            // Builds the named parts declared in the markup; fields such as UI_List_Measurements
            // stay null until this runs.
            InitializeComponent();
        }
    }
}
