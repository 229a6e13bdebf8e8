/*
 * Gemini remote display window that passes its RemoteDisplayGeminiViewModel to the StyledWindow
 * base constructor, then loads its XAML layout, adding no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using ZenmeRex.UserControls.CustomControls;
using ThermalImaging.Plugin.ViewModels;
using ThermalImaging.Plugin.Model;

namespace ThermalImaging.Plugin.Views
{
    /// <summary>
    /// Interaction logic for RemoteDisplayGeminiView.xaml
    /// </summary>
    public partial class RemoteDisplayGeminiView : StyledWindow
    {
        public RemoteDisplayGeminiView(RemoteDisplayGeminiViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
