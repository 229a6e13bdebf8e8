// Stand-in for Catel's WPF controls (not served): the user control views derive from and the grid
// that lays its children out. Like Catel's, a user control whose DataContext is not its view model
// makes one by name (…UserControls.X / …Views.X -> …ViewModels.XViewModel, X also without a
// trailing Control, UserControl or View), the view model of its place being its parent, and shows it
// as the DataContext of its content.
using System;
using System.Linq;
using System.Windows;
using Catel.IoC;
using Catel.MVVM;

namespace Catel.Windows.Controls
{
    public partial class UserControl : System.Windows.Controls.UserControl
    {
        public UserControl()
        {
            Loaded += (sender, e) => EnsureViewModel();
            DataContextChanged += (sender, e) =>
            {
                if (IsLoaded)
                {
                    EnsureViewModel();
                }
            };
        }

        /// <summary>The view model the control shows.</summary>
        public IViewModel ViewModel { get; private set; }

        private void EnsureViewModel()
        {
            var viewModelType = ResolveViewModel(GetType());
            if (viewModelType == null || viewModelType.IsInstanceOfType(DataContext))
            {
                ViewModel = DataContext as IViewModel;
                return;
            }
            if (viewModelType.IsInstanceOfType(ViewModel))
            {
                return;
            }
            ViewModel = (IViewModel)ServiceLocator.Default.ResolveType(viewModelType);
            (ViewModel as ViewModelBase)?.SetParentViewModel(DataContext as IViewModel);
            if (Content is FrameworkElement content)
            {
                content.DataContext = ViewModel;
            }
        }

        private static Type ResolveViewModel(Type viewType)
        {
            var name = viewType.FullName.Replace(".UserControls.", ".ViewModels.").Replace(".Views.", ".ViewModels.");
            var names = new[] { "UserControl", "Control", "View" }.Where(name.EndsWith)
                .Select(suffix => name.Substring(0, name.Length - suffix.Length)).Prepend(name);
            return names.Select(n => viewType.Assembly.GetType(n + "ViewModel"))
                .FirstOrDefault(t => t != null && typeof(IViewModel).IsAssignableFrom(t));
        }
    }

    public partial class StackGrid : System.Windows.Controls.Grid
    {
    }
}
