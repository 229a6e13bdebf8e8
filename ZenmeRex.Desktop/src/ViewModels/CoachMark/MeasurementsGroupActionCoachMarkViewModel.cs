/*
 * Coach mark for Measurements group actions, with localized title and message text; of the three
 * arrows it sets, only the top-right one shows.
 */
using ZenmeRex.Language;

namespace ZenmeRex.Desktop.ViewModels.CoachMark
{
    public class MeasurementsGroupActionCoachMarkViewModel : CoachMarkControlBaseViewModel
    {
        public MeasurementsGroupActionCoachMarkViewModel()
        {
            TitleText = LanguageLookup.GetString("GROUP_ACTIONS");
            ContentText = LanguageLookup.GetString("GROUP_ACTIONS_MESSAGE");
            ShowTopLeftArrow = false;
            ShowTopRightArrow = true;
            ShowLeftArrow = false;
        }
    }
}
