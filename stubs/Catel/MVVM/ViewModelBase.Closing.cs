// Stand-in for Catel's MVVM layer (not served by the registry): closing a view model, which
// raises Closed once with the result.
using System;

namespace Catel.MVVM
{
    public abstract partial class ViewModelBase
    {
        public event EventHandler<ViewModelClosedEventArgs> Closed;

        public bool IsClosed { get; private set; }

        public void CloseViewModel(bool? result)
        {
            if (IsClosed)
            {
                return;
            }
            IsClosed = true;
            Closed?.Invoke(this, new ViewModelClosedEventArgs(this, result));
        }
    }
}
