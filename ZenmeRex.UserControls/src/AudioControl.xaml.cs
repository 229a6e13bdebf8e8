namespace ZenmeRex.UserControls
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for AudioControl.xaml
    /// </summary>
    public partial class AudioControl : UserControl
    {
        /// <summary>
        /// The play, volume, import, export and delete buttons are declared in XAML with no
        /// handlers here.
        /// </summary>
        public AudioControl()
        {
            InitializeComponent();
        }
    }
}
