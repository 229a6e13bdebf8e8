// Stand-in for Catel's view model closing arguments (not served by the registry).
using System;

namespace Catel.MVVM
{
    public partial class ViewModelClosedEventArgs : EventArgs
    {
        public ViewModelClosedEventArgs(ViewModelBase viewModel, bool? result)
        {
            Result = result;
        }

        public bool? Result { get; }
    }
}
