using System.Windows;
using ZenmeRex.Desktop.ViewModels;

namespace ZenmeRex.Desktop.Views
{
    /// <summary>
    /// Interaction logic for AssetFullScreenImageView.xaml
    /// </summary>
    public partial class AssetFullScreenImageView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AssetFullScreenImageView"/> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        public AssetFullScreenImageView(AssetFullScreenImageViewModel viewModel)
        {
            // This window derives from plain Window rather than StyledWindow, so nothing links the
            // view model automatically.
            InitializeComponent();
            // Set after InitializeComponent so the image and arrow buttons already exist when
            // their bindings resolve.
            DataContext = viewModel;
        }

        /// <summary>
        /// Handles the Click event of the Close control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Wired from the close button in the markup; only this button has a handler in this
            // file.
            Close();
        }
    }
}
