// Stand-in for Catel's UI visualizer (not served): whether a window is registered for a view model
// type.
using System;

namespace Catel.Services
{
    public partial class UIVisualizerService
    {
        public bool IsRegistered(Type viewModelType)
        {
            lock (_windows)
            {
                return _windows.ContainsKey(viewModelType.FullName);
            }
        }
    }
}
