/*
 * Tool info view model for an acoustic imager; it sets the camera name from a localized string
 * formatted with the tool's model.
 */
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Tools;
using ZenmeRex.Desktop.ViewModels.Tools.Interface;
using ZenmeRex.Language;

namespace ZenmeRex.Desktop.ViewModels.Tools.Default
{
    public class AcousticImagerToolInfoViewModel : ToolInfoViewModel, IAcousticImagerToolInfoViewModel
    {
        public AcousticImagerToolInfoViewModel(ITool tool) : base(tool)
        {
                CameraName = LanguageLookup.GetString("SELMETRA_ACOUSTIC_IMAGER", new[] { tool.Model });
        }
    }
}
