/*
 * Configures the edit-measurement coach mark with localized title and body text, showing only the
 * left arrow; properties and analytics come from the base class.
 */
using ZenmeRex.Language;
using System.Text;

namespace ZenmeRex.Desktop.ViewModels
{
    public class MeasurementsEditCoachMarkViewModel : CoachMarkControlBaseViewModel
    {
        public MeasurementsEditCoachMarkViewModel()
        {
            TitleText = LanguageLookup.GetString("EDIT_MEASUREMENT");
            ContentText = LanguageLookup.GetString("EDIT_MEASUREMENT_CONTENT");
            ShowTopLeftArrow = false;
            ShowTopRightArrow = false;
            ShowLeftArrow = true;
        }
    }
}
