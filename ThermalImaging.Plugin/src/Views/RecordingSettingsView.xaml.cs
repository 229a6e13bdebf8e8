/*
 * Recording settings window that passes its RecordingSettingsViewModel to the StyledWindow base
 * constructor and then loads its XAML-defined layout.
 */
using System.Windows;
using ThermalImaging.Plugin.ViewModels;
using ZenmeRex.UserControls.CustomControls;

namespace ThermalImaging.Plugin.Views
{
    /// <summary>
    /// Interaction logic for RecordingSettingsView.xaml
    /// </summary>
    public partial class RecordingSettingsView : StyledWindow
    {
        public RecordingSettingsView(RecordingSettingsViewModel recordingSettingsViewModel) : base(recordingSettingsViewModel)
        {
            InitializeComponent();
        }
    }
}
