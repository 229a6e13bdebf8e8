namespace ZenmeRex.UserControls
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for NotesControl.xaml
    /// </summary>
    public partial class NotesControl : UserControl
    {
        /// <summary>
        /// Declares a multi-line watermark text box with clear and add buttons above the note list;
        /// there is no code-behind logic.
        /// </summary>
        public NotesControl()
        {
            InitializeComponent();
        }
    }
}
