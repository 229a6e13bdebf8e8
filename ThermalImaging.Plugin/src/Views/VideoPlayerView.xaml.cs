/*
 * Video player window that passes its VideoPlayerViewModel to the StyledWindow base constructor
 * and then loads its XAML layout, adding no logic.
 */
using ZenmeRex.UserControls.CustomControls;
using ThermalImaging.Plugin.ViewModels;
using System.Windows;

namespace ThermalImaging.Plugin.Views
{
    /// <summary>
    /// Interaction logic for VideoPlayerView.xaml
    /// </summary>
    public partial class VideoPlayerView : ZenmeRex.UserControls.CustomControls.StyledWindow
    {
        public VideoPlayerView(VideoPlayerViewModel videoPlayerViewModel) : base(videoPlayerViewModel)
        {
            InitializeComponent();
        }
    }
}
