// Stand-in for Catel's view model manager (not served by the registry): the live view models,
// each added when built and removed when closed, looked up by type.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Catel.MVVM
{
    public partial class ViewModelManager
    {
        private static readonly List<WeakReference<IViewModel>> ViewModels = new List<WeakReference<IViewModel>>();

        internal static void RegisterViewModelInstance(IViewModel viewModel)
        {
            lock (ViewModels)
            {
                ViewModels.Add(new WeakReference<IViewModel>(viewModel));
            }
        }

        internal static void UnregisterViewModelInstance(IViewModel viewModel)
        {
            lock (ViewModels)
            {
                ViewModels.RemoveAll(w => !w.TryGetTarget(out var target) || ReferenceEquals(target, viewModel));
            }
        }

        /// <summary>The first live view model of that type (or derived from it), or null.</summary>
        public static IViewModel GetFirstOrDefaultInstance(Type viewModelType)
        {
            lock (ViewModels)
            {
                return ViewModels.Select(w => w.TryGetTarget(out var target) ? target : null)
                    .FirstOrDefault(v => v != null && !v.IsClosed && viewModelType.IsInstanceOfType(v));
            }
        }
    }

    public abstract partial class ViewModelBase
    {
        protected ViewModelBase()
        {
            ViewModelManager.RegisterViewModelInstance(this);
            Closed += (sender, e) => ViewModelManager.UnregisterViewModelInstance(this);
        }
    }
}
