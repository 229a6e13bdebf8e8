/*
 * Coachmark for downloading from a tool: sets localized title and body text and shows only the
 * top-right arrow of the base coachmark.
 */
using ZenmeRex.Language;

namespace ZenmeRex.Desktop.ViewModels
{
    public class ToolsDownloadCoachMarkViewModel: CoachMarkControlBaseViewModel
    {

        public ToolsDownloadCoachMarkViewModel()
        {
            TitleText = LanguageLookup.GetString("DOWNLOAD_COACHMARK_TITLE");
            ContentText = LanguageLookup.GetString("DOWNLOAD_COACHMARK");
            ShowTopLeftArrow = false;
            ShowTopRightArrow = true;
            ShowLeftArrow = false;
        }
    }
}
