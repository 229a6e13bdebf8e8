/*
 * DevExpress behavior that enables check-as-you-type spelling on the element only while the input
 * language and the element's spelling culture share a parent culture, rechecked on each
 * input-language change.
 */
using System.Windows;
using System.Windows.Input;
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.SpellChecker;

namespace ZenmeRex.UserControls.Helpers
{
    public class SpellCheckingDisablingBehavior : Behavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                SpellingSettings.SetCheckAsYouType(AssociatedObject, GetIsEnabled());
                InputLanguageManager.Current.InputLanguageChanged += OnInputLanguageChanged;
            }));
        }

        protected override void OnDetaching()
        {
            InputLanguageManager.Current.InputLanguageChanged -= OnInputLanguageChanged;
            base.OnDetaching();
        }

        private void OnInputLanguageChanged(object sender, InputLanguageEventArgs e)
        {
            SpellingSettings.SetCheckAsYouType(AssociatedObject, GetIsEnabled());
        }

        private bool GetIsEnabled()
        {
            // Compares parent cultures, so en-GB input with an en-US checker gives "en" on both
            // sides and enables checking, while de-DE input disables it.
            return InputLanguageManager.Current.CurrentInputLanguage.Parent.Equals(SpellingSettings.GetCulture(AssociatedObject).Parent);
        }
    }
}
