/*
 * Configures the connect-tool coach mark with localized title and content, showing only the
 * top-left arrow; the base GetLogTrack overload maps its title to a display count.
 */
using System.Text;
using LanguageLookup = ZenmeRex.Language.LanguageLookup;

namespace ZenmeRex.Desktop.ViewModels
{
    public class MeasurementsToolsCoachMarkViewModel :CoachMarkControlBaseViewModel
    {
        public MeasurementsToolsCoachMarkViewModel() 
        {
            TitleText = LanguageLookup.GetString("CONNECT_TOOL");
            ContentText = LanguageLookup.GetString("CONNECT_TOOL_CONTENT");
            ShowTopLeftArrow = true;
            ShowTopRightArrow = false;
            ShowLeftArrow = false;
        }
    }
}
