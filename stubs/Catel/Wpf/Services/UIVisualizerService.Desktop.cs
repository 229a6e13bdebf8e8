// Stand-in for Catel's UI visualizer (not served): shows the window registered for a view model,
// or the one its name leads to (…ViewModels.XViewModel -> …Views.XView / XWindow / X), as a dialog
// with the view model as its DataContext; the window closes when its view model does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Catel.MVVM;

namespace Catel.Services
{
    public partial class UIVisualizerService : IUIVisualizerService
    {
        private readonly Dictionary<string, Type> _windows = new Dictionary<string, Type>();

        public void Register(Type viewModelType, Type windowType, bool throwExceptionIfExists = true)
        {
            lock (_windows)
            {
                if (_windows.ContainsKey(viewModelType.FullName) && throwExceptionIfExists)
                {
                    throw new InvalidOperationException($"A window is already registered for '{viewModelType.FullName}'");
                }
                _windows[viewModelType.FullName] = windowType;
            }
        }

        public bool Unregister(Type viewModelType)
        {
            return Unregister(viewModelType.FullName);
        }

        public bool Unregister(string name)
        {
            lock (_windows)
            {
                return _windows.Remove(name);
            }
        }

        public bool? ShowDialog(object viewModel)
        {
            return ShowDialog(viewModel, null);
        }

        public bool? ShowDialog(object viewModel, EventHandler<UICompletedEventArgs> completedProc)
        {
            var window = CreateWindow(viewModel);
            var result = window.ShowDialog();
            // The args are built here without the view model and the dialog result, which Catel's
            // UICompletedEventArgs carry to the callback.
            completedProc?.Invoke(this, new UICompletedEventArgs());
            return result;
        }

        public Task<bool?> ShowDialogAsync(object viewModel, EventHandler<UICompletedEventArgs> completedProc = null)
        {
            return Task.FromResult(ShowDialog(viewModel, completedProc));
        }

        public Type GetWindowType(Type viewModelType)
        {
            for (var type = viewModelType; type != null; type = type.BaseType)
            {
                lock (_windows)
                {
                    if (_windows.TryGetValue(type.FullName, out var registered))
                    {
                        return registered;
                    }
                }
            }
            var name = viewModelType.FullName.Replace(".ViewModels.", ".Views.");
            name = name.EndsWith("ViewModel") ? name.Substring(0, name.Length - "ViewModel".Length) : name;
            var assemblies = new[] { viewModelType.Assembly }.Concat(AppDomain.CurrentDomain.GetAssemblies());
            return assemblies.Select(a => a.GetType(name + "View") ?? a.GetType(name + "Window") ?? a.GetType(name)).FirstOrDefault(t => t != null && typeof(Window).IsAssignableFrom(t));
        }

        private Window CreateWindow(object viewModel)
        {
            var windowType = GetWindowType(viewModel.GetType())
                ?? throw new InvalidOperationException($"No window is registered for '{viewModel.GetType().FullName}'");
            var constructor = windowType.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == 1 && c.GetParameters()[0].ParameterType.IsInstanceOfType(viewModel));
            var window = (Window)(constructor != null ? constructor.Invoke(new[] { viewModel }) : Activator.CreateInstance(windowType));
            window.DataContext = viewModel;
            window.Owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive && w != window);
            if (viewModel is IViewModel closable)
            {
                // Like Catel's window, the window closes with the view model's result when the view model closes.
                closable.Closed += (sender, e) => window.Dispatcher.Invoke(() =>
                {
                    if (window.IsVisible)
                    {
                        window.DialogResult = e.Result;
                    }
                });
            }
            return window;
        }
    }

    public partial class DispatcherService : IDispatcherService
    {
        private static System.Windows.Threading.Dispatcher Dispatcher
        {
            get { return Application.Current?.Dispatcher ?? System.Windows.Threading.Dispatcher.CurrentDispatcher; }
        }

        /// <summary>
        /// onlyInvokeWhenNoAccess is ignored here. WPF's Dispatcher.Invoke runs the action at once
        /// when called on its own thread, so this acts as Catel's does for either value.
        /// </summary>
        public void Invoke(Action action, bool onlyInvokeWhenNoAccess = false)
        {
            if (Dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                Dispatcher.Invoke(action);
            }
        }

        public void BeginInvoke(Action action, bool onlyBeginInvokeWhenNoAccess = false)
        {
            if (onlyBeginInvokeWhenNoAccess && Dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                Dispatcher.BeginInvoke(action);
            }
        }
    }
}
