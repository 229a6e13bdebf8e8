using System.Windows;

namespace RexTool.Plugin.View
{
    /// <summary>
    /// Shows the firmware download of DownloadProgressViewModel; the visualizer service sets the
    /// view model as DataContext.
    /// </summary>
    public partial class DownloadProgressView : Window
    {
        public DownloadProgressView()
        {
            InitializeComponent();
        }
    }
}
