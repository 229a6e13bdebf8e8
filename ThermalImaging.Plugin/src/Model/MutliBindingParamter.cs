/*
 * Carrier that MutliCommandParameterConverter fills with an image source view model and a selected
 * index.
 */
using ThermalImaging.Plugin.ViewModels;

namespace ThermalImaging.Plugin.Model
{
    public class MutliBindingParamter
    {
        public IrImageSourceViewModel ImageSource { get; set; }
        public int SelectedIndex { get; set; }
        public object listView;
    }
}
