/*
 * Coachmark for report creation: sets localized title and body text and shows only the top-right
 * arrow of the base coachmark control.
 */
using ZenmeRex.Language;

namespace ZenmeRex.Desktop.ViewModels
{
    public class ReportCreateCoachMarkViewModel: CoachMarkControlBaseViewModel
    {
        public ReportCreateCoachMarkViewModel()
        {
            TitleText = LanguageLookup.GetString("REPORT_COACHMARK_TITLE");
            ContentText = LanguageLookup.GetString("REPORT_COACHMARK");
            ShowTopLeftArrow = false;
            ShowTopRightArrow = true;
            ShowLeftArrow = false;
        }
    }
}
