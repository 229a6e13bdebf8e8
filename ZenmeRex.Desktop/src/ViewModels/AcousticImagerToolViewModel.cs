/*
 * Adapts a tool to the shared tool view model, turning off registration, remote control and memory
 * clearing, and supplying its own info container.
 */
using LanguageLookup = ZenmeRex.Language.LanguageLookup;
using ZenmeRex.Desktop.ViewModels.Tools.Default;
using ZenmeRex.Desktop.ViewModels.Tools.Interface;
using ZenmeRex.Services.Tools;

namespace ZenmeRex.Desktop.ViewModels
{
	public class AcousticImagerToolViewModel : ToolViewModel, IAcousticImagerToolViewModel
	{
        /// <summary>
        /// Base hook override: the info container wraps a tool-specific info view model built from
        /// Tool.
        /// </summary>
        protected override void CreateToolInfoViewModel()
        {
            _toolInfoContainerViewModel = new ToolInfoContainerViewModel(new AcousticImagerToolInfoViewModel(Tool));
        }
        
        public AcousticImagerToolViewModel(ITool tool) : base(tool, null, null)
		{
			CanRegisterTool = false;
			CanRemoteControl = false;
			CanClearMemory = false;
		}
    }
}
