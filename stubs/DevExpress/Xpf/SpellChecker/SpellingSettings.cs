// Stand-in for the DevExpress WPF spell checker settings (DevExpress not served): the attached
// "check as you type" switch and dictionary culture of an element; no spelling is checked.
using System.Globalization;
using System.Windows;

namespace DevExpress.Xpf.SpellChecker
{
    public static partial class SpellingSettings
    {
        public static readonly DependencyProperty CheckAsYouTypeProperty =
            DependencyProperty.RegisterAttached("CheckAsYouType", typeof(bool), typeof(SpellingSettings));

        public static readonly DependencyProperty CultureProperty =
            DependencyProperty.RegisterAttached("Culture", typeof(CultureInfo), typeof(SpellingSettings), new PropertyMetadata(CultureInfo.CurrentCulture));

        public static void SetCheckAsYouType(DependencyObject element, bool value)
        {
            element.SetValue(CheckAsYouTypeProperty, value);
        }

        public static CultureInfo GetCulture(DependencyObject element)
        {
            return (CultureInfo)element.GetValue(CultureProperty);
        }
    }
}
