/*
 * Adds a bindable FpsVisibility flag to the remote display view model, starting collapsed. The
 * tool and camera model go unchanged to the base constructor.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Analytics.Default;
using ZenmeRex.Services.Analytics;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.MixPanelAnalytics;
using ZenmeRex.Services.SoftwareUpdate;
using System.Windows;

namespace ThermalImaging.Plugin.ViewModels
{
    public class RemoteDisplayRomulusViewModel : RemoteDisplayViewModel
    {
        private Visibility _fpsVisibility = Visibility.Collapsed;

        public RemoteDisplayRomulusViewModel(ZenmeRex.Services.Tools.IRemoteToolType toolType, string CameraModel = null) : base(toolType, CameraModel)
        {
        }

        public Visibility FpsVisibility
        {
            get { return _fpsVisibility; }
            // Every set raises the FpsVisibility change notification, even when the value is the
            // same.
            set
            {
                _fpsVisibility = value;
                RaisePropertyChanged("FpsVisibility");
            }
        }
    }
}
