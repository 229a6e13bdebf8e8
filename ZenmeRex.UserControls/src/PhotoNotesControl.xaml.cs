namespace ZenmeRex.UserControls
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for PhotoNotesControl.xaml
    /// </summary>
    public partial class PhotoNotesControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PhotoNotesControl"/> class. 
        /// </summary>
        public PhotoNotesControl()
        {
            // Uses the same layout and element names as MeasurementInfoPhotoNotesControl.
            InitializeComponent();
        }
    }
}
