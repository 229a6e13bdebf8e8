namespace ZenmeRex.UserControls
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ToastMessage.xaml
    /// </summary>
    public partial class ToastMessage : UserControl
    {
        /// <summary>
        /// Its XAML root is named UI_Audio_Notes, the same name AudioControl uses.
        /// </summary>
        public ToastMessage()
        {
            InitializeComponent();
        }
    }
}
