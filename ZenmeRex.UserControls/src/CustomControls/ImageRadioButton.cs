/*
 * Adds two string dependency properties, IconPath and SelectedIconPath, to a RadioButton so that
 * styles or templates can bind to them; nothing in this class reads them itself.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenmeRex.UserControls.CustomControls
{
    /// <summary>
    /// Class to enable a radio button with icon
    /// </summary>
    public class ImageRadioButton : RadioButton
    {
        public static readonly DependencyProperty IconPathProperty;

        public static readonly DependencyProperty SelectedIconPathProperty;

        /// <summary>
        /// Both are registered without metadata, so they hold null until set.
        /// </summary>
        static ImageRadioButton()
        {
            IconPathProperty = DependencyProperty.Register(
                nameof(IconPath),
                typeof(string),
                typeof(ImageRadioButton)
                );

            SelectedIconPathProperty = DependencyProperty.Register(
                nameof(SelectedIconPath),
                typeof(string),
                typeof(ImageRadioButton)
                );
        }

        public string IconPath
        {
            get => (string)GetValue(IconPathProperty);
            set => SetValue(IconPathProperty, value);
        }

        public string SelectedIconPath
        {
            get => (string)GetValue(SelectedIconPathProperty);
            set => SetValue(SelectedIconPathProperty, value);
        }
    }
}
