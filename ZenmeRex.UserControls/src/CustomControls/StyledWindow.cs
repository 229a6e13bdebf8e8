using System.Windows;

namespace ZenmeRex.UserControls.CustomControls
{
    /// <summary>
    /// Base window of the application's dialogs; a window given a view model binds its XAML to it.
    /// </summary>
    public partial class StyledWindow : Window
    {
        public StyledWindow()
        {
        }

        public StyledWindow(object viewModel)
            : this()
        {
            DataContext = viewModel;
        }
    }
}
