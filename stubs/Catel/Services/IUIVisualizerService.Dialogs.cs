// Stand-in for Catel's UI visualizer contract (not served by the registry): registering a view
// for a view model type and showing it as a dialog.
using System;

namespace Catel.Services
{
    public partial interface IUIVisualizerService
    {
        void Register(Type viewModelType, Type windowType, bool throwExceptionIfExists = true);

        bool Unregister(Type viewModelType);

        bool? ShowDialog(object viewModel);
    }
}
