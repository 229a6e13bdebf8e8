// Stand-in for Catel's WPF controls (not served): the user control views derive from and the grid
// that lays its children out. Like Catel's, a user control whose DataContext is not its view model
// makes one by name (…UserControls.X / …Views.X -> …ViewModels.XViewModel, X also without a
// trailing Control, UserControl or View) and shows it as the DataContext of its content; the
// control's own DataContext stays the one of its place. As Catel's view model factory does, a view
// model with a constructor whose first parameter takes that DataContext (its model) is built with
// the DataContext first and its other parameters from the ServiceLocator, its parent being the view
// model of the catel user control around it; when the DataContext changes it is closed (and built
// again for a new model). Any other view model comes from the ServiceLocator, the view model of its place
// being its parent.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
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

        private object _model;

        private void EnsureViewModel()
        {
            var viewModelType = ResolveViewModel(GetType());
            if (viewModelType == null || viewModelType.IsInstanceOfType(DataContext))
            {
                ViewModel = DataContext as IViewModel;
                return;
            }
            if (viewModelType.IsInstanceOfType(ViewModel) && (_model == null || ReferenceEquals(_model, DataContext)))
            {
                return;
            }
            var hadModel = _model != null;
            if (hadModel)
            {
                (ViewModel as ViewModelBase)?.CloseViewModel(null);
                ViewModel = null;
                _model = null;
            }
            var constructor = DataContext == null ? null : viewModelType.GetConstructors()
                .FirstOrDefault(c => c.GetParameters().FirstOrDefault()?.ParameterType.IsInstanceOfType(DataContext) == true);
            if (constructor != null)
            {
                _model = DataContext;
                var values = constructor.GetParameters().Skip(1).Select(p => ServiceLocator.Default.ResolveType(p.ParameterType));
                ViewModel = (IViewModel)constructor.Invoke(values.Prepend(DataContext).ToArray());
                (ViewModel as ViewModelBase)?.SetParentViewModel(ParentControl()?.ViewModel);
            }
            else if (!hadModel)
            {
                ViewModel = (IViewModel)ServiceLocator.Default.ResolveType(viewModelType);
                (ViewModel as ViewModelBase)?.SetParentViewModel(DataContext as IViewModel);
            }
            if (Content is FrameworkElement content)
            {
                content.DataContext = ViewModel;
            }
        }

        private UserControl ParentControl()
        {
            var parent = VisualTreeHelper.GetParent(this);
            while (parent != null && !(parent is UserControl))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            return (UserControl)parent;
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
