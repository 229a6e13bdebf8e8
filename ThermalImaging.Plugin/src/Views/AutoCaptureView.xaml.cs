/*
 * Auto-capture window. The view-model constructor hands AutoCaptureViewModel to the StyledWindow
 * base and loads the XAML; the settings constructor only calls the parameterless base.
 */
using Catel.MVVM;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin;
using ZenmeRex.UserControls.CustomControls;
using ThermalImaging.Plugin.ViewModels;


namespace ThermalImaging.Plugin.Views
{
    /// <summary>
    /// Interaction logic for AutoCaptureView.xaml
    /// </summary>
    public partial class AutoCaptureView : StyledWindow
    {
        public AutoCaptureView(AutoCaptureViewModel autoCaptureViewModel)
            : base(autoCaptureViewModel)
        {
            InitializeComponent();
        }


        public AutoCaptureView(AutoCaptureSettings autoCapture)
            : base()
        {
        }
    }
}
