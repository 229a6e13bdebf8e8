// Stand-in for Catel's MVVM layer (not served by the registry): closing a view model, which
// raises Closed once with the result, around the OnClosing / OnClosed overrides.
using System;
using System.Threading.Tasks;

namespace Catel.MVVM
{
    public abstract partial class ViewModelBase
    {
        public event EventHandler<ViewModelClosedEventArgs> Closed;

        public bool IsClosed { get; private set; }

        /// <summary>
        /// Closes the view model once: OnClosing, then the Closed event, then OnClosed with the
        /// result. The task is complete when it returns.
        /// </summary>
        public Task<bool> CloseViewModel(bool? result)
        {
            if (IsClosed)
            {
                return Task.FromResult(true);
            }
            OnClosing();
            IsClosed = true;
            Closed?.Invoke(this, new ViewModelClosedEventArgs(this, result));
            OnClosed(result);
            return Task.FromResult(true);
        }

        protected virtual void OnClosing()
        {
        }

        protected virtual void OnClosed(bool? result)
        {
        }
    }
}
