using ZenmeRex.Base.Default;

namespace ThermalImaging.Plugin.ViewModels
{
    /// <summary>
    /// Common base for the plugin's view models. It passes null to ZenmeRexCatelViewModelBase, so
    /// subclasses create themselves without a model argument.
    /// </summary>
    public abstract class ThermalImagingPluginViewModelBase : ZenmeRexCatelViewModelBase
    {

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the ThermalImagingPluginViewModelBase class.
        /// </summary>
        protected ThermalImagingPluginViewModelBase()

            : base(null)
        {
        }


        #endregion

    }
}
