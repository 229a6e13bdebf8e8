/*
 * Configures the explorer view coach mark with localized title and message, showing only the
 * top-right arrow; its title is one the base GetLogTrack overload matches.
 */
using System.Text;
using LanguageLookup = ZenmeRex.Language.LanguageLookup;

namespace ZenmeRex.Desktop.ViewModels
{
    public class MeasurementsExplorerViewCoachMarkViewModel : CoachMarkControlBaseViewModel
    {
        public MeasurementsExplorerViewCoachMarkViewModel()
        {
            TitleText = LanguageLookup.GetString("EXPLORER_VIEW");
            ContentText = LanguageLookup.GetString("EXPLORER_VIEW_MESSAGE");
            ShowTopLeftArrow = false;
            ShowTopRightArrow = true;
            ShowLeftArrow = false;
        }
    }
}
