/*
 * Gives a full-screen view a view model that holds an existing RemoteDisplayPhantomViewModel, so
 * the view binds to that same instance rather than a new one.
 */
namespace ThermalImaging.Plugin.ViewModels
{
    public class FullScreenViewModel : ThermalImagingPluginViewModelBase
    {
        private RemoteDisplayPhantomViewModel _remoteDisplayPhantomViewModel;
        public FullScreenViewModel(RemoteDisplayPhantomViewModel viewModel)
        {
            this.RemoteDisplayPhantomViewModel = viewModel;
        }

        /// <summary>
        /// Property is introduced to hold RemoteDisplayPhantomViewModel instance
        /// </summary>
        public RemoteDisplayPhantomViewModel RemoteDisplayPhantomViewModel
        {
            get { return _remoteDisplayPhantomViewModel; }
            set
            {
                // Raising the change afterwards lets bindings follow when the instance is
                // replaced.
                _remoteDisplayPhantomViewModel = value;
                RaisePropertyChanged(nameof(RemoteDisplayPhantomViewModel));
            }
        }

    }
}
