// Stand-in for Catel's UI visualizer contract (not served by the registry): whether a window is
// registered for a view model type.
using System;

namespace Catel.Services
{
    public partial interface IUIVisualizerService
    {
        bool IsRegistered(Type viewModelType);
    }
}
